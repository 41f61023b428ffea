namespace GameDecisions.StateTypes
{
    /// <summary>
    /// 得点方法。
    /// </summary>
    public enum ScoreType
    {
        Normal,
        FreeThrow,
    }
}
