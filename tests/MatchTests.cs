using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using GameDecisions;
using MatchType = GameDecisions.StateTypes.MatchType;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The normal (stage) match: the world map, the team screen in match mode, the quarters, the save and the result.</summary>
[Collection("game")]
public class MatchTests
{
	[Fact]
	public void AStageMatchFromTheWorldMapPlaysEachQuarterAndSavesTheResult()
	{
		using (var game = new Game())
		{
			// Stage 101 not yet won, so that a win clears it, unlocks 102 and gives its awards.
			foreach (JsonNode stage in game.Server.State["users"]["1"]["normal_match"]?["matches"]?.AsArray().Where(m => (int)m["normal_match_id"] == 101) ?? Enumerable.Empty<JsonNode>())
			{
				stage["complete_flg"] = 0;
			}
			game.BootToTop();
			JsonNode before = State(game)["users"]["1"];
			int drinks = before["user_item_stacks"].AsArray().Where(i => (int)i["item_id"] == 2).Sum(i => (int)i["cnt"]);
			int roster = before["user_players"].AsArray().Count, teamExp = (int)before["user"]["exp_total"], matchExp = (int)game.Server.State["match_exp"];
			NormalMatchWorldView world = OpenWorldMap(game);
			Assert.Equal("1", Label(world, "m_DropDownListCurrentRankLabel"));

			world.OnClickNormalMatchStart();
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");
			Assert.Equal(101, GameStateManager.Instance.NormalMatchId);
			Assert.Equal(MatchType.NormalMatch, TeamUtility._MatchType);

			// The team screen's start button: the match begins and the first quarter is decided.
			TeamScene team = OpenTeamScreen(game);
			PressStart(team);
			int quarters = PlayToTheEnd(game);
			Assert.Equal("SpecialMatchScene", Application.loadedLevelName);

			// Back in the special-match scene: the save, then the result view.
			var scene = (SpecialMatchScene)Object.FindObjectOfType(typeof(SpecialMatchScene));
			ResultView result = (ResultView)Get(scene, "resultview");
			NormalMatchWorldView world2 = WireWorldMap(scene);
			var quarterLabels = new List<UILabel[]>();
			foreach (bool owner in new[] { true, false })
			{
				var side = Part<ResultItem.TeamItem>(result.gameObject);
				Set(side, "isOwner", owner);
				var points = (ResultItem.QuaterPoints)Get(side, "m_quaterPointsItem");
				Parts<UILabel>(points, "m_scoreLabels", 5);
				quarterLabels.Add(points.m_scoreLabels);
			}
			result.m_PlayerItemPrefab = Spawn<ResultItem.PlayerResultInfo>().gameObject;
			EventDelegate.Add(result.m_effect.onFinished, result.OnEffectCompleted);
			new GameObject("ExpWindow").transform.parent = result.transform;
			Set(Get(scene, "awardView"), "m_gridItemPrefab", Spawn<ArenaMatchAwardItem>().gameObject);
			game.RunUntil(() => result.gameObject.activeSelf && GameStateManager.Instance.SaveMatchResponse != null);
			var state = GameStateManager.Instance;
			int user = state.UserScore, opponent = state.OpponentScore;
			Assert.Equal(user, state.UserQuarterPoint.Sum());
			Assert.Equal(opponent, state.OpponentQuarterPoint.Sum());
			Assert.Equal(state.UserQuarterPoint.Select(p => p.ToString()), quarterLabels[0].Select(l => l.text));
			Assert.Equal(state.OpponentQuarterPoint.Select(p => p.ToString()), quarterLabels[1].Select(l => l.text));
			// One row a player of the team, with the level reached.
			var rows = result.m_grid.GetComponentsInChildren<ResultItem.PlayerResultInfo>();
			int[] ids = TeamUtility.GetTeamMemberArray(state.UserTeams.Value[0], UserTeamCategory.All).Where(id => id > 0).ToArray();
			Assert.Equal(ids.Select(id => state.UserPlayers.Value.First(p => p.user_player_id == id).level.ToString()), rows.Select(r => ((UILabel)Get(r, "m_levelLabel")).text));
			JsonNode saved = State(game)["users"]["1"];
			JsonNode last = saved["normal_match"]["last_result"];
			Assert.Equal(101, (int)last["normal_match_id"]);
			Assert.Equal(user, (int)last["user_score"]);
			Assert.Equal(opponent, (int)last["opponent_score"]);
			Assert.Equal(user > opponent ? 1 : 0, saved["normal_match"]["matches"].AsArray().Count(m => (int)m["normal_match_id"] == 101 && (int)m["complete_flg"] == 1));
			Assert.Equal(user > opponent, scene.NormalMatchWin);
			// Each team player who played took the match's EXP (five on court each quarter), and rose a level when it reached PlayerLevels' need.
			var players = ids.Select(id => state.UserPlayers.Value.First(p => p.user_player_id == id)).ToList();
			var prev = ids.Select(id => state.UserPlayers.PrevValue.First(p => p.user_player_id == id)).ToList();
			int[] gains = players.Select((p, i) => p.exp_total - prev[i].exp_total).ToArray();
			Assert.All(gains, g => Assert.Contains(g, new[] { 0, matchExp }));
			Assert.True(gains.Count(g => g == matchExp) >= 5);
			Assert.All(players.Select((p, i) => i), i => Assert.Equal(prev[i].exp + gains[i] >= DataBase.PlayerLevels.Get(prev[i].level, prev[i].rarity_id).exp ? prev[i].level + 1 : prev[i].level, players[i].level));
			Assert.Equal(state.UserPlayers.Value.Select(p => p.level), saved["user_players"].AsArray().Select(p => (int)p["level"]));
			Assert.Equal(teamExp + matchExp, (int)saved["user"]["exp_total"]);
			// A win gives the stage's awards (a player and an item) once.
			Assert.Equal(roster + (user > opponent ? 1 : 0), state.UserPlayers.Value.Count);
			Assert.Equal(drinks + (user > opponent ? 1 : 0), saved["user_item_stacks"].AsArray().Where(i => (int)i["item_id"] == 2).Sum(i => (int)i["cnt"]));

			// Closing the result goes back to the world map, read again from the server.
			// A touch each second: the effect, the award and level-up windows, then the close itself.
			// The fade that opens the result blocks touches and the back key, and the effect waits for it.
			Engine.RunUntil(() => !FadeManager.Instance.IsRunning, 60);
			for (int touch = 0; touch < 10 && result.gameObject.activeSelf; touch++)
			{
				scene.CloseResultView();
				Engine.RunUntil(() => !result.gameObject.activeSelf, 30);
			}
			Assert.False(result.gameObject.activeSelf);
			game.RunUntil(() => GrandMenuManager.Instance.BackCallback != null && !FadeManager.Instance.IsRunning);
			Assert.Equal(user > opponent, ((Dictionary<int, NormalMatchStage>)Get(world2, "m_StagesByNormalMatchId"))[102].UnlockedFlag);

		}
	}

