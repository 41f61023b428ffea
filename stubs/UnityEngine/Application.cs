// Stand-in for the Unity engine: the running application (scene loading, paths)
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get { return Engine.sceneName; } }

        /// <summary>Loads the scene at the end of the frame: a GameObject with the MonoBehaviour class of that name.</summary>
        public static void LoadLevel(string name) { Engine.QueueScene(name, null); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation load = new AsyncOperation();
            Engine.QueueScene(name, load);
            return load;
        }

        public static bool HasProLicense() { return false; }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); Engine.OpenedUrl = url; }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>The folder named by UNITY_PERSISTENT_DATA_PATH (default: a folder in the temp dir), created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "UnityPersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
