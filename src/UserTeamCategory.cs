/*
 * Flags for team slots: All (3) asks for both starters and bench.
 */
using System;

/// <summary>
/// チームメンバーの区分（スタメン・ベンチ）。
/// </summary>
[Flags]
public enum UserTeamCategory
{
    StartingMember = 1,
    BenchMember = 2,
    All = StartingMember | BenchMember,
}
