/*
 * Checks that each unsupported symbol becomes one character and null stays null.
 */
using Xunit;

public class TextNormalizerTests
{
	[Fact]
	public void ReplacesTheSymbolsTheFontLacksOneForOne()
	{
		Assert.Equal("\\100 ￡5 a~b ･x", TextNormalizer.Normalize("¥100 £5 a〜b •x"));
		Assert.Null(TextNormalizer.Normalize(null));
	}
}
