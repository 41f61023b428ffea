// Stand-in for the Unity engine: small saved settings, kept in a file in Application.persistentDataPath
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                    {
                        prefs[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
            }
            return prefs;
        }

        public static bool HasKey(string key) { return Read().ContainsKey(key); }

        public static int GetInt(string key)
        {
            int n;
            // This parses any stored text, while Unity gives 0 for a key that was saved as a
            // string.
            return int.TryParse(GetString(key), out n) ? n : 0;
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        public static string GetString(string key)
        {
            string value;
            return Read().TryGetValue(key, out value) ? value.Replace("\\n", "\n") : "";
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = (value ?? "").Replace("\n", "\\n");
            // This saves the file at once, unlike Unity, which saves on Save or on quit.
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }
}
