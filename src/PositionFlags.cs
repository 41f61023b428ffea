/*
 * Each position owns one bit, so sets combine: PointGuard|Center is 17.
 */
using System;

/// <summary>
/// ポジションの組み合わせ（検索条件など）。
/// </summary>
[Flags]
public enum PositionFlags
{
    None = 0,
    PointGuard = 1,
    ShootingGuard = 2,
    SmallForward = 4,
    PowerForward = 8,
    Center = 16,
}
