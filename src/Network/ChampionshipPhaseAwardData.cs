namespace Network
{
    /// <summary>
    /// 公式戦フェーズの報酬. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class ChampionshipPhaseAwardData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
