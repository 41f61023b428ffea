namespace DataBase
{
    /// <summary>
    /// スペシャルクエスト報酬 (SpecialQuestAwards): first_flg 1 for a first-clear award
    /// </summary>
    public class SpecialQuestAwardsData
    {
        public int special_quest_id;
        public int first_flg;
        public int player_id;
        public int item_id;
    }
}
