/*
 * Lists the kinds of match. NotMatch, the first member, is the value of any unset field of this
 * type.
 */
namespace GameDecisions.StateTypes
{
    /// <summary>
    /// 試合の種類。NotMatch は試合外（チーム編成など）。
    /// </summary>
    public enum MatchType
    {
        NotMatch,
        NoCheck,
        Training,
        Championship,
        FriendlyMatch,
        ArenaMatch,
        Quest,
        SpecialMatch,
        NormalMatch,
        Raid,
    }
}
