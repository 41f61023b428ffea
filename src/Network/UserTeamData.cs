/*
 * Holds one team lineup as a JSON-serializable record: its team number, its tactic and ten
 * user_player_id slots, five starting and five bench. Clone builds a new instance and fills it
 * through CopyFrom, which copies all thirteen int fields, so the copy shares no state with the
 * source.
 */
using System;

namespace Network
{
    /// <summary>
    /// チーム編成データ.
    /// </summary>
    [JsonSerializable]
    public class UserTeamData : ICloneable
    {
        public int user_team_id;
        public int team_no;
        public int tactics_id;
        public int user_player_id1;
        public int user_player_id2;
        public int user_player_id3;
        public int user_player_id4;
        public int user_player_id5;
        public int user_player_id_bench1;
        public int user_player_id_bench2;
        public int user_player_id_bench3;
        public int user_player_id_bench4;
        public int user_player_id_bench5;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public UserTeamData(){}

        /// <summary>
        /// 複製を作成.
        /// </summary>
        public object Clone()
        {
            // Any field added to the class must also be copied in CopyFrom, or clones will leave
            // it at zero.
            var clone = new UserTeamData();

            clone.CopyFrom(this);

            return clone;
        }

        /// <summary>
        /// 値をコピー.
        /// </summary>
        public void CopyFrom(UserTeamData src)
        {
            // Slots are copied one to one by name, so the copy keeps the same starters and bench
            // in the same positions; a null src throws at the first read.
            this.user_team_id = src.user_team_id;
            this.team_no = src.team_no;
            this.tactics_id = src.tactics_id;
            this.user_player_id1 = src.user_player_id1;
            this.user_player_id2 = src.user_player_id2;
            this.user_player_id3 = src.user_player_id3;
            this.user_player_id4 = src.user_player_id4;
            this.user_player_id5 = src.user_player_id5;
            this.user_player_id_bench1 = src.user_player_id_bench1;
            this.user_player_id_bench2 = src.user_player_id_bench2;
            this.user_player_id_bench3 = src.user_player_id_bench3;
            this.user_player_id_bench4 = src.user_player_id_bench4;
            this.user_player_id_bench5 = src.user_player_id_bench5;
        }

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
