namespace Network
{
    /// <summary>
    /// 公式戦の一覧 1 件分. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class ChampionshipData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
