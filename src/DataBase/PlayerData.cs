/*
 * Holds one player master row (identity, rarity, type, team, positions, nine parameter values,
 * three skills, sale settings and a mascot flag), with helpers that fetch a row from Players and
 * test the flag.
 */
namespace DataBase
{
    /// <summary>
    /// 選手マスター (Players)
    /// </summary>
    public class PlayerData
    {
        public int player_id;
        /// <summary>
        /// PlayerNames looks names up by this id rather than by player_id, so rows sharing it share
        /// a name.
        /// </summary>
        public int same_player_id;
        public int rarity_id;
        public int rarity_type;
        public int player_type_id;
        public int original_team_id;
        public int position_id_main;
        public int position_id_sub1;
        public int position_id_sub2;
        public int position_id_sub3;
        public int position_id_sub4;
        public string uniform_number;
        public string season;
        public string name;
        public int inside_shoot;
        public int outside_shoot;
        public int dribble;
        public int pass;
        public int rebound;
        public int block;
        public int steal;
        public int passcut;
        public int stamina;
        public int skill_id1;
        public int skill_id2;
        public int skill_id3;
        public int sell_flg;
        public int sell_price;
        public int mascot_flg;

        public static PlayerData Get(int id)
        {
            return Players.Get(id);
        }

        /// <summary>
        /// マスコットか (mascot_flg 1)
        /// </summary>
        public bool IsMascot()
        {
            // Only exactly 1 counts; 0 or any other value means not a mascot.
            return mascot_flg == 1;
        }
    }
}
