/*
 * Drives the training scene as a user would, then checks the client's game state and the server's
 * saved state for training points, their recovery time, player EXP and training counts.
 * OpenTraining boots to the top screen, sets the method, enters the scene and adds the views and
 * popups its scene file would give, then waits for the first view. SelectPlayer then picks a row
 * by its place among the training players. Each test opens its own Game and server.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Training;
using UnityEngine;
using Xunit;
using static InventoryTests;
using static Game;

/// <summary>Personal training: the mini-game training and the auto training, from the menu's choice of method.</summary>
[Collection("game")]
public class TrainingTests
{
	/// <summary>The training scene, entered with a method as the menu does, with the views of its scene file, on its player list.</summary>
	internal static TrainingScene OpenTraining(Game game, Method method)
	{
		BootToTop(game);
		// The method has to be set before the scene loads; both methods used here open on the
		// player select view.
		TrainingScene.SetInitialTrainingMethod(method);
		GameStateManager.Instance.GotoScene(GameScene.Training);
		game.RunUntil(() => Application.loadedLevelName == "TrainingScene");
		var scene = Scene<TrainingScene>();
		// The array is indexed by ViewType cast to int, and only four of its seven slots are
		// filled. The others stay null, which the loop below skips.
		var views = new AbstractView[7];
		views[(int)ViewType.PersonalTrainingSelect] = View<PersonalTrainingView>(scene);
		views[(int)ViewType.PlayerSelect] = View<Training.PlayerSelectView>(scene);
		views[(int)ViewType.AutoTraining] = View<AutoTrainingView>(scene);
		views[(int)ViewType.Result] = View<Training.ResultView>(scene);
		Set(scene, "m_views", views);
		// The list row prefab gets a collider before it becomes the member list's item prefab.
		GameObject row = Prefab<RENLEZA.PlayerListItem>();
		row.AddComponent<BoxCollider>();
		Set(Get(views[(int)ViewType.PlayerSelect], "m_memberList"), "m_itemPrefab", row);
		foreach (AbstractView view in views.Where(v => v != null))
		{
			// The true argument includes inactive windows, because every view here starts
			// inactive.
			foreach (PlayerWindow window in view.GetComponentsInChildren<PlayerWindow>(true))
			{
				((UISprite)Get(window, "m_expGaugeSprite")).type = UISprite.Type.Filled;
			}
		}
		// The popups start hidden, under a panel.
		foreach (string popup in new[] { "m_teamLevelUpPopup", "m_playerLevelUpPopup", "m_selectItemPopup" })
		{
			// Each popup is hidden both as an object and in its own m_visible flag, so the two
			// start out agreeing.
			var hidden = (Popups.PopupBase)Get(scene, popup);
			hidden.gameObject.SetActive(false);
			Set(hidden, "m_visible", false);
		}
		scene.gameObject.AddComponent<UIPanel>();
		// The level-up popup gets its own PlayerWindow instance, with the same filled gauge as the
		// views' windows.
		var levelUpWindow = ((GameObject)Object.Instantiate(Prefab<PlayerWindow>())).GetComponent<PlayerWindow>();
		((UISprite)Get(levelUpWindow, "m_expGaugeSprite")).type = UISprite.Type.Filled;
		Set(Get(scene, "m_playerLevelUpPopup"), "m_playerWindow", levelUpWindow);
		// The scene has to finish setting up its first view before a player can be picked.
		game.RunUntil(() => scene.ActiveView != null && scene.ActiveView.HasInitialized);
		return scene;
	}

	/// <summary>
	/// Instantiates the view's prefab under the scene and leaves it inactive.
	/// </summary>
	static T View<T>(TrainingScene scene) where T : AbstractView
	{
		var view = ((GameObject)Object.Instantiate(Prefab<T>())).GetComponent<T>();
		view.transform.parent = scene.transform;
		view.gameObject.SetActive(false);
		return view;
	}

	/// <summary>Picks the player as a touch on the list would.</summary>
	static void SelectPlayer(TrainingScene scene, int userPlayerId)
	{
		var list = (CListPoolCreator)Get(scene.ActiveView, "m_memberList");
		var players = GameStateManager.Instance.UserPlayers.Value.GetTrainingPlayers().ToArray();
		// The row index is the player's position in GetTrainingPlayers, so that order must match
		// the list's rows. An absent id gives -1, and the assert below catches a wrong pick.
		list.itemClicked(System.Array.FindIndex(players, p => p.user_player_id == userPlayerId));
		Assert.Equal(userPlayerId, scene.Personal.SelectedPlayer.user_player_id);
	}

	[Fact]
	public void TheMiniGameTrainingTakesItsPointsAndGivesTheScoresExpToThePlayer()
	{
		using (var game = new Game())
		{
			var scene = OpenTraining(game, Method.SpecialTraining);
			var select = (Training.PlayerSelectView)scene.ActiveView;
			SelectPlayer(scene, 1);
			var multiple = (UILabel)Get(select, "m_multipleLabel");
			select.OnClickMultiple();
			// The mini-game multiplier cycles, going from x1 to x3 and back to x1 on a second
			// click.
			Assert.StartsWith("x3", multiple.text);
			select.OnClickMultiple();
			Assert.StartsWith("x1", multiple.text);
			select.OnClickStart();
			// The view switch waits on the server's answer, so it is awaited rather than asserted
			// at once.
			game.RunUntil(() => scene.ActiveViewType == ViewType.MiniGame);
			// Two points taken of ten: full again in two recovery times (180 s each); the client counts from its clock.
			Assert.InRange(GameStateManager.Instance.User.Value.training_point, 7, 8);
			// The range leaves five seconds for the time between the server writing the value and
			// this check.
			Assert.InRange((int)State(game)["user"]["training_point_recovers_at"] - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 355, 360);

			// The mini-game's own screen is not in the tree: its score, then the result as it would end.
			scene.Personal.MiniGame.Score = 750;
			// Setting the view directly stands in for the mini-game ending with the score set
			// above.
			scene.ActiveViewType = ViewType.Result;
			game.RunUntil(() => scene.IsShowingPlayerLevelUpPopup);

			var player = GameStateManager.Instance.UserPlayers.Value.Single(p => p.user_player_id == 1);
			Assert.Equal(2, player.level);
			// The client's total EXP and the server's per-level exp (20 at level 2) are checked
			// separately.
			Assert.Equal(120, player.exp_total);
			JsonObject state = State(game);
			Assert.Equal(2, (int)state["user_players"][0]["level"]);
			Assert.Equal(20, (int)state["user_players"][0]["exp"]);
			Assert.Equal(1, (int)state["user_stats"]["personal_training_cnt"]);
		}
	}

	[Fact]
	public void AutoTrainingTakesItsPointsAndGivesThePlayerExp()
	{
		using (var game = new Game())
		{
			var scene = OpenTraining(game, Method.NormalTraining);
			var select = (Training.PlayerSelectView)scene.ActiveView;
			SelectPlayer(scene, 2);
			select.OnClickMultiple();
			Assert.StartsWith("x5", ((UILabel)Get(select, "m_multipleLabel")).text);
			select.OnClickStart();
			// Unlike the mini-game, the auto training view is active straight after the start,
			// with no wait.
			Assert.Equal(ViewType.AutoTraining, scene.ActiveViewType);
			var auto = (AutoTrainingView)scene.ActiveView;
			var acquired = (ParameterIntLabel)Get(auto, "m_acquireExp");
			// This waits until the label has a value and its count-up has stopped, so Value is the
			// final number.
			game.RunUntil(() => !acquired.IsUnknown && !acquired.Countup.IsRunning);

			// Between 1 and 2 EXP, five times.
			var player = GameStateManager.Instance.UserPlayers.Value.Single(p => p.user_player_id == 2);
			Assert.InRange(player.exp_total, 5, 10);
			// The count-up's final value equals the player's whole total, so the view showed all
			// the EXP he has.
			Assert.Equal(player.exp_total, acquired.Value);
			JsonObject state = State(game);
			// Player 2 is the second entry of the server's user_players.
			Assert.Equal(player.exp_total, (int)state["user_players"][1]["exp_total"]);
			Assert.Equal(1, (int)state["user_stats"]["auto_training_cnt"]);
			// 900 s is five recovery times of 180 s, one for each of the five runs.
			Assert.InRange((int)state["user"]["training_point_recovers_at"] - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 895, 900);
		}
	}

	[Fact]
	public void AMiniGameSaveThatCannotConnectIsOfferedAgainAndSentWithTheSameScore()
	{
		using (var game = new Game())
		{
			var scene = OpenTraining(game, Method.SpecialTraining);
			SelectPlayer(scene, 1);
			((Training.PlayerSelectView)scene.ActiveView).OnClickStart();
			game.RunUntil(() => scene.ActiveViewType == ViewType.MiniGame);

			// The server goes away while the mini-game is played: the save fails to connect, is sent once more by itself, then offered.
			int port = game.Server.Port;
			// The port is kept so the server can be started again on it below, where the client
			// still sends.
			game.Server.Dispose();
			scene.Personal.MiniGame.Score = 300;
			scene.ActiveViewType = ViewType.Result;
			game.RunUntil(() => GameObject.Find("SimpleDialogMessage") != null);
			Assert.Equal("The connection failed. Try again?", GameObject.Find("SimpleDialogMessage").GetComponent<UILabel>().text);

			using (var back = GameServer.ServerHost.Start(port, game.Server.DataDir))
			{
				GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
				// Either end counts, since the player may or may not level up from this score.
				game.RunUntil(() => ((Training.ResultView)scene.ActiveView).IsFinished || scene.IsShowingPlayerLevelUpPopup);

				// Score 300 gives 50 EXP.
				Assert.Equal(50, GameStateManager.Instance.UserPlayers.Value.Single(p => p.user_player_id == 1).exp_total);
				Assert.Equal(50, (int)State(game)["user_players"][0]["exp_total"]);
				// A missing personal_training entry shows that the server holds no open training
				// after the save.
				Assert.Null(State(game)["personal_training"]);
			}
		}
	}

	[Fact]
	public void TooFewTrainingPointsAreRecoveredByADrinkAndTheTrainingGoesOn()
	{
		using (var game = new Game())
		{
			// A training point drink (item 11, ten points) in the user's own stacks.
			game.Server.State["users"]["1"]["user_item_stacks"].AsArray().Add(new JsonObject { ["item_id"] = 11, ["cnt"] = 1, ["expires_at"] = 0 });
			// The drink is added to the server's state before boot, so the client loads it with
			// the user's items.
			var scene = OpenTraining(game, Method.SpecialTraining);
			((UIPlayTween)Get(Get(scene, "m_selectItemPopup"), "m_playTween")).gameObject.AddComponent<TweenScale>().duration = 0.2f;
			SelectPlayer(scene, 1);
			((Training.PlayerSelectView)scene.ActiveView).OnClickMultiple();
			((Training.PlayerSelectView)scene.ActiveView).OnClickStart();
			game.RunUntil(() => scene.ActiveViewType == ViewType.MiniGame);
			// The first training's id is kept to prove later that a second, separate one began.
			string begun = (string)State(game)["personal_training"]["transaction_id"];
			// Going back to player select without a result leaves the first training open, with
			// its points taken.
			scene.ActiveViewType = ViewType.PlayerSelect;
			SelectPlayer(scene, 1);
			((Training.PlayerSelectView)scene.ActiveView).OnClickMultiple();
			((Training.PlayerSelectView)scene.ActiveView).OnClickStart();

			// Four points (three as the client counts a moment later) of the six: the drink is offered; chosen, it brings them back to ten and the training begins.
			var popup = (Popups.SelectItemToUse.Popup)Get(scene, "m_selectItemPopup");
			Assert.True(popup.gameObject.activeSelf);
			game.RunUntil(() => !popup.IsTweenRunning);
			var drink = GameStateManager.Instance.UserItemStacks.Value.Single(i => i.item_id == 11);
			popup.SelectItem(new Popups.SelectItemToUse.ListAdapter.ListData { Index = 0, Item = drink });
			popup.OnClickDecide();
			game.RunUntil(() => GameObject.Find("SimpleDialogMessage") != null && GameObject.Find("SimpleDialogMessage").activeInHierarchy);
			// The before-value may read 3 or 4 because the client counts recovery by its own
			// clock, and the end anchor pins the after-value to 10.
			Assert.Matches("[34] >> 10$", GameObject.Find("SimpleDialogMessage").GetComponent<UILabel>().text);
			Assert.DoesNotContain(GameStateManager.Instance.UserItemStacks.Value, i => i.item_id == 11 && i.cnt > 0);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => scene.ActiveViewType == ViewType.MiniGame);

			JsonObject state = State(game);
			Assert.NotEqual(begun, (string)state["personal_training"]["transaction_id"]);
			// The server keeps the drink's stack entry with a count of 0 rather than removing it.
			Assert.Equal(0, (int)state["user_item_stacks"].AsArray().Single(i => (int)i["item_id"] == 11)["cnt"]);
			Assert.InRange(GameStateManager.Instance.User.Value.training_point, 3, 4);
			// 10 points less the 6 of an x3 run leaves 4 short of ten at 180 s each, which is 1080
			// s.
			Assert.InRange((int)state["user"]["training_point_recovers_at"] - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 1075, 1080);
		}
	}

	[Fact]
	public void TooFewTrainingPointsWithNoDrinkToRecoverThemOfferTheShopAndBeginNothing()
	{
		using (var game = new Game())
		{
			// A mini-game of three times takes six of the ten points; the second finds four.
			var scene = OpenTraining(game, Method.SpecialTraining);
			SelectPlayer(scene, 1);
			((Training.PlayerSelectView)scene.ActiveView).OnClickMultiple();
			((Training.PlayerSelectView)scene.ActiveView).OnClickStart();
			game.RunUntil(() => scene.ActiveViewType == ViewType.MiniGame);
			string begun = (string)State(game)["personal_training"]["transaction_id"];
			scene.ActiveViewType = ViewType.PlayerSelect;
			SelectPlayer(scene, 1);
			((Training.PlayerSelectView)scene.ActiveView).OnClickMultiple();
			((Training.PlayerSelectView)scene.ActiveView).OnClickStart();

			// The user holds no training drink: the shop is offered; declined, nothing begins.
			Assert.False(((Popups.PopupBase)Get(scene, "m_selectItemPopup")).gameObject.activeSelf);
			// The item popup stays closed and the shop question is shown instead.
			Assert.Equal("Not enough training points. Go to the shop?", GameObject.Find("SimpleDialogMessage").GetComponent<UILabel>().text);
			// The left button declines the shop.
			GameObject.Find("SimpleDialogLeftButton").SendMessage("OnClick");
			Settle(game);
			Assert.Equal(ViewType.PlayerSelect, scene.ActiveViewType);
			// An unchanged transaction id shows that the server began no new training.
			Assert.Equal(begun, (string)State(game)["personal_training"]["transaction_id"]);
		}
	}
}
