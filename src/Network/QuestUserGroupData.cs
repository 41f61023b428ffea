namespace Network
{
    /// <summary>
    /// クエストグループの進捗. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class QuestUserGroupData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
