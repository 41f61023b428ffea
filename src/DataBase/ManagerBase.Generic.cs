/*
 * Per-table storage and CSV loading. The static list, id map and instance belong to each closed
 * generic type, so every table keeps its own. Load maps header names to public fields or
 * properties by reflection, builds fresh rows, and then swaps them in together with the instance.
 * Id lookups use the first column's raw text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DataBase
{
    /// <summary>
    /// テーブルの基底。TTable is the table class itself, TRow its row class.
    /// Rows keep the file's order; the first column is the row's id for Get/ContainsId.
    /// A record whose field count differs from the header is skipped and logged; a cell that
    /// does not convert leaves its member at the default and is logged.
    /// </summary>
    public abstract class ManagerBase<TTable, TRow> : ManagerBase
        where TTable : ManagerBase<TTable, TRow>, new()
        where TRow : new()
    {
        private static TTable instance;
        private static List<TRow> rows = new List<TRow>();
        private static Dictionary<string, TRow> ids = new Dictionary<string, TRow>();

        /// <summary>
        /// The loaded table (an empty one before loading).
        /// </summary>
        public static TTable Instance
        {
            // Before any load, this creates an empty table. A later Load replaces it with the
            // loading object.
            get { return instance ?? (instance = new TTable()); }
        }

        public static bool IsExistInstance
        {
            get { return instance != null; }
        }

        public static List<TRow> AllData
        {
            get { return rows; }
        }

        /// <summary>
        /// Copies the rows into a new array on each call, unlike AllData, which returns the live
        /// list.
        /// </summary>
        public static TRow[] AllDataToArray
        {
            get { return rows.ToArray(); }
        }

        public static int Count
        {
            get { return rows.Count; }
        }

        /// <summary>
        /// 行を ID で取得。無ければ null
        /// </summary>
        public static TRow Get(string id)
        {
            TRow row;
            ids.TryGetValue(id, out row);
            return row;
        }

        public static TRow Get(int id)
        {
            // An int id is looked up by its decimal text, so a first cell written as 007 is not
            // found by Get(7).
            return Get(id.ToString());
        }

        public static bool ContainsId(string id)
        {
            return ids.ContainsKey(id);
        }

        protected override void Load(string fileName, List<string[]> records)
        {
            List<TRow> newRows = new List<TRow>();
            Dictionary<string, TRow> newIds = new Dictionary<string, TRow>();
            if (records.Count > 0)
            {
                string[] header = records[0];
                MemberInfo[] members = new MemberInfo[header.Length];
                for (int c = 0; c < header.Length; c++)
                {
                    // Header names are trimmed but matched case-sensitively. An unknown column
                    // maps to null, and SetMember then skips its cells.
                    MemberInfo[] found = typeof(TRow).GetMember(header[c].Trim(), MemberTypes.Field | MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance);
                    members[c] = found.Length > 0 ? found[0] : null;
                }
                for (int r = 1; r < records.Count; r++)
                {
                    string[] fields = records[r];
                    if (fields.Length != header.Length)
                    {
                        Debug.LogWarning(fileName + ": row " + r + " has " + fields.Length + " fields, header has " + header.Length + "; skipped");
                        continue;
                    }
                    TRow row = new TRow();
                    for (int c = 0; c < fields.Length; c++)
                    {
                        SetMember(row, members[c], fields[c], fileName);
                    }
                    newRows.Add(row);
                    // Keyed by the raw first cell. A repeated id keeps the later row in the map,
                    // while both rows stay in the list.
                    newIds[fields[0]] = row;
                }
            }
            // Because whole collections are swapped at the end, the rows from an earlier load stay
            // visible until this file has been fully read.
            rows = newRows;
            ids = newIds;
            instance = (TTable)this;
        }

        private static void SetMember(object row, MemberInfo member, string value, string fileName)
        {
            FieldInfo field = member as FieldInfo;
            PropertyInfo property = member as PropertyInfo;
            // Read-only properties are skipped without a warning.
            if (field == null && (property == null || !property.CanWrite))
            {
                return;
            }
            try
            {
                if (field != null)
                {
                    field.SetValue(row, ConvertValue(value, field.FieldType));
                }
                else
                {
                    property.SetValue(row, ConvertValue(value, property.PropertyType), null);
                }
            }
            catch (Exception e)
            {
                // A failed conversion only logs. The member keeps the value that new TRow() gave
                // it, and the row is still added.
                Debug.LogWarning(fileName + ": " + member.Name + " = \"" + value + "\": " + e.Message);
            }
        }
    }
}
