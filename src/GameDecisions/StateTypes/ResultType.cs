namespace GameDecisions.StateTypes
{
    /// <summary>
    /// プレイの勝者。
    /// </summary>
    public enum ResultType
    {
        User,
        Opponent,
    }
}
