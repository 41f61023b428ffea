using System;
using System.Linq;
using System.Text.Json.Nodes;
using RENLEZA.Championship;
using UnityEngine;
using Xunit;
using static Game;
using static MatchModesTests;

/// <summary>The rules the match modes rest on: a raid boss's damage, training points, the competitions' rules.</summary>
[Collection("game")]
public class MatchModesRuleTests
{
	/// <summary>The text of the open simple dialog, or null when none is open.</summary>
	internal static string DialogMessage()
	{
		GameObject label = GameObject.Find("SimpleDialogMessage");
		return label == null || !label.activeInHierarchy ? null : label.GetComponent<UILabel>().text;
	}

	[Fact]
	public void ARaidBossTakesTheTeamPowerOfTheBeginTimesTheWinRateAndLosesNoMoreThanItsHp()
	{
		using (var game = new Game())
		{
			// A raid boost (item 9, effect 80): the boost button takes it into the begin, which uses one.
			game.Server.State["users"]["1"]["user_item_stacks"].AsArray().Add(new JsonObject { ["item_id"] = 9, ["cnt"] = 2, ["expires_at"] = 0 });
			game.BootToTop();
			var scene = OpenSpecialMatch(game, out var groups, out var detail);
			Get<System.Collections.Generic.List<MatchGroup>>(groups, "groupItems")[0].OnSelectGroup();
			game.RunUntil(() => Settled(scene) && detail.gameObject.activeSelf);
			Assert.True(Get<UIButton>(detail, "raidBattleLeftButton").isEnabled);
			detail.SetUseRaidItem();
			detail.OnClickRaidStart();
			var state = GameStateManager.Instance;
			game.RunUntil(() => state.TransactionId != null && NetworkManager.Instance.ProcessCount == 0);
			int power = state.RaidBaseTotalPower;
			Assert.True(power > 0);
			Assert.Equal(1, (int)SavedUser(game)["user_item_stacks"].AsArray().First(n => (int)n["item_id"] == 9)["cnt"]);
			Assert.Equal(1, state.UserItemStacks.Value.First(i => i.item_id == 9).cnt);

			// A win with two clutch times: RAID_DAMAGE_MATCH_WIN_RATE (10%) of the team power of the begin,
			// plus RAID_DAMAGE_CLUTCHTIME_RATE (50%) of the clutch times, each rounded up.
			var saved = new Network.MessageRaidSaveMatch(m => true)
			{
				TransactionId = state.TransactionId, UserScore = 80, OpponentScore = 70, ClutchTimeCnt = 2,
				MatchPlayers = new System.Collections.Generic.List<Network.MatchPlayerData>(),
			};
			saved.Send();
			game.RunUntil(() => saved.IsDone);
			int damage = (int)Math.Ceiling(power * 0.1) + 1;
			Assert.Equal(5000 - damage, saved.UserRaidBossResult.save_match_hp);
			Assert.Equal(damage, saved.UserRaidGroupResult.total_raid_point);
			var boss = SavedUser(game)["user_raid_bosses"][0];
			Assert.Equal(5000 - damage, (int)boss["begin_match_hp"]);
			Assert.Null(SavedUser(game)["match_transaction"]);

			// The save of a match that was not begun is refused (USER_TRANSACTION_NOT_FOUND).
			var again = new Network.MessageRaidSaveMatch(m => true, (m, e, s) => true)
			{
				TransactionId = state.TransactionId, MatchPlayers = new System.Collections.Generic.List<Network.MatchPlayerData>(),
			};
			again.Send();
			game.RunUntil(() => again.IsDone);
			Assert.False(again.IsSuccess);
			Assert.Equal(5000 - damage, (int)SavedUser(game)["user_raid_bosses"][0]["begin_match_hp"]);
		}
	}

