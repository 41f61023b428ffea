/*
 * A play ends either normally or with a free throw.
 */
namespace GameDecisions.StateTypes
{
    /// <summary>
    /// プレイの終わり方。
    /// </summary>
    public enum EndPlayType
    {
        Normal,
        FreeThrow,
    }
}
