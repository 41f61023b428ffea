/*
 * Bit flags, so one value can combine several situations: InTeam | StarterMember is 3. The first
 * four members carry a display text key and the last four carry none.
 */
using System;

/// <summary>
/// 選手の状態（PlayerDataUtility.GetStatus / UserPlayerStatusAnalyzer.GetStatus）。
/// 表示用のテキストキーは TextResourceKey で持つ。
/// </summary>
[Flags]
public enum UserPlayerStatus
{
    None = 0,

    [TextResourceKey("COMMON_PLAYER_STATUS_IN_TEAM")]
    InTeam = 1 << 0,

    [TextResourceKey("COMMON_PLAYER_STATUS_STARTER")]
    StarterMember = 1 << 1,

    [TextResourceKey("COMMON_PLAYER_STATUS_BENCH")]
    BenchMember = 1 << 2,

    [TextResourceKey("COMMON_PLAYER_STATUS_IN_ENTRY")]
    InEntry = 1 << 3,

    NoMoreTraining = 1 << 4,
    NoMoreBreakthrough = 1 << 5,
    BreakthroughStepMax = 1 << 6,
    NoPartner = 1 << 7,
}
