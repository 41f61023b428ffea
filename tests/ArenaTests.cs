using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using ArenaMatch;
using UnityEngine;
using Xunit;
using static Game;

[Collection("game")]
public class ArenaTests
{
	[Fact]
	public void TheArenaSceneShowsTheRunningEventWithTheUsersRecord()
	{
		using (var game = new Game())
		{
			ArenaScene scene = OpenArena(game);
			ArenaTop top = View<ArenaTop>();

			Assert.Equal(1, scene.CurrentEventData.arena_group_id);
			Assert.True(scene.ArenaOpenFlag);
			Assert.True(scene.GachaOpenFlag);
			// User 1 has 120 points, behind user 20's 300.
			Assert.Equal("2", Label(top, "CurrentRankLabel").Split(' ', 'C')[0].Trim());
			Assert.Equal("120", Label(top, "CurrentArenaPointsLabel"));
			Assert.StartsWith("3", Label(top, "WinLabel"));
		}
	}

	[Fact]
	public void MatchingListsTheOtherArenaUsersAndPicksOneForATeamMatch()
	{
		using (var game = new Game())
		{
			ArenaScene scene = OpenArena(game);
			View<ArenaTop>().OnClickMatch();
			game.RunUntil(() => View<ArenaMatch.ArenaMatch>() != null && ((CListPoolCreator)Get(View<ArenaMatch.ArenaMatch>(), "MatchOpponentList")).ListCount > 0);
			ArenaMatch.ArenaMatch match = View<ArenaMatch.ArenaMatch>();

			// The row of user 20, as the list shows it; its match button is pressed and released.
			ArenaMatchListItem row = Engine.AllObjects.Select(o => o.GetComponent<ArenaMatchListItem>()).First(r => r != null && r.gameObject.activeInHierarchy);
			Assert.Equal("Canal Herons", ((UILabel)Get(row, "m_baseLabel")).text);

			// A tap on the row opens the user's profile (user/get_other); back closes it.
			((GameObject)Get(Singleton<GrandMenuManager>.Instance, "m_Menu")).SetActive(false);
			row.gameObject.SendMessage("OnClick");
			OwnerDetail profile = null;
			game.RunUntil(() => (profile = Engine.AllObjects.Select(o => o.GetComponent<OwnerDetail>()).FirstOrDefault(d => d != null && d.transform.parent != null)) != null && Get(match, "TweenOwnerObjectUI") != null);
			Assert.Equal(ArenaMatch.ArenaMatch.ViewType.Owner, Get(match, "NowViewType"));
			match.Back();
			game.RunUntil(() => Get(match, "OwnerDatailObject") == null);
			Assert.Equal(ArenaMatch.ArenaMatch.ViewType.Main, Get(match, "NowViewType"));
			row.OnMatchButtonClickMoment();
			EventDelegate.Execute(((TweenButtonCustom)Get(row, "MatchButtonCustomUI")).onFinish);
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");

			Assert.Equal(GameDecisions.StateTypes.MatchType.ArenaMatch, TeamUtility._MatchType);
			Assert.Equal(20, GameStateManager.Instance.OpponentUser.user_id);
			Assert.Equal(7, GameStateManager.Instance.OpponentPlayers.Count);
			Assert.Equal(1, GameStateManager.Instance.ArenaGroupId);
		}
	}

	[Fact]
	public void TheRankingListsTheArenaUsersByTheirPoints()
	{
		using (var game = new Game())
		{
			ArenaScene scene = OpenArena(game);
			View<ArenaTop>().OnClickRanking();
			game.RunUntil(() => View<ArenaMatch.ArenaRanking>() != null && !Sub<ArenaRankingSubViewRanking>().IsBusy);

			ArenaRankingListItemRank[] rows = Engine.AllObjects.Select(o => o.GetComponent<ArenaRankingListItemRank>())
				.Where(r => r != null && r.transform.parent != null && r.transform.parent.name.StartsWith("Content_")).ToArray();
			Assert.Equal(new[] { "Canal Herons", "Harbour Owls" }, rows.Select(r => Label(r, "OwnerName")));
			Assert.Equal(new[] { "300", "120" }, rows.Select(r => Label(r, "ArenaPt")));
			Assert.Equal("2", Label((Component)Get(Sub<ArenaRankingSubViewRanking>(), "MyTeamInfo"), "RankLabel"));
		}
	}