	[Fact]
	public void OnceTheLastStageOfARankIsWonTheWorldMapOpensTheNextRankWithItsFirstStageOpen()
	{
		using (var game = new Game())
		{
			// Stage 102 won, and with it rank 1.
			JsonNode progress = game.Server.State["users"]["1"]["normal_match"];
			progress["matches"].AsArray().First(m => (int)m["normal_match_id"] == 102)["complete_flg"] = 1;
			progress["groups"][0]["complete_flg"] = 1;
			game.BootToTop();
			NormalMatchWorldView world = OpenWorldMap(game);
			world.OnClickChangeRank(2, "2");
			game.RunUntil(() => !(bool)Get(world, "m_IsBusy"));
			Assert.Equal(2, (int)Get(world, "m_SelectableMaxRank"));
			Assert.True(((Dictionary<int, NormalMatchStage>)Get(world, "m_StagesByNormalMatchId"))[201].UnlockedFlag);
			// Back to rank 1: the world map keeps the rank last shown (a static) for the next visit.
			world.OnClickChangeRank(1, "1");
			game.RunUntil(() => !(bool)Get(world, "m_IsBusy"));
		}
	}

	[Fact]
	public void BetweenQuartersTheCentreButtonShowsTheQuarterJustPlayedAndComesBackForTheNext()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			OpenWorldMap(game).OnClickNormalMatchStart();
			PressStart(OpenTeamScreen(game));
			game.RunUntil(() => Application.loadedLevelName == "MatchScene");
			TeamScene team = OpenTeamScreen(game);
			var state = GameStateManager.Instance;
			Assert.Equal(1, state.CurrentQuaterNumber);

			// The play-by-play of the first quarter: its points, and a row a play with its points and the score after it.
			EventDelegate.Execute(((TweenButtonCustom)Get(team, "CenterButton")).onFinish);
			PlayByPlayScene plays = OpenPlayByPlay(game);
			Assert.Equal(state.UserQuarterPoint[0] + " - " + state.OpponentQuarterPoint[0], Label(plays, "m_scoreLabel"));
			var rows = Get<UIGrid>(plays, "m_grid").GetComponentsInChildren<UILabel>();
			Assert.Equal(state.MatchDatas[0].Count, rows.Length);
			Assert.All(state.MatchDatas[0].Zip(rows), p => Assert.EndsWith("+" + (int)p.First.Point + "  " + p.First.UserPoint + " - " + p.First.RaivalPoint, p.Second.text));

