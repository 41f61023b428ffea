namespace DataBase
{
    /// <summary>
    /// レイドのキラー選手 (RaidKillerPlayers): effect_rate in percent
    /// </summary>
    public class RaidKillerPlayerData
    {
        public int raid_group_id;
        public int player_id;
        public int effect_rate;
    }
}