	[Fact]
	public void TheAwardsTabShowsTheRankAwardTiersAndKeepsTheAwardsReached()
	{
		using (var game = new Game())
		{
			OpenArena(game);
			View<ArenaTop>().OnClickAward();
			game.RunUntil(() => View<ArenaMatch.ArenaRanking>() != null && !Sub<ArenaRankingSubViewAward>().IsBusy);

			ArenaRankingView view = View<ArenaMatch.ArenaRanking>().GetComponentInChildren<ArenaRankingView>();
			// 120 points reach the 100-point award, not the 200-point one; rank 2 is in the 2-10 tier; grade 2 has its two awards.
			Assert.Equal(new[] { 100 }, view.TotalPointAwards.Select(a => a.require_point));
			Assert.Equal(new[] { 2 }, view.TotalRankingAwards.Select(a => a.rank_start));
			Assert.Equal(new[] { 2, 2 }, view.FinalGradeAwards.Select(a => a.arena_grade_id));
			ArenaRankingListItemAward[] rows = Engine.AllObjects.Select(o => o.GetComponent<ArenaRankingListItemAward>())
				.Where(r => r != null && r.transform.parent != null && r.transform.parent.name.StartsWith("Content_")).ToArray();
			Assert.Equal(2, rows.Length);
			// The first tier's player fills its first row, so its item opens a row below; the tier's collider covers that row too.
			AssertTheColliderCoversTheAddedRow<ArenaRankingListAwardAddItem>(rows.Single(r => r.GetComponentsInChildren<ArenaRankingListAwardAddItem>().Length > 0));
		}
	}

