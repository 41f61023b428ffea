/*
 * Checks the arena's rule cases by editing the server state of a running Game, then driving the UI
 * and asserting on what it shows and saves. The cases are an ended event, no event at all, too few
 * match points with and without the recovery item, a draw price raised after the screen read it,
 * and a grade-down notice. Each test builds its Game in a using block, opens the arena through the
 * ArenaTests helpers, and waits with RunUntil until the state it checks is reached.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using ArenaMatch;
using UnityEngine;
using Xunit;
using static ArenaTests;
using static Game;

/// <summary>The rules the arena features rest on: the event's open time, the match points a match costs.</summary>
[Collection("game")]
public class ArenaRuleTests
{
	static string DialogMessage()
	{
		GameObject label = GameObject.Find("SimpleDialogMessage");
		// Returns null while no dialog label exists, so a RunUntil on a non-null result waits for
		// a dialog to open.
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	[Fact]
	public void AnEventPastItsEndKeepsTheDrawOpenButClosesTheMatches()
	{
		using (var game = new Game())
		{
			// The end is set a day back in the local "yyyy-MM-dd HH:mm:ss" form; the asserts show
			// this closes matches only, not the draw.
			game.Server.State["arena_event"]["event_end_at"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
			ArenaScene scene = OpenArena(game);
			ArenaTop top = View<ArenaTop>();

			Assert.True(scene.GachaOpenFlag);
			Assert.False(scene.ArenaOpenFlag);
			Assert.False(((GameObject)Get(top, "MatchButton")).GetComponent<UIButton>().isEnabled);
			// The disabled match button shows the same text as the event's date label.
			Assert.Equal(Label(top, "ArenaDateLabel"), Label(top, "MatchButtonLabel"));
		}
	}

	[Fact]
	public void WithoutARunningEventTheArenaSaysSoAndGoesBackToTheTop()
	{
		using (var game = new Game())
		{
			// With no event, the opening steps are done by hand, and the test waits for a dialog
			// rather than for the arena top view.
			game.Server.State["arena_event"] = null;
			game.BootToTop();
			// Navigation starts only after every request from the boot has finished.
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
			GameStateManager.Instance.GotoSceneFromMenu(GameScene.Arena);
			game.RunUntil(() => DialogMessage() != null);

			Assert.Equal("ArenaScene", Application.loadedLevelName);
			Assert.Equal("The arena is not open now.", DialogMessage());
			// The dialog's right button is pressed; the flow then has to reach the top scene.
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => Application.loadedLevelName == "TopScene");
		}
	}

	[Fact]
	public void TooFewMatchPointsWithoutARecoveryItemOfferTheShopAndSendNoMatch()
	{
		using (var game = new Game())
		{
			// The match points are full again only in an hour: none now; and no match-point drink (item 2).
			game.Server.State["users"]["1"]["user"]["match_point_recovers_at"] = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600);
			JsonArray stacks = game.Server.State["users"]["1"]["user_item_stacks"].AsArray();
			// First throws if the initial state holds no item 2 stack, so that stack must exist
			// before it is removed.
			stacks.Remove(stacks.First(s => (int)s["item_id"] == 2));
			OpenArena(game);
			View<ArenaTop>().OnClickMatch();
			// Waits for at least one opponent row, so that row 0 exists for the calls below.
			game.RunUntil(() => View<ArenaMatch.ArenaMatch>() != null && ((CListPoolCreator)Get(View<ArenaMatch.ArenaMatch>(), "MatchOpponentList")).ListCount > 0);
			ArenaMatch.ArenaMatch match = View<ArenaMatch.ArenaMatch>();

			// The moment and preparation handlers for row 0 are called in the order a press on the
			// match button would give.
			match.OnMatchMoment(0);
			match.OnMatchPreparation(0);
			game.RunUntil(() => DialogMessage() != null);

			Assert.Equal("Not enough match points. Go to the shop?", DialogMessage());
			// No opponent is set, so no match was started.
			Assert.Null(GameStateManager.Instance.OpponentUser);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => GameStateManager.Instance.Scene == GameScene.Shop);
		}
	}

	[Fact]
	public void TooFewMatchPointsOfferTheDrinkWhichRefillsThemAndTheMatchGoesOn()
	{
		using (var game = new Game())
		{
			// Unix seconds an hour ahead, so the points are still recovering; here the drink stack
			// is kept.
			game.Server.State["users"]["1"]["user"]["match_point_recovers_at"] = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600);
			game.BootToTop();
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
			WireArenaScenes();
			GameStateManager.Instance.GotoSceneFromMenu(GameScene.Arena);
			game.RunUntil(() => View<ArenaTop>() != null);
			// The item popup prefab: its list and row prefab, its tween and touch area.
			var holder = new GameObject("SelectItemToUsePopup");
			holder.AddComponent<UIPlayTween>();
			holder.AddComponent<BoxCollider>();
			MatchTests.Part<TweenScale>(holder);
			var list = MatchTests.Part<Popups.SelectItemToUse.ListAdapter>(holder);
			Set(list, "m_listItemPrefab", MatchTests.Spawn<Popups.SelectItemToUse.ListAdapterItem>().gameObject);
			// The holder is made inactive before the Popup is added, so the popup's list adapter
			// is set while it is still inactive.
			holder.SetActive(false);
			Set(holder.AddComponent<Popups.SelectItemToUse.Popup>(), "m_listAdapter", list);
			Set(Resources.Load<GameObject>("ArenaMatch").GetComponent<ArenaMatch.ArenaMatch>(), "SelectItemPopupPrefab", holder);
			View<ArenaTop>().OnClickMatch();
			game.RunUntil(() => View<ArenaMatch.ArenaMatch>() != null && ((CListPoolCreator)Get(View<ArenaMatch.ArenaMatch>(), "MatchOpponentList")).ListCount > 0);
			ArenaMatch.ArenaMatch match = View<ArenaMatch.ArenaMatch>();

			match.OnMatchMoment(0);
			match.OnMatchPreparation(0);
			var popup = (Popups.SelectItemToUse.Popup)Get(match, "SelectItemPopup");
			var items = (Popups.SelectItemToUse.ListAdapter)Get(popup, "m_listAdapter");
			// The list must settle with exactly one row, the drink, before it is picked.
			game.RunUntil(() => popup.IsOpened && !popup.IsTweenRunning && items.ItemCount == 1);
			items.GetListContent(0).GetComponentInChildren<Popups.SelectItemToUse.ListAdapterItem>().gameObject.SendMessage("OnClick");
			// The drink row is clicked first, then decide confirms the use.
			popup.OnClickDecide();
			game.RunUntil(() => DialogMessage() != null && GameObject.Find("SimpleDialogMessage").activeInHierarchy);

			// The confirmation ends with the change of points, 0 to 10.
			Assert.EndsWith("0 >> 10", DialogMessage());
			// The saved server state holds one of item 2 once the drink is used.
			Assert.Equal(1, (int)State(game)["users"]["1"]["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 2)["cnt"]);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");
			Assert.Equal(20, GameStateManager.Instance.OpponentUser.user_id);
		}
	}

	[Fact]
	public void ADrawWhosePriceChangedOnTheServerIsRefusedAndLeadsToTheTop()
	{
		using (var game = new Game())
		{
			game.Server.State["users"]["1"]["user_item_stacks"].AsArray().Add(new JsonObject { ["item_id"] = 50, ["cnt"] = 3, ["expires_at"] = 0 });
			OpenArena(game);
			View<ArenaTop>().OnClickDraft();
			game.RunUntil(() => View<ArenaDraft>() != null);
			// The operator raises the price after the screen has read it.
			game.Server.State["arena_event"]["arena_gachas"][0]["price"] = 2;
			View<ArenaDraft>().PlaySingleGacha();
			// This dialog uses the "DialogMessage" object, not the simple dialog that
			// DialogMessage() reads.
			game.RunUntil(() => GameObject.Find("DialogMessage") != null);

			Assert.Equal("The price has changed. Please check it again.", GameObject.Find("DialogMessage").GetComponent<UILabel>().text);
			// Still three tickets, so the refused draw took none.
			Assert.Equal(3, (int)State(game)["users"]["1"]["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 50)["cnt"]);
			GameObject.Find("DialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => Application.loadedLevelName == "TopScene");
		}
	}

	[Fact]
	public void AUserMovedDownAGradeIsToldOnceOnTheArenaTop()
	{
		using (var game = new Game())
		{
			game.Server.State["users"]["1"]["arena"]["is_grade_down"] = true;
			ArenaScene scene = OpenArena(game);
			ArenaTop top = View<ArenaTop>();

			Assert.True(scene.IsGradeDownDialogOpened);
			Assert.NotNull(((GameObject)Get(top, "GradeDownDialogInstance")).GetComponent<GradeDownDialog>());
			// A second check must not add another notice.
			top.GradeDownCheck();
			// Exactly one parented GradeDownDialog remains, so the user is told once.
			Assert.Single(Engine.AllObjects, o => o.GetComponent<GradeDownDialog>() != null && o.transform.parent != null);
		}
	}
}
