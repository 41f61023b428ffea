namespace GameDecisions.StateTypes
{
    /// <summary>
    /// 得点。値がそのまま点数で、マスターの point も同じ値。
    /// </summary>
    public enum PointType
    {
        Non = 0,
        One = 1,
        Two = 2,
        Three = 3,
    }
}
