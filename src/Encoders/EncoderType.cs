namespace Encoders
{
	/// <summary>
	/// Encoder の暗号化・ハッシュの種類
	/// </summary>
	public enum EncoderType
	{
		DES,
		RC2,
		TripleDES,
		RSA,
		XOR,
		MD5,
		SHA1,
	}
}
