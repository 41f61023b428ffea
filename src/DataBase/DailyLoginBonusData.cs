/*
 * One daily login bonus row for a calendar day. It has four reward slots numbered 1 to 4, each
 * with an item, a player, a count, and an inventory category and value, plus text_resource and
 * special_flg.
 */
namespace DataBase
{
    /// <summary>
    /// ログインボーナス (DailyLoginBonuses)
    /// </summary>
    public class DailyLoginBonusData
    {
        public int daily_login_bonus_id;
        public int year;
        public int month;
        public int day;
        public int item_id1;
        public int player_id1;
        public int cnt1;
        public int inventory_category_id1;
        public int inventory_value_id1;
        public int item_id2;
        public int player_id2;
        public int cnt2;
        public int inventory_category_id2;
        public int inventory_value_id2;
        public int item_id3;
        public int player_id3;
        public int cnt3;
        public int inventory_category_id3;
        public int inventory_value_id3;
        public int item_id4;
        public int player_id4;
        public int cnt4;
        public int inventory_category_id4;
        public int inventory_value_id4;
        public string text_resource;
        public int special_flg;

        /// <summary>
        /// OFF is 0 and ON is 1, matching the values of special_flg.
        /// </summary>
        public enum SpecialFlag
        {
            OFF,
            ON,
        }
    }
}
