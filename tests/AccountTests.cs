using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using Network;
using UnityEngine;
using Xunit;

/// <summary>The account, menu and top-screen jobs: sign-up skip, profile change, transfer, menus, missions, options, SNS, web pages, login bonus, reminders.</summary>
[Collection("game")]
public class AccountTests
{
	[Fact]
	public void ADebugBuildCanSkipTheTutorialAtSignUpAndLandsOnTheTopScreen()
	{
		Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
		try
		{
			using (var game = new Game())
			{
				Engine.LoadScene("TitleScene");
				game.RunUntil(() => Application.loadedLevelName == "SignUpScene");
				var scene = Scene<SignUpScene>();
				var views = SignUpViews(scene);
				game.RunUntil(() => views[0].activeSelf);
				Assert.True(((GameObject)Get(scene, "tutorialSkipButton")).activeSelf);

				var input = new GameObject("NameInput").AddComponent<UIInput>();
				input.value = "Skip Hawks";
				scene.OnUserNameInputtedButton(input.gameObject);
				((SelectTeam)Get(scene, "selectTeam")).OnNameButton();
				scene.OnTutorialSkip();
				game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad && GameStateManager.Instance.IsInGame);

				Assert.Equal(6, GameStateManager.Instance.User.Value.tutorial_state);
				Assert.True(GameStateManager.Instance.IsFinishTutorial);
				Assert.Equal(GameScene.Top, GameStateManager.Instance.Scene);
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
			Engine.Wiring = root => { if (root.GetComponent<SignUpScene>() != null) views = SignUpViews(root.GetComponent<SignUpScene>()); };
			GameStateManager.Instance.GotoScene(GameScene.NameChange);
			game.RunUntil(() => views != null && views[0].activeSelf);
			var input = new GameObject("NameInput").AddComponent<UIInput>();
			input.value = "Night Owls";
			Scene<SignUpScene>().OnUserNameInputtedButton(input.gameObject);
			Assert.True(views[2].activeSelf);
			Scene<SignUpScene>().OnSignUpExit();
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad);
			Assert.Equal("Night Owls", GameStateManager.Instance.User.Value.nickname);

			views = null;
			GameStateManager.Instance.GotoScene(GameScene.TeamChange);
			game.RunUntil(() => views != null && views[1].activeSelf);
			var scene = Scene<SignUpScene>();
			((SelectTeam)Get(scene, "selectTeam")).OnNameButton();
			Assert.True(views[2].activeSelf);
			scene.OnSignUpExit();
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad);

			Assert.Equal(3, GameStateManager.Instance.User.Value.original_team_id);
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
			Assert.Equal(8, (int)State(game)["users"]["1"]["user_item_stacks"][0]["cnt"]);
			Click("SimpleDialogRightButton");

			// A new device, at sign-up, takes the account over.
			NewDevice(game, "device-b");
			Engine.LoadScene("TitleScene");
			game.RunUntil(() => Application.loadedLevelName == "SignUpScene" && NetworkDefine.UrlMispServer != null);
			SignIn(MISP.StateLoad, "owl");
			game.RunUntil(() => DialogMessage() != null);
			Assert.Equal("Move this data to this device?\n\nID:1\nHarbour Owls", DialogMessage());
			Click("SimpleDialogRightButton");
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsInGame);

			Assert.Equal(1, NetworkManager.Instance.UserId);
			// The title goes on to the top screen by LoadLevelAndEffect, which sets the scene to Top.
			Assert.Equal(GameScene.Top, GameStateManager.Instance.Scene);
			Assert.Equal("Harbour Owls", GameStateManager.Instance.User.Value.nickname);
			Assert.Equal(NetworkManager.Instance.Uiid, (string)State(game)["users"]["1"]["uuid"]);
		}
	}

	/// <summary>The opener's sign-in request, the browser's visit to the sign-in page (as account, or as the device's own tokens name) and the app's launch by the redirect.</summary>
	internal static void SignIn(string state, string account)
	{
		MISP.AuthorizationRequest(state);
		using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
		{
			HttpResponseMessage page = browser.GetAsync(Engine.OpenedUrl + (account == null ? "" : "&login_hint=" + account)).Result;
			GameStateManager.Instance.OnLaunchURL(page.Headers.Location.OriginalString);
		}
	}

	/// <summary>Another device: a fresh engine and its own data folder, without app info yet.</summary>
	internal static void NewDevice(Game game, string name)
	{
		Engine.Boot();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(game.Server.DataDir, "..", name));
		NetworkDefine.UrlApiServer = null;
	}

	internal static void Click(string name)
	{
		GameObject.Find(name).SendMessage("OnClick");
	}

	/// <summary>Boots to the top screen and waits until the top screen's own start (a second login on a first boot) is done.</summary>
	internal static void BootToTop(Game game)
	{
		game.BootToTop();
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0 && GameStateManager.Instance.IsInGame);
	}

	/// <summary>The sign-up scene's wiring that its scene file would give: the name, team and confirm views and the team picker's parts.</summary>
	internal static GameObject[] SignUpViews(SignUpScene scene)
	{
		var views = new[] { new GameObject("NameView"), new GameObject("TeamView"), new GameObject("ConfirmView") };
		foreach (var view in views)
		{
			view.SetActive(false);
			view.AddComponent<TweenAlpha>();
		}
		Set(scene, "views", views);
		var picker = (SelectTeam)Get(scene, "selectTeam");
		foreach (string side in new[] { "Eastern", "WesTern" })
		{
			new GameObject(side).AddComponent<UIButton>().transform.parent = picker.transform;
		}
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
		return Engine.AllObjects.Select(o => o.GetComponent<T>()).FirstOrDefault(s => s != null);
	}

	internal static JsonNode State(Game game)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")));
	}

	/// <summary>The text of the open simple dialog (or of the dialog with that name prefix), or null when none is open.</summary>
	internal static string DialogMessage(string prefix = "SimpleDialog")
	{
		GameObject label = GameObject.Find(prefix + "Message");
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	internal static object Get(object o, string field)
	{
		return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	internal static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
	}
}
