namespace Network
{
    /// <summary>
    /// スペシャルクエストグループの進捗. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class SpecialQuestUserGroupData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
