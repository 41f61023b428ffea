/*
 * Holds one owned player as a record whose IDs, level, experience, rarity, tiredness, skill slots
 * and dates are serialized, while the ability stats, level_crypto, tiredness_crypto and the
 * attached shoes are marked JsonNonSerialized and are filled another way. Shoes can be taken from
 * the game state manager's list of user players, matched on user_player_id. CopyFrom from another
 * instance deep-copies the shoes, so a Clone can change its shoes without touching the source.
 * CopyFrom from master data fills base stats for a fresh level-1 player and leaves the ownership
 * fields alone.
 */
using System;

namespace Network
{
    /// <summary>
    /// 所持選手データ.
    /// </summary>
    [Serializable]
    [JsonSerializable]
    public class UserPlayerData : ICloneable
    {
        public int user_player_id;
        public int player_id;
        public int level;
        public int exp;
        public int exp_total;
        public int rarity_id;
        public int tiredness;
        public int skill_id1;
        public int skill_id2;
        public int skill_id3;

        /// <summary>選手の有無. An empty team slot holds user_player_id 0.</summary>
        public enum eStatus { NotExist = 0 }

        /////////////////////////////////////////////
        // 以下、代入もゲームステートマネージャー側から行うこと
        /////////////////////////////////////////////

        [JsonNonSerialized] public UserShoesData shoes_data;

        /// <summary>
        /// ゲームステートより取得した靴情報に差し替える
        /// </summary>
        public void CopyShoesFromGameStateManager()
        {
            // Scans the manager's UserPlayers list for the same user_player_id and takes that
            // entry's shoes_data reference rather than a copy, so later changes to those shoes are
            // seen here; the break stops at the first match, and if nothing matches, shoes_data
            // keeps whatever it held before.
            foreach (var player in Singleton<GameStateManager>.Instance.UserPlayers.Value)
            {
                if (this.user_player_id == player.user_player_id) {
                    this.shoes_data = player.shoes_data;
                    break;
                }
            }
        }

        [JsonNonSerialized]
        public int inside_shoot;

        [JsonNonSerialized]
        public int outside_shoot;

        [JsonNonSerialized]
        public int dribble;

        [JsonNonSerialized]
        public int pass;

        [JsonNonSerialized]
        public int rebound;

        [JsonNonSerialized]
        public int block;

        [JsonNonSerialized]
        public int steal;

        [JsonNonSerialized]
        public int passcut;

        [JsonNonSerialized]
        public int stamina;

        [JsonNonSerialized]
        public int level_crypto;

        [JsonNonSerialized]
        public int tiredness_crypto;

        public DateTime created_date;
        public DateTime updated_date;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public UserPlayerData()
        {
        }

        /// <summary>
        /// 複製を作成.
        /// </summary>
        public object Clone()
        {
            var clone = new UserPlayerData();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// 値をコピー.
        /// </summary>
        public void CopyFrom(UserPlayerData src)
        {
            this.user_player_id = src.user_player_id;
            this.player_id = src.player_id;
            this.level = src.level;
            this.exp = src.exp;
            this.exp_total = src.exp_total;
            this.rarity_id = src.rarity_id;
            this.inside_shoot = src.inside_shoot;
            this.outside_shoot = src.outside_shoot;
            this.dribble = src.dribble;
            this.pass = src.pass;
            this.rebound = src.rebound;
            this.block = src.block;
            this.steal = src.steal;
            this.passcut = src.passcut;
            this.stamina = src.stamina;
            this.tiredness = src.tiredness;
            this.skill_id1 = src.skill_id1;
            this.skill_id2 = src.skill_id2;
            this.skill_id3 = src.skill_id3;
            this.level_crypto = src.level_crypto;
            this.tiredness_crypto = src.tiredness_crypto;
            // Shoes are cloned rather than shared, so edits to this copy's shoes leave src's shoes
            // untouched; a null src.shoes_data clears this.shoes_data instead of leaving an old
            // value behind.
            if (src.shoes_data != null)
            {
                this.shoes_data = src.shoes_data.Clone() as UserShoesData;
            }
            else
            {
                this.shoes_data = null;
            }

            this.created_date = src.created_date;
            this.updated_date = src.updated_date;
            
        }

        /// <summary>
        /// 値をコピー マスターデータから.
        /// </summary>
        public void CopyFrom(DataBase.PlayerData src)
        {
            // Only master fields are taken, and level is reset to 1; user_player_id, exp,
            // exp_total, tiredness, shoes_data and both dates keep their current values, so call
            // this on a fresh instance or set those fields afterwards.
            this.player_id = src.player_id;
            this.level = 1;
            this.rarity_id = src.rarity_id;
            this.inside_shoot = src.inside_shoot;
            this.outside_shoot = src.outside_shoot;
            this.dribble = src.dribble;
            this.pass = src.pass;
            this.rebound = src.rebound;
            this.block = src.block;
            this.steal = src.steal;
            this.passcut = src.passcut;
            this.stamina = src.stamina;
            this.skill_id1 = src.skill_id1;
            this.skill_id2 = src.skill_id2;
            this.skill_id3 = src.skill_id3;
            this.level_crypto = level_crypto;
            this.tiredness_crypto = tiredness_crypto;
        }

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
