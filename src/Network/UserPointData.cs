/*
 * Holds the current match and training point values with their recovery fields as a
 * JSON-serializable record. Clone makes a new instance and fills it through CopyFrom, which copies
 * all four fields.
 */
using System;

namespace Network
{
    /// <summary>
    /// 各ポイント系ステータス.
    /// </summary>
    [JsonSerializable]
    public class UserPointData : ICloneable
    {
        /// <summary>
        /// マッチポイント.
        /// </summary>
        public int match_point;

        /// <summary>
        /// マッチポイント回復までの秒数.
        /// </summary>
        public int match_point_recovers_at;

        /// <summary>
        /// トレーニングポイント.
        /// </summary>
        public int training_point;

        /// <summary>
        /// トレーニングポイント回復までの秒数.
        /// </summary>
        public int training_point_recovers_at;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public UserPointData(){}

        /// <summary>
        /// 複製を作成.
        /// </summary>
        public object Clone()
        {
            // Every field is an int, so the instance filled by CopyFrom shares no state with the
            // source.
            var clone = new UserPointData();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// 値をコピー.
        /// </summary>
        public void CopyFrom(UserPointData src)
        {
            // A null src throws at the first read, and any field added to the class must also be
            // copied here, or clones will drop it.
            this.match_point = src.match_point;
            this.match_point_recovers_at = src.match_point_recovers_at;
            this.training_point = src.training_point;
            this.training_point_recovers_at = src.training_point_recovers_at;
        }

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
