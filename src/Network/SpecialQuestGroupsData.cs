namespace Network
{
    /// <summary>
    /// スペシャルクエストのグループ. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class SpecialQuestGroupsData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
