/*
 * Holds one user's account state as a JSON-serializable record with public fields, plus copy and
 * display helpers. Clone builds a new instance and fills it through CopyFrom, which copies every
 * declared field, including the match and training point values marked JsonNonSerialized.
 * MaxPlayerCnt combines this record with master data: it looks up the team level table by the
 * current level and adds the purchased extra slots.
 */
using System;

namespace Network
{
    /// <summary>
    /// 会員データ.
    /// </summary>
    [JsonSerializable]
    public class UserData : ICloneable
    {
        /// <summary>
        /// 名前.
        /// </summary>
        public string nickname;

		/// <summary>
		/// 所属チーム.
		/// </summary>
		public int original_team_id;

        /// <summary>
        /// レベル.
        /// </summary>
        public int level;

        /// <summary>
        /// 経験値.
        /// </summary>
        public int exp;

        /// <summary>
        /// 累計経験値.
        /// </summary>
        public int exp_total;

        /// <summary>
        /// チームポイント.
        /// </summary>
        public int team_point;

        /// <summary>
        /// マッチポイント.
        /// </summary>
        [JsonNonSerialized]
        public int match_point;

        /// <summary>
        /// マッチポイントMAX値.
        /// </summary>
        [JsonNonSerialized]
        public int max_match_point;

        /// <summary>
        /// マッチポイント回復日時.
        /// </summary>
        public int match_point_recovers_at;

        /// <summary>
        /// トレーニングポイント.
        /// </summary>
        [JsonNonSerialized]
        public int training_point;

        /// <summary>
        /// トレーニングポイントMAX値.
        /// </summary>
        [JsonNonSerialized]
        public int max_training_point;

        /// <summary>
        /// トレーニングポイント回復日時.
        /// </summary>
        public int training_point_recovers_at;

        /// <summary>
        /// ログイン日数.
        /// </summary>
        public int login_days;

        /// <summary>
        /// デイリーログインボーナスの日付.
        /// </summary>
        public int daily_login_bonus_day;

		/// <summary>
		/// チュートリアル進捗.
		/// </summary>
		public int tutorial_state;

        /// <summary>
        /// 背番号を買った回数.
        /// </summary>
        public int add_player_cnt;

        /// <summary>
        /// 親善試合が行えた回数.
        /// </summary>
        public int friendly_match_cnt;
        
        /// <summary>
        /// 親善試合の最大実行回数.
        /// </summary>
        public int max_friendly_match_cnt;

        /// <summary>
        /// SNSにシェアした日時.
        /// </summary>
        public long sns_share_at;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public UserData(){}

        /// <summary>
        /// 複製を作成.
        /// </summary>
        public object Clone()
        {
            // Clone is a field-by-field copy through CopyFrom, so a field added to the class must
            // also be added to CopyFrom, or clones will leave it at its default.
            var clone = new UserData();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// 値をコピー.
        /// </summary>
        public void CopyFrom(UserData src)
        {
            // Each field is overwritten from src, and a null src throws here at the first read;
            // nickname is a string, and strings are immutable, so the copy and src can share it
            // without either seeing changes from the other.
            this.nickname = src.nickname;
			this.original_team_id = src.original_team_id;
            this.level = src.level;
            this.exp = src.exp;
            this.exp_total = src.exp_total;
            this.team_point = src.team_point;
            // The JsonNonSerialized point values are copied as well, so a clone keeps current and
            // maximum points that were set outside JSON loading.
            this.match_point = src.match_point;
            this.max_match_point = src.max_match_point;
            this.match_point_recovers_at = src.match_point_recovers_at;
            this.training_point = src.training_point;
            this.max_training_point = src.max_training_point;
            this.training_point_recovers_at = src.training_point_recovers_at;
            this.login_days = src.login_days;
            this.daily_login_bonus_day = src.daily_login_bonus_day;
            this.sns_share_at = src.sns_share_at;
            this.add_player_cnt = src.add_player_cnt;
            this.friendly_match_cnt = src.friendly_match_cnt;
            this.max_friendly_match_cnt = src.max_friendly_match_cnt;
			this.tutorial_state = src.tutorial_state;
        }

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }

        #region マスターデータ拡張分

        /// <summary>
        /// 背番号含めた最大選手数.
        /// </summary>
        public int MaxPlayerCnt
        {
            // The base count comes from the TeamLevels entry for the current level, and
            // add_player_cnt is added on top; for example, an entry with max_player_cnt 10 and
            // add_player_cnt 2 gives 12. The value is recomputed on every read, so a change to
            // level or add_player_cnt shows up at once.
            get { return DataBase.TeamLevels.Get(this.level).max_player_cnt + this.add_player_cnt; }
        }

        #endregion
    }
}
