/// <summary>
/// ポジション。1～5 はスタメンの並び（PG, SG, SF, PF, C）と同じ。
/// </summary>
public enum PositionId
{
    None = 0,
    PointGuard = 1,
    ShootingGuard = 2,
    SmallForward = 3,
    PowerForward = 4,
    Center = 5,

    _PG = PointGuard,
}
