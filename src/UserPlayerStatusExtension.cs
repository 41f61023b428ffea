/// <summary>
/// UserPlayerStatus の判定。
/// </summary>
public static class UserPlayerStatusExtension
{
    /// <summary>
    /// 素材にできるか。チーム（スタメン・ベンチ）や大会エントリーに入っている選手は使えない。
    /// </summary>
    public static bool IsEnabledForMaterial(this UserPlayerStatus status)
    {
        const UserPlayerStatus used = UserPlayerStatus.InTeam | UserPlayerStatus.StarterMember
                                    | UserPlayerStatus.BenchMember | UserPlayerStatus.InEntry;
        // True only when none of the four bits is set. InTeam | NoPartner (129) gives false, and
        // NoMoreTraining (16) gives true.
        return (status & used) == 0;
    }
}
