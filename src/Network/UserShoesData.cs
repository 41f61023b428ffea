/*
 * Holds one owned pair of shoes with enhancement data for two rise values and two skill slots.
 * rise_value1 and rise_value2 are computed on each read from the stored initial value,
 * per-enhancement step and bottom-up bonus, so they follow enhance_count at once and are never
 * stored. skill_id picks the active skill from the two slots. Clone and CopyFrom give an
 * independent copy, which UserPlayerData uses when it copies a player.
 */
using System;

namespace Network
{
    /// <summary>
    /// 所持靴データ
    /// </summary>
    [Serializable]
    [JsonSerializable]
    public class UserShoesData
    {
        public string user_shoes_id;
        public int shoes_id;
        public int enhance_count;
        public int medal_slot;
        public int rise_type1;                   // int型の上昇タイプ
        public int rise_init_value1;             // int型の初期値
        public int rise_scale_value1;            // int型の上昇値
        public int rise_bottomup_enhance_count1; // int型の底上げ強化回数
        public int rise_bottomup_value1;         // int型の底上げ値
        public int rise_type2;                   // 実数型の上昇タイプ
        public int rise_init_value2;             // 実数型の初期値
        public int rise_scale_value2;            // 実数型の上昇値
        public int rise_bottomup_enhance_count2; // 実数型の底上げ強化回数
        public int rise_bottomup_value2;         // 実数型の底上げ値
        public int shoes_skill_id1;
        public int shoes_skill_id2;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UserShoesData(){}

        /// <summary>
        /// 現在の数値に基づいた実数値
        /// </summary>
        public int rise_value1
        {
            get
            {
                // Grows linearly with enhance_count and adds the bottom-up value once the count
                // reaches its threshold; for example, init 10, scale 2 and enhance_count 3 give
                // 16, and with threshold 3 and bottom-up 5 the result becomes 21, while at
                // enhance_count 2 it stays 14. A threshold of 0 adds the bonus for any
                // enhance_count of zero or more.
                var ret = (this.rise_init_value1 + this.rise_scale_value1 * this.enhance_count);
                if (this.enhance_count >= this.rise_bottomup_enhance_count1)
                {
                    ret += this.rise_bottomup_value1;
                }
                return ret;
            }
        }

        /// <summary>
        /// 現在の数値に基づいた実数値
        /// </summary>
        public int rise_value2
        {
            get
            {
                // Applies the same rule as rise_value1 to the second set of fields, with its own
                // threshold and bonus.
                var ret = (this.rise_init_value2 + this.rise_scale_value2 * this.enhance_count);
                if (this.enhance_count >= this.rise_bottomup_enhance_count2)
                {
                    ret += this.rise_bottomup_value2;
                }
                return ret;
            }
        }

        /// <summary>
        /// 装備しているスキルを返す
        /// スキル枠2があればそちらを優先する。
        /// </summary>
        public int skill_id
        {
            get
            {
                // Slot 2 wins whenever it holds a positive ID, and zero or a negative value falls
                // back to slot 1; for example, slot 2 at 0 and slot 1 at 7 give 7, and slot 2 at
                // 12 gives 12. If both slots are zero, the result is 0.
                int id = this.shoes_skill_id2;
                if (id <= 0) { id = this.shoes_skill_id1; }
                return id;
            }
        }

        /// <summary>
        /// 複製を作成.
        /// </summary>
        public object Clone()
        {
            // The class does not declare ICloneable, so callers cast the returned object, as
            // UserPlayerData does with "as UserShoesData".
            var clone = new UserShoesData();

            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// 値をコピー.
        /// </summary>
        public void CopyFrom(UserShoesData src)
        {
            // All sixteen fields are value types or a string, so the result shares no mutable
            // state with src; the computed properties need no copying because they derive from
            // these fields.
            this.user_shoes_id = src.user_shoes_id;
            this.shoes_id = src.shoes_id;
            this.enhance_count = src.enhance_count;
            this.medal_slot = src.medal_slot;
            this.rise_type1 = src.rise_type1;
            this.rise_init_value1 = src.rise_init_value1;
            this.rise_scale_value1 = src.rise_scale_value1;
            this.rise_bottomup_enhance_count1 = src.rise_bottomup_enhance_count1;
            this.rise_bottomup_value1 = src.rise_bottomup_value1;
            this.rise_type2 = src.rise_type2;
            this.rise_init_value2 = src.rise_init_value2;
            this.rise_scale_value2 = src.rise_scale_value2;
            this.rise_bottomup_enhance_count2 = src.rise_bottomup_enhance_count2;
            this.rise_bottomup_value2 = src.rise_bottomup_value2;
            this.shoes_skill_id1 = src.shoes_skill_id1;
            this.shoes_skill_id2 = src.shoes_skill_id2;
        }

        /// <summary>
        /// 文字列変換.
        /// </summary>
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
