/*
 * Stores the scene a menu field leads to. Only one is allowed per field, and subclasses can add
 * parameters for the target scene.
 */
using System;

namespace CT.GrandMenu
{
    /// <summary>
    /// メニュー項目を押した時の遷移先シーン
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TransitionAttribute : Attribute
    {
        public GameScene GameScene { get; private set; }

        public TransitionAttribute(GameScene gameScene)
        {
            GameScene = gameScene;
        }
    }
}
