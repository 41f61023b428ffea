/*
 * Player positions numbered 1 to 5, each with a short alias sharing the same value.
 */
namespace Inventory
{
    /// <summary>
    /// 装備可能ポジション。値は PositionId と同じ。
    /// </summary>
    public enum Position
    {
        PointGuard = 1,
        ShootingGuard = 2,
        SmallForward = 3,
        PowerForward = 4,
        Center = 5,

        PG = PointGuard,
        SG = ShootingGuard,
        SF = SmallForward,
        PF = PowerForward,
        Cen = Center,
    }
}
