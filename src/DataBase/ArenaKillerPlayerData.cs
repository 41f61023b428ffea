namespace DataBase
{
    /// <summary>
    /// アリーナのキラー選手 (ArenaKillerPlayers): effect_rate in percent
    /// </summary>
    public class ArenaKillerPlayerData
    {
        public int arena_group_id;
        public int player_id;
        public int effect_rate;
    }
}
