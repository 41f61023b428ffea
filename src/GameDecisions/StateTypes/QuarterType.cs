/*
 * Quarter values start at zero, so OverTime, value 4, is the fifth slot.
 */
namespace GameDecisions.StateTypes
{
    /// <summary>
    /// クォーター。値はクォーター番号（0 始まり）で、配列の添字にも使われる。
    /// </summary>
    public enum QuarterType
    {
        Q1 = 0,
        Q2 = 1,
        Q3 = 2,
        Q4 = 3,
        OverTime = 4,
    }
}
