// Stand-in for the Unity engine: assets under a Resources folder (text files, and prefabs named after a MonoBehaviour class)
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>UNITY_RESOURCES_PATH, or the Resources folder beside the running assemblies.</summary>
        static string Root
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Resources") : path;
            }
        }

        /// <summary>
        /// path.txt/.bytes/.json/.csv gives a TextAsset; a path whose last segment names a MonoBehaviour
        /// class gives a prefab with that component (Instantiate makes the live copy); otherwise null.
        /// </summary>
        public static Object Load(string path)
        {
            Object asset;
            if (cache.TryGetValue(path, out asset))
            {
                return asset;
            }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            foreach (string ext in new[] { ".txt", ".bytes", ".json", ".csv" })
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file))
                {
                    asset = new TextAsset(File.ReadAllBytes(file)) { name = name };
                    break;
                }
            }
            if (asset == null)
            {
                Type type = Engine.FindType(name, typeof(MonoBehaviour));
                if (type != null)
                {
                    asset = Engine.Build(name, type);
                    LinkTexts(((GameObject)asset).GetComponent(type), path);
                }
            }
            cache[path] = asset;
            return asset;
        }

        /// <summary>A prefab's TextAsset fields, saved with it in Unity, are the text files of a folder named after the prefab.</summary>
        static void LinkTexts(Component c, string path)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.FieldType == typeof(TextAsset) && f.GetValue(c) == null)
                {
                    f.SetValue(c, Load(path + "/" + f.Name));
                }
            }
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        /// <summary>Editor only in Unity: null in a player.</summary>
        public static T LoadAssetAtPath<T>(string assetPath) where T : Object { return null; }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}
