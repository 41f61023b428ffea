/*
 * Checks the account rules end to end. Each test starts a Game and boots it to the top screen with
 * the shared helpers of AccountTests, which come in through using static. It then calls the
 * scenes' handlers directly and runs frames with RunUntil until the awaited state appears. Finally
 * it asserts both on the client's managers and on the server's state.json, read through State.
 * Engine.Wiring, set before a scene is loaded, gets each loaded root, adds the parts a scene file
 * would give, and hands the scene's objects back to the test. The Collection attribute puts these
 * tests with AccountTests in the xUnit collection "game", whose tests do not run in parallel with
 * each other, which matters because they share the static engine and managers.
 */
using System;
using Network;
using UnityEngine;
using Xunit;
using static AccountTests;
using static Game;

/// <summary>The rules the account features rest on: what the code checks before it sends and the server's error codes it handles.</summary>
[Collection("game")]
public class AccountRuleTests
{
	[Fact]
	public void ANicknameWithAnNgWordIsRefusedAndTheChangeStartsAgainAtTheNameView()
	{
		// The using block disposes the Game when the test ends, also when an assertion fails.
		using (var game = new Game())
		{
			BootToTop(game);
			GameObject[] views = null;
			// Set before the scene change so the hook runs on the loaded SignUpScene root; views
			// stays null until then, which is why the wait below tests it for null first.
			Engine.Wiring = root => { if (root.GetComponent<SignUpScene>() != null) views = SignUpViews(root.GetComponent<SignUpScene>()); };
			GameStateManager.Instance.GotoScene(GameScene.NameChange);
			game.RunUntil(() => views != null && views[0].activeSelf);
			var input = new GameObject("NameInput").AddComponent<UIInput>();
			// A name the server's word check refuses, as the dialog text asserted below shows; the
			// boot gave the user the nickname Harbour Owls.
			input.value = "Darn Owls";
			Scene<SignUpScene>().OnUserNameInputtedButton(input.gameObject);
			// Leaving the view sends the change; the refusal comes back as a simple dialog, which
			// the wait below watches for.
			Scene<SignUpScene>().OnSignUpExit();
			game.RunUntil(() => DialogMessage() != null);

			Assert.Equal("This name contains a word that cannot be used.", DialogMessage());
			// The dialog's right button is pressed by sending it OnClick, as a tap would.
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => DialogMessage() == null);
			// After the refusal the name view is shown again and the confirm view, views[2], is
			// off, so another name can be typed.
			Assert.True(views[0].activeSelf);
			Assert.False(views[2].activeSelf);
			Assert.Equal("SignUpScene", Application.loadedLevelName);
			// Both the client's user and the server's saved user still hold the old name, so
			// nothing changed on either side.
			Assert.Equal("Harbour Owls", GameStateManager.Instance.User.Value.nickname);
			Assert.Equal("Harbour Owls", (string)State(game)["users"]["1"]["user"]["nickname"]);
		}
	}

	[Fact]
	public void ALinkedDeviceWhoseAccountMovedAwayIsToldSoAndSentBackToTheTitle()
	{
		using (var game = new Game())
		{
			// First device: boots a fresh account as user 1, so the server now stores this
			// device's uuid for that user.
			NewDevice(game, "device-new");
			game.BootToTop();
			string newUuid = NetworkManager.Instance.Uiid;

			// Second device: its save data claims a linked account for user 1, as a device that
			// held the account before the move would have.
			NewDevice(game, "device-old");
			SaveDataManager.Data.mispSaved = true;
			SaveDataManager.Instance.Save();
			NetworkManager.GetInstance().SaveUserId(1);
			// Loading the title makes it log in as user 1 from this device, while the server holds
			// the first device's uuid for that user, so the moved-away dialog appears.
			Engine.LoadScene("TitleScene");
			game.RunUntil(() => DialogMessage() != null);

			Assert.Equal("This data has already been moved to another device.", DialogMessage());
			// The refused login leaves no session open.
			Assert.False(NetworkManager.Instance.IsSession);
			// Kept so the wait below can tell a freshly loaded TitleScene from this one.
			var title = Scene<TitleScene>();
			Click("SimpleDialogRightButton");
			game.RunUntil(() => Scene<TitleScene>() != null && Scene<TitleScene>() != title);
			Assert.Equal(GameScene.Title, GameStateManager.Instance.Scene);
			// The server still maps user 1 to the first device's uuid.
			Assert.Equal(newUuid, (string)State(game)["users"]["1"]["uuid"]);
		}
	}

	[Fact]
	public void WhileTheQuestIsClosedItsButtonLeadsToTheSpecialMatchAndAClosedTradeHidesItsMenuEntry()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			var menu = GrandMenuManager.Instance;
			// The scene file has the shortcut menu closed.
			((GameObject)Get(menu, "m_Menu")).SetActive(false);
			// The first call opens the menu while the trade period still runs, so the trade entry
			// shows; the second call closes it again so the third call below opens it anew after
			// the constants change.
			menu.OnClickMenuButton();
			Assert.True(((GameObject)Get(menu, "m_TradeObject")).activeSelf);
			menu.OnClickMenuButton();

			// Both periods are over by the constants; the quest's end has been noted on the device.
			DataBase.ManagerBase.Setup("GameConstants.csv", "key,value\nQUEST_END_AT,2001-01-01 00:00:00\nTRADE_SYSTEM_END_AT,2001-01-01 00:00:00\nPAST_RANKING_URL,0\n");
			PlayerPrefs.SetInt("QUEST_END", 1);
			menu.OnClickMenuButton();
			Assert.False(((GameObject)Get(menu, "m_TradeObject")).activeSelf);
			menu.OnClickQuestButton();
			// The scene state changes as soon as the button is handled; the level itself loads
			// over the next frames.
			Assert.Equal(GameScene.SpecialMatch, GameStateManager.Instance.Scene);
			game.RunUntil(() => Application.loadedLevelName == "SpecialMatchScene");
		}
	}

	[Fact]
	public void WithNotificationsTurnedOffInTheOptionsNoReminderIsScheduled()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			// The boot may already have scheduled or cancelled reminders, so both records start
			// empty for this check.
			NotificationPlugin.Scheduled.Clear();
			NotificationPlugin.Cancelled.Clear();
			SaveDataManager.Data.notificationEnable = false;
			// Going to the background and back schedules and then cancels the reminders when
			// notifications are on, as AccountTests' reminder test shows; with the option off
			// neither list gets an entry.
			GameStateManager.Instance.OnApplicationPause(true);
			GameStateManager.Instance.OnApplicationPause(false);
			Assert.Empty(NotificationPlugin.Scheduled);
			Assert.Empty(NotificationPlugin.Cancelled);
		}
	}

	[Fact]
	public void ASignInWithNoLinkedAccountOrNoPreRegistrationLeftIsToldSoAndNothingMoves()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			// A sign-in for loading data, with an account the server has no linked data for.
			SignIn(MISP.StateLoad, "stranger");
			game.RunUntil(() => DialogMessage() != null);
			Assert.Equal("No linked data was found.", DialogMessage());
			Click("SimpleDialogRightButton");
			// The device still plays as user 1.
			Assert.Equal(1, NetworkManager.Instance.UserId);

			// The reward of the pre-registration is given once.
			SignIn(MISP.StateGacha, "owl");
			// The first pre-registration sign-in as owl gets the reward; its dialog is closed
			// before the second attempt.
			game.RunUntil(() => DialogMessage() != null);
			Click("SimpleDialogRightButton");
			SignIn(MISP.StateGacha, "owl");
			game.RunUntil(() => DialogMessage() != null);
			Assert.Equal("No pre-registration was found for this account.", DialogMessage());
			// Still 8, the count a single reward gives in AccountTests, so the second sign-in paid
			// nothing.
			Assert.Equal(8, (int)State(game)["users"]["1"]["user_item_stacks"][0]["cnt"]);
		}
	}

	[Fact]
	public void AnEmptyNicknameIsNotTakenAndLeavesTheConfirmButtonOff()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			GameObject[] views = null;
			Engine.Wiring = root => { if (root.GetComponent<SignUpScene>() != null) views = SignUpViews(root.GetComponent<SignUpScene>()); };
			GameStateManager.Instance.GotoScene(GameScene.NameChange);
			game.RunUntil(() => views != null && views[0].activeSelf);
			var scene = Scene<SignUpScene>();
			var input = new GameObject("NameInput").AddComponent<UIInput>();
			input.value = "";
			// The empty value goes both through the input box's submit and through the confirm
			// handler.
			scene.SubmitInputBox(input.gameObject);
			scene.OnUserNameInputtedButton(input.gameObject);

			// The confirm button stays disabled and the screen stays on the name view without
			// reaching the confirm view.
			Assert.False(((UIButton)Get(scene, "inputButton")).isEnabled);
			Assert.True(views[0].activeSelf);
			Assert.False(views[2].activeSelf);
		}
	}

	[Fact]
	public void MissionsAlreadyAchievedAreCountedButNotSentOrRewardedAgain()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			MissionScene scene = null;
			Engine.Wiring = MissionWiring(found => scene = found);
			// Entry 4 of the shortcut menu opens the mission scene.
			GrandMenuManager.Instance.OnMenusButton(4);
			game.RunUntil(() => scene != null && ((MissionItemLayout)Get(scene, "missionItemLayout")).isShowed);
			// First visit: the client finds missions cleared and shows a reward popup for each;
			// each popup is closed with back, one frame per turn, until all are achieved.
			while (!(bool)Get(scene, "isAllCompleted"))
			{
				if (((MissionItemLayout)Get(scene, "missionItemLayout")).isShowed)
				{
					GrandMenuManager.Instance.BackCallback();
				}
				Engine.Frame();
			}

			// Cleared so the wiring's next call, on the reloaded mission scene, hands back the new
			// instance.
			scene = null;
			GameStateManager.Instance.GotoScene(GameScene.Top);
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad);
			GrandMenuManager.Instance.OnMenusButton(4);
			// Waits until the count label is filled and no request is pending.
			game.RunUntil(() => scene != null && ((UILabel)Get(scene, "countLabel")).text.Length > 0 && NetworkManager.Instance.ProcessCount == 0);
			// The condition never holds, so up to 60 more frames run, giving any popup or request
			// the second visit would start time to show up.
			Engine.RunUntil(() => false, 60);

			// Still two of four, as after the first visit.
			Assert.Equal("2 / 4 missions cleared", ((UILabel)Get(scene, "countLabel")).text);
			Assert.False(((MissionItemLayout)Get(scene, "missionItemLayout")).isShowed);
			// The login bonus's and the two missions' rewards.
			Assert.Equal(3, State(game)["users"]["1"]["user_delivery_box_items"].AsArray().Count);
		}
	}

	[Fact]
	public void TheTopScreenAfterTheTitlesFirstDownloadGoesOnInTheSameSession()
	{
		using (var game = new Game())
		{
			// A new device: the title logs in and downloads both data zips, then the top screen starts the game.
			game.BootToTop();
			// The session id after the boot; the top scene's own start must not replace it.
			string session = NetworkManager.Instance.SessionId;
			game.RunUntil(() => GameStateManager.Instance.IsInGame && NetworkManager.Instance.ProcessCount == 0);
			// 30 more frames so a late login would have run before the checks.
			Engine.RunUntil(() => false, 30);

			Assert.Equal(session, NetworkManager.Instance.SessionId);
			Assert.Equal(session, (string)State(game)["users"]["1"]["session_id"]);
		}
	}
}
