using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>The special match, the raid and its ranking, friendly and unfriendly matches.</summary>
[Collection("game")]
public class MatchModesTests
{
	[Fact]
	public void ASpecialMatchIsPickedFromItsGroupPaidForAndPlayedFromTheTeamScene()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			var scene = OpenSpecialMatch(game, out var groups, out var detail);

			// The group list shows the state's special match group after its raid group; a touch opens its matches.
			MatchGroup row = Get<System.Collections.Generic.List<MatchGroup>>(groups, "groupItems")[1];
			Assert.IsType<Network.SpecialMatchGroupData>(row.GroupData);
			row.OnSelectGroup();
			game.RunUntil(() => Settled(scene) && detail.gameObject.activeSelf);
			MatchItem item = Get<System.Collections.Generic.List<MatchItem>>(detail, "matchItems")[0];
			Assert.Equal(101, Get<DataBase.SpecialMatchData>(item, "data").special_match_id);

			// The match costs 3 of the 10 match points: the opponent is the master's team and the team scene opens.
			item.OnSelectItem();
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");
			var state = GameStateManager.Instance;
			Assert.Equal(101, state.SpecialMatchId);
			Assert.Equal(GameDecisions.StateTypes.MatchType.SpecialMatch, TeamUtility._MatchType);
			Assert.Equal(new[] { 1006, 1002, 1003, 1004, 1005 }, state.OpponentPlayers.Select(p => p.player_id));
			Assert.Equal(2, state.OpponentUser.original_team_id);
		}
	}

	[Fact]
	public void ARaidBossIsChallengedWithTheTeamAtTheMatchPointsItsRaritiesCost()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			var scene = OpenSpecialMatch(game, out var groups, out var detail);
			// The raid group is listed first, for the user has a result in it.
			MatchGroup row = Get<System.Collections.Generic.List<MatchGroup>>(groups, "groupItems")[0];
			Assert.IsType<Network.RaidGroupData>(row.GroupData);
			row.OnSelectGroup();
			game.RunUntil(() => Settled(scene) && detail.gameObject.activeSelf);
			Assert.Equal("5000/5000", Get<UILabel>(detail, "raidHp").text);
			var state = GameStateManager.Instance;
			// Base 2 plus 10% of the team's rarity sum (ten), rounded down.
			Assert.Equal(3, state.RaidCost);

			detail.OnClickRaidStart();
			game.RunUntil(() => state.TransactionId != null);
			// The points come back one each 300 seconds: three to come.
			Assert.InRange((int)SavedUser(game)["user"]["match_point_recovers_at"] - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 601, 900);
			Assert.Equal(1, state.SpecialMatchId);
			Assert.Equal(new[] { 1007, 1002, 1003, 1004, 1005 }, state.OpponentPlayers.Select(p => p.player_id));
			var match = SavedUser(game)["match_transaction"];
			Assert.Equal("raid", (string)match["kind"]);
			Assert.Equal(state.RaidBaseTotalPower, (int)match["team_power"]);
		}
	}

	[Fact]
	public void TheRaidRankingListsTheUsersByTheirRaidPointsAPageAtATime()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			var scene = OpenSpecialMatch(game, out var groups, out var detail);
			var ranking = (RaidRankingView)Get<MatchViewBase[]>(scene, "views")[2];
			var top = Get<RaidRankingSubViewRanking>(ranking, "m_subViewTopRank");
			var adapter = Get<RaidRankingListAdapter>(top, "m_listAdapter");
			Get<System.Collections.Generic.List<MatchGroup>>(groups, "groupItems")[0].OnSelectGroup();
			game.RunUntil(() => Settled(scene) && detail.gameObject.activeSelf);

			detail.OnRanking();
			game.RunUntil(() => Settled(scene) && !top.IsBusy && adapter.ItemCount > 0);
			// One user a page: the other user's 1200 points lead; the player is unranked at 0 behind.
			Assert.Equal("1", Get<UILabel>(top, "m_pageNum").text);
			Assert.Equal("River Foxes", Get<UILabel>(adapter.GetListContent(0).GetComponentInChildren<RaidRankingListItemRank>(), "m_OwnerName").text);
			Assert.Equal(2, ranking.m_lastMyRank);
			Assert.True(Get<GameObject>(top, "m_groupNextButton").activeSelf);

			top.OnPageNext();
			game.RunUntil(() => !top.IsBusy);
			Assert.Equal("2", Get<UILabel>(top, "m_pageNum").text);
			Assert.Equal("Harbour Owls", Get<UILabel>(adapter.GetListContent(0).GetComponentInChildren<RaidRankingListItemRank>(), "m_OwnerName").text);
			Assert.False(Get<GameObject>(top, "m_groupNextButton").activeSelf);
		}
	}

	[Fact]
	public void AFriendlyMatchOpponentIsTakenFromTheOtherUsersAndItsTeamFetchedBeforeTheTeamScene()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			var scene = OpenFriendlyMatch(game, RENLEZA.UserMatch.UserMatchType.FriendlyMatch);
			var opponents = Get<Network.FriendlyMatchOpponentData[]>(scene, "m_opponentUsers");
			Assert.Equal(new[] { "River Foxes", "Canal Herons" }, opponents.Select(o => o.user.nickname));
			Assert.Equal(2, Get<CListPoolCreator>(scene, "m_FriendList").ListCount);

			// The training points (10) cover the match (3): the opponent's team is fetched for the match info.
			scene.OnMatchPreparation(0);
			var info = Get<RENLEZA.UserMatch.FriendlyMatchInfo>(scene, "FriendMatchInfoObj");
			var state = GameStateManager.Instance;
			game.RunUntil(() => state.OpponentUser != null && state.OpponentUser.user_id == 2 && !Singleton<FadeManager>.Instance.IsRunning);
			Assert.Equal(new[] { 8, 9, 10, 11, 12 }, TeamUtility.GetTeamMemberArray(TeamUtility._PartnerTeamData, UserTeamCategory.StartingMember));

			game.RunUntil(() => info.CheckMoveEnd());
			info.OnClickStart();
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");
			Assert.Equal(GameDecisions.StateTypes.MatchType.FriendlyMatch, TeamUtility._MatchType);
			Assert.Equal(RENLEZA.UserMatch.UserMatchType.FriendlyMatch, RENLEZA.UserMatch.FriendlyMatchScene.CurrentUserMatchType);
		}
	}

	/// <summary>Opens the friendly (or unfriendly) match scene as the menu does, with its opponent list wired, once the opponents and results are in.</summary>
	internal static RENLEZA.UserMatch.FriendlyMatchScene OpenFriendlyMatch(Game game, RENLEZA.UserMatch.UserMatchType type)
	{
		RENLEZA.UserMatch.FriendlyMatchScene.InitialUserMatchType = type;
		GotoScene(game, GameScene.FriendlyMatch);
		game.RunUntil(() => Application.loadedLevelName == "FriendlyMatchScene");
		var scene = (RENLEZA.UserMatch.FriendlyMatchScene)Object.FindObjectOfType(typeof(RENLEZA.UserMatch.FriendlyMatchScene));
		Set(Get<CListPoolCreator>(scene, "m_FriendList"), "m_itemPrefab", Resources.Load("FriendlyMatchListItem"));
		Set(Get<CListPoolCreator>(scene, "m_FriendResultList"), "m_itemPrefab", Resources.Load("FriendlyMatchListItem"));
		game.RunUntil(() => Get<bool>(scene, "m_isMsgGetResultStart") && Get<Network.FriendlyMatchResultData[]>(scene, "m_matchResultUsers") != null
			&& NetworkManager.Instance.ProcessCount == 0 && !Singleton<FadeManager>.Instance.IsRunning);
		return scene;
	}

	/// <summary>Opens the special match scene from the top as the menu does, with the group list, match detail and raid ranking views wired.</summary>
	internal static SpecialMatchScene OpenSpecialMatch(Game game, out MatchGroupView groups, out MatchDetailView detail)
	{
		GotoScene(game, GameScene.SpecialMatch);
		game.RunUntil(() => Application.loadedLevelName == "SpecialMatchScene");
		var scene = (SpecialMatchScene)Object.FindObjectOfType(typeof(SpecialMatchScene));
		groups = Part<MatchGroupView>();
		detail = Part<MatchDetailView>();
		Set(groups, "groupPrefab", Resources.Load("MatchGroup"));
		Set(detail, "matchItemPrefab", Resources.Load("MatchItem"));
		var ranking = Part<RaidRankingView>();
		Set(Get<RaidRankingListAdapter>(Get<RaidRankingSubViewRanking>(ranking, "m_subViewTopRank"), "m_listAdapter"), "m_rankItemPrefab", Resources.Load("RaidRankingListItemRank"));
		Set(scene, "views", new MatchViewBase[] { groups, detail, ranking });
		Set(scene, "currentView", groups);
		var list = groups;
		// The scene is ready once its first view is set up and its fade in is over.
		game.RunUntil(() => list.gameObject.activeSelf && GrandMenuManager.Instance.BackCallback != null && Settled(scene));
		return scene;
	}

	/// <summary>No view slides and no fade runs: the screen takes touches.</summary>
	internal static bool Settled(SpecialMatchScene scene)
	{
		return !Get<bool>(scene, "isMove") && !Singleton<FadeManager>.Instance.IsRunning;
	}

	/// <summary>Goes to a scene as the menu does, once the top screen's start has finished.</summary>
	internal static void GotoScene(Game game, GameScene scene)
	{
		game.RunUntil(() => !GameStateManager.Instance.IsStartGaming && NetworkManager.Instance.ProcessCount == 0);
		GameStateManager.Instance.GotoSceneFromMenu(scene);
	}

	/// <summary>A live copy of the prefab that a component class names, with its serialized parts.</summary>
	internal static T Part<T>() where T : Component
	{
		return ((GameObject)Object.Instantiate(Resources.Load(typeof(T).Name))).GetComponent<T>();
	}

	internal static JsonObject SavedUser(Game game, int id = 1)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")))["users"][id.ToString()].AsObject();
	}

	internal static T Get<T>(object o, string field)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
			{
				return (T)f.GetValue(o);
			}
		}
		throw new MissingFieldException(field);
	}

	internal static void Set(object o, string field, object value)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
			{
				f.SetValue(o, value);
				return;
			}
		}
		throw new MissingFieldException(field);
	}
}
