namespace Network
{
    /// <summary>
    /// クエストの進捗. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class QuestUserData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
