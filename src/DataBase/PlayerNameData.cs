namespace DataBase
{
    /// <summary>
    /// 選手名 (PlayerNames): one column per region
    /// </summary>
    public class PlayerNameData
    {
        public int same_player_id;
        public string zh_HK_en;
        public string zh_HK;
    }
}