	[Fact]
	public void AnArenaMatchIsPlayedSavedAndItsResultShown()
	{
		using (var game = new Game())
		{
			// 90 points: a win or a loss passes the 100-point award.
			game.Server.State["users"]["1"]["arena"]["total_point"] = 90;
			StartAMatch(game);
			MatchTests.PlayToTheEnd(game);
			Assert.Equal("ArenaScene", Application.loadedLevelName);
			game.RunUntil(() => View<ArenaMatchResultView>() != null);

			var state = GameStateManager.Instance;
			var saved = (Network.MessageArenaSaveMatch)state.SaveMatchResponse;
			bool win = state.UserScore > state.OpponentScore;
			Assert.Equal(90, saved.BeforeTotalPoint);
			Assert.Equal(win ? 120 : 100, saved.AfterTotalPoint);
			Assert.False(saved.IsGradeUp);
			ArenaMatchResultView result = View<ArenaMatchResultView>();
			Assert.Contains((win ? 30 : 10).ToString(), Label(result, "AwardAreaPointLabel"));
			// The ticket award is added to the stacks (item 50), as in the stand-in's state.
			Assert.Equal(win ? 2 : 1, state.UserItemStacks.Value.First(i => i.item_id == 50).cnt);
			JsonNode arena = State(game)["users"]["1"]["arena"];
			Assert.Equal(win ? 120 : 100, (int)arena["total_point"]);
			Assert.Equal(win ? 4 : 3, (int)arena["wins"]);
			Assert.Equal(state.UserScore, (int)arena["match_histories"][0]["user_score"]);
			Assert.Equal(20, (int)arena["match_histories"][0]["opponent_user_id"]);
			Assert.Equal(win ? 2 : 1, (int)State(game)["users"]["1"]["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 50)["cnt"]);
			// The point award (one energy drink) waits in the delivery box; the stacks hold what the client holds.
			JsonNode award = State(game)["users"]["1"]["user_delivery_box_items"].AsArray().Last();
			Assert.Equal((1, 1, 0), ((int)award["item_id"], (int)award["cnt"], (int)award["state"]));
			Assert.Equal("Arena reward", DataBase.DeliveryBoxReasons.Change((int)award["reason_id"]));
			Assert.Equal(3, (int)State(game)["users"]["1"]["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 1)["cnt"]);
			Assert.Equal(3, state.UserItemStacks.Value.First(i => i.item_id == 1).cnt);
		}
	}

	[Fact]
	public void AnArenaMatchThatOutlastsTheEventIsSavedAndTheScheduleDialogLeadsToTheTop()
	{
		using (var game = new Game())
		{
			StartAMatch(game);
			// The event and its draw close while the match is played: the status after the save has no current event.
			game.Server.State["arena_event"]["event_end_at"] = "2026-01-02 00:00:00";
			game.Server.State["arena_event"]["arena_gachas"][0]["end_at"] = 1767312000L;
			MatchTests.PlayToTheEnd(game);
			game.RunUntil(() => AccountTests.DialogMessage() != null);

			Assert.Equal("The arena is not open now.", AccountTests.DialogMessage());
			Assert.Single(State(game)["users"]["1"]["arena"]["match_histories"].AsArray());
			AccountTests.Click("SimpleDialogRightButton");
			game.RunUntil(() => Application.loadedLevelName == "TopScene");
		}
	}

	[Fact]
	public void TheArenaGachaTakesItsTicketsAndShowsWhatItDrew()
	{
		using (var game = new Game())
		{
			game.Server.State["users"]["1"]["user_item_stacks"].AsArray().Add(new JsonObject { ["item_id"] = 50, ["cnt"] = 3, ["expires_at"] = 0 });
			OpenArena(game);
			View<ArenaTop>().OnClickDraft();
			game.RunUntil(() => View<ArenaDraft>() != null);
			ArenaDraft draft = View<ArenaDraft>();
			Assert.StartsWith("3", Label(draft, "haveTicket"));
			Assert.True(((UIButton)Get(draft, "multiGachaButton")).gameObject.activeSelf);

			// Three tickets at one a play: the multiple draw plays three times.
			draft.PlayMultiGacha();
			game.RunUntil(() => View<ArenaDraftProductionView>() != null);
			ArenaScene scene = (ArenaScene)UnityEngine.Object.FindObjectOfType(typeof(ArenaScene));
			Assert.Equal(3, scene.UserGetTargets.Count);
			Assert.All(scene.UserGetTargets, t => Assert.Contains(t.item_id, new[] { 2, 4 }));
			JsonNode user = State(game)["users"]["1"];
			Assert.DoesNotContain(user["user_item_stacks"].AsArray(), i => (int)i["item_id"] == 50);
			Assert.DoesNotContain(GameStateManager.Instance.UserItemStacks.Value, i => i.item_id == 50);
			Assert.Equal(3, user["gacha_histories"].AsArray().Count(h => (int)h["gacha_group_id"] == 901));

			// The production: taps on the screen (the back key's handler) until the result list opens.
			game.RunUntil(() =>
			{
				View<ArenaDraftProductionView>()?.Back();
				return View<ArenaDraftResultView>() != null;
			});
		}
	}

	[Fact]
	public void TheMissionTabListsThePointAwardsAndWhichAreReached()
	{
		using (var game = new Game())
		{
			OpenArena(game);
			View<ArenaTop>().OnClickMission();
			game.RunUntil(() => View<ArenaMatch.ArenaRanking>() != null && !Sub<ArenaRankingSubViewMission>().IsBusy);

			Assert.StartsWith("120", Label(Sub<ArenaRankingSubViewMission>(), "LabelPoint"));
			ArenaRankingListItemMission[] rows = Engine.AllObjects.Select(o => o.GetComponent<ArenaRankingListItemMission>())
				.Where(r => r != null && r.transform.parent != null && r.transform.parent.name.StartsWith("Content_")).ToArray();
			// The 100 and 200 point awards, in order; 120 points have reached the first only.
			Assert.Equal(2, rows.Length);
			Assert.Equal(Color.gray, ((UILabel)Get(rows[0], "Name")).color);
			Assert.NotEqual(Color.gray, ((UILabel)Get(rows[1], "Name")).color);
			Assert.False(((UISprite)Get(rows[1], "IconClear")).gameObject.activeSelf);
		}
	}

	[Fact]
	public void TheGradeTabOfTheRankingListsTheFinalGradeAwards()
	{
		using (var game = new Game())
		{
			OpenArena(game);
			View<ArenaTop>().OnClickRanking();
			game.RunUntil(() => View<ArenaMatch.ArenaRanking>() != null && !Sub<ArenaRankingSubViewRanking>().IsBusy);

			// A touch on the grade tab: its button calls the view's tab handler.
			ArenaRankingView view = View<ArenaMatch.ArenaRanking>().GetComponentInChildren<ArenaRankingView>();
			ArenaRankingTabButton tab = view.GetComponentsInChildren<ArenaRankingTabButton>(true).First(t => t.Type == ArenaRankingTabButton.TabType.Grade);
			EventDelegate.Add(tab.gameObject.AddComponent<UIButton>().onClick, view.OnClickTab);
			tab.gameObject.SendMessage("OnClick");
			game.RunUntil(() => Sub<ArenaRankingSubViewGrade>() != null && !Sub<ArenaRankingSubViewGrade>().IsBusy);

			Assert.False(Sub<ArenaRankingSubViewRanking>() != null);
			Assert.Equal(new[] { 2, 2 }, view.FinalGradeAwards.Select(a => a.arena_grade_id));
			GameObject row = Assert.Single(Engine.AllObjects, o => o.GetComponent<ArenaRankingListItemGrade>() != null && o.transform.parent != null && o.transform.parent.name.StartsWith("Content_"));
			// Grade 2's player fills the first row and its item opens a second.
			AssertTheColliderCoversTheAddedRow<ArenaRankingListGradeAddItem>(row.GetComponent<ArenaRankingListItemGrade>());
		}
	}

	/// <summary>The tier's drag collider reaches down past the row added below the first one.</summary>
	static void AssertTheColliderCoversTheAddedRow<T>(Component tier) where T : Component
	{
		Transform added = tier.GetComponentsInChildren<T>().Single().transform;
		BoxCollider collider = tier.GetComponent<BoxCollider>();
		Assert.InRange(added.localPosition.y, collider.center.y - collider.size.y / 2, collider.center.y + collider.size.y / 2);
	}

	/// <summary>Opens the arena and starts a match against the first opponent from the team screen.</summary>
	static void StartAMatch(Game game)
	{
		OpenArena(game);
		View<ArenaTop>().OnClickMatch();
		game.RunUntil(() => View<ArenaMatch.ArenaMatch>() != null && ((CListPoolCreator)Get(View<ArenaMatch.ArenaMatch>(), "MatchOpponentList")).ListCount > 0);
		((GameObject)Get(Singleton<GrandMenuManager>.Instance, "m_Menu")).SetActive(false);
		View<ArenaMatch.ArenaMatch>().OnMatchMoment(0);
		View<ArenaMatch.ArenaMatch>().OnMatchPreparation(0);
		MatchTests.PressStart(MatchTests.OpenTeamScreen(game));
	}

	/// <summary>The live sub-view of the ranking screen.</summary>
	static T Sub<T>() where T : ArenaRankingSubView
	{
		return Engine.AllObjects.Select(o => o.GetComponent<T>()).FirstOrDefault(v => v != null && v.gameObject.activeInHierarchy && v.GetComponentInParent<ArenaMatch.ArenaRanking>() != null);
	}

	/// <summary>Boots to the top screen and opens the arena as the menu does, with the wiring of its scene file; waits for its top view.</summary>
	internal static ArenaScene OpenArena(Game game)
	{
		game.BootToTop();
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
		WireArenaScenes();
		GameStateManager.Instance.GotoSceneFromMenu(GameScene.Arena);
		game.RunUntil(() => View<ArenaTop>() != null);
		return (ArenaScene)UnityEngine.Object.FindObjectOfType(typeof(ArenaScene));
	}

	/// <summary>From now on each loaded arena scene gets the wiring of its scene file: the UI root and the view prefabs.</summary>
	internal static void WireArenaScenes()
	{
		ArenaTop top = Prefab<ArenaTop>();
		foreach (string button in new[] { "GachaButton", "MatchButton" })
		{
			((GameObject)Get(top, button)).AddComponent<UIButton>();
		}
		Set(top, "InventorySlot", SlotPrefab());
		Set(top, "GradeDownDialogPrefab", Resources.Load("GradeDownDialog"));
		foreach (GameObject glint in ((GameObject[])Get(top, "Kirari0")).Concat((GameObject[])Get(top, "Kirari1")))
		{
			glint.AddComponent<TweenAlpha>();
			glint.AddComponent<TweenPosition>();
		}
		ArenaMatch.ArenaMatch match = Prefab<ArenaMatch.ArenaMatch>();
		GameObject row = (GameObject)Resources.Load("ArenaMatchListItem");
		row.AddComponent<BoxCollider>();
		Set(Get(match, "MatchOpponentList"), "m_itemPrefab", row);
		Set(match, "OwnerDetailPrefab", SocialTests.ProfilePrefab());
		((GameObject)Get(match, "UIRootPopupObj")).AddComponent<UIRoot>();
		((GameObject)Get(match, "UIRootPopupObj")).AddComponent<UIPanel>();
		ArenaDraft draft = Prefab<ArenaDraft>();
		Set(draft, "gachaAward", Resources.Load("GachaAward"));
		ArenaDraftProductionView production = Prefab<ArenaDraftProductionView>();
		var path = new ArenaDraftProductionView.BallMovement { mStartPos = Vector3.zero, mEndPos = Vector3.one, mHeight = 1f, mSpeed = 1f };
		Set(production, "mBallMovement", new[] { path, path, path });
		var views = new ArenaViewBase[] { top, match, RankingPrefab(), Prefab<ArenaMatchResultView>(), draft, production, Prefab<ArenaDraftResultView>() };
		Engine.Wiring = root =>
		{
			ArenaScene scene = root.GetComponent<ArenaScene>();
			if (scene != null)
			{
				root.AddComponent<UIRoot>();
				Set(scene, "Views", views);
			}
		};
	}

	/// <summary>The inventory slot prefab, with the button scale on its background.</summary>
	static GameObject SlotPrefab()
	{
		GameObject slot = (GameObject)Resources.Load("InventorySlot");
		Component background = (Component)Get(slot.GetComponent<InventorySlot>(), "BackGroundUI");
		if (background.GetComponent<UIButtonScale>() == null)
		{
			background.gameObject.AddComponent<UIButtonScale>();
		}
		return slot;
	}

	/// <summary>The row an award tier adds below its first one, with the same eight item slots.</summary>
	static GameObject AddedRowPrefab<T>() where T : Component
	{
		GameObject row = (GameObject)Resources.Load(typeof(T).Name);
		Wire(row.GetComponent<T>(), 8);
		Set(row.GetComponent<T>(), "InventorySlot", SlotPrefab());
		return row;
	}

	/// <summary>The ranking screen: its view with a tab and a sub-view for the ranking and for the awards, and their list rows.</summary>
	static ArenaMatch.ArenaRanking RankingPrefab()
	{
		ArenaMatch.ArenaRanking ranking = Prefab<ArenaMatch.ArenaRanking>();
		ArenaRankingView view = ((GameObject)Resources.Load("ArenaRankingView")).GetComponent<ArenaRankingView>();
		view.transform.parent = ranking.transform;
		Set(ranking, "ArenaRankingViewPrehab", view.gameObject);
		var tabs = new[] { ArenaRankingTabButton.TabType.Ranking, ArenaRankingTabButton.TabType.Award, ArenaRankingTabButton.TabType.Mission, ArenaRankingTabButton.TabType.Grade }.Select(type =>
		{
			ArenaRankingTabButton tab = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("ArenaRankingTabButton"))).GetComponent<ArenaRankingTabButton>();
			tab.transform.parent = view.transform;
			Set(tab, "m_arenaTabType", type);
			return tab;
		}).ToArray();
		var subViews = new[] { typeof(ArenaRankingSubViewRanking), typeof(ArenaRankingSubViewAward), typeof(ArenaRankingSubViewMission), typeof(ArenaRankingSubViewGrade) }.Select(type =>
		{
			ArenaRankingSubView sub = (ArenaRankingSubView)((GameObject)Resources.Load(type.Name)).GetComponent(type);
			sub.transform.parent = view.transform;
			sub.gameObject.SetActive(false);
			Set(sub, "m_parentView", view);
			return sub;
		}).ToArray();
		Set(Get(subViews[0], "ListAdapter"), "ParentView", view);
		Set(Get(subViews[0], "ListAdapter"), "RankItemPrefab", Resources.Load("ArenaRankingListItemRank"));
		// An award row: eight item slots, each with its inventory slot.
		GameObject award = (GameObject)Resources.Load("ArenaRankingListItemAward");
		award.AddComponent<BoxCollider>();
		Wire(award.GetComponent<ArenaRankingListItemAward>(), 8);
		Set(award.GetComponent<ArenaRankingListItemAward>(), "InventorySlot", SlotPrefab());
		Set(award.GetComponent<ArenaRankingListItemAward>(), "AddListObject", AddedRowPrefab<ArenaRankingListAwardAddItem>());
		Set(Get(subViews[1], "ListAdapter"), "AwardItemPrefab", award);
		// A point-award row: its two icons, each with an inventory slot.
		GameObject mission = (GameObject)Resources.Load("ArenaRankingListItemMission");
		Wire(mission.GetComponent<ArenaRankingListItemMission>(), 2);
		Set(mission.GetComponent<ArenaRankingListItemMission>(), "InventorySlot", SlotPrefab());
		Set(Get(subViews[2], "ListAdapter"), "ParentView", view);
		Set(Get(subViews[2], "ListAdapter"), "MissionItemPrefab", mission);
		// A final-grade award row, as the award row.
		GameObject grade = (GameObject)Resources.Load("ArenaRankingListItemGrade");
		grade.AddComponent<BoxCollider>();
		Wire(grade.GetComponent<ArenaRankingListItemGrade>(), 8);
		Set(grade.GetComponent<ArenaRankingListItemGrade>(), "InventorySlot", SlotPrefab());
		Set(grade.GetComponent<ArenaRankingListItemGrade>(), "AddListObject", AddedRowPrefab<ArenaRankingListGradeAddItem>());
		Set(Get(subViews[3], "ListAdapter"), "ArenaRankingGradeItemPrefab", grade);
		Set(view, "m_tabs", tabs);
		Set(view, "m_subViews", subViews);
		return ranking;
	}

	/// <summary>A view prefab as its file would hold it: the panel, and each serialized array of widgets filled with one object an element.</summary>
	internal static T Prefab<T>() where T : ArenaViewBase
	{
		T view = ((GameObject)Resources.Load(typeof(T).Name)).GetComponent<T>();
		view.gameObject.AddComponent<UIPanel>();
		Wire(view);
		return view;
	}

	/// <summary>Fills each serialized array field of widgets (or objects) that is empty or holds nulls, size elements when empty.</summary>
	internal static void Wire(Component c, int size = 3)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			Type t = f.FieldType.GetElementType();
			Array a = f.GetValue(c) as Array;
			if (t == null || a == null || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) || t.IsAbstract)
			{
				continue;
			}
			if (a.Length == 0)
			{
				a = Array.CreateInstance(t, size);
			}
			for (int i = 0; i < a.Length; i++)
			{
				if (a.GetValue(i) == null)
				{
					GameObject go = new GameObject(f.Name + i);
					go.transform.parent = c.transform;
					a.SetValue(t == typeof(GameObject) ? go : (object)go.AddComponent(t), i);
				}
			}
			f.SetValue(c, a);
		}
	}

	internal static T View<T>() where T : ArenaViewBase
	{
		return Engine.AllObjects.Select(o => o.GetComponent<T>()).FirstOrDefault(v => v != null && v.scene != null);
	}

	internal static string Label(Component c, string field)
	{
		return ((UILabel)Get(c, field)).text;
	}

	internal static JsonNode State(Game game)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")));
	}
}
