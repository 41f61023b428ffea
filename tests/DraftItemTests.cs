/*
 * Drives the draft, item box, shoes gacha and delivery box scenes end to end through a Game,
 * checking both GameStateManager and the server's saved state file after each action. The helpers
 * boot to the top screen as a chosen user and find scene components among the engine's objects.
 * Using reflection through Game's Get and Set, they give each scene the prefabs, rows and arrays
 * its code reads. Clicks go through a UIButton and SendMessage("OnClick"). The order matters: boot
 * first, then open the scene, wire its parts, and wait for its list or read flag before touching
 * rows. Some tests edit game.Server.State before booting so the login sees the change.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using DataBase;
using Network;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The draft, the item box, the shoes gacha and the delivery box.</summary>
[Collection("game")]
public class DraftItemTests
{
	/// <summary>Boots to the top screen and lets its own start-up requests finish.</summary>
	internal static void BootToTop(Game game)
	{
		game.BootToTop();
		// Waits until the top screen's own start-up requests have drained, so a test's first
		// request and its ProcessCount checks aren't mixed with them.
		game.RunUntil(() => GameStateManager.Instance.IsInGame && NetworkManager.Instance.ProcessCount == 0);
	}

	/// <summary>The same as another user of the state (user 2: two draft tickets, a delivery box with two items and a pair of shoes).</summary>
	static void BootToTop(Game game, int user)
	{
		// No new Game is made, so the same server and data directory serve the second login; the
		// title logs in with whichever id was saved last.
		NetworkManager.GetInstance().SaveUserId(user);
		Engine.LoadScene("TitleScene");
		// Waits for the top scene, the in-game flag and an idle network, the same end point as the
		// other overload.
		game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsInGame && NetworkManager.Instance.ProcessCount == 0);
	}

	internal static T Scene<T>() where T : Component
	{
		// First throws InvalidOperationException when no object carries the component, so callers
		// wait for the scene to load before calling this.
		return Engine.AllObjects.Select(o => o.GetComponent<T>()).First(s => s != null);
	}

	internal static JsonNode SavedUser(Game game, int id = 1)
	{
		// Reads the persisted state.json rather than the in-memory server state, and reparses it
		// on each call. A copy taken before an action won't show later saves. Users are keyed by
		// their id as a string.
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")))["users"][id.ToString()];
	}

	/// <summary>Clicks a button bound to a handler, as a touch would.</summary>
	internal static void Click(string name, EventDelegate.Callback handler)
	{
		// A fresh, unparented object serves only to carry the button for this one click.
		Click(new GameObject(name), handler);
	}

	/// <summary>Clicks a button on that object bound to a handler.</summary>
	internal static void Click(GameObject o, EventDelegate.Callback handler)
	{
		var button = o.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(handler));
		// The handler runs through UIButton's onClick, reached by SendMessage, rather than being
		// called directly.
		button.gameObject.SendMessage("OnClick");
	}

	/// <summary>The draft scene with its banner page wired: two banners with their play-count badges.</summary>
	internal static DraftScene OpenDraft(Game game)
	{
		BootToTop(game);
		GameStateManager.Instance.GotoSceneFromMenu(GameScene.Draft);
		game.RunUntil(() => Application.loadedLevelName == "DraftScene");
		var scene = Scene<DraftScene>();
		// The banner page's three arrays are filled index by index: button i, texture i and count
		// badge i describe banner i.
		var banners = (DraftBanners)Get(scene, "bannersTemplate");
		var buttons = new[] { new GameObject("Banner1").AddComponent<UIButton>(), new GameObject("Banner2").AddComponent<UIButton>() };
		Set(banners, "m_buttons", buttons);
		Set(banners, "m_textures", buttons.Select(b => b.gameObject.AddComponent<UITexture>()).ToArray());
		Set(banners, "m_counts", buttons.Select(b =>
		{
			// Each badge gets its own sprite and label set by reflection on a new
			// DraftCountAccess.
			var count = new DraftScene.DraftCountAccess();
			Set(count, "m_countSprite", new GameObject("Count").AddComponent<UISprite>());
			Set(count, "m_countLabel", new GameObject("CountLabel").AddComponent<UILabel>());
			return count;
		}).ToArray());
		var preparation = (DraftPreparationGroup)Get(scene, "m_draftPreparationGroup");
		// Both arrow buttons of the preparation group are given a TweenPosition component.
		foreach (string arrow in new[] { "RightButton", "LeftButton" })
		{
			((Component)Get(preparation, arrow)).gameObject.AddComponent<TweenPosition>();
		}
		foreach (var b in buttons)
		{
			// Both banners share one handler; the first test checks that touching the first banner
			// sets m_playDraftIndex to 0.
			b.onClick.Add(new EventDelegate(scene.OnClickMainMenuGroupButton));
		}
		// Banners must not be touched until m_isReadEnd is set.
		game.RunUntil(() => (bool)Get(scene, "m_isReadEnd"));
		return scene;
	}

	[Fact]
	public void ATeamPointDraftOfTenDrawsTenPlayersIntoTheTeamAndTakesTheirPrice()
	{
		using (var game = new Game())
		{
			var scene = OpenDraft(game);
			int before = GameStateManager.Instance.UserPlayers.Value.Count;
			var banners = (DraftBanners)Get(scene, "bannersTemplate");
			banners.Buttons.First().gameObject.SendMessage("OnClick");
			Assert.Equal(0, (int)Get(scene, "m_playDraftIndex"));
			Click("Play_1", scene.OnClickDraftPlay);
			// The state is compared by its name string, so the enum type isn't referenced here.
			game.RunUntil(() => Get(scene, "m_eDraftState").ToString() == "DRAFT_Multy_Result");

			// Ten plays (the team points pay for ten) of 100 points each: the list shows the ten drawn players, who joined the team.
			var drawn = ((System.Collections.Generic.List<LeveledPlayerData>)Get(scene, "m_getPlayerIndexList")).Select(p => p.player_id).ToList();
			// Ten plays at 100 team points each take the user from 1000 to 0; the single draw
			// below leaves 900.
			Assert.Equal(10, drawn.Count);
			Assert.All(drawn, id => Assert.Contains(id, new[] { 1001, 1002 }));
			Assert.Equal(before + 10, GameStateManager.Instance.UserPlayers.Value.Count);
			Assert.Equal(0, GameStateManager.Instance.User.Value.team_point);
			var saved = SavedUser(game);
			Assert.Equal(0, (int)saved["user"]["team_point"]);
			// The drawn players are appended after the earlier ones in draw order, so skipping the
			// old count leaves exactly the drawn list.
			Assert.Equal(drawn, saved["user_players"].AsArray().Skip(before).Select(p => (int)p["player_id"]));
			// Each play adds one history entry.
			Assert.Equal(10, saved["draft_histories"].AsArray().Count);

			// The history tab lists the ten draws, newest first, on one page.
			var history = (DraftHistoryGroup)Get(scene, "HistoryGroupObj");
			var list = (CListPoolCreator)Get(history, "m_list");
			// The history list's row prefab must be set before the tab opens, or it can't build
			// rows.
			Set(list, "m_itemPrefab", Resources.Load("DraftHistoryItem"));
			scene.OnClickHistory();
			game.RunUntil(() => list.ListCount == 10);
			// Ten entries fit on one page, so the page label reads 1 / 1.
			Assert.Equal("1 / 1", ((UILabel)Get(history, "m_pageLabel")).text);
			var firstRow = list.ItemPool[0].GetComponent<DraftHistoryItem>();
			// Newest first: the top row is drawn[9], the last player drawn, and its label starts
			// with that player's name looked up by same_player_id.
			Assert.StartsWith(PlayerNames.ChangeFromSamePlayerId(DataBase.Players.Get(drawn[9]).same_player_id), ((UILabel)Get(firstRow, "m_baseLabel")).text);
		}
	}

	[Fact]
	public void ASingleDrawShowsTheDrawnPlayersDetail()
	{
		using (var game = new Game())
		{
			var scene = OpenDraft(game);
			// The details prefab is set so that the single-draw result has a detail panel to show.
			Set(scene, "PlayerDetailsPrefab", Resources.Load("PlayerDetail"));
			((DraftBanners)Get(scene, "bannersTemplate")).Buttons.First().gameObject.SendMessage("OnClick");
			// An arrow pressed while the first preview model still loads leaves the play button free.
			scene.OnClickRightArrowButton();
			// Waits for the preview model after the arrow press, before playing.
			game.RunUntil(() => Get(scene, "m_playerModel") != null);
			Click("Play_0", scene.OnClickDraftPlay);
			game.RunUntil(() => Get(scene, "m_eDraftState").ToString() == "DRAFT_Result" && Get(scene, "PlayerDetailsObj") != null);

			var drawn = ((System.Collections.Generic.List<LeveledPlayerData>)Get(scene, "m_getPlayerIndexList")).Single();
			Assert.True(((GameObject)Get(scene, "PlayerDetailsObj")).activeSelf);
			// 1000 team points less one 100-point play leaves 900, both in memory and in the saved
			// file.
			Assert.Equal(900, GameStateManager.Instance.User.Value.team_point);
			var saved = SavedUser(game);
			Assert.Equal(900, (int)saved["user"]["team_point"]);
			Assert.Equal(drawn.player_id, (int)saved["user_players"].AsArray().Last()["player_id"]);
		}
	}

	/// <summary>The item box with its list rows, request window, player and shoes lists wired, once the list is in.</summary>
	internal static ItemScene OpenItemBox(Game game, int user = 1)
	{
		BootToTop(game, user);
		GameStateManager.Instance.GotoSceneFromMenu(GameScene.Item);
		game.RunUntil(() => Application.loadedLevelName == "ItemScene");
		var scene = Scene<ItemScene>();
		// Components are added to the loaded row prefab before the list creator gets it, so every
		// row made from it carries a UIButton on its background and a BoxCollider.
		var row = (GameObject)Resources.Load("ItemListInfo");
		((UISprite)Get(row.GetComponent<ItemListInfo>(), "m_Bg")).gameObject.AddComponent<UIButton>();
		row.AddComponent<BoxCollider>();
		Set(scene.m_listCreator, "m_itemPrefab", row);
		// The test keeps its own instantiated request window in m_RequestWindow and reads its
		// labels and OK button from there.
		scene.m_RequestWindow = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("ItemRequestWindow"));
		var players = (ItemPlayerWindow)Get(scene, "m_ItemPlayerWindow");
		var playerRow = (GameObject)Resources.Load("UseItemPlayerListItem");
		playerRow.AddComponent<BoxCollider>();
		Set((CListPoolCreator)Get(players, "m_PlayerListPool"), "m_itemPrefab", playerRow);
		var shoesRow = (GameObject)Resources.Load("GetShoesListItem");
		shoesRow.AddComponent<BoxCollider>();
		// The drop icon of each shoes row needs its icon prefab before rows are built.
		Set(Get(shoesRow.GetComponent<GetShoesListItem>(), "DropShoesIcon"), "IconPrefab", Resources.Load("InventoryIcon"));
		var shoesWindow = Get(scene, "m_ShoesGachaWindow");
		Set((CListPoolCreator)Get(shoesWindow, "ShoesListPool"), "m_itemPrefab", shoesRow);
		// Five position sprites are given to the shoes detail's position icon group.
		Set(Get(shoesWindow, "ShoesDetail"), "PositionIconGroup", Enumerable.Range(0, 5).Select(i => new GameObject("Position").AddComponent<UISprite>()).ToArray());
		// TouchItem needs every row to exist, so the wait lasts until there is one row per item
		// stack.
		game.RunUntil(() => scene.m_listCreator.ListCount == GameStateManager.Instance.UserItemStacks.Value.Count);
		return scene;
	}

	/// <summary>Touches the list row of an item.</summary>
	internal static void TouchItem(ItemScene scene, int itemId)
	{
		var items = (System.Collections.Generic.List<Network.ItemData>)Get(scene, "m_ItemList");
		int index = items.FindIndex(i => i.item_id == itemId);
		// Rows are matched by ItemDataIndex, the item's index in m_ItemList, not by item id. An id
		// missing from the list gives index -1, no row matches, and First throws. Null pool slots
		// are skipped.
		scene.m_listCreator.ItemPool.Where(t => t != null).Select(t => t.GetComponent<ItemListInfo>()).First(r => r.ItemDataIndex == index).gameObject.SendMessage("OnClick");
	}

	[Fact]
	public void AFriendlyMatchLetterFromTheItemBoxGivesBackTheFriendlyMatchesAndLeadsToThem()
	{
		using (var game = new Game())
		{
			var scene = OpenItemBox(game);
			TouchItem(scene, 8);
			var request = scene.m_RequestWindow.GetComponent<ItemRequestWindow>();
			// The count reads "before >> after": two letters become one.
			Assert.Equal("2 >> 1", request.m_ItemCountMainValue.text);
			request.OnClickOk();
			// Waits until the restored friendly match count reaches 5 in memory.
			game.RunUntil(() => GameStateManager.Instance.User.Value.friendly_match_cnt == 5);

			Assert.StartsWith("Your random matches have been restored.", GameObject.Find("SimpleDialogMessage").GetComponent<UILabel>().text);
			Assert.Equal(1, GameStateManager.Instance.UserItemStacks.Value.First(i => i.item_id == 8).cnt);
			var saved = SavedUser(game);
			Assert.Equal(5, (int)saved["user"]["friendly_match_cnt"]);
			Assert.Equal(1, (int)saved["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 8)["cnt"]);

			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => Application.loadedLevelName == "FriendlyMatchScene");
			// Confirming the dialog opens the friendly match scene with the unfriendly match type
			// preselected.
			Assert.Equal(RENLEZA.UserMatch.UserMatchType.UnFriendlyMatch, RENLEZA.UserMatch.FriendlyMatchScene.InitialUserMatchType);
		}
	}

	[Fact]
	public void ADraftTicketFromTheItemBoxLeadsToTheDraft()
	{
		using (var game = new Game())
		{
			var scene = OpenItemBox(game, 2);
			TouchItem(scene, 3);
			scene.m_RequestWindow.GetComponent<ItemRequestWindow>().OnClickOk();
			// A draft ticket asks before leaving the item box.
			Assert.Equal("Go to Draft?", ShopTests.Dialog());
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => Application.loadedLevelName == "DraftScene");
			// User 2's two draft tickets are both still saved: moving to the draft doesn't use
			// one.
			Assert.Equal(2, (int)SavedUser(game, 2)["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 3)["cnt"]);
		}
	}

	[Fact]
	public void AnArenaTicketFromTheItemBoxLeadsStraightToTheArena()
	{
		using (var game = new Game())
		{
			// The arena ticket is added to the server state before boot, so the login already
			// lists it.
			game.Server.State["users"]["1"]["user_item_stacks"].AsArray().Add(new JsonObject { ["item_id"] = 50, ["cnt"] = 1, ["expires_at"] = 0 });
			var scene = OpenItemBox(game);
			TouchItem(scene, 50);
			scene.m_RequestWindow.GetComponent<ItemRequestWindow>().OnClickOk();
			// No dialog is shown; the scene changes at once.
			Assert.Null(ShopTests.Dialog());
			game.RunUntil(() => Application.loadedLevelName == "ArenaScene");
			// The single arena ticket is still saved after the move.
			Assert.Equal(1, (int)SavedUser(game)["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 50)["cnt"]);
		}
	}

	[Fact]
	public void ALevelUpTicketUsedOnAChosenPlayerRaisesHisLevel()
	{
		using (var game = new Game())
		{
			var scene = OpenItemBox(game);
			var window = (ItemPlayerWindow)Get(scene, "m_ItemPlayerWindow");
			var pool = (CListPoolCreator)Get(window, "m_PlayerListPool");
			// The player list must be full before the item is touched, since the row for user
			// player 1 is looked up in it.
			game.RunUntil(() => pool.ListCount == GameStateManager.Instance.UserPlayers.Value.Count);
			TouchItem(scene, 5);
			pool.ItemPool.Select(t => t.GetComponent<UseItemPlayerListItem>()).First(r => r.UserPlayerData.user_player_id == 1).gameObject.SendMessage("OnClick");
			// Selection holds the same object as GameStateManager's list, not a copy.
			Assert.Same(GameStateManager.Instance.UserPlayers.Value.First(p => p.user_player_id == 1), window.GetSelectUserPlayerData());
			window.OnClickUseItem();
			game.RunUntil(() => GameStateManager.Instance.UserPlayers.Value.First(p => p.user_player_id == 1).level == 2);

			Assert.Equal(1, GameStateManager.Instance.UserItemStacks.Value.First(i => i.item_id == 5).cnt);
			// The gauge runs, then the level-up popup opens.
			var popup = (Popups.PlayerLevelUpPopup)Get(window, "mPlayerLevelPouUp");
			game.RunUntil(() => popup.IsOpened);
			var saved = SavedUser(game);
			// The saved entry at index 0 is taken to be user player 1.
			Assert.Equal(2, (int)saved["user_players"][0]["level"]);
			Assert.Equal(1, (int)saved["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 5)["cnt"]);
		}
	}

	[Fact]
	public void AShoesGachaTicketDrawsAPairOfShoesForItsHundredTickets()
	{
		using (var game = new Game())
		{
			var scene = OpenItemBox(game);
			var window = (ShoesGachaWindow)Get(scene, "m_ShoesGachaWindow");
			var pool = (CListPoolCreator)Get(window, "ShoesListPool");
			// The shoes list shows ten rows before the ticket is used.
			game.RunUntil(() => pool.ListCount == 10);
			TouchItem(scene, 6);
			window.OnClickUseItem();
			var dialog = (ShoesGachaDialog)Get(window, "ShoesGachaDialogScript");
			// An empty message label means the draw result isn't shown yet.
			game.RunUntil(() => ((UILabel)Get(dialog, "MessageLabel")).text != "");

			var shoes = SavedUser(game)["user_shoes"].AsArray();
			// A third pair is saved, so the drawn pair is the one at index 2.
			Assert.Equal(3, shoes.Count);
			int drawn = (int)shoes[2]["shoes_id"];
			Assert.Contains(drawn, new[] { 2009, 2011 });
			// The message names the pair drawn: one name for 2009, the other for 2011.
			Assert.Contains(drawn == 2009 ? "Pro Elite" : "Legend Elite", ((UILabel)Get(dialog, "MessageLabel")).text);
			// Twenty tickets remain, both saved and in memory.
			Assert.Equal(20, (int)SavedUser(game)["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 6)["cnt"]);
			Assert.Equal(20, GameStateManager.Instance.UserItemStacks.Value.First(i => i.item_id == 6).cnt);
			// Twenty tickets left: fewer than a draw needs, shown in red.
			Assert.EndsWith("[ff0000]20[-]", ((UILabel)Get(window, "TicketAmount")).text);
			Assert.True(window.CheckAbleUseItem());
		}
	}

	/// <summary>The shown delivery-box rows.</summary>
	static System.Collections.Generic.List<RENLEZA.DeliveryBox.DeliveryListItem> BoxRows()
	{
		// Only active rows count, so rows hidden after an acquire drop out. The order follows
		// Engine.AllObjects.
		return Engine.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<RENLEZA.DeliveryBox.DeliveryListItem>()).Where(r => r != null).ToList();
	}

	/// <summary>The delivery box opened from the menu, its list rows (items, players, accessories, medals) and search popup wired.</summary>
	static RENLEZA.DeliveryBox.DeliveryBoxScene OpenDeliveryBox(Game game)
	{
		// Doesn't boot; callers must already be in game, and the second test opens the box
		// straight from the draft scene.
		GameStateManager.Instance.GotoSceneFromMenu(GameScene.DeliveryBox);
		game.RunUntil(() => Application.loadedLevelName == "DeliveryBoxScene");
		var scene = Scene<RENLEZA.DeliveryBox.DeliveryBoxScene>();
		var adapter = (RENLEZA.DeliveryBox.DeliveryListAdapter)Get(scene.View, "m_listAdapter");
		// One row prefab gets an ItemWindow whose icon is an instantiated InventoryIcon parented
		// under the row.
		var row = (GameObject)Resources.Load("DeliveryListItem");
		var icon = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("InventoryIcon"));
		icon.transform.parent = row.transform;
		Set(row.AddComponent<ItemWindow>(), "Icon", icon.GetComponent<InventoryIcon>());
		// The player rows' window: the parts of the player window prefab, its EXP gauge a filled sprite.
		var window = row.AddComponent<PlayerWindow>();
		var parts = ((GameObject)Resources.Load("PlayerWindow")).GetComponent<PlayerWindow>();
		((UISprite)Get(parts, "m_expGaugeSprite")).type = UISprite.Type.Filled;
		// Copies every instance field, public or not, from the PlayerWindow prefab's component
		// onto the row's. Reference fields end up pointing at the prefab's own parts, not clones.
		// The gauge sprite is made Filled before the copy.
		foreach (FieldInfo f in typeof(PlayerWindow).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			f.SetValue(window, f.GetValue(parts));
		}
		new GameObject("Label").AddComponent<UILabel>().transform.parent = ((Component)Get(row.GetComponent<RENLEZA.DeliveryBox.DeliveryListItem>(), "m_acquireButton")).transform;
		// The same row prefab serves all four lists: items, players, accessories and medals.
		foreach (string prefab in new[] { "m_listItemPrefab", "m_listPlayerPrefab", "ListAccessoryPrefab", "ListMedalPrefab" })
		{
			Set(adapter, prefab, row);
		}
		((Component)Get(scene.View, "m_searchPopup")).gameObject.AddComponent<UIPanel>();
		return scene;
	}

	/// <summary>Touches the delivery box's tab of that type.</summary>
	static void OpenTab(RENLEZA.DeliveryBox.DeliveryBoxScene scene, RENLEZA.DeliveryBox.TabType type)
	{
		// The tab type travels on a new TabButton's m_tabType, which the view's OnClickTab
		// receives through the click.
		var tab = new GameObject(type + "Tab").AddComponent<RENLEZA.DeliveryBox.TabButton>();
		Set(tab, "m_tabType", type);
		Click(tab.gameObject, scene.View.OnClickTab);
	}

	[Fact]
	public void TheDeliveryBoxHandsOverOneItemThenAllThenTheShoesAndKeepsTheirHistory()
	{
		using (var game = new Game())
		{
			// Logged in already today: no login bonus joins the box.
			game.Server.State["users"]["2"]["last_login"] = game.Server.Now.ToString("yyyy-MM-dd");
			// The five delivered items are match point drinks, of which the user has no stack yet.
			game.Server.State["users"]["2"]["user_delivery_box_items"][0]["item_id"] = 2;
			// Sets the recovery time 2970 seconds (10 × 300 − 30) past the real clock's now.
			game.Server.State["users"]["2"]["user"]["match_point_recovers_at"] = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 10 * 300 - 30);
			BootToTop(game, 2);
			var scene = OpenDeliveryBox(game);
			// Two rows show: one per unreceived item entry.
			game.RunUntil(() => scene.HasInitialized && BoxRows().Count == 2);
			var items = scene.Model.ItemViewList;
			// Two item entries and one accessory entry are waiting.
			Assert.Equal(2, items.TotalItemCount);
			Assert.Equal(1, scene.Model.AccessoryViewList.TotalItemCount);

			// One: the draft ticket.
			BoxRows().First(r => r.DeliveryId == 2).OnClickAcquire();
			// Receiving the draft ticket takes user 2's stack from two to three, and leaves one
			// row.
			game.RunUntil(() => GameStateManager.Instance.UserItemStacks.Value.Any(i => i.item_id == 3 && i.cnt == 3) && !scene.Model.IsCommunicating && BoxRows().Count == 1);
			Assert.Equal(1, items.TotalItemCount);

			// All: the five match point drinks.
			scene.View.OnClickAllAcquire();
			// Acquiring all receives the five drinks in one step into a new stack of 5.
			game.RunUntil(() => GameStateManager.Instance.UserItemStacks.Value.Any(i => i.item_id == 2 && i.cnt == 5) && items.TotalItemCount == 0);
			var saved = SavedUser(game, 2);
			// Every item entry is saved with state 1 once both acquires are done.
			Assert.All(saved["user_delivery_box_items"].AsArray(), e => Assert.Equal(1, (int)e["state"]));
			Assert.Equal(5, (int)saved["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 2)["cnt"]);

			// The history lists both.
			scene.View.OnClickViewChange();
			// The received history lists the two item entries.
			game.RunUntil(() => items.ViewType == RENLEZA.DeliveryBox.ViewType.ReceivedHistory && items.ItemCount == 2 && BoxRows().Count == 2);

			// The accessory tab: the shoes go into the stock.
			scene.View.OnClickViewChange();
			// The view must be back on the unreceived list and idle before the tab is touched.
			game.RunUntil(() => items.ViewType == RENLEZA.DeliveryBox.ViewType.NotReceived && !scene.Model.IsCommunicating && !scene.View.IsListLoading);
			OpenTab(scene, RENLEZA.DeliveryBox.TabType.Accessories);
			// The single row is checked by its Tab field, read by reflection, to be an accessories
			// row.
			game.RunUntil(() => !scene.View.IsListLoading && BoxRows().Count == 1 && (RENLEZA.DeliveryBox.TabType)Get(BoxRows()[0], "Tab") == RENLEZA.DeliveryBox.TabType.Accessories);
			BoxRows()[0].OnClickAcquire();
			game.RunUntil(() => scene.Model.AccessoryViewList.TotalItemCount == 0);
			saved = SavedUser(game, 2);
			// The received shoes are saved first in user_shoes, and the inventory entry's state
			// becomes 1.
			Assert.Equal(1001, (int)saved["user_shoes"][0]["shoes_id"]);
			Assert.Equal(1, (int)saved["user_delivery_box_inventory_items"][0]["state"]);

			// A received drink is used from the item box: one match point of eleven becomes eleven.
			var box = OpenItemBox(game, 2);
			TouchItem(box, 2);
			box.m_RequestWindow.GetComponent<ItemRequestWindow>().OnClickOk();
			game.RunUntil(() => ShopTests.Dialog() != null);
			// The drink's dialog shows the match points going from 1 to 11, and the saved stack
			// drops from five to four.
			Assert.Contains("1 >> 11", ShopTests.Dialog());
			Assert.Equal(4, (int)SavedUser(game, 2)["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 2)["cnt"]);
		}
	}

	[Fact]
	public void ADraftIntoAFullTeamSendsThePlayersToTheDeliveryBoxWhosePlayersTabReceivesAndSellsThem()
	{
		using (var game = new Game())
		{
			// Thirty players: the team of level 1 is full.
			var team = game.Server.State["users"]["1"]["user_players"].AsArray();
			// Clones the first player with ids of 100 plus the current count until there are
			// thirty. With eight players to start, the clones get ids 108 to 129.
			while (team.Count < 30)
			{
				var copy = team[0].DeepClone();
				copy["user_player_id"] = 100 + team.Count;
				team.Add(copy);
			}
			var draft = OpenDraft(game);
			((DraftBanners)Get(draft, "bannersTemplate")).Buttons.First().gameObject.SendMessage("OnClick");
			// The "sent to the delivery box" dialog, hidden as its scene file holds it; ten plays with no room: all ten go to the box.
			var dialog = (DraftDialog)Get(Get(draft, "m_draftResultGroup"), "ResultDraftDialog");
			// Hidden first, so dialog.Active becoming true shows the draft result opened it.
			dialog.gameObject.SetActive(false);
			Click("Play_1", draft.OnClickDraftPlay);
			game.RunUntil(() => Get(draft, "m_eDraftState").ToString() == "DRAFT_Multy_Result" && dialog.Active);
			// The team stays at thirty, and all ten drawn players are saved in the box with state
			// 0.
			Assert.Equal(30, GameStateManager.Instance.UserPlayers.Value.Count);
			var drawn = SavedUser(game)["user_delivery_box_players"].AsArray();
			Assert.Equal(10, drawn.Count);
			Assert.All(drawn, p => Assert.Equal(0, (int)p["state"]));

			// The players tab lists the ten; one is received into the team, one sold for its price.
			var scene = OpenDeliveryBox(game);
			// The box is opened from the draft scene; it is waited on until it is initialized and
			// no request is running.
			game.RunUntil(() => scene.HasInitialized && !scene.Model.IsCommunicating);
			OpenTab(scene, RENLEZA.DeliveryBox.TabType.Players);
			var players = scene.Model.PlayerViewList;
			game.RunUntil(() => !scene.View.IsListLoading && scene.Model.CurrentTabType == RENLEZA.DeliveryBox.TabType.Players && BoxRows().Count == 10);
			Assert.Equal(10, players.TotalItemCount);
			BoxRows()[0].OnClickAcquire();
			// Receiving one player takes the team to 31 and the box to nine.
			game.RunUntil(() => GameStateManager.Instance.UserPlayers.Value.Count == 31 && players.TotalItemCount == 9 && !scene.View.IsListLoading && BoxRows().Count == 9);
			BoxRows()[0].OnClickTransfer();
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			// The draw left 0 team points, so selling one player for 10 leaves exactly 10.
			game.RunUntil(() => players.TotalItemCount == 8 && GameStateManager.Instance.User.Value.team_point == 10);
			var saved = SavedUser(game);
			Assert.Equal(31, saved["user_players"].AsArray().Count);
			Assert.Equal(10, (int)saved["user"]["team_point"]);
			// Two box entries are marked state 1: the one received and the one sold.
			Assert.Equal(2, saved["user_delivery_box_players"].AsArray().Count(p => (int)p["state"] == 1));

			// The history lists both.
			scene.View.OnClickViewChange();
			// The received history lists those two players.
			game.RunUntil(() => players.ViewType == RENLEZA.DeliveryBox.ViewType.ReceivedHistory && players.ItemCount == 2 && BoxRows().Count == 2);
		}
	}
}
