/*
 * Holds one set play of a tactics: its point, shoot type and scene, then five numbered match-up
 * groups of action type, offense and defense position, and offense and defense skill table.
 */
namespace DataBase
{
    /// <summary>
    /// セットプレイ (SetPlays): match-ups 1..5 (action_type_idN 0 ends the play), each with the positions and skill tables of both sides
    /// </summary>
    public class SetPlayData
    {
        public int set_play_id;
        public int tactics_id;
        public int point;
        public int shoot_type_id;
        public int game_scene_id;
        public int game_scene_subId;
        /// <summary>
        /// SetPlays reads these columns by joining a name prefix and the match-up number, so
        /// renaming any of them makes those lookups return 0 without an error.
        /// </summary>
        public int action_type_id1;
        public int offense_position_id1;
        public int defense_position_id1;
        public int offense_skill_table_id1;
        public int defense_skill_table_id1;
        public int action_type_id2;
        public int offense_position_id2;
        public int defense_position_id2;
        public int offense_skill_table_id2;
        public int defense_skill_table_id2;
        public int action_type_id3;
        public int offense_position_id3;
        public int defense_position_id3;
        public int offense_skill_table_id3;
        public int defense_skill_table_id3;
        public int action_type_id4;
        public int offense_position_id4;
        public int defense_position_id4;
        public int offense_skill_table_id4;
        public int defense_skill_table_id4;
        /// <summary>
        /// Group 5 is the last; SetPlays never counts past it.
        /// </summary>
        public int action_type_id5;
        public int offense_position_id5;
        public int defense_position_id5;
        public int offense_skill_table_id5;
        public int defense_skill_table_id5;
    }
}
