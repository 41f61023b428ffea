namespace DataBase
{
    /// <summary>
    /// トレードできる選手 (TradablePlayers): an empty time is open-ended
    /// </summary>
    public class TradablePlayerData
    {
        public int tradable_player_id;
        public int player_id;
        public string trade_start_at;
        public string trade_end_at;
    }
}
