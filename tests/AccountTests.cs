/*
 * Drives the account, menu and top-screen features through a running Game and its local server,
 * and checks the results on the client and in the server's state.json. Each test creates a Game in
 * a using block and boots it, mostly through BootToTop. Where needed it sets Engine.Wiring to add
 * the parts a scene file would give when a scene root loads. It then calls handlers or sends
 * OnClick to named objects and advances frames with RunUntil until the expected state shows. The
 * internal static helpers at the end cover the sign-in through an HttpClient browser, a second
 * device, the sign-up views, scene lookup and state and dialog reads, and AccountRuleTests uses
 * them through using static.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using Network;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The account, menu and top-screen features: sign-up skip, profile change, transfer, menus, missions, options, SNS, web pages, login bonus, reminders.</summary>
[Collection("game")]
public class AccountTests
{
	[Fact]
	public void ADebugBuildCanSkipTheTutorialAtSignUpAndLandsOnTheTopScreen()
	{
		// Set before the Game starts so the client runs as a debug build; the finally clears it so
		// later tests in the collection do not see it.
		Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
		try
		{
			using (var game = new Game())
			{
				// A fresh device has no account, so the title goes on to the sign-up scene.
				Engine.LoadScene("TitleScene");
				game.RunUntil(() => Application.loadedLevelName == "SignUpScene");
				var scene = Scene<SignUpScene>();
				var views = SignUpViews(scene);
				game.RunUntil(() => views[0].activeSelf);
				// The debug build shows the tutorial skip button.
				Assert.True(((GameObject)Get(scene, "tutorialSkipButton")).activeSelf);

				var input = new GameObject("NameInput").AddComponent<UIInput>();
				input.value = "Skip Hawks";
				// Name, then a team from the picker, then the skip, which makes the account and
				// goes straight to the top screen.
				scene.OnUserNameInputtedButton(input.gameObject);
				((SelectTeam)Get(scene, "selectTeam")).OnNameButton();
				scene.OnTutorialSkip();
				game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad && GameStateManager.Instance.IsInGame);

				// The skip stores the same tutorial_state on the client as the server saves below.
				Assert.Equal(6, GameStateManager.Instance.User.Value.tutorial_state);
				Assert.True(GameStateManager.Instance.IsFinishTutorial);
				Assert.Equal(GameScene.Top, GameStateManager.Instance.Scene);
				// The user id comes from the client, as the account was created in this test.
				var saved = State(game)["users"][NetworkManager.Instance.UserId.ToString()]["user"];
				Assert.Equal("Skip Hawks", (string)saved["nickname"]);
				Assert.Equal(6, (int)saved["tutorial_state"]);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
		}
	}

	[Fact]
	public void TheNicknameAndThenTheFavouriteTeamAreChangedOnTheServerAndTheScreenGoesBack()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			GameObject[] views = null;
			// The hook fills in the sign-up views when the SignUpScene root loads; views stays
			// null until then.
			Engine.Wiring = root => { if (root.GetComponent<SignUpScene>() != null) views = SignUpViews(root.GetComponent<SignUpScene>()); };
			GameStateManager.Instance.GotoScene(GameScene.NameChange);
			game.RunUntil(() => views != null && views[0].activeSelf);
			var input = new GameObject("NameInput").AddComponent<UIInput>();
			input.value = "Night Owls";
			Scene<SignUpScene>().OnUserNameInputtedButton(input.gameObject);
			// For a name change the confirm view, views[2], follows the name view directly,
			// without the team view.
			Assert.True(views[2].activeSelf);
			Scene<SignUpScene>().OnSignUpExit();
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad);
			Assert.Equal("Night Owls", GameStateManager.Instance.User.Value.nickname);

			// Reset so the wait below sees the views of the newly loaded scene, not those of the
			// previous one.
			views = null;
			GameStateManager.Instance.GotoScene(GameScene.TeamChange);
			// A team change starts at the team view, views[1].
			game.RunUntil(() => views != null && views[1].activeSelf);
			var scene = Scene<SignUpScene>();
			((SelectTeam)Get(scene, "selectTeam")).OnNameButton();
			Assert.True(views[2].activeSelf);
			scene.OnSignUpExit();
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad);

			Assert.Equal(3, GameStateManager.Instance.User.Value.original_team_id);
			// The earlier nickname change still holds after the team change.
			Assert.Equal("Night Owls", GameStateManager.Instance.User.Value.nickname);
			var saved = State(game)["users"]["1"]["user"];
			Assert.Equal("Night Owls", (string)saved["nickname"]);
			Assert.Equal(3, (int)saved["original_team_id"]);
		}
	}

	[Fact]
	public void AnAccountLinkedToASignInMovesToANewDeviceThatThenPlaysAsThatUser()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			// Links the account owl to user 1; the server stores it as misp_sub.
			SignIn(MISP.StateSave, "owl");
			game.RunUntil(() => DialogMessage() != null);
			Assert.Equal("Your data is linked to your account.", DialogMessage());
			Assert.True(SaveDataManager.Data.mispSaved);
			Assert.Equal("owl", (string)State(game)["users"]["1"]["misp_sub"]);
			Click("SimpleDialogRightButton");

			// The pre-registration reward, by the same sign-in.
			SignIn(MISP.StateGacha, null);
			game.RunUntil(() => DialogMessage() != null);
			Assert.Equal("Thank you for registering. Your reward has been sent.", DialogMessage());
			// The reward adds to the first item stack, giving a count of 8.
			Assert.Equal(8, (int)State(game)["users"]["1"]["user_item_stacks"][0]["cnt"]);
			Click("SimpleDialogRightButton");

			// A new device, at sign-up, takes the account over.
			NewDevice(game, "device-b");
			Engine.LoadScene("TitleScene");
			game.RunUntil(() => Application.loadedLevelName == "SignUpScene" && NetworkDefine.UrlMispServer != null);
			SignIn(MISP.StateLoad, "owl");
			game.RunUntil(() => DialogMessage() != null);
			// The move is confirmed in a dialog showing the account's id and nickname.
			Assert.Equal("Move this data to this device?\n\nID:1\nHarbour Owls", DialogMessage());
			Click("SimpleDialogRightButton");
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsInGame);

			Assert.Equal(1, NetworkManager.Instance.UserId);
			// The title goes on to the top screen by LoadLevelAndEffect, which sets the scene to Top.
			Assert.Equal(GameScene.Top, GameStateManager.Instance.Scene);
			Assert.Equal("Harbour Owls", GameStateManager.Instance.User.Value.nickname);
			// After the move the server holds the new device's uuid for user 1.
			Assert.Equal(NetworkManager.Instance.Uiid, (string)State(game)["users"]["1"]["uuid"]);
		}
	}

	[Fact]
	public void EachBottomButtonAndTeamSubMenuEntryOfTheGrandMenuLoadsItsScene()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			var menu = GrandMenuManager.Instance;
			// Each entry pairs a menu handler with the scene it must set.
			var walk = new (Action, GameScene)[]
			{
				(menu.OnClickQuestButton, GameScene.Quest), (menu.OnClickChampionshipButton, GameScene.PlayOff),
				(menu.OnClickTrainingButton, GameScene.Training), (menu.OnClickDraftButton, GameScene.Draft),
				(menu.OnClickShopButton, GameScene.Shop), (menu.OnClickTopButton, GameScene.Top),
				(() => menu.OnTeamMenusButton(0), GameScene.Team), (() => menu.OnTeamMenusButton(1), GameScene.Breakthrough),
				(() => menu.OnTeamMenusButton(2), GameScene.Transfer), (() => menu.OnTeamMenusButton(3), GameScene.Inventory),
				(() => menu.OnTeamMenusButton(4), GameScene.AccessoryEnhance),
			};
			foreach (var (touch, scene) in walk)
			{
				touch();
				// The handler sets the scene state at once; the level loads over the next frames
				// and is matched by the label of its GameScene.
				Assert.Equal(scene, GameStateManager.Instance.Scene);
				game.RunUntil(() => Application.loadedLevelName == scene.GetLabel() && GameStateManager.Instance.IsFinishSceneLoad);
				Assert.Equal(GameScene.Top, GameStateManager.Instance.PrevScene);
			}
		}
	}

	[Fact]
	public void EachShortcutMenuEntryLoadsItsSceneAfterSettingItsStartingMode()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			// By the menu's entry order; News (13) and Help (14) open web pages instead.
			var scenes = new[]
			{
				GameScene.Quest, GameScene.PlayOff, GameScene.FriendlyMatch, GameScene.FriendlyMatch, GameScene.Mission, GameScene.Draft,
				GameScene.Owner, GameScene.Option, GameScene.Team, GameScene.Training, GameScene.Training, GameScene.Breakthrough,
				GameScene.Transfer, GameScene.Top, GameScene.Top, GameScene.Other, GameScene.DeliveryBox, GameScene.Item,
				GameScene.Inventory, GameScene.AccessoryEnhance, GameScene.Shop, GameScene.Friend, GameScene.Trade, GameScene.Title,
			};
			// Each array index is the id passed to OnMenusButton, e.g. id 4 is Mission and id 15
			// is Other.
			for (int id = 0; id < scenes.Length; id++)
			{
				if (id == 13 || id == 14)
				{
					continue;
				}
				GrandMenuManager.Instance.OnMenusButton(id);
				Assert.Equal(scenes[id], GameStateManager.Instance.Scene);
				// Entries 2 and 3 both open FriendlyMatch; entry 3 also sets the scene's starting
				// type to UnFriendlyMatch.
				if (id == 3)
				{
					Assert.Equal(RENLEZA.UserMatch.UserMatchType.UnFriendlyMatch, RENLEZA.UserMatch.FriendlyMatchScene.InitialUserMatchType);
				}
				// Entries 9 and 10 both open Training; entry 10 sets the static starting method,
				// read by reflection, to NormalTraining.
				if (id == 10)
				{
					Assert.Equal(Training.Method.NormalTraining, Get<Training.Method>(typeof(Training.TrainingScene), "s_initialMethod"));
				}
				// Title, the last entry, is not waited on itself, since the title moves on to the
				// top screen; the wait after the loop covers it.
				if (scenes[id] != GameScene.Title)
				{
					game.RunUntil(() => Application.loadedLevelName == scenes[id].GetLabel() && GameStateManager.Instance.IsFinishSceneLoad);
				}
			}
			// The title goes on to the top screen.
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad);
			Assert.Equal(GameScene.Top, GameStateManager.Instance.Scene);
		}
	}

	[Fact]
	public void TheMissionsTheClientFindsClearedAreAchievedOnTheServerAndTheirRewardsShownInTurn()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			MissionScene scene = null;
			Engine.Wiring = MissionWiring(found => scene = found);
			GrandMenuManager.Instance.OnMenusButton(4);
			// The first reward popup shows once the client has found cleared missions.
			game.RunUntil(() => scene != null && ((MissionItemLayout)Get(scene, "missionItemLayout")).isShowed);

			var popup = (MissionItemLayout)Get(scene, "missionItemLayout");
			var shown = new System.Collections.Generic.List<string>();
			while (!(bool)Get(scene, "isAllCompleted"))
			{
				// Each turn waits for the next popup or for all missions to be achieved, records
				// the popup's text and closes it with back.
				game.RunUntil(() => popup.isShowed || (bool)Get(scene, "isAllCompleted"));
				if (popup.isShowed)
				{
					shown.Add(((UILabel)Get(popup, "missionLabel")).text);
					GrandMenuManager.Instance.BackCallback();
				}
			}

			Assert.Equal(new[] { "Sign seven players", "Clear quest 101" }, shown);
			Assert.Equal("2 / 4 missions cleared", ((UILabel)Get(scene, "countLabel")).text);
			// The ids of the achieved missions, on the client and in the server's mission_ids.
			Assert.Equal(new[] { 1, 3 }, GameStateManager.Instance.CompleteMissionIds);
			var user = State(game)["users"]["1"];
			Assert.Equal("[1,3]", user["mission_ids"].ToJsonString());
			// After the login bonus's drink, the two missions' rewards.
			Assert.Equal(new[] { 1, 2, 1 }, user["user_delivery_box_items"].AsArray().Select(i => (int)i["cnt"]));
		}
	}

	[Fact]
	public void TheOptionsScreenSlidesInAndBackReturnsToTheSceneBefore()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			// From the "others" page (its scene has no script in the tree).
			GrandMenuManager.Instance.OnMenusButton(15);
			game.RunUntil(() => Application.loadedLevelName == "OtherScene" && GameStateManager.Instance.IsFinishSceneLoad);
			TweenPosition slide = null;
			// Gives the options scene a slide tween on its settings view, from y -640 up to 0, and
			// creates the named scroll objects beside it.
			Engine.Wiring = root =>
			{
				if (root.GetComponent<OptionScene>() != null)
				{
					slide = ((GameObject)Get(root.GetComponent<OptionScene>(), "settingUI")).AddComponent<TweenPosition>();
					slide.to = new Vector3(0f, 0f, 0f);
					slide.from = new Vector3(0f, -640f, 0f);
					new GameObject("DragScrollView").AddComponent<UIGrid>();
					new GameObject("ScrollView").AddComponent<UIScrollView>();
				}
			};
			GameStateManager.Instance.GotoScene(GameScene.Option);
			// Waits until the slide has reached its end position, compared by Vector3's
			// approximate ==.
			game.RunUntil(() => slide != null && slide.transform.position == slide.to && GameStateManager.Instance.IsFinishSceneLoad);

			// Back returns to the scene before the options, here Other.
			GrandMenuManager.Instance.BackCallback();
			game.RunUntil(() => Application.loadedLevelName == "OtherScene" && GameStateManager.Instance.IsFinishSceneLoad);
			Assert.Equal(GameScene.Other, GameStateManager.Instance.Scene);
		}
	}

	[Fact]
	public void ASharePostedFromTheSnsPopupIsSavedAndPaysTheDailyBonus()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			// As an app info with FULL_FUNCTION_ENABLED gives it.
			NetworkDefine.FullFunctionEnabled = true;
			// The popup as its openers instantiate it.
			var popup = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Dialog/SNSLinkPopup"))).GetComponent<SNSLinkPopup>();
			// One frame passes before the popup's buttons are used.
			Engine.Frame();
			popup.OnClickTwitterButton();
			// Waits until the share request is done and the user shows its share time.
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0 && GameStateManager.Instance.User.Value.sns_share_at != 0);

			// 1100 team points after the daily bonus, on the client and on the server.
			Assert.Equal(1100, GameStateManager.Instance.User.Value.team_point);
			var user = State(game)["users"]["1"]["user"];
			Assert.Equal(1100, (int)user["team_point"]);
			Assert.Equal(GameStateManager.Instance.User.Value.sns_share_at, (long)user["sns_share_at"]);

			// A second share the same day pays nothing more.
			popup.OnClickLINEButton();
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
			Assert.Equal(1100, (int)State(game)["users"]["1"]["user"]["team_point"]);
		}
	}

	[Fact]
	public void TheNewsHelpAndMissionHelpPagesOpenAtTheWebServerOfTheAppInfo()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			// The web root is the local server's port, then /web/, the master data's region string
			// and a closing slash; each page name is appended to it.
			string web = "http://127.0.0.1:" + game.Server.Port + "/web/" + MasterDataManager.RegionString + "/";
			GrandMenuManager.Instance.OnMenusButton(13);
			// Entry 13 opens the news page in the web view instead of a scene.
			Assert.Equal(web + "announce.html", CTWebView.Instance.Url);
			Assert.True(CTWebView.Instance.Visible);
			Click("WebViewCloseButton");
			// The close button hides the web view.
			Assert.False(CTWebView.Instance.Visible);

			GrandMenuManager.Instance.OnMenusButton(14);
			Assert.Equal(web + "help.html", CTWebView.Instance.Url);
			CTWebView.Instance.Close();

			GrandMenuManager.Instance.OnMenusButton(4);
			game.RunUntil(() => Scene<MissionScene>() != null);
			Scene<MissionScene>().OnClickHelpButton();
			// The mission scene's help button opens its own page under the same root.
			Assert.Equal(web + "help_mission.html", CTWebView.Instance.Url);
			Assert.True(CTWebView.Instance.Visible);
		}
	}

	[Fact]
	public void TheTopScreenOpensTheLoginBonusAtTheDayThatTheLoginGave()
	{
		using (var game = new Game())
		{
			// The popup's day cells (a month's worth, under the popup), each stamping itself when its tween ends.
			DailyLoginBonus popup = null;
			// Set before the boot so the hook runs when the top scene loads during the boot.
			Engine.Wiring = root =>
			{
				if (root.GetComponent<TopScene>() == null)
				{
					return;
				}
				popup = (DailyLoginBonus)Get(root.GetComponent<TopScene>(), "dailyLoginBonus");
				var cells = new DailyLoginItem[31];
				// 31 cells, each parented under the popup with a scale tween on its stamp sprite
				// whose end calls TweenFinished.
				for (int i = 0; i < cells.Length; i++)
				{
					var cell = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("DailyLoginItem"))).GetComponent<DailyLoginItem>();
					cell.transform.parent = popup.transform;
					((GameObject)Get(cell, "getSprite")).AddComponent<TweenScale>().SetOnFinished(cell.TweenFinished);
					cells[i] = cell;
				}
				// Replaces the popup's cell list by reflection with these cells.
				Set(popup, "mDaliyLoginItems", cells);
			};
			BootToTop(game);
			// Waits until the popup has started, which the boot's login bonus brings about.
			game.RunUntil(() => popup.IsStartPopUp);

			Assert.True(popup.gameObject.activeSelf);
			Assert.Equal(1, popup.dailyId);
			Assert.Equal("Login bonus: month 1, day 1", popup.m_TitleDailyLabel.text);
			var today = popup.GetTodayLoginItemObject();
			Assert.Equal("1", ((UILabel)Get(today, "dailyNumber")).text);
			Assert.True(((GameObject)Get(today, "getSprite")).activeSelf);
			// Today's cell was stamped: its tween ended and called TweenFinished.
			Assert.True(today.IsFinishAnimation);
			Assert.Equal(1, (int)State(game)["users"]["1"]["user"]["daily_login_bonus_day"]);
			// The day's reward (one energy drink) waits in the delivery box.
			JsonNode reward = State(game)["users"]["1"]["user_delivery_box_items"].AsArray().Single();
			// Item 1, count 1, state 0 as saved by the server.
			Assert.Equal((1, 1, 0), ((int)reward["item_id"], (int)reward["cnt"], (int)reward["state"]));
			// The reason id turns into the text Login bonus.
			Assert.Equal("Login bonus", DataBase.DeliveryBoxReasons.Change((int)reward["reason_id"]));

			// Closing hides the popup.
			Scene<TopScene>().OnClickDailyLoginBonusClose();
			Assert.False(popup.gameObject.activeSelf);
		}
	}

	[Fact]
	public void GoingToTheBackgroundSchedulesTheRemindersAtTheComputedTimesAndComingBackCancelsThem()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			// Clears what the boot may have recorded so only this pause's reminders are seen.
			NotificationPlugin.Scheduled.Clear();
			NotificationPlugin.Cancelled.Clear();
			// Match points spent: the server gave the time they are full again; training points are full.
			int full = (int)DateTimeOffset.UtcNow.AddMinutes(25).ToUnixTimeSeconds();
			GameStateManager.Instance.User.Value.match_point_recovers_at = full;

			GameStateManager.Instance.OnApplicationPause(true);
			// Exactly two reminders: match points and the come-back reminder.
			Assert.Equal(new[] { (int)PUSH_ID.MATCH_MATCHCOST, (int)PUSH_ID.COMMON_PLSCOMEBACK }, NotificationPlugin.Scheduled.Keys.OrderBy(k => k));
			var match = NotificationPlugin.Scheduled[(int)PUSH_ID.MATCH_MATCHCOST];
			// The match reminder fires at the given recovery time, converted back to UTC.
			Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(full).UtcDateTime, match.Time);
			Assert.Equal("Your match points are full again.", match.Message);
			Assert.True(match.Sound);
			// LOCAL_PUSH_PLSCOMEBACK_TIME of the constants: 48 hours.
			var comeback = NotificationPlugin.Scheduled[(int)PUSH_ID.COMMON_PLSCOMEBACK];
			// Scheduled just before this line at now plus 48 hours, so its time lies within the
			// minute before the current now plus 48 hours.
			Assert.InRange(comeback.Time, DateTime.UtcNow.AddHours(48).AddMinutes(-1), DateTime.UtcNow.AddHours(48));

			GameStateManager.Instance.OnApplicationPause(false);
			// Coming back cancels both reminders, in this order, and none stays scheduled.
			Assert.Empty(NotificationPlugin.Scheduled);
			Assert.Equal(new[] { (int)PUSH_ID.MATCH_MATCHCOST, (int)PUSH_ID.COMMON_PLSCOMEBACK }, NotificationPlugin.Cancelled);
		}
	}

	/// <summary>The mission scene's wiring: the tweens of its list and reward popup.</summary>
	internal static Action<GameObject> MissionWiring(Action<MissionScene> found)
	{
		// Returns a hook for Engine.Wiring: roots without a MissionScene are left alone; otherwise
		// each layout's navi gets a TweenPosition and TweenAlpha, the list and the popup each get
		// a TweenPosition, and the scene is passed to found.
		return root =>
		{
			var scene = root.GetComponent<MissionScene>();
			if (scene == null)
			{
				return;
			}
			foreach (string layout in new[] { "missionListLayout", "missionItemLayout" })
			{
				var navi = (GameObject)Get(Get(scene, layout), "navi");
				navi.AddComponent<TweenPosition>();
				navi.AddComponent<TweenAlpha>();
			}
			((GameObject)Get(Get(scene, "missionListLayout"), "missionList")).AddComponent<TweenPosition>();
			((GameObject)Get(Get(scene, "missionItemLayout"), "popup")).AddComponent<TweenPosition>();
			found(scene);
		};
	}

	/// <summary>The opener's sign-in request, the browser's visit to the sign-in page (as account, or as the device's own tokens name) and the app's launch by the redirect.</summary>
	internal static void SignIn(string state, string account)
	{
		// Records the sign-in page's URL in Engine.OpenedUrl, which the browser below visits.
		MISP.AuthorizationRequest(state);
		// Redirects are not followed, so the reply's Location header holds the app's launch URL,
		// handed to OnLaunchURL; .Result blocks until the reply arrives, and a reply without
		// Location throws NullReferenceException.
		using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
		{
			HttpResponseMessage page = browser.GetAsync(Engine.OpenedUrl + (account == null ? "" : "&login_hint=" + account)).Result;
			GameStateManager.Instance.OnLaunchURL(page.Headers.Location.OriginalString);
		}
	}

	/// <summary>Another device: a fresh engine and its own data folder, without app info yet.</summary>
	internal static void NewDevice(Game game, string name)
	{
		// Restarts the engine, then points the persistent data folder at a sibling of the server's
		// data folder named after the device, e.g. DataDir/../device-b, so each device keeps its
		// own save data.
		Engine.Boot();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(game.Server.DataDir, "..", name));
		// Without the API server URL the title fetches the app info again.
		NetworkDefine.UrlApiServer = null;
	}

	internal static void Click(string name)
	{
		// Throws NullReferenceException when no object of that name exists.
		GameObject.Find(name).SendMessage("OnClick");
	}

	/// <summary>Boots to the top screen and waits until the top screen's own start (a second login on a first boot) is done.</summary>
	internal static void BootToTop(Game game)
	{
		game.BootToTop();
		// Waits for no pending requests and the game to be running, as the top screen's own start
		// may still be busy.
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0 && GameStateManager.Instance.IsInGame);
	}

	/// <summary>The sign-up scene's wiring that its scene file would give: the name, team and confirm views and the team picker's parts.</summary>
	internal static GameObject[] SignUpViews(SignUpScene scene)
	{
		// Tests read index 0 as the name view, 1 as the team view and 2 as the confirm view; all
		// start hidden, each with a TweenAlpha.
		var views = new[] { new GameObject("NameView"), new GameObject("TeamView"), new GameObject("ConfirmView") };
		foreach (var view in views)
		{
			view.SetActive(false);
			view.AddComponent<TweenAlpha>();
		}
		// Replaces the scene's views field by reflection.
		Set(scene, "views", views);
		var picker = (SelectTeam)Get(scene, "selectTeam");
		// Two side buttons placed under the picker, named as given.
		foreach (string side in new[] { "Eastern", "WesTern" })
		{
			new GameObject(side).AddComponent<UIButton>().transform.parent = picker.transform;
		}
		// The scroll view and the logo button prefab get the components the picker uses, and the
		// logo button a child Logo sprite.
		var scroll = (GameObject)Get(picker, "ScrollView");
		scroll.AddComponent<UIScrollView>();
		scroll.AddComponent<UIPanel>();
		var logoButton = (GameObject)Get(picker, "TeamLogoButtonPrefab");
		logoButton.AddComponent<UIButton>();
		logoButton.AddComponent<BoxCollider>();
		new GameObject("Logo").AddComponent<UISprite>().transform.parent = logoButton.transform;
		return views;
	}

	internal static T Scene<T>() where T : Component
	{
		// The first T found on any object the engine holds, or null when none has one.
		return Engine.AllObjects.Select(o => o.GetComponent<T>()).FirstOrDefault(s => s != null);
	}

	internal static JsonNode State(Game game)
	{
		// Read from disk on each call, so it shows what the server last wrote.
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")));
	}

	/// <summary>The text of the open simple dialog (or of the dialog with that name prefix), or null when none is open.</summary>
	internal static string DialogMessage(string prefix = "SimpleDialog")
	{
		// With the default prefix this finds SimpleDialogMessage and returns its label's text.
		GameObject label = GameObject.Find(prefix + "Message");
		return label == null ? null : label.GetComponent<UILabel>().text;
	}
}
