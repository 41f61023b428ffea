/*
 * Wraps .NET symmetric ciphers, RSA, hashes and an integer XOR behind one EncoderType switch.
 * GenerateKey fills Key and IV (Base64 for symmetric ciphers, key XML for RSA), or random_number
 * for XOR. Encrypt, Decrypt and XORTransform read those properties, so GenerateKey or manual
 * assignment must come first, with the same type. Encrypt returns Base64 ciphertext or an
 * uppercase hex digest, and Decrypt takes Base64 and returns UTF-8 text. Types a method has no
 * case for give an empty string.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Encoders
{
	/// <summary>
	/// 暗号化を行うクラス
	/// </summary>
	public class Encoder
	{
		/// <summary>
		/// 暗号化・複合化に利用するキーを取得・設定する
		/// </summary>
		public string Key
		{
			// Holds Base64 key bytes for DES, RC2 and TripleDES, and the full RSA key XML,
			// including private parameters, for RSA.
			set;
			get;
		}

		/// <summary>
		/// 利用する初期化ベクトルを取得・設定する
		/// </summary>
		public string IV
		{
			// Base64 IV for the symmetric ciphers; GenerateKey sets it to empty for RSA.
			set;
			get;
		}

		/// <summary>
		/// 暗号化に利用する乱数
		/// </summary>
		public string random_number
		{
			// Decimal string used by XOR; XORTransform parses it on every call, so it must be set
			// and numeric.
			set;
			get;
		}

		/// <summary>
		/// キーと初期化ベクトルを生成する
		/// </summary>
		/// <param name="type">利用する暗号化</param>
		public void GenerateKey(EncoderType type)
		{ 
			// Each branch overwrites only the properties it uses: XOR leaves Key and IV untouched,
			// and the other branches leave random_number as it was.
			switch(type)
			{
				//DES暗号
				case EncoderType.DES:
				DESCryptoServiceProvider d3 = new DESCryptoServiceProvider();
				try
				{
					d3.GenerateIV();
					IV = Convert.ToBase64String(d3.IV);
					// The IV and key come from the same provider instance, so their sizes match
					// that algorithm's defaults.
					d3.GenerateKey();
					Key = Convert.ToBase64String(d3.Key);
				}
				finally
				{
					if(d3 != null)
					((IDisposable)d3).Dispose();
				}
				break;

                //RC暗号
                case EncoderType.RC2:
					RC2CryptoServiceProvider rc2 = new RC2CryptoServiceProvider();
					try
					{
						rc2.GenerateIV();
						IV = Convert.ToBase64String(rc2.IV);
						rc2.GenerateKey();
						Key = Convert.ToBase64String(rc2.Key);
					}
					finally
					{
						if (rc2 != null)
							((IDisposable)rc2).Dispose();
					}
                    break;

                //トリプルDES
                case EncoderType.TripleDES:
					TripleDESCryptoServiceProvider t3 = new TripleDESCryptoServiceProvider();
					try
					{
						t3.GenerateIV();
						IV = Convert.ToBase64String(t3.IV);
						t3.GenerateKey();
						Key = Convert.ToBase64String(t3.Key);
					}
					finally
					{
						if (t3 != null)
							((IDisposable)t3).Dispose();
                    }
					break;

                //RSA暗号
				case EncoderType.RSA:
					RSACryptoServiceProvider r = new RSACryptoServiceProvider();
					try
					{
						IV = string.Empty;
						// Passing true includes the private parameters, so one Key string serves
						// both Encrypt and Decrypt.
						Key = r.ToXmlString(true);
					}
					finally
					{
						if (r != null)
							((IDisposable)r).Dispose();
					}
					break;

				//XOR
				case EncoderType.XOR:
					byte[] randomBytes = new byte[4];
					RandomNumberGenerator rng = RandomNumberGenerator.Create();
					rng.GetBytes(randomBytes);
					// Maps a random 32-bit value into 137..99999: the modulo gives 0..99862, and
					// adding 137 shifts the range. For a raw value of 100000, 100000 % 99863 =
					// 137, and 137 + 137 = 274.
					random_number = (137 + (int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)(100000 - 137))).ToString() ;
					break;
			}
		}

		/// <summary>
		/// Data Xor Lib 
		/// </summary>
		/// <param name="number"></param>
		/// <returns></returns>
		public int XORTransform( int number )
		{
			// Applying the same XOR twice restores the input, for example 5 ^ 274 ^ 274 = 5, so
			// one call encodes and a second call decodes. int.Parse throws if random_number is not
			// numeric.
			return number ^ int.Parse( random_number );
		}


		/// <summary>
		/// 暗号化を行う
		/// </summary>
		/// <param name="type">暗号化のタイプ</param>
		/// <param name="encrypt">暗号化される文字列</param>
		/// <returns>暗号化された文字列</returns>
		public string Encrypt(EncoderType type, string encrypt)
		{
			//結果
			string result = string.Empty;
			//文字列をbyte配列に変換する
			byte[] originalByte = Encoding.UTF8.GetBytes(encrypt);

            switch (type)
            {
                //DES暗号
                case EncoderType.DES:
					DESCryptoServiceProvider d3 = new DESCryptoServiceProvider();
					try
					{
						//文字列をキーをbyteに変換
						byte[] KEY = Convert.FromBase64String(Key);
						byte[] InitVecter = Convert.FromBase64String(IV);

						using (MemoryStream memStream = new MemoryStream())
						{
							using (CryptoStream crypStream = new CryptoStream(memStream, d3.CreateEncryptor(KEY, InitVecter), CryptoStreamMode.Write))
							{
								//Streamに書き込むことで暗号化
								crypStream.Write(originalByte, 0, originalByte.Length);
								// Pads and writes the last block; reading memStream before this
								// call would miss the tail of the ciphertext.
								crypStream.FlushFinalBlock();
								//Stream内のデータを文字列で返す
								result = Convert.ToBase64String(memStream.ToArray());
							}
						}
					}
					finally
					{
						if (d3 != null)
							((IDisposable)d3).Dispose();
					}
					break;

                //RC暗号
                case EncoderType.RC2:
					RC2CryptoServiceProvider rc2 = new RC2CryptoServiceProvider();
					try
					{
						byte[] KEY = Convert.FromBase64String(Key);
						byte[] InitVecter = Convert.FromBase64String(IV);

						using (MemoryStream memStream = new MemoryStream())
						{
							using (CryptoStream crypStream = new CryptoStream(memStream, rc2.CreateEncryptor(KEY, InitVecter), CryptoStreamMode.Write))
							{
								crypStream.Write(originalByte, 0, originalByte.Length);
								crypStream.FlushFinalBlock();
								result = Convert.ToBase64String(memStream.ToArray());
							}
						}
					}
					finally
					{
						if (rc2 != null)
							((IDisposable)rc2).Dispose();
					}
					break;

				//トリプルDES
				case EncoderType.TripleDES:
					TripleDESCryptoServiceProvider t3 = new TripleDESCryptoServiceProvider();
					try
					{
						byte[] KEY = Convert.FromBase64String(Key);
						byte[] InitVecter = Convert.FromBase64String(IV);

						using (MemoryStream memStream = new MemoryStream())
						{
							using (CryptoStream crypStream = new CryptoStream(memStream, t3.CreateEncryptor(KEY, InitVecter), CryptoStreamMode.Write))
							{
								crypStream.Write(originalByte, 0, originalByte.Length);
								crypStream.FlushFinalBlock();
								result = Convert.ToBase64String(memStream.ToArray());
							}
						}
					}
					finally
					{
						if (t3 != null)
							((IDisposable)t3).Dispose();
					}
					break;

				//RSA暗号
				case EncoderType.RSA:
					RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
					try
					{
					    rsa.FromXmlString(Key);
		                // false selects PKCS#1 v1.5 padding instead of OAEP, and Decrypt passes
		                // the same flag. The plaintext size is bounded by the key size.
		                result = Convert.ToBase64String(rsa.Encrypt(originalByte, false));
                    }
					finally
					{
						if (rsa != null)
							((IDisposable)rsa).Dispose();
					}
					break;

                //MD5ハッシュ関数
                case EncoderType.MD5:
					MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
					try
					{
						// The digest is hex without dashes: 16 bytes give 32 uppercase characters.
						result = BitConverter.ToString(md5.ComputeHash(originalByte)).Replace("-", string.Empty);
					}
					finally
					{
						if (md5 != null)
							((IDisposable)md5).Dispose();
					}
					break;

                //SHA1ハッシュ関数
                case EncoderType.SHA1:
					SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
					try
					{
						// The 20-byte SHA1 digest gives 40 hex characters.
						result = BitConverter.ToString(sha1.ComputeHash(originalByte)).Replace("-", string.Empty);
					}
					finally
					{
						if (sha1 != null)
							((IDisposable)sha1).Dispose();
					}
					break;
			}

			// Types with no case here, such as XOR, return the empty string.
			return result;
		}

		/// <summary>
		/// 複合化を行う
		/// </summary>
		/// <param name="type">暗号化のタイプ</param>
		/// <param name="decrypt">複合化される文字列</param>
		/// <returns>複合化された文字列</returns>
		public string Decrypt(EncoderType type, string decrypt)
		{
			//結果
			string result = string.Empty;
			
			//文字列をbyte型に変換する
			byte[] originalByte = Convert.FromBase64String(decrypt);

            switch (type)
            {
                //DES暗号
                case EncoderType.DES:
					DESCryptoServiceProvider d3 = new DESCryptoServiceProvider();
					try
					{
						//文字列をキーをbyteに変換
						byte[] KEY = Convert.FromBase64String(Key);
						byte[] InitVecter = Convert.FromBase64String(IV);

						using (MemoryStream memStream = new MemoryStream())
						{
							using (CryptoStream crypStream = new CryptoStream(memStream, d3.CreateDecryptor(KEY, InitVecter), CryptoStreamMode.Write))
							{
								//Streamに書き込むことで複合化
								crypStream.Write(originalByte, 0, originalByte.Length);
								crypStream.FlushFinalBlock();
								//Stream内のデータを文字列で返す
								result = Encoding.UTF8.GetString(memStream.ToArray());
							}
						}
					}
					finally
					{
						if (d3 != null)
							((IDisposable)d3).Dispose();
					}
					break;

                //RC暗号
                case EncoderType.RC2:
					RC2CryptoServiceProvider rc2 = new RC2CryptoServiceProvider();
					try
					{
						//文字列をキーをbyteに変換
						byte[] KEY = Convert.FromBase64String(Key);
						byte[] InitVecter = Convert.FromBase64String(IV);

						using (MemoryStream memStream = new MemoryStream())
						{
							using (CryptoStream crypStream = new CryptoStream(memStream, rc2.CreateDecryptor(KEY, InitVecter), CryptoStreamMode.Write))
							{
								//Streamに書き込むことで複合化
								crypStream.Write(originalByte, 0, originalByte.Length);
								crypStream.FlushFinalBlock();
								//Stream内のデータを文字列で返す
								result = Encoding.UTF8.GetString(memStream.ToArray());
							}
						}
					}
					finally
					{
						if (rc2 != null)
							((IDisposable)rc2).Dispose();
					}
					break;

				//トリプルDES
				case EncoderType.TripleDES:
					TripleDESCryptoServiceProvider t3 = new TripleDESCryptoServiceProvider();
					try
					{
						//文字列をキーをbyteに変換
						byte[] KEY = Convert.FromBase64String(Key);
						byte[] InitVecter = Convert.FromBase64String(IV);

						using (MemoryStream memStream = new MemoryStream())
						{
							using (CryptoStream crypStream = new CryptoStream(memStream, t3.CreateDecryptor(KEY, InitVecter), CryptoStreamMode.Write))
							{
								//Streamに書き込むことで複合化
								crypStream.Write(originalByte, 0, originalByte.Length);
								crypStream.FlushFinalBlock();
								//Stream内のデータを文字列で返す
								result = Encoding.UTF8.GetString(memStream.ToArray());
							}
						}
					}
					finally
					{
						if (t3 != null)
							((IDisposable)t3).Dispose();
					}
					break;

				//RSA暗号
				case EncoderType.RSA:
					RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
					try
					{
						rsa.FromXmlString(Key);
						// Key must contain the private parameters, as GenerateKey(RSA) produces.
						result = Encoding.UTF8.GetString(rsa.Decrypt(originalByte, false));
		            }
					finally
					{
						if (rsa != null)
							((IDisposable)rsa).Dispose();
					}
					break;
			}

			// MD5 and SHA1 are one-way and have no case here, so they return the empty string.
			return result;
        }
	}
}
