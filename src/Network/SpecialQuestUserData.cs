namespace Network
{
    /// <summary>
    /// スペシャルクエストの進捗. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class SpecialQuestUserData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
