/*
 * Fixes the target to the Training scene through the base constructor and adds the method to open
 * first. A lookup for TransitionAttribute also finds it.
 */
namespace CT.GrandMenu
{
    /// <summary>
    /// トレーニングシーンへ、最初に開く練習方法を指定して遷移する
    /// </summary>
    public class TransitionTrainingSceneAttribute : TransitionAttribute
    {
        public Training.Method Method { get; private set; }

        public TransitionTrainingSceneAttribute(Training.Method method) : base(GameScene.Training)
        {
            Method = method;
        }
    }
}
