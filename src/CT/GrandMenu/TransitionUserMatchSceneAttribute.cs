/*
 * Marks a transition to the FriendlyMatch scene and carries the user match type to open first,
 * which is fixed when the attribute is built.
 */
using RENLEZA.UserMatch;

namespace CT.GrandMenu
{
    /// <summary>
    /// フレンドリーマッチシーンへ、最初に開く対戦の種類を指定して遷移する
    /// </summary>
    public class TransitionUserMatchSceneAttribute : TransitionAttribute
    {
        public UserMatchType MatchType { get; private set; }

        public TransitionUserMatchSceneAttribute(UserMatchType matchType) : base(GameScene.FriendlyMatch)
        {
            MatchType = matchType;
        }
    }
}
