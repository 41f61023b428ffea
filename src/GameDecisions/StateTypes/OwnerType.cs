/*
 * Marks which side owns a player; User is the default value.
 */
namespace GameDecisions.StateTypes
{
    /// <summary>
    /// 選手の所属（ユーザー側か相手側か）。
    /// </summary>
    public enum OwnerType
    {
        User,
        Opponent,
    }
}
