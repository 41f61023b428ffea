/*
 * Hashes any object by serializing it with BinaryFormatter and returning the MD5 digest as 32
 * uppercase hex characters. The object must be serializable. The hash follows the formatter's byte
 * layout, which includes type information, not only field values.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Encoders
{
	public class MD5Encoder
	{   
		public static string Encrypt(object encrypt)
		{
			string result = string.Empty; ;
			byte[] originalByte = ObjectToByteArray(encrypt);
			
			using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
			{
				result = BitConverter.ToString(md5.ComputeHash(originalByte)).Replace("-", string.Empty);
			}
			
			return result;
		}
		
		/// <summary>
		/// オブジェクトをバイト配列に変換します。
		/// </summary>
		/// <param name="objectToSerialize">バイト配列に変換するオブジェクト</param>
		/// <returns>バイト配列</returns>
		private static byte[] ObjectToByteArray(Object objectToSerialize)
		{
			//メモリストリームを作成
			MemoryStream ms = new MemoryStream();
			// The finally block closes ms only after ToArray has copied its contents, so the
			// returned array stays intact.
			BinaryFormatter bf = new BinaryFormatter();
			try
			{
				//MemoryStreamにシリアライズ
				bf.Serialize(ms, objectToSerialize);
				//バイト配列を返す
				return ms.ToArray();
			}
			catch (System.Runtime.Serialization.SerializationException serializationException)
			{
				// A serialization failure is logged and turned into a null return instead of an
				// exception.
				UnityEngine.Debug.LogError("Error occurred during serialization. Message: " + serializationException.Message);
				return null;
			}
			finally
			{
				//MemoryStreamを閉じる
				ms.Close();
			}
		}
	}
}