	[Fact]
	public void AFriendlyMatchWithTooFewTrainingPointsAndNoItemToRecoverThemOffersTheShopInstead()
	{
		using (var game = new Game())
		{
			// Nine of the ten training points still to come back: one left, the match takes three; no training point item (effect 21) in the stacks.
			var user = game.Server.State["users"]["1"];
			user["user"]["training_point_recovers_at"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 9 * 180 - 30;
			game.BootToTop();
			var scene = OpenFriendlyMatch(game, RENLEZA.UserMatch.UserMatchType.FriendlyMatch);
			Assert.Equal(1, GameStateManager.Instance.User.Value.training_point);

			scene.OnMatchPreparation(0);
			Assert.Equal("Not enough training points. Go to the shop?", DialogMessage());
			Engine.RunUntil(() => false, 30);
			Assert.Equal(0, GameStateManager.Instance.OpponentUser?.user_id ?? 0);
			Assert.Null(SavedUser(game)["match_transaction"]);
		}
	}

	[Fact]
	public void AFriendlyMatchWithTooFewTrainingPointsRecoversThemByADrinkAndGoesOnToTheOpponent()
	{
		using (var game = new Game())
		{
			// One training point of ten, the match takes three; a Training Point Drink (item 11, effect 21, ten points) in the stacks.
			var user = game.Server.State["users"]["1"];
			user["user"]["training_point_recovers_at"] = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 9 * 180 - 30);
			user["user_item_stacks"].AsArray().Add(new JsonObject { ["item_id"] = 11, ["cnt"] = 1, ["expires_at"] = 0 });
			game.BootToTop();
			var scene = OpenFriendlyMatch(game, RENLEZA.UserMatch.UserMatchType.FriendlyMatch);
			var popup = Get<Popups.SelectItemToUse.Popup>(scene, "SelectItemPopup");
			Get<UIPlayTween>(popup, "m_playTween").gameObject.AddComponent<TweenScale>().duration = 0.2f;

			scene.OnMatchPreparation(1);
			Assert.True(popup.gameObject.activeSelf);
			game.RunUntil(() => !popup.IsTweenRunning);
			var drink = GameStateManager.Instance.UserItemStacks.Value.Single(i => i.item_id == 11);
			popup.SelectItem(new Popups.SelectItemToUse.ListAdapter.ListData { Index = 0, Item = drink });
			popup.OnClickDecide();
			game.RunUntil(() => DialogMessage() != null);
			Assert.Matches("1 >> 10$", DialogMessage());
			Assert.Equal(0, (int)SavedUser(game)["user_item_stacks"].AsArray().Single(n => (int)n["item_id"] == 11)["cnt"]);
			Assert.Equal(0, (int)SavedUser(game)["user"]["training_point_recovers_at"]);

			// The preparation goes on with the opponent chosen before: the second one's team is fetched.
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			var state = GameStateManager.Instance;
			game.RunUntil(() => state.OpponentUser != null && state.OpponentUser.user_id == 20);
			Assert.Equal(10, state.User.Value.training_point);
		}
	}

	[Fact]
	public void ACompetitionWhoseRarityRangeTheTeamBreaksIsNotOpenedFromTheList()
	{
		using (var game = new Game())
		{
			// A second competition for players of rarity 1 only: the list is shown; the team has rarities 2 and 3.
			var second = game.Server.State["championships"][0].DeepClone().AsObject();
			second["open_number"] = 2;
			second["max_rarity"] = 1;
			second["min_rarity"] = 1;
			second["phase_schedules"][0]["championship_schedule_id"] = 21;
			second["phase_schedules"][1]["championship_schedule_id"] = 22;
			game.Server.State["championships"].AsArray().Add(second);
			game.BootToTop();
			var scene = ChampionshipTests.OpenChampionship(game, out var playOff, listed: true);
			Assert.Equal(new[] { 1, 2 }, scene.Competitions.Select(c => c.OpenNumber));

			var select = (RENLEZA.Championship.Views.CompetitionSelectView)Get<RENLEZA.Championship.Views.AbstractView[]>(scene, "m_views")[0];
			select.SelectCompetition(2);
			game.RunUntil(() => DialogMessage() != null);
			Assert.Equal("A player's rarity is over the team's limit.", DialogMessage());
			Assert.False(Get<RENLEZA.Championship.Views.AbstractView[]>(scene, "m_views")[1].gameObject.activeSelf);
		}
	}

	[Fact]
	public void AnEntryOfATeamThatBreaksTheCompetitionsRarityRangeIsRefusedAndAnnouncedAsFailed()
	{
		using (var game = new Game())
		{
			game.Server.State["championships"][0]["max_rarity"] = 1;
			game.Server.State["championships"][0]["min_rarity"] = 1;
			game.BootToTop();
			ChampionshipTests.OpenChampionship(game, out var playOff);

			playOff.OnEntryButton();
			var popup = Get<EntriedPopup>(playOff, "m_entriedPopup");
			game.RunUntil(() => popup.IsOpened);
			// INVALID_ENTRY_TEAM_REGULATION: the failed announce, nothing entered, the buttons free again.
			Assert.Equal(Network.EntryStatus.NoEntry, GameStateManager.Instance.CurrentChampionship.entry_status);
			Assert.Null(SavedUser(game)["championship_entries"]);
			popup.Back();
			game.RunUntil(() => !popup.IsOpened);
			Assert.False(Get<bool>(playOff, "m_isOnButton"));
		}
	}

	[Fact]
	public void ACompetitionWithNoRunningPhaseIsNotListedAndTheNotOpenNoticeIsShown()
	{
		using (var game = new Game())
		{
			int past = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 10;
			game.Server.State["championships"][0]["phase_schedules"][0]["end_at"] = past;
			game.Server.State["championships"][0]["phase_schedules"][1]["start_at"] = past + 100000;
			game.BootToTop();
			var scene = ChampionshipTests.OpenChampionship(game, out var playOff, listed: true);
			game.RunUntil(() => DialogMessage() != null);

			Assert.Empty(scene.Competitions);
			Assert.Equal("The championship has not started yet.", DialogMessage());
		}
	}
}
