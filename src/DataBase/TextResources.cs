/*
 * Names keys of the general text table as string constants, each equal to its own name, so callers
 * write TextResources.Change(TextResources.COMMON_LV) instead of a literal; every lookup goes
 * through the inherited Change.
 */
namespace DataBase
{
    /// <summary>
    /// 汎用テキストテーブル (file TextResources) and the keys that code names as constants
    /// </summary>
    public class TextResources : TextDataManagerBase<TextResources>
    {
        /// <summary>
        /// A constant only finds text when a row's key column matches it exactly; otherwise Change
        /// returns the key string itself, and the formatting overload formats that key string
        /// instead.
        /// </summary>
        public const string ACCESSORY_UPGRADE_CONDITION_BOTTOMUP = "ACCESSORY_UPGRADE_CONDITION_BOTTOMUP";
        public const string ACCESSORY_UPGRADE_CONDITION_SKILL = "ACCESSORY_UPGRADE_CONDITION_SKILL";
        public const string CHAMPIONSHIP_RANK_ORDER_RANK_OUTSIDE = "CHAMPIONSHIP_RANK_ORDER_RANK_OUTSIDE";
        public const string COMMON_ERROR_MESSAGE = "COMMON_ERROR_MESSAGE";
        public const string COMMON_ITEM_NUMBER = "COMMON_ITEM_NUMBER";
        public const string COMMON_LV = "COMMON_LV";
        public const string COMMON_PLACE = "COMMON_PLACE";
        public const string COMMON_PLAYERS_SEASON = "COMMON_PLAYERS_SEASON";
        public const string COMMON_POINTS_ENGLISH = "COMMON_POINTS_ENGLISH";
        public const string COMMON_STAR_NUMBER = "COMMON_STAR_NUMBER";
        public const string ENHANCE_CONFIRM_CAN_I_ENHANCE = "ENHANCE_CONFIRM_CAN_I_ENHANCE";
        public const string ENHANCE_CONFIRM_IF_LOST = "ENHANCE_CONFIRM_IF_LOST";
        public const string ENHANCE_RESULT_FAILURE = "ENHANCE_RESULT_FAILURE";
        public const string ENHANCE_RESULT_SUCCESS = "ENHANCE_RESULT_SUCCESS";
        public const string RAID_POINT_GETITEM_MESSAGE = "RAID_POINT_GETITEM_MESSAGE";
        public const string RAID_RANK_GETITEM_EMPTY = "RAID_RANK_GETITEM_EMPTY";
        public const string RAID_RANK_GETITEM_OUTOFRANK = "RAID_RANK_GETITEM_OUTOFRANK";
        public const string RAID_RANK_GETITEM_TITLE = "RAID_RANK_GETITEM_TITLE";
        public const string RAID_RANK_GETITEM_TOPRESENTBOX = "RAID_RANK_GETITEM_TOPRESENTBOX";

        /// <summary>
        /// 固定キー
        /// </summary>
        public static class Fixed
        {
            /// <summary>
            /// Repeats two of the outer keys with identical values, so a key reached through Fixed
            /// and the same key reached through the outer class look up the same row.
            /// </summary>
            public const string COMMON_ITEM_NUMBER = "COMMON_ITEM_NUMBER";
            public const string COMMON_STAR_NUMBER = "COMMON_STAR_NUMBER";
        }
    }
}
