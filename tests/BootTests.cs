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
			Assert.NotEqual("NETWORK_MESSGE_ERROR_CONNECT", DataBase.TextDataManager.Change("NETWORK_MESSGE_ERROR_CONNECT"));
		}
	}
}
