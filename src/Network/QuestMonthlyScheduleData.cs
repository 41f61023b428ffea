namespace Network
{
    /// <summary>
    /// クエストの月間日程. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class QuestMonthlyScheduleData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
