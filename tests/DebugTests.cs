using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static ArenaTests;
using static Game;

/// <summary>The debug menu and the debug and test scenes, in a debug build (UNITY_DEBUG_BUILD=1).</summary>
[Collection("game")]
public class DebugTests
{
	/// <summary>Runs the body with a fresh game in a debug build whose Resources hold the debug menu prefab.</summary>
	static void DebugBuild(Action<Game> body)
	{
		Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
		try
		{
			using (var game = new Game())
			{
				MenuPrefab();
				body(game);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
		}
	}

	/// <summary>
	/// The prefab Resources/Debug/DebugMenu as its file would hold it: the manager and the menu's handlers
	/// with their panels, the template button (label, ButtonState, drag), the send set's label, count input
	/// and number label, the match menu's number label, and the info overlay.
	/// </summary>
	internal static GameObject MenuPrefab()
	{
		GameObject menu = (GameObject)Resources.Load("DebugEvent");
		DebugEvent ev = menu.GetComponent<DebugEvent>();
		menu.AddComponent<DebugManager>();
		GameObject button = ev.mOriginButton;
		button.AddComponent<ButtonState>();
		button.AddComponent<UIDragScrollView>();
		Child(button, "Label").AddComponent<UILabel>();
		Child(ev.mSendSet, "Label").AddComponent<UILabel>();
		Child(ev.mSendSet, "CountInput").AddComponent<UIInput>();
		Child(ev.mSendSet, "NumLabel").AddComponent<UILabel>();
		Child(ev.mMatchMenu, "NumLabel").AddComponent<UILabel>();
		ev.mItemScrollView.AddComponent<UIScrollView>();
		((GameObject)Resources.Load("DebugInfo")).transform.parent = menu.transform;
		var cache = (Dictionary<string, UnityEngine.Object>)typeof(Resources).GetField("cache", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		cache["Debug/DebugMenu"] = menu;
		return menu;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>Boots to the top screen and opens the menu as a scene's start does; waits until its handlers have their data.</summary>
	static DebugEvent OpenMenu(Game game)
	{
		game.BootToTop();
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
		DebugManager manager = DebugManager.GetInstance();
		DebugEvent ev = manager.GetComponent<DebugEvent>();
		game.RunUntil(() => !ev.mOriginButton.activeSelf);
		ev.OnMenuButton();
		return ev;
	}

	static UILabel SendLabel(DebugEvent ev, string name)
	{
		return ev.mSendSet.transform.FindChild(name).GetComponent<UILabel>();
	}

	[Fact]
	public void TheMenuGivesAnItemTeamPointsAPlayerAndClearsEveryMission()
	{
		DebugBuild(game =>
		{
			DebugEvent ev = OpenMenu(game);
			Assert.True(ev.mDrawSet.activeSelf);

			// Items: pick the item from the list, type a count, send. (The present menu itself opens on the
			// player of id 1, which the player table does not hold: its item, point and player buttons are used.)
			ev.OnItemMenuButton();
			GameObject itemButton = ev.mItemScrollView.GetComponentsInChildren<ButtonState>(true).First(b => b.mId == 1).gameObject;
			itemButton.SendMessage("OnClick");
			ev.mSendSet.transform.FindChild("CountInput").GetComponent<UIInput>().value = "5";
			ev.OnInputItemCount();
			ev.OnSendButton();
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
			Assert.Equal(8, (int)State(game)["users"]["1"]["user_item_stacks"].AsArray().First(s => (int)s["item_id"] == 1)["cnt"]);
			Assert.Equal("0", SendLabel(ev, "NumLabel").text);

			// Team points: one step up (1000), send; the user is read again.
			ev.OnPointMenuButton();
			ev.OnUpButton();
			ev.OnSendButton();
			game.RunUntil(() => GameStateManager.Instance.User.Value.team_point == 2000);
			Assert.Equal(2000, (int)State(game)["users"]["1"]["user"]["team_point"]);

			// A player by the id typed in.
			ev.OnPlayerMenuButton();
			ev.mSendSet.transform.FindChild("CountInput").GetComponent<UIInput>().value = "1003";
			ev.OnInputItemCount();
			Assert.Equal(DataBase.Players.Get(1003).name, SendLabel(ev, "Label").text);
			ev.OnSendButton();
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
			Assert.Equal(2, State(game)["users"]["1"]["user_players"].AsArray().Count(p => (int)p["player_id"] == 1003));

			// Every mission cleared.
			ev.OnClickMissonAllClearButton();
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
			int[] missions = DataBase.Missions.AllDataToArray.Select(m => m.mission_id).ToArray();
			Assert.NotEmpty(missions);
			Assert.Equal(missions.OrderBy(id => id), GameStateManager.Instance.CompleteMissionIds.OrderBy(id => id));
			Assert.Equal(missions.OrderBy(id => id), State(game)["users"]["1"]["mission_ids"].AsArray().Select(id => (int)id).OrderBy(id => id));
		}
		);
	}

	[Fact]
	public void TheMenuSwitchesTheMatchOptionsChangesSceneShowsItsInfoAndReachesTheFeedbackForm()
	{
		DebugBuild(game =>
		{
			DebugEvent ev = OpenMenu(game);
			DebugInfo info = ev.GetComponentInChildren<DebugInfo>();
			game.RunUntil(() => info.mFpsLabel.text.EndsWith("FPS"));
			Assert.Contains("TopScene", info.mSceneLabel.text);
			Assert.EndsWith("MB", info.mMemLabel.text);

			// The match switches: each tap turns MatchScene's switch over and shows it.
			ev.OnClickMatchDebugButton();
			Assert.True(ev.mMatchDebugButtonSet.activeSelf);
			ev.OnClickOverTimeOn();
			Assert.Equal("ON", ev.mOverTimeLabel.text);
			Assert.True(MatchScene.DebugOverTimeOnOff(false));
			ev.OnClickOverTimeOn();
			Assert.False(MatchScene.DebugOverTimeOnOff(false));
			ev.OnBackButton();

			// The feedback button finds the plug-in's object by name.
			var hockeyApp = new GameObject("HockeyAppUnityAndroid").AddComponent<HockeyAppPlugin>();
			ev.OnClickFeedBackButton();
			Assert.Equal(1, hockeyApp.FeedbackFormRequests);

			// The scene list: its team button.
			ev.OnSceneMenuButton();
			ev.mSceneScrollView.GetComponentsInChildren<ButtonState>(true).First(b => b.mName == "TeamScene").gameObject.SendMessage("OnClick");
			Assert.Equal(GameScene.Team, GameStateManager.Instance.Scene);
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");
		});
	}

	[Fact]
	public void TheMatchButtonOpensThePvSceneWhichSetsTheMatchUpForFilming()
	{
		DebugBuild(game =>
		{
			DebugEvent ev = OpenMenu(game);
			ev.OnMatchButton();
			game.RunUntil(() => Application.loadedLevelName == "PvScene");
			Engine.RunUntil(() => false, 2);

			Assert.True(PvScene.IsPvScene);
			Assert.Equal(1, PvScene.OwnTeamId);
			Assert.Equal(2, PvScene.OpponentTeamId);
			Application.LoadLevel("TopScene");
			game.RunUntil(() => Application.loadedLevelName == "TopScene");
			Assert.False(PvScene.IsPvScene);
		});
	}

	[Fact]
	public void TheResetButtonForgetsTheDeviceAndStartsTheSignUp()
	{
		DebugBuild(game =>
		{
			DebugEvent ev = OpenMenu(game);
			ev.OnResetButton();
			Assert.False(ev.mDrawSet.activeSelf);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => Application.loadedLevelName == "SignUpScene");

			Assert.Equal(-1, NetworkManager.Instance.UserId);
			Assert.False(GameStateManager.Instance.IsInGame);
		});
	}

	[Fact]
	public void AGrantOfNoneOrOfAPlayerThatDoesNotExistSendsNothing()
	{
		DebugBuild(game =>
		{
			DebugEvent ev = OpenMenu(game);
			int players = State(game)["users"]["1"]["user_players"].AsArray().Count;
			UIInput count = ev.mSendSet.transform.FindChild("CountInput").GetComponent<UIInput>();
			ev.OnItemMenuButton();
			count.value = "abc";
			ev.OnInputItemCount();
			ev.OnSendButton();
			ev.OnPlayerMenuButton();
			count.value = "0";
			ev.OnInputItemCount();
			Assert.Equal("Not Exist", SendLabel(ev, "Label").text);
			ev.OnSendButton();

			Assert.Equal(0, NetworkManager.Instance.ProcessCount);
			Engine.RunUntil(() => false, 30);
			Assert.Equal(3, (int)State(game)["users"]["1"]["user_item_stacks"].AsArray().First(s => (int)s["item_id"] == 1)["cnt"]);
			Assert.Equal(players, State(game)["users"]["1"]["user_players"].AsArray().Count);
		});
	}

	[Fact]
	public void AReleaseBuildHasNoDebugMenu()
	{
		using (var game = new Game())
		{
			MenuPrefab();
			game.BootToTop();
			// (Unity's null: a menu of an earlier run is destroyed.)
			Assert.True(DebugManager.GetInstance() == null);
			Assert.DoesNotContain(Engine.RootObjects, o => o.GetComponent<DebugManager>() != null);
		}
	}

	[Fact]
	public void TheLogicTestSceneClonesTheTeamRecommendsAndSavesItToItsFile()
	{
		DebugBuild(game =>
		{
			DebugEvent ev = OpenMenu(game);
			// The scene file's ten player slots of the team setting.
			Engine.Wiring = root =>
			{
				var setting = (GameLogicTest.LogicTestTeamSetting)Get(root.GetComponent<GameLogicTest.GameLogicTestScene>(), "m_teamSetting");
				setting.m_StartingNames = Enumerable.Range(0, 10).Select(i => ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("LogicTestPlayerItem"))).GetComponent<GameLogicTest.LogicTestPlayerItem>()).ToArray();
			};
			ev.OnClickLogicTestButton();
			game.RunUntil(() => Application.loadedLevelName == "GameLogicTestScene");
			var scene = (GameLogicTest.GameLogicTestScene)UnityEngine.Object.FindObjectOfType(typeof(GameLogicTest.GameLogicTestScene));
			game.RunUntil(() => ((GameObject)Get(scene, "m_top")).activeSelf && Label(scene, "m_teamPower") != "");
			Assert.Equal(TeamUtility.GetTeamTotalPower().ToString(), Label(scene, "m_teamPower"));

			scene.OnClickTeamSetting();
			var setting = (GameLogicTest.LogicTestTeamSetting)Get(scene, "m_teamSetting");
			Assert.Equal(DataBase.PlayerNames.ChangeFromPlayerId(1001), Label(setting.m_StartingNames[0], "m_name"));
			Assert.Equal("-----", Label(setting.m_StartingNames[7], "m_name"));

			// The recommended five come back into the setting's copy.
			setting.OnRecommend();
			Assert.True(setting.m_Recommend.gameObject.activeSelf);
			setting.m_Recommend.OnClickRecommend();
			Assert.False(setting.m_Recommend.gameObject.activeSelf);
			var team = ((GameLogicTest.LogicTestTeamData)Get(setting, "m_TeamData")).team;
			Assert.Equal(TeamUtility._UserTeamData.user_player_id1, team.user_player_id1);

			setting.OnClickSave();
			string file = System.IO.Path.Combine(GameLogicTest.LogicTestSaveManager.GetTeamDataPath(), GameLogicTest.LogicTestSaveManager.SAVE_FILENAME);
			var saved = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(file))["m_Teams"].AsArray();
			Assert.Equal("新規チーム", (string)saved.Last()["name"]);
			Assert.Equal(GameStateManager.Instance.UserPlayers.Value.Count, saved.Last()["players"].AsArray().Count);
			Assert.Equal(team.user_player_id1, (int)saved.Last()["team"]["user_player_id1"]);
		});
	}

	[Fact]
	public void TheModelViewSceneShowsAPlayersModelAndStepsToTheNext()
	{
		DebugBuild(game =>
		{
			DebugEvent ev = OpenMenu(game);
			// The scene file's next-player button under the UI root.
			ButtonState next = null;
			Engine.Wiring = root =>
			{
				next = Child(((Component)Get(root.GetComponent<ModelViewScene>(), "m_uiRoot")).gameObject, "ToRight").AddComponent<ButtonState>();
				next.mName = "ToRight";
			};
			ev.OnModelViewButton();
			game.RunUntil(() => Application.loadedLevelName == "ModelViewScene");
			var scene = (ModelViewScene)UnityEngine.Object.FindObjectOfType(typeof(ModelViewScene));
			game.RunUntil(() => (bool)Get(scene, "m_isInitialized") && Label(scene, "playerIdLabel") != "");
			Assert.Equal("PlayerID : 0001", Label(scene, "playerIdLabel"));
			Assert.NotNull(Get(scene, "m_viewModel"));

			next.gameObject.SendMessage("OnClick");
			game.RunUntil(() => !(bool)Get(scene, "isRefreshing"));
			Assert.Equal("PlayerID : 0002", Label(scene, "playerIdLabel"));
			Assert.EndsWith(DataBase.PlayerNames.ChangeFromSamePlayerId(2), Label(scene, "m_labelName"));
		});
	}

	[Fact]
	public void TheModelTestSceneLoadsTheModelDataAndPlacesTenPlayers()
	{
		DebugBuild(game =>
		{
			OpenMenu(game);
			Application.LoadLevel("ModelTestScene");
			game.RunUntil(() => Application.loadedLevelName == "ModelTestScene");
			var scene = (ModelTestScene)UnityEngine.Object.FindObjectOfType(typeof(ModelTestScene));
			game.RunUntil(() => scene.mPlayers.All(p => p != null));
			Assert.Equal(10, scene.mPlayers.Distinct().Count());
		});
	}

	[Fact]
	public void TheTestSceneRunsTheChampionshipFinalResultFlowToItsEnd()
	{
		DebugBuild(game =>
		{
			OpenMenu(game);
			// The scene file's MVP popup is the near-MVP one.
			Engine.Wiring = root =>
			{
				var mvp = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("NearMvpPopup"))).GetComponent<RENLEZA.Championship.FinalResult.NearMvpPopup>();
				Set(Get(root.GetComponent<Test>(), "m_flow"), "m_mvpAwardsPopup", mvp);
			};
			Application.LoadLevel("Test");
			game.RunUntil(() => Application.loadedLevelName == "Test");
			var flow = (RENLEZA.Championship.FinalResult.Flow)Get(UnityEngine.Object.FindObjectOfType(typeof(Test)), "m_flow");
			game.RunUntil(() => Get(flow, "m_popups") != null);
			// A tap closes each popup in turn, until the last.
			game.RunUntil(() =>
			{
				flow.OnClickNext();
				return flow.IsFinished;
			});
			// Without a previous championship result only the next-phase notice has anything to show.
			Assert.False(((RENLEZA.Championship.FinalResult.AbstractPopup)Get(flow, "m_nextPhasePopup")).IsSkipped);
			Assert.True(((RENLEZA.Championship.FinalResult.AbstractPopup)Get(flow, "m_yourTeamRankPopup")).IsSkipped);
		});
	}

	[Fact]
	public void TheDebugScenePreviewsTheMonthlyRankingNoticeAndDecidesAQuarter()
	{
		DebugBuild(game =>
		{
			OpenMenu(game);
			Application.LoadLevel("DebugScene");
			game.RunUntil(() => Application.loadedLevelName == "DebugScene");
			var scene = (DebugScene)UnityEngine.Object.FindObjectOfType(typeof(DebugScene));
			game.RunUntil(() => scene.m_Announce.gameObject.activeSelf && Label(scene.m_Announce, "m_rankLabel") != "");
			Assert.Equal("100", Label(scene.m_Announce, "m_rankLabel"));
			Assert.Equal("3000", Label(scene.m_Announce, "m_scoreLabel"));
			// From league 3 to league 1: up.
			Assert.True(((GameObject)Get(scene.m_Announce, "m_up")).activeSelf);

			// A match begun earlier against user 20's team (the arena's opponent team request).
			var opponent = new Network.MessageArenaGetOpponentTeam(m => true) { OpponentUserId = 20 };
			opponent.Send();
			game.RunUntil(() => opponent.IsDone);
			GameStateManager.Instance.OpponentTeam = opponent.OpponentTeam;
			GameStateManager.Instance.OpponentPlayers = opponent.OpponentPlayers;
			GameDecisions.GameDecision.InitGame();
			// The team screen's part: the team in play and the opponent's.
			TeamUtility.SetUserTeamData(GameStateManager.Instance.UserTeams.Value[0]);
			TeamUtility.SetPartnerTeamData(opponent.OpponentTeam);

			scene.OnButtonClick();
			Assert.Equal(GameDecisions.StateTypes.QuarterType.Q2, GameDecisions.GameDecision.m_Quarter);
			Assert.Equal(GameStateManager.Instance.UserQuarterPoint[0], GameDecisions.GameDecision.m_UserScore);
		});
	}
}
