namespace DataBase
{
    /// <summary>
    /// クエスト (Quests)
    /// </summary>
    public class QuestsData
    {
        public int quest_id;
        public int uniform_home_and_away_flg;
    }
}
