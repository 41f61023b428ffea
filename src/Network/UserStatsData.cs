using System;

namespace Network
{
    /// <summary>
    /// 戦績ステータス.
    /// </summary>
    [JsonSerializable]
    public class UserStatsData : ICloneable
    {

        /// <summary>
        /// 公式戦勝利数.
        /// </summary>
        public int championship_win;

        /// <summary>
        /// 公式戦敗北数.
        /// </summary>
        public int championship_lose;

        /// <summary>
        /// 親善試合勝利数.
        /// </summary>
        public int friendly_match_win;

        /// <summary>
        /// 親善試合敗北数.
        /// </summary>
        public int friendly_match_lose;

        /// <summary>
        /// 個人練習回数.
        /// </summary>
        public int personal_training_cnt;

        /// <summary>
        /// オート練習回数.
        /// </summary>
        public int auto_training_cnt;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public UserStatsData(){}

        /// <summary>
        /// 複製を作成.
        /// </summary>
        public object Clone()
        {
            // The clone gets only what CopyFrom assigns. Fields not copied there stay at 0 on the
            // clone.
            var clone = new UserStatsData();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// 値をコピー.
        /// </summary>
        public void CopyFrom(UserStatsData src)
        {
            // The four win and lose counts and the two training counts are copied.
            this.championship_win = src.championship_win;
            this.championship_lose = src.championship_lose;
            this.friendly_match_win = src.friendly_match_win;
            this.friendly_match_lose = src.friendly_match_lose;
            this.personal_training_cnt = src.personal_training_cnt;
            this.auto_training_cnt = src.auto_training_cnt;
        }

        /// <summary>
        /// Text output comes from Utility.ToDefaultString.
        /// </summary>
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
