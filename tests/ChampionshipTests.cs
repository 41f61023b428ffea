using System.Linq;
using System.Text.Json.Nodes;
using RENLEZA.Championship;
using RENLEZA.Championship.Views;
using UnityEngine;
using Xunit;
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
		}
	}

	/// <summary>
	/// Opens the championship from the grand menu (InitialViewType CompetitionSelect) and waits until the
	/// competition's top is shown. The scene file of the label has ChampionshipScene at its root with the
	/// views and the play-off state under it; the engine stand-in builds the label's class, PlayOffScene,
	/// so the wiring puts it under a ChampionshipScene with the views.
	/// </summary>
	internal static ChampionshipScene OpenChampionship(Game game, out PlayOffScene playOff, bool listed = false)
	{
		ChampionshipScene scene = null;
		CompetitionSelectView select = null;
		CompetitionTop top = null;
		PlayOffScene state = null;
		Engine.Wiring = root =>
		{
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
