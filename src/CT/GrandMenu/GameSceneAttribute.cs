/*
 * Stores one GameScene per attribute. AllowMultiple lets a single field carry several, read back
 * as separate instances.
 */
using System;

namespace CT.GrandMenu
{
    /// <summary>
    /// 下部メニューのボタンを点灯させるシーン（複数指定可）
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class GameSceneAttribute : Attribute
    {
        public GameScene GameScene { get; private set; }

        public GameSceneAttribute(GameScene gameScene)
        {
            GameScene = gameScene;
        }
    }
}
