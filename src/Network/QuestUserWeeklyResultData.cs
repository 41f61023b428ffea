namespace Network
{
    /// <summary>
    /// クエストの週間成績. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class QuestUserWeeklyResultData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
