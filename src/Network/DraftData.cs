using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// ドラフト（ガチャ）1 つ分.
    /// position_id is the slot on the draft list (1 = first); players are the player ids it can
    /// give. price is the price now, normal_price the one without campaign.
    /// </summary>
    [JsonSerializable]
    public class DraftData
    {
        public int draft_group_id;
        public string name_key;
        public int position_id;
        public string banner;
        public string poster;
        public string url;
        public DraftPaymentType payment_type;
        public int payment_item_id;
        public int price;
        public int normal_price;
        public CampaignStatus campaign_status;
        public int step;
        public int max_step;
        public int reset_time;
        public DraftLimitType limit_type;
        public DraftCountType draft_count_type;
        public int limit_count;
        public int limit_end_at;
        public List<int> players;

        /// <summary>
        /// ステップアップドラフトか.
        /// </summary>
        public bool IsStepUpDraft()
        {
            return max_step > 0;
        }

        /// <summary>
        /// 期間・回数限定のドラフトか.
        /// </summary>
        public bool HasLimitType()
        {
            return limit_type != DraftLimitType.None;
        }

        /// <summary>
        /// ドラフト一覧に出さないドラフトか（一覧の枠を持たない）.
        /// </summary>
        public bool IsHideOnDraftList()
        {
            return position_id <= 0;
        }

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
