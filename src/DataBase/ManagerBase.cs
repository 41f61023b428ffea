using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace DataBase
{
    /// <summary>
    /// テーブルの共通部分：CSV の読み込みと、ファイル名からテーブルへの振り分け
    /// A file goes to the table class of namespace DataBase whose name equals the file name
    /// without folder and extension, compared ignoring case ("Players.csv", "players" -> Players).
    /// The first line names the columns; each column fills the row member of the same name.
    /// </summary>
    public abstract class ManagerBase
    {
        private static Dictionary<string, Type> tables;

        private static Dictionary<string, Type> Tables
        {
            get
            {
                if (tables == null)
                {
                    tables = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    foreach (Type t in typeof(ManagerBase).Assembly.GetTypes())
                    {
                        if (t.Namespace == "DataBase" && !t.IsAbstract && t.IsSubclassOf(typeof(ManagerBase)))
                        {
                            tables[t.Name] = t;
                        }
                    }
                }
                return tables;
            }
        }

        /// <summary>
        /// Names of every table class (the file names they read).
        /// </summary>
        public static ICollection<string> TableNames
        {
            get { return Tables.Keys; }
        }

        /// <summary>
        /// Reads one CSV file into its table. False when no table has that name.
        /// </summary>
        public static bool Setup(string fileName, string csv)
        {
            Type type;
            if (!Tables.TryGetValue(Path.GetFileNameWithoutExtension(fileName), out type))
            {
                Debug.LogWarning("ManagerBase: no table for " + fileName);
                return false;
            }
            ((ManagerBase)Activator.CreateInstance(type)).Load(fileName, ParseCsv(csv));
            return true;
        }

        /// <summary>
        /// Calls Setup for every file of the dictionary (file name -> CSV text).
        /// </summary>
        public static void SetupAll(Dictionary<string, string> datas)
        {
            foreach (KeyValuePair<string, string> pair in datas)
            {
                Setup(pair.Key, pair.Value);
            }
        }

        protected abstract void Load(string fileName, List<string[]> records);

        /// <summary>
        /// CSV を行ごとのフィールドに分ける。Fields are comma separated; a quoted field may hold
        /// commas, line breaks and doubled quotes. Empty lines are dropped.
        /// </summary>
        public static List<string[]> ParseCsv(string text)
        {
            List<string[]> records = new List<string[]>();
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            int i = (text.Length > 0 && text[0] == '\uFEFF') ? 1 : 0;
            for (; i <= text.Length; i++)
            {
                bool end = i == text.Length;
                char c = end ? '\n' : text[i];
                if (quoted && !end)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Length = 0;
                }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    fields.Add(field.ToString());
                    field.Length = 0;
                    if (fields.Count > 1 || fields[0].Length > 0)
                    {
                        records.Add(fields.ToArray());
                    }
                    fields.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            return records;
        }

        /// <summary>
        /// Converts one CSV cell to a member type. An empty cell gives the type's default (null for string);
        /// bool takes 0/1/true/false, an enum its number or name.
        /// </summary>
        public static object ConvertValue(string s, Type type)
        {
            if (s.Length == 0)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return s;
            }
            if (type == typeof(bool))
            {
                return s == "0" ? false : s == "1" ? true : bool.Parse(s);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, s, true);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(s, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }
    }
}
