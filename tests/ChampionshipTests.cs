using System.Linq;
using System.Text.Json.Nodes;
using RENLEZA.Championship;
using RENLEZA.Championship.Views;
using UnityEngine;
using Xunit;
using static Game;
using static MatchModesTests;

/// <summary>The championship (the "PlayOffScene" label) and its win production.</summary>
[Collection("game")]
public class ChampionshipTests
{
	[Fact]
	public void TheTeamIsEnteredInTheRunningCompetitionAndMeetsAnotherEntrantBeforeTheTeamScene()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			var scene = OpenChampionship(game, out var playOff);
			// One competition: the select view goes straight to its top with the running phase.
			var state = GameStateManager.Instance;
			Assert.Equal(1, scene.Competitions.Single().OpenNumber);
			Assert.Equal(Network.EntryStatus.NoEntry, state.CurrentChampionship.entry_status);
			Assert.Equal(11, state.CurrentChampionship.GetNowPhaseData().championship_schedule_id);

			// Entry with the first team: its tactics, starters and bench are stored for the phase.
			playOff.OnEntryButton();
			var popup = Get<EntriedPopup>(playOff, "m_entriedPopup");
			game.RunUntil(() => popup.IsOpened);
			Assert.Equal(Network.EntryStatus.Entried, state.CurrentChampionship.entry_status);
			var team = SavedUser(game)["championship_entries"]["11"]["team"];
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, new[] { "1", "2", "3", "4", "5", "_bench1", "_bench2" }.Select(n => (int)team["user_player_id" + n]));
			// The entered team is what the player lists (breakthrough, transfer) are told is entered.
			var entered = new Network.MessageChampionshipGetEntryTeams(m => true);
			entered.Send();
			game.RunUntil(() => entered.IsDone);
			Assert.Equal(7, entered.EntryTeams.Single().user_player_id_bench2);
			popup.Back();
			game.RunUntil(() => !popup.IsOpened && !Get<bool>(playOff, "m_isOnButton") && !state.IsStartGaming && NetworkManager.Instance.ProcessCount == 0);

			// Entered: the button now fetches the opponent, the other user entered in the phase.
			playOff.OnEntryButton();
			var info = Get<PlayOffMatchInfo>(playOff, "m_MatchInfo");
			game.RunUntil(() => state.OpponentUser != null && !Singleton<FadeManager>.Instance.IsRunning && info.CheckMoveEnd());
			Assert.Equal(2, state.OpponentUser.user_id);
			Assert.Equal(1, state.OpponentUser.win);
			Assert.Equal(8, state.OpponentTeam.user_player_id1);

			// Two of the ten match points: on to the team scene for a championship match.
			playOff.OnClickMatchStart();
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");
			Assert.Equal(GameDecisions.StateTypes.MatchType.Championship, TeamUtility._MatchType);
			Assert.Equal(ViewType.CompetitionTop, ChampionshipScene.InitialViewType);

			// The match (championship/begin_match), watched to its end, back in the championship: save_match, then the result.
			MatchTests.PressStart(MatchTests.OpenTeamScreen(game));
			MatchTests.PlayToTheEnd(game);
			Assert.Equal("PlayOffScene", Application.loadedLevelName);
			var back = ((ChampionshipScene)Object.FindObjectOfType(typeof(ChampionshipScene))).GetComponentsInChildren<PlayOffScene>(true).Single();
			var result = WireResultView(Get<ResultView>(back, "m_ResultView"));
			game.RunUntil(() => state.UserResult != null && NetworkManager.Instance.ProcessCount == 0 && !state.IsStartGaming);
			bool win = state.UserScore > state.OpponentScore;
			var entry = SavedUser(game)["championship_entries"]["11"];
			Assert.Equal(win ? 1 : 0, (int)entry["win"]);
			Assert.Equal(win ? 0 : 1, (int)entry["lose"]);
			Assert.Equal(state.UserScore - state.OpponentScore, (int)entry["goal_diff"]);
			Assert.Equal(2, (int)entry["played"][0]);
			Assert.Equal((int)entry["rank"], state.UserResult.rank);
			Assert.Equal(1, (int)SavedUser(game)["user_stats"][win ? "championship_win" : "championship_lose"]);
			Assert.Null(SavedUser(game)["match_transaction"]);

			// The result view shows the saved score, quarter by quarter; closed, the competition's top shows the record with the match.
			game.RunUntil(() => result.gameObject.activeSelf && !Get<bool>(back, "m_isOnButton") && !back.RightSet.enabled);
			var sides = result.GetComponentsInChildren<ResultItem.TeamItem>();
			Assert.Equal(new[] { state.UserScore, state.OpponentScore }, sides.Select(side => Get<ResultItem.QuaterPoints>(side, "m_quaterPointsItem").m_scoreLabels.Sum(l => int.Parse(l.text))));
			back.OnBack();
			game.RunUntil(() => !result.gameObject.activeSelf && Get<bool>(back, "m_showResultView"));
			Assert.Equal(PlayerDataUtility.GetRecordText(win ? 1 : 0, win ? 0 : 1), MatchTests.Label(Get<PlayOffTopInfo>(back, "m_TopInfo"), "m_userRecord"));
		}
	}

	[Fact]
	public void AChampionInTheLastCompetitionsResultOpensTheWinProductionWhichEndsBackAtTheChampionship()
	{
		using (var game = new Game())
		{
			// The last competition of open number 1 ended with the user as its champion.
			var user = game.Server.State["users"]["1"];
			var players = new JsonArray(user["user_players"].AsArray().Take(5).Select(p => p.DeepClone()).ToArray());
			user["championship_previous_results"] = new JsonObject
			{
				["1"] = new JsonObject
				{
					["championship_schedule_id"] = 9, ["open_number"] = 1, ["phase_number"] = 3, ["start_at"] = 1690000000, ["end_at"] = 1695000000,
					["user_result"] = new JsonObject { ["entry_category"] = 1, ["win"] = 3, ["lose"] = 0, ["goal_diff"] = 21, ["rank"] = 1 },
					["champion_result"] = new JsonObject
					{
						["user_id"] = 1, ["nickname"] = "Harbour Owls", ["original_team_id"] = 1, ["level"] = 1, ["win"] = 3, ["lose"] = 0,
						["goal_diff"] = 21, ["rank"] = 1, ["user_players"] = players,
					},
					["ranking_awards"] = new JsonArray(), ["stats_mvps"] = null, ["stats_award"] = new JsonObject(),
				},
			};
			game.BootToTop();
			ProductionChampionsWinLayer layer = null;
			// The production scene's layers: the championship win's.
			OpenChampionship(game, out var playOff, more: root =>
			{
				if (root.GetComponent<ProductionScene>() != null)
				{
					layer = Part<ProductionChampionsWinLayer>();
					// The flow's MVP popup is the near-MVP kind.
					var flow = Get<RENLEZA.Championship.FinalResult.Flow>(layer, "mChampionsFlow");
					var mvp = Part<RENLEZA.Championship.FinalResult.NearMvpPopup>();
					mvp.transform.parent = flow.transform;
					Set(flow, "m_mvpAwardsPopup", mvp);
					// The rank popup's localized label and its digit prefab.
					var rank = Get<RENLEZA.Championship.FinalResult.YourTeamRankPopup>(flow, "m_yourTeamRankPopup");
					Set(Get<UILabel>(rank, "m_messagePreLabel").gameObject.AddComponent<CTLocalize>(), "m_key", "CHAMPIONSHIP_FINAL_RANK_ORDER");
					Set(rank, "m_rankDigitPrefab", Resources.Load("RankNumberDigit"));
					layer.transform.parent = root.transform;
					Set(root.GetComponent<ProductionScene>(), "mProductionLayers", new ProductionBaseLayer[] { layer });
				}
			});
			game.RunUntil(() => Application.loadedLevelName == "ProductionScene");
			Assert.Equal(1, GameStateManager.Instance.ChampionshipPreviousResult.champion_result.user_id);
			// The cut-scene plays, then the final result's popups one by one: a touch each second closes the open one.
			var results = Get<RENLEZA.Championship.FinalResult.Flow>(layer, "mChampionsFlow");
			for (int second = 0; second < 120 && Application.loadedLevelName == "ProductionScene"; second++)
			{
				Engine.RunUntil(() => Application.loadedLevelName != "ProductionScene", 30);
				results.OnClickNext();
			}
			Assert.True(results.IsFinished);
			// The competition is running: back to the championship, whose top asks the detail again; the result was announced once.
			game.RunUntil(() => Application.loadedLevelName == "PlayOffScene");
			game.RunUntil(() => GameStateManager.Instance.ChampionshipPreviousResult == null && NetworkManager.Instance.ProcessCount == 0);
			Engine.RunUntil(() => false, 60);
			Assert.Equal("PlayOffScene", Application.loadedLevelName);
			Assert.Null(SavedUser(game)["championship_previous_results"]["1"]);
		}
	}

	[Fact]
	public void ACompetitionWhoseRankingIsBeingDecidedShowsTheRankingDecisionPopupWhichGoesBackToTheTop()
	{
		using (var game = new Game())
		{
			game.Server.State["championships"][0]["ranking_decided_at"] = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
			game.BootToTop();
			var scene = OpenChampionship(game, out var playOff, listed: true);
			var select = (CompetitionSelectView)Get<AbstractView[]>(scene, "m_views")[0];
			select.SelectCompetition(1);
			var popup = Get<RankingDecisionPopup>(scene, "m_rankingDecisionPopup");
			game.RunUntil(() => popup.IsOpened);
			Assert.True(scene.IsInRankingDecision);
			Assert.True(popup.Navigator.IsVisible);

			popup.Back();
			game.RunUntil(() => Application.loadedLevelName == "TopScene");
		}
	}

	/// <summary>
	/// Opens the championship from the grand menu (InitialViewType CompetitionSelect) and waits until the
	/// competition's top is shown. The scene file of the label has ChampionshipScene at its root with the
	/// views and the play-off state under it; the engine stand-in builds the label's class, PlayOffScene,
	/// so the wiring puts it under a ChampionshipScene with the views.
	/// </summary>
	internal static ChampionshipScene OpenChampionship(Game game, out PlayOffScene playOff, bool listed = false, System.Action<GameObject> more = null)
	{
		ChampionshipScene scene = null;
		CompetitionSelectView select = null;
		CompetitionTop top = null;
		PlayOffScene state = null;
		Engine.Wiring = root =>
		{
			more?.Invoke(root);
			if (root.GetComponent<PlayOffScene>() == null)
			{
				return;
			}
			state = root.GetComponent<PlayOffScene>();
			scene = Part<ChampionshipScene>();
			select = Part<CompetitionSelectView>();
			top = Part<CompetitionTop>();
			foreach (Component part in new Component[] { select, top, state })
			{
				part.transform.parent = scene.transform;
			}
			state.gameObject.SetActive(false);
			Get<TweenPosition>(state, "m_LeftSet").SetOnFinished(state.MoveEndLeftSet);
			Set(scene, "m_views", new AbstractView[] { select, top });
		};
		ChampionshipScene.InitialViewType = ViewType.CompetitionSelect;
		GotoScene(game, GameScene.PlayOff);
		game.RunUntil(() => scene != null);
		playOff = state;
		if (listed)
		{
			// The list of competitions is shown, or the notice that none is open.
			game.RunUntil(() => select.HasInitialized || MatchModesRuleTests.DialogMessage() != null);
			return scene;
		}
		// The buttons take touches once the left set of the competition's top has slid in.
		game.RunUntil(() => (top.HasInitialized && !Get<bool>(state, "m_isOnButton")) || Application.loadedLevelName != "PlayOffScene");
		return scene;
	}
}
