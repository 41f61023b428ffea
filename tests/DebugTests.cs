using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static ArenaTests;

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
	public void TheMenuGivesAnItemTeamPointsAndAPlayer()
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
}