			// Closed: the team screen again, before the second quarter, which its next button plays.
			plays.OnClickClose();
			PressStart(OpenTeamScreen(game));
			Assert.Equal(1, state.CurrentQuaterNumber);
			game.RunUntil(() => Application.loadedLevelName == "MatchScene");
			Assert.Equal(2, state.MatchDatas.Count);
		}
	}

	[Fact]
	public void WithStage101WonTheWorldMapOpensOnStage102()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			NormalMatchWorldView world = OpenWorldMap(game);

			// The logo in the picker's centre is 102's, whose stage alone is selected; the start button is on.
			var stages = (Dictionary<int, NormalMatchStage>)Get(world, "m_StagesByNormalMatchId");
			Assert.True(stages[101].ClearedFlag);
			Assert.Equal(1, ((SelectTeam)Get(world, "m_SelectTeam")).GetSelectedIndex());
			Assert.Equal(Vector3.one, stages[102].transform.localScale);
			Assert.NotEqual(Vector3.one, stages[101].transform.localScale);
			Assert.True(((UIButton)Get(world, "m_MatchStartButton")).isEnabled);
		}
	}

	[Fact]
	public void WithTooFewMatchPointsAnItemRecoversThemAndTheStageStarts()
	{
		using (var game = new Game())
		{
			ShortOfPoints(game, 0);
			game.BootToTop();
			NormalMatchWorldView world = OpenWorldMap(game);
			Assert.Equal(1, GameStateManager.Instance.User.Value.match_point);

			var popup = WireItemPopup(world);
			var list = (Popups.SelectItemToUse.ListAdapter)Get(popup, "m_listAdapter");

			// The stage costs three: the popup offers the drink; touch it, then decide.
			world.OnClickNormalMatchStart();
			UseTheOfferedItem(game, popup);
			Assert.Equal(2, popup.SelectedItem.item_id);

			// Recovered: the dialog shows the points before and after; its button goes on to the team screen.
			game.RunUntil(() => GameObject.Find("SimpleDialogMessage") != null && GameObject.Find("SimpleDialogMessage").activeInHierarchy);
			Assert.EndsWith("1 >> 10", GameObject.Find("SimpleDialogMessage").GetComponent<UILabel>().text);
			Assert.Equal(10, GameStateManager.Instance.User.Value.match_point);
			Assert.Equal(0, GameStateManager.Instance.UserItemStacks.Value.Where(i => i.item_id == 2).Sum(i => i.cnt));
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");
			Assert.Equal(102, GameStateManager.Instance.NormalMatchId);
			JsonNode saved = State(game)["users"]["1"];
			Assert.Equal(0, (int)saved["user"]["match_point_recovers_at"]);
			Assert.Equal(0, saved["user_item_stacks"].AsArray().Where(i => (int)i["item_id"] == 2).Sum(i => (int)i["cnt"]));
		}
	}

	/// <summary>The stage the world map opens on (102, as 101 is won) costs 3: one match point left (nine recovering), and a drink that gives ten (item 2) expiring at expiresAt (0: never).</summary>
	internal static void ShortOfPoints(Game game, int expiresAt)
	{
		JsonNode me = game.Server.State["users"]["1"];
		me["user"]["match_point_recovers_at"] = (int)(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 9 * 300);
		JsonArray stacks = me["user_item_stacks"].AsArray();
		foreach (JsonNode drink in stacks.Where(i => (int)i["item_id"] == 2).ToArray())
		{
			stacks.Remove(drink);
		}
		stacks.Add(new JsonObject { ["item_id"] = 2, ["cnt"] = 1, ["expires_at"] = expiresAt });
	}

	/// <summary>The world map's item popup with the wiring its prefab gives: its list and a row prefab, its tween and touch area, on a panel.</summary>
	internal static Popups.SelectItemToUse.Popup WireItemPopup(NormalMatchWorldView world)
	{
		var panel = new GameObject("PopupPanel").AddComponent<UIPanel>();
		var holder = new GameObject("SelectItemToUsePopup");
		holder.transform.parent = panel.transform;
		holder.AddComponent<UIPlayTween>();
		holder.AddComponent<BoxCollider>();
		Part<TweenScale>(holder);
		var list = Part<Popups.SelectItemToUse.ListAdapter>(holder);
		Set(list, "m_listItemPrefab", Spawn<Popups.SelectItemToUse.ListAdapterItem>().gameObject);
		holder.SetActive(false);
		var popup = holder.AddComponent<Popups.SelectItemToUse.Popup>();
		Set(popup, "m_listAdapter", list);
		Set(Get(world, "m_MatchSetupUtility"), "m_SelectItemPopUp", popup);
		return popup;
	}

	/// <summary>Once the popup has opened with its one item: a touch on the item, then on decide.</summary>
	internal static void UseTheOfferedItem(Game game, Popups.SelectItemToUse.Popup popup)
	{
		var list = (Popups.SelectItemToUse.ListAdapter)Get(popup, "m_listAdapter");
		game.RunUntil(() => popup.IsOpened && !popup.IsTweenRunning && list.ItemCount == 1);
		Assert.Equal("SpecialMatchScene", Application.loadedLevelName);
		list.GetListContent(0).GetComponentInChildren<Popups.SelectItemToUse.ListAdapterItem>().gameObject.SendMessage("OnClick");
		popup.OnClickDecide();
	}

	/// <summary>From the first quarter's match scene: each quarter's scene, back to the team screen and its next button, until the match ends: the last quarter's play-by-play, closed, and the mode's scene. The quarters played.</summary>
	internal static int PlayToTheEnd(Game game)
	{
		int quarters = 0;
		while (true)
		{
			game.RunUntil(() => Application.loadedLevelName == "MatchScene");
			quarters++;
			game.RunUntil(() => Application.loadedLevelName != "MatchScene");
			if (Application.loadedLevelName == "PlayByPlayScene")
			{
				OpenPlayByPlay(game).OnClickClose();
				game.RunUntil(() => Application.loadedLevelName != "PlayByPlayScene");
			}
			if (Application.loadedLevelName != "TeamScene")
			{
				return quarters;
			}
			PressStart(OpenTeamScreen(game));
		}
	}

	/// <summary>The play-by-play scene once it shows the quarter's plays, a row each in its grid.</summary>
	internal static PlayByPlayScene OpenPlayByPlay(Game game)
	{
		game.RunUntil(() => Object.FindObjectOfType(typeof(PlayByPlayScene)) != null);
		var plays = (PlayByPlayScene)Object.FindObjectOfType(typeof(PlayByPlayScene));
		game.RunUntil(() => Get<UIGrid>(plays, "m_grid").transform.childCount > 0);
		return plays;
	}

	/// <summary>The team screen in match mode with the wiring its scene file gives, once it has set itself up.</summary>
	internal static TeamScene OpenTeamScreen(Game game)
	{
		game.RunUntil(() => Application.loadedLevelName == "TeamScene");
		var team = (TeamScene)Object.FindObjectOfType(typeof(TeamScene));
		Parts<GameObject>(team, "mKillerPlayerEffects", 10);
		Parts<GameObject>(team, "mComboEffects", 10);
		Set(team, "SearchWindowObject", Spawn<SearchPopupGroup>().gameObject);
		Set(team, "RecommendWindowObject", Spawn<RecommendMemberSetting>().gameObject);
		// Each button and its label sit in a group of their own, which the screen shows and hides.
		foreach (string field in new[] { "RightButton", "CenterButton", "LeftButton" })
		{
			var button = (Component)Get(team, field);
			var label = (Component)Get(team, field + "Label");
			var group = new GameObject(field + "Group");
			group.transform.parent = team.transform;
			button.transform.parent = group.transform;
			label.transform.parent = group.transform;
		}
		var organization = (GameOrganization)Get(team, "m_gameOrganization");
		Part<UILabel>(((UIButton)Get(organization, "RightButton")).gameObject);
		var popUp = (PopUpGroupAccess)Get(organization, "PopUpGroup");
		foreach (string button in new[] { "Ok_Button", "Cancel_Button" })
		{
			Part<TweenButtonCustom>(((UIButton)popUp.GetType().GetProperty(button).GetValue(popUp)).gameObject);
		}
		var drawData = Spawn<PlayerDrawData>();
		((UISprite)Get(drawData, "TacticsIcon")).gameObject.AddComponent<TweenAlpha>();
		Set(organization.TeamPlayerSetting, "m_dataObjPrefab", drawData.gameObject);
		var names = (TeamNameAndScore)Get(organization, "TeamNameAndScoreAccess");
		Parts<UITexture>(names, "LogoArray", 2);
		Parts<UILabel>(names, "TeamNameArray", 2);
		Parts<UILabel>(names, "UserNameArray", 2);
		Parts<UISprite>(names, "UserScore", 3);
		Parts<UISprite>(names, "PartnerScore", 3);
		Parts<GameObject>(names, "ActiveAccessObj", 3);
		game.RunUntil(() => (bool)Get(team, "m_isRunEnd"));
		return team;
	}

	/// <summary>A touch on the team screen's right (start / next) button.</summary>
	internal static void PressStart(TeamScene team)
	{
		EventDelegate.Execute(((TweenButtonCustom)Get(team, "RightButton")).onFinish);
	}

	/// <summary>Opens the special-match scene from the menu with the wiring its scene file gives, up to the world map's first stage list.</summary>
	internal static NormalMatchWorldView OpenWorldMap(Game game)
	{
		// The top screen's own start comes first.
		game.RunUntil(() => !GameStateManager.Instance.IsStartGaming && NetworkManager.Instance.ProcessCount == 0);
		GameStateManager.Instance.GotoSceneFromMenu(GameScene.SpecialMatch);
		game.RunUntil(() => Application.loadedLevelName == "SpecialMatchScene");
		var scene = (SpecialMatchScene)Object.FindObjectOfType(typeof(SpecialMatchScene));
		var world = WireWorldMap(scene);
		// Until the screen has faded in (a touch gets through).
		game.RunUntil(() => GrandMenuManager.Instance.BackCallback != null && !FadeManager.Instance.IsRunning);
		return world;
	}

	/// <summary>The special-match scene's world map view (its default view) with the parts its prefab gives.</summary>
	internal static NormalMatchWorldView WireWorldMap(SpecialMatchScene scene)
	{
		var world = Spawn<NormalMatchWorldView>();
		Set(scene, "views", new MatchViewBase[] { world });
		Set(scene, "currentView", world);
		var picker = (SelectTeam)Get(world, "m_SelectTeam");
		foreach (string side in new[] { "Eastern", "WesTern" })
		{
			new GameObject(side).AddComponent<UIButton>().transform.parent = picker.transform;
		}
		// The logos' row sits in the scroll view, which scrolls vertically: SetSelectedIndex moves it up by
		// index * itemSize, onto logo index.
		var scroll = (GameObject)Get(picker, "ScrollView");
		scroll.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		scroll.AddComponent<UIPanel>();
		((UIWrapContent)Get(picker, "WrapContent")).transform.parent = scroll.transform;
		var logoButton = Spawn<NormalMatchTeamLogoButton>().gameObject;
		logoButton.AddComponent<UIButton>();
		logoButton.AddComponent<BoxCollider>();
		Set(picker, "TeamLogoButtonPrefab", logoButton);
		((GameObject)Get(world, "m_StagePrefab")).AddComponent<NormalMatchStage>();
		var ranks = (DropDownList)Get(world, "m_RankDropDownList");
		Set(ranks, "ListItem", Spawn<DropDownListItem>().gameObject);
		((UISprite)Get(ranks, "touchDicision")).gameObject.AddComponent<BoxCollider>();
		return world;
	}

	/// <summary>A live copy of the prefab named after the class, with the parts its file gives.</summary>
	internal static T Spawn<T>() where T : Component
	{
		return (T)Spawn(typeof(T));
	}

	static Component Spawn(System.Type type)
	{
		var prefab = (GameObject)Resources.Load(type.Name);
		return prefab != null ? ((GameObject)Object.Instantiate(prefab)).GetComponent(type) : new GameObject(type.Name).AddComponent(type);
	}

	/// <summary>A child object of parent with a T, as a scene file gives it.</summary>
	internal static T Part<T>(GameObject parent) where T : Component
	{
		T part = Spawn<T>();
		part.transform.parent = parent.transform;
		return part;
	}

	/// <summary>An array field of o given n new objects (GameObjects or components).</summary>
	internal static void Parts<T>(object o, string field, int n) where T : Object
	{
		var parts = new T[n];
		for (int i = 0; i < n; i++)
		{
			parts[i] = typeof(T) == typeof(GameObject) ? (T)(Object)new GameObject(field + i) : (T)(Object)Spawn(typeof(T));
		}
		Set(o, field, parts);
	}

	internal static string Label(object o, string field)
	{
		return ((UILabel)Get(o, field)).text;
	}

	internal static JsonNode State(Game game)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")));
	}

	static FieldInfo Field(System.Type t, string name)
	{
		for (; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				return f;
			}
		}
		throw new System.MissingFieldException(name);
	}
}
