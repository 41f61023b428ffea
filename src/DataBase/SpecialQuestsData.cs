/*
 * One special quest row; uniform_home_and_away_flg holds a UniformHomeAway value.
 */
namespace DataBase
{
    /// <summary>
    /// スペシャルクエスト (SpecialQuests)
    /// </summary>
    public class SpecialQuestsData
    {
        public int special_quest_id;
        public int uniform_home_and_away_flg;
    }
}
