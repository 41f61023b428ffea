using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// アリーナ累計ポイント報酬.
    /// A master row holds one award_item_*; a reply groups what was reached under award.
    /// </summary>
    [JsonSerializable]
    public class ArenaTotalPointAwardData
    {
        public int arena_group_id;
        public int require_point;
        public int award_item_type;
        public int award_item_category;
        public int award_item_id;
        public int award_item_count;
        public List<ArenaAwardData> award;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
