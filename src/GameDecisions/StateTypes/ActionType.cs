namespace GameDecisions.StateTypes
{
    /// <summary>
    /// ユーザー側から見た攻守。0 が攻撃（Offence は同じ値の別綴り）。
    /// </summary>
    public enum ActionType
    {
        Offense = 0,
        Offence = 0,
        Defense = 1,
    }
}
