namespace Network
{
    /// <summary>
    /// クエストの週間日程. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class QuestWeeklyScheduleData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
