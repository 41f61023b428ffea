namespace Network
{
    /// <summary>
    /// 公式戦の対戦日程 1 件分. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class ChampionshipMatchData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
