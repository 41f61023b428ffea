/*
 * Reads typed values out of parsed JSON. GetData looks up a key and converts its value through
 * TryConvert, which JsonHelper also uses for scalars. DumpLog prints a nested structure to the
 * debug log, adding two spaces of indent per level.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Network
{
	/// <summary>
	/// デシリアライズ済み JSON（IDictionary / IList / long / double / string / bool）から値を取り出す
	/// </summary>
	public static class JsonUtility
	{
		/// <summary>
		/// key の値を T にして返す。キーが無い・変換できない時は false。JSON の null は default(T) で true
		/// </summary>
		public static bool GetData<T>(IDictionary data, object key, out T ret)
		{
			ret = default(T);
			if (!IsKeyData(data, key))
			{
				return false;
			}
			object value = data[key];
			if (value == null)
			{
				// JSON null succeeds with default(T), so a null int reads as 0 and a null object
				// as null.
				return true;
			}
			object converted;
			if (!TryConvert(value, typeof(T), out converted))
			{
				Debug.LogWarning("JsonUtility#GetData wrong type key=[" + key + "] value=[" + value + "] type=" + typeof(T).Name);
				return false;
			}
			ret = (T)converted;
			return true;
		}

		public static bool IsKeyData(IDictionary data, object key)
		{
			return data != null && key != null && data.Contains(key);
		}

		/// <summary>
		/// value を type に変換する（数値の型違い、数値の文字列、enum を含む）
		/// </summary>
		public static bool TryConvert(object value, Type type, out object converted)
		{
			converted = value;
			if (value == null || type.IsInstanceOfType(value))
			{
				return true;
			}
			try
			{
				Type target = Nullable.GetUnderlyingType(type) ?? type;
				if (target.IsEnum)
				{
					// A string is parsed as an enum member name. A number goes through
					// Enum.ToObject, which also accepts values that match no member.
					converted = value is string ? Enum.Parse(target, (string)value) : Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
					return true;
				}
				if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
				{
					// Covers conversions between number types and numeric strings, e.g. long 3 or
					// "3" to int 3. An out-of-range value such as 3000000000 for int throws, and
					// the catch below turns that into false.
					converted = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
					return true;
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>デバッグ用に中身を 1 行ずつログに出す</summary>
		public static void DumpLog(ICollection data, string indent)
		{
			if (data == null)
			{
				return;
			}
			IDictionary dict = data as IDictionary;
			if (dict != null)
			{
				foreach (DictionaryEntry entry in dict)
				{
					Dump(entry.Key + "", entry.Value, indent);
				}
				return;
			}
			int index = 0;
			foreach (object value in data)
			{
				Dump("[" + index++ + "]", value, indent);
			}
		}

		private static void Dump(string name, object value, string indent)
		{
			ICollection child = value as ICollection;
			if (child != null)
			{
				Debug.Log(indent + name + ":");
				DumpLog(child, indent + "  ");
			}
			else
			{
				Debug.Log(indent + name + "=" + value);
			}
		}
	}
}
