using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using static Game;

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

			// The match from the team screen (special_match/begin_match) to its end back in this scene (save_match) and the result.
			MatchTests.PressStart(MatchTests.OpenTeamScreen(game));
			MatchTests.PlayToTheEnd(game);
			Assert.Equal("SpecialMatchScene", Application.loadedLevelName);
			var special = (SpecialMatchScene)Object.FindObjectOfType(typeof(SpecialMatchScene));
			var views = WireViews(special);
			var result = WireResultView(Get<ResultView>(special, "resultview"));
			game.RunUntil(() => result.gameObject.activeSelf && state.SaveMatchResponse != null);
			Assert.IsType<Network.MessageSpecialMatchSaveMatch>(state.SaveMatchResponse);
			bool win = state.UserScore > state.OpponentScore;
			var saved = SavedUser(game);
			Assert.Null(saved["match_transaction"]);
			// The begin took the match's 3 match points: they come back one each 300 seconds.
			Assert.InRange((int)saved["user"]["match_point_recovers_at"] - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 500, 900);
			Assert.Equal(win ? 1 : 0, (int)saved["user_special_matches"][0]["complete_flg"]);
			// A win completes the group's only match and counts its SPECIAL_MATCH_WIN_TICKET tickets.
			Assert.Equal(win ? 10 : 0, (int)saved["user_special_match_groups"][0]["total_ticket"]);
			Assert.Equal(win ? 1 : 0, (int)saved["user_special_match_groups"][0]["complete_flg"]);

			// No boss appeared: closing the result goes back to the group's match list, not to the raid boss's appear view.
			int effectEnds = 0;
			System.Action afterEffect = result.effectCallback;
			result.effectCallback = () => { effectEnds++; afterEffect(); };
			// The fade that opens the result blocks touches and the back key, and the effect waits for it.
			Engine.RunUntil(() => !FadeManager.Instance.IsRunning, 60);
			for (int touch = 0; touch < 10 && result.gameObject.activeSelf; touch++)
			{
				special.CloseResultView();
				Engine.RunUntil(() => !result.gameObject.activeSelf, 30);
			}
			game.RunUntil(() => views[1].gameObject.activeSelf && Settled(special) && NetworkManager.Instance.ProcessCount == 0);
			Assert.False(views[4].gameObject.activeSelf);
			// The effect played once the fade had cleared, and its end handed on to the awards and level-up checks once.
			Assert.Equal(1, effectEnds);
		}
	}

	[Fact]
	public void TheSpecialMatchGroupsDrawTakesItsTicketAndItsProductionShowsThePrizeAndEndsBackAtTheDraw()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			var scene = OpenSpecialMatch(game, out var groups, out var detail);
			Get<System.Collections.Generic.List<MatchGroup>>(groups, "groupItems")[1].OnSelectGroup();
			game.RunUntil(() => Settled(scene) && detail.gameObject.activeSelf);
			// The group's draw is paid with one Energy Drink (item 1), of which the user has three.
			Assert.Equal("3 tickets", Get<UILabel>(detail, "haveTicket").text);

			detail.OnGachaButton();
			var draw = (GachaView)Get<MatchViewBase[]>(scene, "views")[5];
			game.RunUntil(() => Settled(scene) && draw.gameObject.activeSelf);
			var production = Get<MatchViewBase[]>(scene, "views")[6];
			// The production's ball and its one bounce, as the scene file gives them.
			Set(production, "mBallObjects", new[] { new GameObject("Ball") });
			Set(production, "mBallMovement", new[] { new GachaProductionView.BallMovement { mEndPos = Vector3.one, mHeight = 1, mSpeed = 2 } });
			draw.OnClickPlay();
			game.RunUntil(() => scene.UserGetTargets != null && production.gameObject.activeSelf);
			Assert.Equal(2, scene.UserGetTargets.Single().item_id);
			var stacks = SavedUser(game)["user_item_stacks"].AsArray();
			Assert.Equal(2, (int)stacks.First(s => (int)s["item_id"] == 1)["cnt"]);
			Assert.Equal(GameStateManager.Instance.UserItemStacks.Value.First(i => i.item_id == 2).cnt, (int)stacks.First(s => (int)s["item_id"] == 2)["cnt"]);
			// One prize (the draw view plays once): the production ends back at the draw, not at the result list of several prizes.
			game.RunUntil(() => Settled(scene) && draw.gameObject.activeSelf && !production.gameObject.activeSelf);
		}
	}

	/// <summary>A mode's result view with the parts its prefab gives (both teams' quarter points, a player row, the effect's end).</summary>
	internal static ResultView WireResultView(ResultView result)
	{
		foreach (bool owner in new[] { true, false })
		{
			var side = MatchTests.Part<ResultItem.TeamItem>(result.gameObject);
			Set(side, "isOwner", owner);
			MatchTests.Parts<UILabel>(Get<ResultItem.QuaterPoints>(side, "m_quaterPointsItem"), "m_scoreLabels", 5);
		}
		result.m_PlayerItemPrefab = MatchTests.Spawn<ResultItem.PlayerResultInfo>().gameObject;
		EventDelegate.Add(result.m_effect.onFinished, result.OnEffectCompleted);
		new GameObject("ExpWindow").transform.parent = result.transform;
		return result;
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
			// One HP left: the match beats the boss, and the boss of the next level appears.
			game.Server.State["users"]["1"]["user_raid_bosses"][0]["begin_match_hp"] = 1;

			// The match to its end back in this scene: raid/save_match, the group list read again, the raid result view.
			MatchTests.PlayToTheEnd(game);
			Assert.Equal("SpecialMatchScene", Application.loadedLevelName);
			var back = (SpecialMatchScene)Object.FindObjectOfType(typeof(SpecialMatchScene));
			var views = WireViews(back);
			var raidResult = (RaidResultView)views[3];
			game.RunUntil(() => back.UserRaidBossResult != null && raidResult.gameObject.activeSelf && Settled(back) && NetworkManager.Instance.ProcessCount == 0);
			Assert.Equal("1", Get<UILabel>(raidResult, "m_damage").text);
			Assert.Equal("1", Get<UILabel>(raidResult, "m_raidPoint").text);
			Assert.Equal(1, (int)SavedUser(game)["user_raid_group_results"][0]["total_raid_point"]);
			Assert.Null(SavedUser(game)["match_transaction"]);
			var boss = SavedUser(game)["user_raid_bosses"].AsArray().Single();
			Assert.Equal(new[] { 2, 4, 6000, 6000 }, new[] { "user_raid_boss_id", "level", "max_hp", "begin_match_hp" }.Select(k => (int)boss[k]));

			raidResult.OnClickNext();
			var appear = (RaidAppearView)views[4];
			game.RunUntil(() => appear.gameObject.activeSelf && Settled(back));
			Assert.EndsWith("4", Get<UILabel>(appear, "m_level").text);
			Assert.Equal("6000/6000", Get<UILabel>(appear, "m_hp").text);
		}
	}

	[Fact]
	public void TheRaidTeamIsLoadedFromASavedSlotAndSavedAsTeamOne()
	{
		using (var game = new Game())
		{
			// A saved team in slot 2 with the first two starters swapped.
			var two = game.Server.State["users"]["1"]["user_teams"][0].DeepClone().AsObject();
			two["user_team_id"] = 2;
			two["team_no"] = 2;
			two["user_player_id1"] = 2;
			two["user_player_id2"] = 1;
			game.Server.State["users"]["1"]["user_teams"].AsArray().Add(two);
			game.BootToTop();
			var scene = OpenSpecialMatch(game, out var groups, out var detail);
			// The slot list as the scene file has it: one slot under a grid, copied up to MAX_TEAM_NUM - 1.
			var slots = Part<TeamSlotListView>();
			var slot = Part<TeamDataAccess>();
			slot.transform.parent = new GameObject("Grid").AddComponent<UIGrid>().transform;
			Set(slots, "mTeamDataAccesses", new[] { slot });
			Set(scene, "views", Get<MatchViewBase[]>(scene, "views").Append(slots).ToArray());
			slots.scene = scene; // as the scene's Start does for each of its views
			Get<System.Collections.Generic.List<MatchGroup>>(groups, "groupItems")[0].OnSelectGroup();
			game.RunUntil(() => Settled(scene) && detail.gameObject.activeSelf);

			detail.OnClickTeamSlotButton();
			game.RunUntil(() => Settled(scene) && slots.gameObject.activeSelf);
			Assert.True(Get<UIButton>(slot, "LoadButton").isEnabled);
			slot.OnLoad();
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => Settled(scene) && Get<MatchViewBase>(scene, "currentView") == detail);
			Assert.Equal(2, GameStateManager.Instance.UserTeams.Value.Single(t => t.team_no == 1).user_player_id1);
			var saved = SavedUser(game)["user_teams"].AsArray().Single(t => (int)t["team_no"] == 1);
			Assert.Equal(2, (int)saved["user_player_id1"]);
			Assert.Equal(1, (int)saved["user_player_id2"]);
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

			// Back to page 1: the other user's row opens the profile (user/get_other, OwnerDetail).
			top.OnPagePrev();
			game.RunUntil(() => !top.IsBusy);
			var parent = Get<GameObject>(ranking, "m_ownerDetailParent");
			parent.AddComponent<UIRoot>();
			Set(ranking, "m_ownerDetailPrefab", ProfilePrefab());
			adapter.GetListContent(0).GetComponentInChildren<RaidRankingListItemRank>().OnClickTeamInfo();
			OwnerDetail profile = null;
			game.RunUntil(() => (profile = parent.GetComponentInChildren<OwnerDetail>()) != null && Get<object>(profile, "m_playerModel") != null);
			Assert.Equal("River Foxes", Get<UILabel>(profile, "OwnerName").text);
			Assert.False(Get<GameObject>(ranking, "m_groupTop").activeSelf);
		}
	}

	[Fact]
	public void AFriendlyMatchAgainstAnotherUsersTeamIsPlayedSavedAndEndsWithAFriendRequest()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			var scene = OpenFriendlyMatch(game, RENLEZA.UserMatch.UserMatchType.FriendlyMatch);
			var opponents = Get<Network.FriendlyMatchOpponentData[]>(scene, "m_opponentUsers");
			Assert.Equal(new[] { "River Foxes", "Canal Herons" }, opponents.Select(o => o.user.nickname));
			Assert.Equal(2, Get<CListPoolCreator>(scene, "m_FriendList").ListCount);

			// The training points (10) cover the match (3): the second opponent's team is fetched for the match info.
			scene.OnMatchPreparation(1);
			var info = Get<RENLEZA.UserMatch.FriendlyMatchInfo>(scene, "FriendMatchInfoObj");
			var state = GameStateManager.Instance;
			game.RunUntil(() => state.OpponentUser != null && state.OpponentUser.user_id == 20 && !Singleton<FadeManager>.Instance.IsRunning);
			Assert.Equal(new[] { 200, 201, 202, 203, 204 }, TeamUtility.GetTeamMemberArray(TeamUtility._PartnerTeamData, UserTeamCategory.StartingMember));

			game.RunUntil(() => info.CheckMoveEnd());
			info.OnClickStart();
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");
			Assert.Equal(GameDecisions.StateTypes.MatchType.FriendlyMatch, TeamUtility._MatchType);

			// The match (training/friendly_match/begin_match) to its end back in the friendly match scene: save_match and the result.
			MatchTests.PressStart(MatchTests.OpenTeamScreen(game));
			MatchTests.PlayToTheEnd(game);
			Assert.Equal("FriendlyMatchScene", Application.loadedLevelName);
			var back = (RENLEZA.UserMatch.FriendlyMatchScene)Object.FindObjectOfType(typeof(RENLEZA.UserMatch.FriendlyMatchScene));
			WireFriendlyMatch(back);
			var result = WireResultView(Get<ResultView>(back, "ResultViewObj"));
			var root = Get<UIRoot>(back, "ResultViewRootObj");
			game.RunUntil(() => root.gameObject.activeSelf && Get<bool>(back, "m_setupCompleted") && NetworkManager.Instance.ProcessCount == 0);
			var saved = SavedUser(game);
			var stored = saved["friendly_match_results"][0];
			Assert.Equal(20, (int)stored["user"]["user_id"]);
			Assert.Equal(state.UserScore, (int)stored["user_score"]);
			Assert.Equal(state.OpponentScore, (int)stored["opponent_score"]);
			Assert.Equal(1, (int)saved["user_stats"][state.UserScore > state.OpponentScore ? "friendly_match_win" : "friendly_match_lose"]);
			// The begin took the match's 3 training points: they come back one each 180 seconds.
			Assert.InRange((int)saved["user"]["training_point_recovers_at"] - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 300, 540);
			Assert.Null(saved["match_transaction"]);

			// Next: the opponent's profile (user/get_other) offers a friend request, which is sent (friend/propose).
			back.OnNextMatch();
			var propose = Get<RENLEZA.UserMatch.FriendlyProposePopup>(back, "ProposePopup");
			game.RunUntil(() => propose.Active);
			propose.OnOk();
			game.RunUntil(() => MatchModesRuleTests.DialogMessage() != null);
			Assert.Contains(State(game)["friendships"].AsArray(), f => (int)f["user_id"] == 1 && (int)f["target_user_id"] == 20);
		}
	}

	[Fact]
	public void AnUnfriendlyMatchTakesOneOfTheMatchesLeftAndIsSavedAsAnUnfriendlyResult()
	{
		using (var game = new Game())
		{
			game.Server.State["users"]["1"]["user"]["friendly_match_cnt"] = 2;
			game.BootToTop();
			var scene = OpenFriendlyMatch(game, RENLEZA.UserMatch.UserMatchType.UnFriendlyMatch);
			Assert.Equal("Matches left: 2", Get<UILabel>(scene, "MatchCountLabel").text);
			scene.OnMatchPreparation(1);
			var info = Get<RENLEZA.UserMatch.FriendlyMatchInfo>(scene, "FriendMatchInfoObj");
			var state = GameStateManager.Instance;
			game.RunUntil(() => state.OpponentUser != null && state.OpponentUser.user_id == 20 && info.CheckMoveEnd());
			info.OnClickStart();
			MatchTests.PressStart(MatchTests.OpenTeamScreen(game));
			MatchTests.PlayToTheEnd(game);
			Assert.Equal("FriendlyMatchScene", Application.loadedLevelName);
			var back = (RENLEZA.UserMatch.FriendlyMatchScene)Object.FindObjectOfType(typeof(RENLEZA.UserMatch.FriendlyMatchScene));
			WireFriendlyMatch(back);
			WireResultView(Get<ResultView>(back, "ResultViewObj"));
			game.RunUntil(() => Get<UIRoot>(back, "ResultViewRootObj").gameObject.activeSelf && Get<bool>(back, "m_setupCompleted") && NetworkManager.Instance.ProcessCount == 0);
			var saved = SavedUser(game);
			Assert.Equal(1, (int)saved["user"]["friendly_match_cnt"]);
			Assert.Equal(20, (int)saved["unfriendly_match_results"][0]["user"]["user_id"]);
			Assert.Null(saved["friendly_match_results"]);
			Assert.Equal(0, (int)saved["user"]["training_point_recovers_at"]);
		}
	}

	/// <summary>The friendly match scene's opponent and result lists with their row prefab.</summary>
	internal static void WireFriendlyMatch(RENLEZA.UserMatch.FriendlyMatchScene scene)
	{
		Set(Get<CListPoolCreator>(scene, "m_FriendList"), "m_itemPrefab", Resources.Load("FriendlyMatchListItem"));
		Set(Get<CListPoolCreator>(scene, "m_FriendResultList"), "m_itemPrefab", Resources.Load("FriendlyMatchListItem"));
	}

	/// <summary>Opens the friendly (or unfriendly) match scene as the menu does, with its opponent list wired, once the opponents and results are in.</summary>
	internal static RENLEZA.UserMatch.FriendlyMatchScene OpenFriendlyMatch(Game game, RENLEZA.UserMatch.UserMatchType type)
	{
		RENLEZA.UserMatch.FriendlyMatchScene.InitialUserMatchType = type;
		GotoScene(game, GameScene.FriendlyMatch);
		game.RunUntil(() => Application.loadedLevelName == "FriendlyMatchScene");
		var scene = (RENLEZA.UserMatch.FriendlyMatchScene)Object.FindObjectOfType(typeof(RENLEZA.UserMatch.FriendlyMatchScene));
		WireFriendlyMatch(scene);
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
		var views = WireViews(scene);
		groups = (MatchGroupView)views[0];
		detail = (MatchDetailView)views[1];
		var list = groups;
		// The scene is ready once its first view is set up and its fade in is over.
		game.RunUntil(() => list.gameObject.activeSelf && GrandMenuManager.Instance.BackCallback != null && Settled(scene));
		return scene;
	}

	/// <summary>The special match scene's views (group list, match detail, raid ranking, raid result, raid appear, draw, its production and result) with the parts their prefabs give; the group list first.</summary>
	internal static MatchViewBase[] WireViews(SpecialMatchScene scene)
	{
		var groups = Part<MatchGroupView>();
		var detail = Part<MatchDetailView>();
		Set(groups, "groupPrefab", Resources.Load("MatchGroup"));
		Set(detail, "matchItemPrefab", Resources.Load("MatchItem"));
		var ranking = Part<RaidRankingView>();
		Set(Get<RaidRankingListAdapter>(Get<RaidRankingSubViewRanking>(ranking, "m_subViewTopRank"), "m_listAdapter"), "m_rankItemPrefab", Resources.Load("RaidRankingListItemRank"));
		var views = new MatchViewBase[] { groups, detail, ranking, Part<RaidResultView>(), Part<RaidAppearView>(), Part<GachaView>(), Part<GachaProductionView>(), Part<GachaResultView>() };
		Set(scene, "views", views);
		Set(scene, "currentView", groups);
		return views;
	}

	/// <summary>The profile prefab: its buttons' icons and labels, no rarity lamps or sub-positions, the greeting picker.</summary>
	internal static GameObject ProfilePrefab()
	{
		var prefab = (GameObject)Resources.Load("Prefabs/OwnerDetail");
		OwnerDetail detail = prefab.GetComponent<OwnerDetail>();
		if (Get<UIButton>(detail, "LeftButton").transform.FindChild("Icon") != null)
		{
			return prefab;
		}
		foreach (string side in new[] { "Left", "Center", "Right" })
		{
			UIButton button = Get<UIButton>(detail, side + "Button");
			new GameObject("Icon").AddComponent<UISprite>().transform.parent = button.transform;
			new GameObject("Label").AddComponent<UILabel>().transform.parent = button.transform;
		}
		Set(detail, "SubPositionArray", new UISprite[0]);
		Set(detail, "Breakthroughs", new UISprite[0]);
		Set(detail, "GreetingPatternPrefab", Resources.Load("Prefabs/GreetingController"));
		return prefab;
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
		return State(game)["users"][id.ToString()].AsObject();
	}

	internal static JsonNode State(Game game)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")));
	}
}
