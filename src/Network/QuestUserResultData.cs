namespace Network
{
    /// <summary>
    /// クエストの成績. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class QuestUserResultData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
