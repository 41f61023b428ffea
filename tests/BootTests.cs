/*
 * Boots from the title to the top screen for the saved user and checks the user's nickname, player
 * count, player table and text table. The second test repeats the boot under the de-DE culture,
 * whose decimal separator is a comma, and restores the culture afterwards.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class BootTests
{
	[Fact]
	public void TitleLogsInLoadsTheDataAndOpensTheTopScreen()
	{
		using (var game = new Game())
		{
			game.BootToTop();

			Assert.Equal("Harbour Owls", GameStateManager.Instance.User.Value.nickname);
			Assert.Equal(8, GameStateManager.Instance.UserPlayers.Value.Count);
			Assert.NotNull(DataBase.Players.Get(1001));
			// The text lookup must not return the key unchanged, which shows the text table was
			// loaded.
			Assert.NotEqual("NETWORK_MESSGE_ERROR_CONNECT", DataBase.TextDataManager.Change("NETWORK_MESSGE_ERROR_CONNECT"));
		}
	}

	[Fact]
	public void ADeviceThatWritesDecimalsWithACommaAlsoLoadsTheDataAndOpensTheTopScreen()
	{
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// CurrentCulture stays swapped for the whole boot, and the finally block puts the earlier
		// culture back even when an assert throws.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			using (var game = new Game())
			{
				game.BootToTop();
				Assert.NotNull(DataBase.Players.Get(1001));
			}
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}
}
