/*
 * Static helpers for the network code: Unix-second conversion and countdown text, a reflective
 * ToString that the data classes use, random strings and emoji detection, SHA-256 and MD5 hex
 * hashing, file save and load with an optional .bak copy, a BinaryFormatter deep copy, and Unity
 * transform helpers. The time helpers all go through UnixEpochDateTime in UTC before any local
 * conversion. EasySave, EasyLoad and EasyDelete share one directory, fileName and backup
 * convention, so a file saved with backup can be read back from its .bak when the main file fails,
 * and both are deleted together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// 通信・ファイル・日時などの汎用処理
	/// Server times are Unix seconds.
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// Kind is Utc, so the times built from it convert correctly with ToLocalTime.
		/// </summary>
		public static readonly DateTime UnixEpochDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		#region 日時

		/// <summary>Unix 秒 → UTC 日時</summary>
		public static DateTime ToUtcDateTime(long unixTime)
		{
			// Example: 3600 gives one hour past the epoch in UTC; AddSeconds throws if the result
			// leaves DateTime's range.
			return UnixEpochDateTime.AddSeconds(unixTime);
		}

		/// <summary>Unix 秒 → ローカル日時</summary>
		public static DateTime ToDateTime(this long unixTime)
		{
			// The result depends on the device's time zone, so one unixTime can show differently
			// on different devices.
			return ToUtcDateTime(unixTime).ToLocalTime();
		}

		public static DateTime ToDateTime(this int unixTime)
		{
			return ToDateTime((long)unixTime);
		}

		/// <summary>Unix 秒 → 表示用のローカル日時文字列</summary>
		public static string ToDateTimeString(long unixTime)
		{
			return ToDateTime(unixTime).ToString("yyyy/MM/dd HH:mm");
		}

		/// <summary>期限までの残り時間の表示（日・時間・分のうち最大の単位）</summary>
		public static string GetTimeLimitText(DateTime limit)
		{
			// Converting limit to UTC first lets callers pass local or UTC times; a past limit
			// gives a negative span.
			TimeSpan span = limit.ToUniversalTime() - DateTime.UtcNow;
			// Example: 1 day 5 hours left gives TotalDays 1.2, and Days 1 shows 残り1日; 1.9 days
			// also shows 1.
			if (span.TotalDays >= 1.0)
			{
				return string.Format("残り{0}日", span.Days);
			}
			if (span.TotalHours >= 1.0)
			{
				return string.Format("残り{0}時間", span.Hours);
			}
			// Under an hour shows whole minutes, clamped at 0 so an expired limit never shows a
			// negative count.
			return string.Format("残り{0}分", Math.Max(0, (int)span.TotalMinutes));
		}

		/// <summary>最終ログインが何日・何時間前か</summary>
		public static string GetLoggedInTime(DateTime loggedInAt, bool isLocalTime)
		{
			// With isLocalTime both sides are made local before subtracting; otherwise loggedInAt
			// is used as a UTC time as it is.
			TimeSpan span = isLocalTime ? DateTime.UtcNow.ToLocalTime() - loggedInAt.ToLocalTime() : DateTime.UtcNow - loggedInAt;
			if (span.Days > 0)
			{
				return TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_LASTLOGIN_DAY", "{0}日前/", span.Days);
			}
			if (span.Hours > 0)
			{
				return TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_LASTLOGIN_HOURS", "{0}時間前/", span.Hours);
			}
			// Under an hour, and also a future loggedInAt whose span is negative, gets the fixed
			// under-an-hour text.
			return TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_LASTLOGIN_MINUTE", "１時間未満前/");
		}

		#endregion

		#region 文字列・数値

		/// <summary>公開フィールドとプロパティを並べたデバッグ用文字列</summary>
		public static string ToDefaultString(object obj)
		{
			// Output looks like Name { a=1, b=x, }; a null value appends nothing after '='.
			var builder = new StringBuilder(obj.GetType().Name).Append(" {");
			foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				builder.Append(' ').Append(field.Name).Append('=').Append(field.GetValue(obj)).Append(',');
			}
			foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!property.CanRead || property.GetIndexParameters().Length > 0) { continue; }
				object value;
				// A getter that throws is skipped, so one bad property doesn't break the whole
				// string.
				try { value = property.GetValue(obj, null); }
				catch (Exception) { continue; }
				builder.Append(' ').Append(property.Name).Append('=').Append(value).Append(',');
			}
			return builder.Append(" }").ToString();
		}

		/// <summary>先頭の BOM を除く（テキストアセットのキー読み込み用）</summary>
		public static string EraseUtfBom(string text)
		{
			return text.TrimStart('\uFEFF');
		}

		/// <summary>英数字のランダム文字列</summary>
		public static string GetRandomString(int length)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			var builder = new StringBuilder(length);
			for (int i = 0; i < length; i++)
			{
				// GetInt32 draws from a cryptographic generator and picks each of the 62
				// characters with equal chance.
				builder.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
			}
			return builder.ToString();
		}

		/// <summary>最初の絵文字の位置。無ければ -1</summary>
		public static int IdxEmojiInString(string text)
		{
			// Returns a UTF-16 char index, so for a surrogate pair it is the index of its first
			// half; an empty string gives -1.
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				// Surrogate pairs (U+10000 and up) and the BMP symbol/dingbat block.
				if (char.IsSurrogate(c) || (c >= '\u2600' && c <= '\u27BF'))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>数値を上の桁から 1 桁ずつに分ける（例: 120 → {1, 2, 0}）</summary>
		public static int[] GetNumbersDivideIntoDigit(int number)
		{
			// The sign is dropped, so -120 gives {1, 2, 0}; Math.Abs throws OverflowException for
			// int.MinValue.
			string digits = Math.Abs(number).ToString();
			var result = new int[digits.Length];
			for (int i = 0; i < digits.Length; i++)
			{
				result[i] = digits[i] - '0';
			}
			return result;
		}

		public static bool IsNullOrEmpty<T>(List<T> list)
		{
			return list.IsNullOrEmpty();
		}

		#endregion

		#region ハッシュ

		public static byte[] CalcSha256(byte[] data)
		{
			return SHA256.HashData(data);
		}

		/// <summary>小文字の 16 進文字列</summary>
		public static string BytesToHexString(byte[] bytes)
		{
			// Convert.ToHexString gives uppercase, so it is lowered: {0xAB, 0x01} gives "ab01".
			return Convert.ToHexString(bytes).ToLowerInvariant();
		}

		/// <summary>ファイルの MD5（小文字 16 進）。ファイルが無ければ空文字</summary>
		public static string GetFileHash(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return string.Empty;
			}
			using (FileStream stream = File.OpenRead(path))
			{
				return BytesToHexString(MD5.HashData(stream));
			}
		}

		#endregion

		#region ファイル

		/// <summary>データ保存先</summary>
		public static string GetDocumentPath()
		{
			return Application.persistentDataPath;
		}

		/// <summary>ユーザー ID など端末外に出さないファイルの保存先</summary>
		public static string GetPrivatePath()
		{
			return Path.Combine(Application.persistentDataPath, "private");
		}

		/// <summary>
		/// write でファイルに書く。一時ファイルに書いてから置き換えるので、失敗しても前の内容が残る。
		/// backup なら前の内容を .bak に残す（EasyLoad が読めない時に使う）
		/// </summary>
		public static bool EasySave(string directory, string fileName, bool backup, Func<Stream, bool> write)
		{
			string path = Path.Combine(directory, fileName);
			// Writing to a sibling .tmp first means path is replaced only after write has
			// succeeded.
			string temp = path + ".tmp";
			try
			{
				Directory.CreateDirectory(directory);
				bool success;
				using (FileStream stream = File.Create(temp))
				{
					success = write(stream);
				}
				if (!success)
				{
					File.Delete(temp);
					return false;
				}
				if (backup && File.Exists(path))
				{
					// The copy is taken before the move, so .bak holds the contents from before
					// this save.
					File.Copy(path, path + ".bak", true);
				}
				File.Move(temp, path, true);
				return true;
			}
			catch (Exception e)
			{
				// Any IO error, including one thrown by write, is logged and reported as false.
				Debug.LogWarning("Utility#EasySave fail path=[" + path + "] e=" + e.Message);
				return false;
			}
		}

		/// <summary>read でファイルを読む。読めなければ backup の .bak を試す</summary>
		public static bool EasyLoad(string directory, string fileName, bool backup, Func<Stream, bool> read)
		{
			string path = Path.Combine(directory, fileName);
			// The .bak is tried only when backup is set and the main file is missing, throws, or
			// read returns false.
			return Load(path, read) || (backup && Load(path + ".bak", read));
		}

		public static void EasyDelete(string directory, string fileName, bool backup)
		{
			string path = Path.Combine(directory, fileName);
			if (File.Exists(path)) { File.Delete(path); }
			if (backup && File.Exists(path + ".bak")) { File.Delete(path + ".bak"); }
		}

		private static bool Load(string path, Func<Stream, bool> read)
		{
			if (!File.Exists(path))
			{
				return false;
			}
			try
			{
				using (FileStream stream = File.OpenRead(path))
				{
					return read(stream);
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("Utility#EasyLoad fail path=[" + path + "] e=" + e.Message);
				return false;
			}
		}

		/// <summary>シリアライズ可能なオブジェクトの複製（中身ごと）</summary>
		public static object DeepCopy(object source)
		{
			// BinaryFormatter needs every object in the graph marked [Serializable]; otherwise
			// Serialize throws.
			var formatter = new BinaryFormatter();
			using (var stream = new MemoryStream())
			{
				formatter.Serialize(stream, source);
				stream.Position = 0;
				return formatter.Deserialize(stream);
			}
		}

		#endregion

		#region GameObject

		/// <summary>親を付け替え、ローカルの位置・回転・拡大を初期値にする</summary>
		public static void SetParent(GameObject child, GameObject parent)
		{
			SetParent(child, parent.transform);
		}

		public static void SetParent(GameObject child, Component parent)
		{
			Transform transform = child.transform;
			// Setting parent keeps the world position, so the local values are reset right after
			// to place the child at the parent's origin.
			transform.parent = parent.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}

		/// <summary>子から T を探す。includeInactive なら非アクティブの子も含める</summary>
		public static T GetComponentInChildren<T>(Component component, bool includeInactive) where T : Component
		{
			// GetComponentsInChildren also searches the component's own GameObject; with no match
			// the result is null.
			T[] components = component.GetComponentsInChildren<T>(includeInactive);
			return components.Length > 0 ? components[0] : null;
		}

		#endregion
	}
}
