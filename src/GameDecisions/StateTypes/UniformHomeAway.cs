namespace GameDecisions.StateTypes
{
    /// <summary>
    /// マスターの uniform_home_and_away_flg の値。自チーム_相手チームの順。
    /// </summary>
    public enum UniformHomeAway
    {
        Home_Away = 0,
        Away_Home = 1,
        Home_Home = 2,
        Away_Away = 3,
    }
}
