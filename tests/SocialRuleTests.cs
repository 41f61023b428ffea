using DataBase;
using Network;
using UnityEngine;
using Xunit;
using static SocialTests;

/// <summary>The rules the social jobs rest on: the server's refusals the screens show, the trade checks.</summary>
[Collection("game")]
public class SocialRuleTests
{
	[Fact]
	public void AProfileOfAnUnknownUserIsAnErrorDialogThatLeadsBackToTheRanking()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
			var view = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/ArenaRankingView"))).GetComponent<ArenaRankingView>();
			view.DispUserTeamInfo(99);
			game.RunUntil(() => DialogMessage() != null);

			Assert.Equal(TextDataManagerBase<TextResources>.Change("COMMON_ERROR_MESSAGE"), DialogMessage());
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			Assert.True(((GameObject)Get(view, "m_groupTop")).activeSelf);
			Assert.False((bool)Get(view, "m_dispOwnerDetail"));
		}
	}

	[Fact]
	public void DecliningOnAStaleProfileOfSomeoneAlreadyAcceptedShowsTheyAreAFriend()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			OwnerDetail stale = OpenProfile(game, 2);
			OpenProfile(game, 2).OnCenterClick();
			Answer(game, TextDataManagerBase<TextResources>.Change("FRIEND_CONNECTION_ASSENT_MESSAGE"));
			Answer(game, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_ASSENT_RESULT_MESSAGE", "承認しました No TextResoource"));

			stale.OnLeftClick();
			Answer(game, TextDataManagerBase<TextResources>.Change("FRIEND_CONNECTION_NEGATIVE_MESSAGE"));
			game.RunUntil(() => DialogMessage() != null);
			Assert.Equal(TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_EXECUTED_MESSAGE_FRIEND", "既にフレンドです No TextResoource"), DialogMessage());
			Assert.True((bool)Saved(game)["friendships"][0]["accepted"]);
		}
	}
}
