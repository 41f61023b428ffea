namespace Network
{
    /// <summary>
    /// 公式戦にエントリーしたチーム編成. Same shape as UserTeamData.
    /// </summary>
    [JsonSerializable]
    public class EntryTeamData : UserTeamData
    {
    }
}
