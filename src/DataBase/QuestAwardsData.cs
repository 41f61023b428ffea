namespace DataBase
{
    /// <summary>
    /// クエスト報酬 (QuestAwards): first_flg 1 for a first-clear award
    /// </summary>
    public class QuestAwardsData
    {
        public int quest_id;
        public int first_flg;
        public int player_id;
        public int item_id;
    }
}
