/*
 * Checks the encoder helpers only through their outputs. After GenerateKey, each cipher must turn
 * a string holding non-ASCII text into something different and back again. MD5 and SHA1 of "abc"
 * must come out as fixed uppercase hex digests. The XOR key must land in a range, and MD5 of an
 * array must follow both its elements and their order.
 */
using Encoders;
using Xunit;

// The hash and cipher helpers behind request checks, cheat reports and save data.
public class EncoderTests
{
	[Theory]
	[InlineData(EncoderType.DES)]
	[InlineData(EncoderType.RC2)]
	[InlineData(EncoderType.TripleDES)]
	[InlineData(EncoderType.RSA)]
	public void CipherRoundTrips(EncoderType type)
	{
		var e = new Encoder();
		// Each case builds a fresh Encoder, so a key is made for that cipher before Encrypt or
		// Decrypt is called.
		e.GenerateKey(type);
		string secret = e.Encrypt(type, "user_id=42 ｸﾗｯﾁ");
		Assert.NotEqual("user_id=42 ｸﾗｯﾁ", secret);
		Assert.Equal("user_id=42 ｸﾗｯﾁ", e.Decrypt(type, secret));
	}

	[Fact]
	public void HashesAreUppercaseHexWithoutDashes()
	{
		var e = new Encoder();
		Assert.Equal("900150983CD24FB0D6963F7D28E17F72", e.Encrypt(EncoderType.MD5, "abc"));
		Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", e.Encrypt(EncoderType.SHA1, "abc"));
	}

	[Fact]
	public void XorKeyIsInRangeAndUndoesItself()
	{
		var e = new Encoder();
		e.GenerateKey(EncoderType.XOR);
		int key = int.Parse(e.random_number);
		// The key is read back as text through random_number and parsed, so it must be a plain
		// decimal integer.
		Assert.InRange(key, 137, 99999);
		Assert.NotEqual(1234, e.XORTransform(1234));
		Assert.Equal(1234, e.XORTransform(e.XORTransform(1234)));
	}

	[Fact]
	public void Md5OfAnObjectDependsOnItsContent()
	{
		Assert.Equal(MD5Encoder.Encrypt(new[] { 1, 2 }), MD5Encoder.Encrypt(new[] { 1, 2 }));
		// The same elements in another order must give another digest, so the hash has to cover
		// content in sequence.
		Assert.NotEqual(MD5Encoder.Encrypt(new[] { 1, 2 }), MD5Encoder.Encrypt(new[] { 2, 1 }));
	}
}
