/*
 * Converts by reflection between parsed JSON (IDictionary, IList and scalars) and the data
 * classes. FromJson selects the object, or the object under a key, and passes it to
 * TryFromJsonValue, which recurses through fields, lists and arrays and hands scalars to
 * JsonUtility.TryConvert. ToJson walks the other way through ToJsonValue. Both directions use
 * JsonFields, so only public instance fields take part, never properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Network
{
	/// <summary>
	/// JSON（IDictionary / IList）とデータクラスの相互変換。
	/// 公開フィールド名がそのまま JSON のキーになる。[JsonNonSerialized] のフィールドは扱わない
	/// </summary>
	public static class JsonHelper
	{
		/// <summary>
		/// data（key 指定時は data[key]）の連想配列から T を作る。
		/// JSON に無いフィールドは初期値のまま。型が合わない値があれば false。key の値が null なら null で true
		/// </summary>
		public static bool FromJson<T>(IDictionary data, out T ret, string key = null)
		{
			ret = default(T);
			IDictionary dict = data;
			if (key != null && !JsonUtility.GetData(data, key, out dict))
			{
				return false;
			}
			// A key whose value is JSON null succeeds with ret null or default, so a caller that
			// gets true may still hold a null object.
			if (key != null && data[key] == null)
			{
				return true;
			}
			object value;
			if (dict == null || !TryFromJsonValue(dict, typeof(T), out value))
			{
				return false;
			}
			ret = (T)value;
			return true;
		}

		/// <summary>
		/// obj を MiniJSON で送れる形（Dictionary / List / 数値 / 文字列）にする。key は呼び出し側が null を渡すだけで使わない
		/// </summary>
		public static object ToJson(object obj, string key = null)
		{
			return ToJsonValue(obj);
		}

		/// <summary>
		/// GetFields with Public and Instance also returns public fields declared on base classes,
		/// so a subclass carries those fields to and from JSON as well.
		/// </summary>
		private static IEnumerable<FieldInfo> JsonFields(Type type)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!field.IsDefined(typeof(JsonNonSerializedAttribute), true))
				{
					yield return field;
				}
			}
		}

		private static bool TryFromJsonValue(object value, Type type, out object result)
		{
			result = null;
			if (value == null)
			{
				// JSON null becomes 0, false or an empty struct for a value type, so a null int
				// field reads as 0 instead of failing.
				result = type.IsValueType ? Activator.CreateInstance(type) : null;
				return true;
			}
			if (type.IsInstanceOfType(value))
			{
				result = value;
				return true;
			}
			IDictionary dict = value as IDictionary;
			if (dict != null && type.IsClass)
			{
				// The true argument allows a non-public parameterless constructor. A key missing
				// from the JSON leaves its field as the constructor or initializer set it, e.g.
				// CheatPlayerData keeps its empty list.
				object obj = Activator.CreateInstance(type, true);
				foreach (FieldInfo field in JsonFields(type))
				{
					if (!dict.Contains(field.Name))
					{
						continue;
					}
					object fieldValue;
					if (!TryFromJsonValue(dict[field.Name], field.FieldType, out fieldValue))
					{
						Debug.LogWarning("JsonHelper#FromJson wrong value " + type.Name + "." + field.Name + "=[" + dict[field.Name] + "]");
						return false;
					}
					field.SetValue(obj, fieldValue);
				}
				result = obj;
				return true;
			}
			IList list = value as IList;
			// Only arrays and List<T> are built from JSON lists; any other collection type falls
			// through to TryConvert and fails.
			if (list != null && (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))))
			{
				Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList items = type.IsArray ? Array.CreateInstance(elementType, list.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < list.Count; i++)
				{
					object item;
					if (!TryFromJsonValue(list[i], elementType, out item))
					{
						return false;
					}
					if (type.IsArray) { items[i] = item; } else { items.Add(item); }
				}
				result = items;
				return true;
			}
			// A date string skips this branch and reaches Convert.ChangeType, which parses it with
			// the invariant culture.
			if (type == typeof(DateTime) && !(value is string))
			{
				// 数値の日時は Unix 秒
				result = Utility.ToDateTime(Convert.ToInt64(value, CultureInfo.InvariantCulture));
				return true;
			}
			return JsonUtility.TryConvert(value, type, out result);
		}

		private static object ToJsonValue(object value)
		{
			if (value == null || value is string || value is bool || (value.GetType().IsPrimitive))
			{
				return value;
			}
			if (value is Enum)
			{
				return Convert.ToInt64(value, CultureInfo.InvariantCulture);
			}
			if (value is DateTime)
			{
				// Dates go out as invariant text, not as the UNIX seconds that FromJson reads from
				// numbers, so reading them back takes the string path.
				return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			}
			if (value is decimal)
			{
				return value;
			}
			IDictionary dict = value as IDictionary;
			if (dict != null)
			{
				var json = new Dictionary<string, object>();
				foreach (DictionaryEntry entry in dict)
				{
					// Keys become strings by concatenation, so an int key 5 becomes "5".
					json[entry.Key + ""] = ToJsonValue(entry.Value);
				}
				return json;
			}
			IEnumerable items = value as IEnumerable;
			if (items != null)
			{
				var json = new List<object>();
				foreach (object item in items)
				{
					json.Add(ToJsonValue(item));
				}
				return json;
			}
			// Anything else is treated as a data object, e.g. a MatchPlayerData becomes a
			// dictionary of its eight fields.
			var fields = new Dictionary<string, object>();
			foreach (FieldInfo field in JsonFields(value.GetType()))
			{
				fields[field.Name] = ToJsonValue(field.GetValue(value));
			}
			return fields;
		}
	}
}
