namespace Network
{
    /// <summary>
    /// 対戦相手のチーム編成. Same shape as UserTeamData.
    /// </summary>
    [JsonSerializable]
    public class OpponentTeamData : UserTeamData
    {
    }
}
