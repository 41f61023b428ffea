/*
 * Drives the inventory, accessory enhance, breakthrough and transfer screens end to end inside a
 * running Game, then checks both the client's in-memory user state and the JSON file the server
 * saved. Scene finds components in the loaded level and Prefab loads resource prefabs. The Open
 * and Wire helpers then use Get and Set to fill the serialized fields of those scenes and prefabs
 * before the screens read them. OpenInventory and OpenBreakthrough first boot to the top screen
 * and wait for its start-up requests to finish. The facts then tap through the screens in a
 * player's order, running frames wherever a request, fade or dialog has to finish first.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Inventory;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The inventory features: the list and its sales, the accessory enhance, the breakthrough and the transfer.</summary>
[Collection("game")]
public class InventoryTests
{
	/// <summary>
	/// Runs GetComponent&lt;T&gt; over every object the engine holds and keeps the first non-null
	/// result. When no object carries a T, FirstOrDefault gives null, which is why tests can wait
	/// for a dialog with Scene&lt;T&gt;() != null.
	/// </summary>
	internal static T Scene<T>() where T : Component
	{
		return Engine.AllObjects.Select(o => o.GetComponent<T>()).FirstOrDefault(s => s != null);
	}

	/// <summary>A prefab holding the component T, its serialized references filled as its prefab file would.</summary>
	internal static GameObject Prefab<T>() where T : Component
	{
		// Resources.Load returns the loaded asset itself rather than an instance, so the
		// components and references the helpers add to it here are carried into every copy
		// instantiated from it afterwards.
		return (GameObject)Resources.Load(typeof(T).FullName);
	}

	internal static JsonObject State(Game game)
	{
		// Reads the file the server persisted, not its in-memory copy, so asserts on it show what
		// was actually written; only the entry of user "1" under "users" is returned.
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")))["users"]["1"].AsObject();
	}

	/// <summary>Boots to the top screen and waits until its own start-up requests are done.</summary>
	internal static void BootToTop(Game game)
	{
		game.BootToTop();
		// Both conditions are needed: the start-up flag must have cleared and the request count
		// must be zero, otherwise a start-up request could still be running when the caller goes
		// on.
		game.RunUntil(() => !GameStateManager.Instance.IsStartGaming && NetworkManager.Instance.ProcessCount == 0);
	}

	/// <summary>An inventory slot as its prefab holds it: the button on its background, and its icon.</summary>
	internal static InventorySlot Wire(InventorySlot slot)
	{
		var background = (UISprite)Get(slot, "BackGroundUI");
		// A background without a UIButton marks an unwired slot, so a second call on the same slot
		// prefab adds no second button, scale or icon reference.
		if (background.GetComponent<UIButton>() == null)
		{
			background.gameObject.AddComponent<UIButton>();
			background.gameObject.AddComponent<UIButtonScale>();
			Set(slot, "IconPrefab", Prefab<InventoryIcon>());
		}
		return slot;
	}

	/// <summary>The slot of a list's first row at a position, as a touch finds it.</summary>
	static InventorySlot ListSlot(InventoryScene scene, string creator, int position)
	{
		// Only the first pooled row is searched; the scene's creator field named by the caller
		// gives the pool.
		var list = ((CListPoolCreator)Get(scene, creator)).ItemPool[0].GetComponent<InventoryList>();
		// PoolData is a SortedList keyed by position, so a position with no slot makes the indexer
		// throw KeyNotFoundException instead of returning null.
		return ((System.Collections.Generic.SortedList<int, GameObject>)Get(list, "PoolData"))[position].GetComponent<InventorySlot>();
	}

	/// <summary>The inventory scene with the wiring of its scene file, its list loaded.</summary>
	internal static InventoryScene OpenInventory(Game game)
	{
		BootToTop(game);
		GameStateManager.Instance.GotoScene(GameScene.Inventory);
		// The scene change completes over frames, so the test waits until the level name reports
		// the inventory scene before looking for its component.
		game.RunUntil(() => Application.loadedLevelName == "InventoryScene");
		var scene = Scene<InventoryScene>();
		// Four tab windows, in the same order as the four list creators wired below: all,
		// accessory, material and medal.
		Set(scene, "InventoryWindows", new[] { new GameObject("All"), new GameObject("Accessory"), new GameObject("Material"), new GameObject("Medal") });
		GameObject row = Prefab<InventoryList>();
		row.AddComponent<BoxCollider>();
		Set(row.GetComponent<InventoryList>(), "InventoryItem", Wire(Prefab<InventorySlot>().GetComponent<InventorySlot>()).gameObject);
		// All four list creators share the one row prefab, whose item slot is the wired
		// InventorySlot prefab.
		foreach (string creator in new[] { "AllListCreator", "AccessoryListCreator", "MaterialListCreator", "MedalListCreator" })
		{
			Set(Get(scene, creator), "m_itemPrefab", row);
		}
		// The detail windows, their sell windows and result dialog, and the popup root they open under.
		new GameObject("Inventory UI Popup");
		GameObject result = Prefab<InventoryResultDialog>();
		GameObject accessory = Prefab<InventoryAccessory>();
		Wire((InventorySlot)Get(accessory.GetComponent<InventoryAccessory>(), "AccessorySlot"));
		Set(accessory.GetComponent<InventoryAccessory>(), "MedalSlotPrefab", Prefab<MedalSlot>());
		// The accessory detail gets five position icons, each a fresh object carrying a UISprite.
		Set(accessory.GetComponent<InventoryAccessory>(), "PositionIconGroup", Enumerable.Range(0, 5).Select(i => new GameObject("Position" + i).AddComponent<UISprite>()).ToArray());
		GameObject accessorySell = Prefab<InventoryAccessorySellWindow>();
		Wire((InventorySlot)Get(accessorySell.GetComponent<InventoryAccessorySellWindow>(), "AccessorySlot"));
		// Both sell windows point at the same result dialog prefab, which the sale tests later
		// find through Scene<InventoryResultDialog>.
		Set(accessorySell.GetComponent<InventoryAccessorySellWindow>(), "ResultDialog", result);
		Set(accessory.GetComponent<InventoryAccessory>(), "InventoryAccessorySellWindowPrefab", accessorySell);
		Set(scene, "AccessoryDetailWindow", accessory);
		GameObject material = Prefab<InventoryMaterial>();
		Wire((InventorySlot)Get(material.GetComponent<InventoryMaterial>(), "MaterialSlot"));
		GameObject materialSell = Prefab<InventoryMaterialSellWindow>();
		var sellWindow = materialSell.GetComponent<InventoryMaterialSellWindow>();
		Wire((InventorySlot)Get(sellWindow, "MaterialSlot"));
		// Each of the four arrow buttons of the material sell window gets a press handler and a
		// sprite on its own object.
		foreach (string button in new[] { "RightButton", "RightButton10", "LeftButton", "LeftButton10" })
		{
			((UIButton)Get(sellWindow, button)).gameObject.AddComponent<InventoryButtonPress>();
			((UIButton)Get(sellWindow, button)).gameObject.AddComponent<UISprite>();
		}
		Set(sellWindow, "ResultDialog", result);
		Set(material.GetComponent<InventoryMaterial>(), "InventoryMaterialSellWindowPrefab", materialSell);
		Set(scene, "MaterialDetailWindow", material);
		// The possession label stays empty until the list data has arrived, so non-empty text
		// marks the scene as ready for touches.
		game.RunUntil(() => ((UILabel)Get(scene, "PossessionCount")).text != "");
		return scene;
	}

	/// <summary>Runs frames until no request is open.</summary>
	internal static void Settle(Game game)
	{
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
	}

	/// <summary>The breakthrough scene with the wiring of its scene file, its player list shown.</summary>
	internal static RENLEZA.Breakthrough.BreakthroughScene OpenBreakthrough(Game game)
	{
		BootToTop(game);
		GameStateManager.Instance.GotoScene(GameScene.Breakthrough);
		game.RunUntil(() => Application.loadedLevelName == "BreakthroughScene");
		// The wiring of the scene file: the views (player select and the execution), the player list's row.
		var scene = Scene<RENLEZA.Breakthrough.BreakthroughScene>();
		// The views are instantiated copies of their prefabs, whereas the inventory's detail
		// windows are wired as prefabs.
		var select = ((GameObject)Object.Instantiate(Prefab<RENLEZA.Breakthrough.PlayerSelectView>())).GetComponent<RENLEZA.Breakthrough.PlayerSelectView>();
		var execute = ((GameObject)Object.Instantiate(Prefab<RENLEZA.Breakthrough.ExecuteView>())).GetComponent<RENLEZA.Breakthrough.ExecuteView>();
		var views = new GameObject[] { select.gameObject, execute.gameObject, new GameObject("Result") };
		foreach (GameObject view in views)
		{
			view.SetActive(false);
		}
		Set(scene, "m_goViews", views);
		// The view array matches m_goViews index by index; the third entry, for the bare "Result"
		// object, has no view behind it.
		Set(scene, "m_views", new RENLEZA.Breakthrough.AbstractView[] { select, execute, null });
		GameObject row = Prefab<RENLEZA.PlayerListItem>();
		row.AddComponent<BoxCollider>();
		// The EXP gauge sprite in each of the three indicators' player windows is switched to the
		// filled type.
		foreach (string indicator in new[] { "m_basePlayerIndicator", "m_materialPlayerIndicator", "m_brokenPlayerIndicator" })
		{
			((UISprite)Get(((RENLEZA.Breakthrough.PlayerIndicator)Get(select, indicator)).PlayerWindow, "m_expGaugeSprite")).type = UISprite.Type.Filled;
		}
		var list = (CListPoolCreator)Get(select, "m_memberList");
		Set(list, "m_itemPrefab", row);
		// The member list is only clicked by tests after the select view reports that it has
		// initialized.
		game.RunUntil(() => select.HasInitialized);
		return scene;
	}

	/// <summary>The accessory enhance scene given the wiring of its scene file: the list row, the icon, the stat rows, the buttons' colliders, the popups.</summary>
	internal static AccessoryEnhanceScene WireEnhance()
	{
		// This must run after the enhance scene has loaded, since it wires whatever Scene finds at
		// the time of the call.
		var scene = Scene<AccessoryEnhanceScene>();
		// One wired slot serves both as the item of the list rows and as the scene's icon prefab.
		GameObject slot = Wire(Prefab<InventorySlot>().GetComponent<InventorySlot>()).gameObject;
		GameObject row = Prefab<EnhanceInventoryList>();
		row.AddComponent<BoxCollider>();
		Set(row.GetComponent<EnhanceInventoryList>(), "InventoryItem", slot);
		Set(Get(scene, "AccessoryListCreator"), "m_itemPrefab", row);
		Set(scene, "IconPrefab", slot);
		// The medal slot is given to the scene as an instance, not as the prefab.
		Set(scene, "MedalInstance", Object.Instantiate(Prefab<MedalSlot>()));
		foreach (string stat in new[] { "EnhanceCountObject", "RiseInitValueObject", "RiseScaleValueObject" })
		{
			// Each of the three stat rows gets its own parameter instance, with a "ParamName"
			// label child and count-up components on its before and after labels.
			var parameter = (GameObject)Object.Instantiate(Prefab<ParameterAccessory>());
			new GameObject("ParamName").AddComponent<UILabel>().transform.parent = parameter.transform;
			foreach (string side in new[] { "m_before", "m_after" })
			{
				((ParameterIntLabel)Get(parameter.GetComponent<ParameterAccessory>(), side)).Label.gameObject.AddComponent<ParameterCountup>();
			}
			Set(scene, stat, parameter);
		}
		((UIButton)Get(scene, "EnhanceButton")).gameObject.AddComponent<BoxCollider>();
		((UIButton)Get(scene, "ImprovedEnhanceButton")).gameObject.AddComponent<BoxCollider>();
		// The popups form a chain: the confirmation holds the animation, and the animation root
		// holds the result, each given a Dialog component.
		GameObject confirm = Prefab<EnhanceConfirmationPopup>();
		confirm.AddComponent<Dialog>();
		GameObject animation = Prefab<AnimationUIRoot>();
		animation.AddComponent<Dialog>();
		var root = animation.GetComponent<AnimationUIRoot>();
		((GameObject)Get(root, "AnimationPopup")).AddComponent<UIButton>();
		((GameObject)Get(root, "Skip")).AddComponent<UIButton>();
		GameObject result = Prefab<EnhanceResultPopup>();
		result.AddComponent<Dialog>();
		Set(root, "EnhanceResult", result);
		Set(confirm.GetComponent<EnhanceConfirmationPopup>(), "EnhanceAnimation", animation);
		Set(scene, "EnhanceConfirmationPopup", confirm);
		return scene;
	}

	[Fact]
	public void TheInventoryListsShoesAndSpraysAndSellsThemForTeamPoints()
	{
		using (var game = new Game())
		{
			var scene = OpenInventory(game);
			var count = (UILabel)Get(scene, "PossessionCount");
			// Four items held out of thirty places.
			Assert.Equal("4 / 30", count.text);

			// Shoes first in the list: their detail, sell, OK on the result, and the list comes again.
			ListSlot(scene, "AllListCreator", 0).OnButtonClick();
			var detail = ((GameObject)Get(scene, "InventoryDetailWindow")).GetComponent<InventoryAccessory>();
			Assert.Equal("Court Runner", ((UILabel)Get(detail, "AccessoryName")).text);
			detail.OnClickSellButton();
			// The sale price of the first shoes is 40, inside the label's colour markup.
			Assert.Equal("[FFB50D]40[-]", ((UILabel)Get(Scene<InventoryAccessorySellWindow>(), "SellPrice")).text);
			Scene<InventoryAccessorySellWindow>().OnClickYes();
			game.RunUntil(() => Scene<InventoryResultDialog>() != null);
			// 1040 is the 40 from the sale added to the 1000 team points held before it.
			Assert.Equal(1040, GameStateManager.Instance.User.Value.team_point);
			Scene<InventoryResultDialog>().OnClickOK();
			// The list is rebuilt after OK, and the count falls from 4 to 3 once the sold shoes
			// are gone.
			game.RunUntil(() => count.text == "3 / 30");

			// The material tab: three of the first spray sold.
			scene.OnClickMaterialTag();
			ListSlot(scene, "MaterialListCreator", 0).OnButtonClick();
			Scene<InventoryMaterial>().OnClickSellButton();
			var sell = Scene<InventoryMaterialSellWindow>();
			// PressCount starts at one, so two presses of the right arrow make the three the next
			// line asserts.
			sell.OnClickArrowRight();
			sell.OnClickArrowRight();
			Assert.Equal(3, sell.PressCount);
			sell.OnClickYes();
			Settle(game);
			// Three sprays bring 15 points, 5 each: 1040 + 15 = 1055.
			Assert.Equal(1055, GameStateManager.Instance.User.Value.team_point);
			Scene<InventoryResultDialog>().OnClickOK();
			Settle(game);

			JsonObject state = State(game);
			Assert.Equal(1055, (int)state["user"]["team_point"]);
			// The saved state keeps one pair of shoes, id 2, and the first spray's amount falls by
			// three to two, so five were held before.
			Assert.Equal(2, (int)state["user_shoes"][0]["shoes_id"]);
			Assert.Single(state["user_shoes"].AsArray());
			Assert.Equal(2, (int)state["user_sprays"][0]["amount"]);
			Assert.Equal("3 / 30", count.text);

			// The other shoes' equip button opens the team screen.
			scene.OnClickAllTag();
			// With the first shoes sold, the first slot of the all list now holds the other shoes.
			ListSlot(scene, "AllListCreator", 0).OnButtonClick();
			((GameObject)Get(scene, "InventoryDetailWindow")).GetComponent<InventoryAccessory>().OnClickEquipButton();
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");
		}
	}

	[Fact]
	public void TheEnhanceButtonOpensTheEnhanceSceneWhichEnhancesTheShoesWithTheirSpraysForTeamPoints()
	{
		using (var game = new Game())
		{
			var inventory = OpenInventory(game);
			ListSlot(inventory, "AllListCreator", 0).OnButtonClick();
			((GameObject)Get(inventory, "InventoryDetailWindow")).GetComponent<InventoryAccessory>().OnClickEnhanceButton();
			// The enhance button leaves the inventory, and the enhance scene is wired only once it
			// has loaded.
			game.RunUntil(() => Application.loadedLevelName == "AccessoryEnhanceScene");

			var scene = WireEnhance();
			// The pay label reads 100 once the shoes passed from the inventory have been chosen
			// and their cost shown.
			game.RunUntil(() => ((UILabel)Get(scene, "TeamPointPay")).text == "100");

			// The shoes from the inventory are chosen; both their sprays are held, so the button is on.
			Assert.True(((UIButton)Get(scene, "EnhanceButton")).GetComponent<BoxCollider>().enabled);
			scene.OnClickEnhanceButton();
			Scene<EnhanceConfirmationPopup>().OnClickYesButton();
			// The 100 is deducted from 1000 by the time the yes tap returns, with no frame run in
			// between.
			Assert.Equal(900, GameStateManager.Instance.User.Value.team_point);
			game.RunUntil(() => Scene<AnimationUIRoot>() != null);
			Scene<AnimationUIRoot>().OnClickSkip();
			game.RunUntil(() => Scene<EnhanceResultPopup>() != null);
			Scene<EnhanceResultPopup>().OnClickOK();
			// Waits until the selected shoes' enhance count reaches one after the result popup
			// closes, so the saved state can then be read.
			game.RunUntil(() => ((InventoryData)Get(scene, "SelectedAccessoryData")).EnhanceCount == 1);

			JsonObject state = State(game);
			Assert.Equal(900, (int)state["user"]["team_point"]);
			Assert.Equal(1, (int)state["user_shoes"][0]["enhance_count"]);
			Assert.Equal(4, (int)state["user_sprays"][0]["amount"]);
			Assert.Equal(1, (int)state["user_sprays"][1]["amount"]);
		}
	}

	[Fact]
	public void ABreakthroughWithAMaterialPlayerRaisesTheBasePlayersRarityAndRemovesTheMaterial()
	{
		using (var game = new Game())
		{
			// The material's 70 EXP take the broken player past level 3 (10, 20 and 30 a level).
			game.Server.State["users"]["1"]["user_players"].AsArray().First(p => (int)p["user_player_id"] == 15)["exp_total"] = 70;
			// The server state is edited before the scene opens so that the client loads the
			// changed EXP.
			var scene = OpenBreakthrough(game);
			var select = scene.GetView<RENLEZA.Breakthrough.PlayerSelectView>();
			var list = (CListPoolCreator)Get(select, "m_memberList");
			// The base player (1001, first of the list), then the material player of the same player.
			var model = scene.Model;
			// itemClicked takes the player's index in the base list, which is looked up rather
			// than assumed.
			int baseIndex = System.Array.FindIndex(model.GetBasePlayerList(), p => p.user_player_id == 1);
			list.itemClicked(baseIndex);
			Assert.Equal(1, model.BaseUserPlayer.user_player_id);
			Assert.Equal(new[] { 15 }, model.GetMaterialPlayerList().Select(p => p.user_player_id));
			// After the base is chosen, the material list holds only player 15, so index 0 picks
			// it.
			list.itemClicked(0);
			Assert.Equal(15, model.MaterialUserPlayer.user_player_id);
			select.OnClickDecideButton();
			game.RunUntil(() => GameObject.Find("SimpleDialogRightButton") != null);
			// The confirmation's right button is pressed by sending OnClick, as a touch would.
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			Settle(game);

			var player = GameStateManager.Instance.UserPlayers.Value.Single(p => p.user_player_id == 1);
			Assert.Equal(12, player.rarity_id);
			Assert.Equal(4, player.level);
			Assert.DoesNotContain(GameStateManager.Instance.UserPlayers.Value, p => p.user_player_id == 15);
			Assert.True(model.IsSucceeded);
			// The breakthrough costs 10 team points: 1000 becomes 990, both in the client and in
			// the saved state.
			Assert.Equal(990, GameStateManager.Instance.User.Value.team_point);
			Assert.Equal(RENLEZA.Breakthrough.ViewType.Execute, scene.CurrentViewType);
			JsonObject state = State(game);
			Assert.Equal(990, (int)state["user"]["team_point"]);
			Assert.DoesNotContain(state["user_players"].AsArray(), p => (int)p["user_player_id"] == 15);
			Assert.Equal(12, (int)state["user_players"][0]["rarity_id"]);
			// The material's 70 EXP end up as the base player's saved exp_total.
			Assert.Equal(70, (int)state["user_players"][0]["exp_total"]);
			Assert.Equal(4, (int)state["user_players"][0]["level"]);

			// The cutscene pauses the asset downloads; leaving it for the result resumes them.
			var downloader = GameStateManager.Instance.GetComponent<AssetBundleDownloader>();
			Assert.True(Get<bool>(downloader, "m_isPaused"));
			// The back call from the execute view is made only once the fade has finished.
			game.RunUntil(() => !FadeManager.Instance.IsRunning);
			scene.GetView<RENLEZA.Breakthrough.ExecuteView>().OnBack();
			game.RunUntil(() => scene.CurrentViewType == RENLEZA.Breakthrough.ViewType.Result);
			Assert.False(Get<bool>(downloader, "m_isPaused"));
		}
	}

	[Fact]
	public void ABreakthroughWithAnItemRaisesTheBasePlayersRarityAndUsesTheItem()
	{
		using (var game = new Game())
		{
			// A breakthrough ticket (item 10, effect 40) in the user's own stacks.
			game.Server.State["users"]["1"]["user_item_stacks"].AsArray().Add(new JsonObject { ["item_id"] = 10, ["cnt"] = 1, ["expires_at"] = 0 });
			var scene = OpenBreakthrough(game);
			var select = scene.GetView<RENLEZA.Breakthrough.PlayerSelectView>();
			var model = scene.Model;
			((CListPoolCreator)Get(select, "m_memberList")).itemClicked(System.Array.FindIndex(model.GetBasePlayerList(), p => p.user_player_id == 1));
			select.OnClickUsingItemButton();
			var popup = scene.ItemPopup;
			// The item is chosen only once the popup is open and its tween has stopped.
			game.RunUntil(() => popup.IsOpened && !popup.IsTweenRunning);
			// The list entry is built directly around the client's stack of item 10.
			popup.SelectItem(new Popups.SelectItemToUse.ListAdapter.ListData { Index = 0, Item = GameStateManager.Instance.UserItemStacks.Value.Single(i => i.item_id == 10) });
			popup.OnClickDecide();
			game.RunUntil(() => model.IsMaterialItemSelected);
			select.OnClickDecideButton();
			game.RunUntil(() => GameObject.Find("SimpleDialogRightButton") != null);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			Settle(game);

			Assert.True(model.IsSucceeded);
			Assert.Equal(RENLEZA.Breakthrough.ViewType.Execute, scene.CurrentViewType);
			Assert.Equal(12, GameStateManager.Instance.UserPlayers.Value.Single(p => p.user_player_id == 1).rarity_id);
			// The used stack stays in the list with a count of zero, and the saved state keeps it
			// the same way.
			Assert.Equal(0, GameStateManager.Instance.UserItemStacks.Value.Single(i => i.item_id == 10).cnt);
			Assert.Equal(990, GameStateManager.Instance.User.Value.team_point);
			JsonObject state = State(game);
			Assert.Equal(12, (int)state["user_players"][0]["rarity_id"]);
			Assert.Equal(0, (int)state["user_item_stacks"].AsArray().Single(i => (int)i["item_id"] == 10)["cnt"]);
			// Using the item removes no player: player 15 is still saved.
			Assert.Contains(state["user_players"].AsArray(), p => (int)p["user_player_id"] == 15);
			Assert.Equal(990, (int)state["user"]["team_point"]);
		}
	}

	[Fact]
	public void TheTransferSellsTheSelectedPlayersForTeamPoints()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			// The transfer scene is wired here rather than in a helper, with the same player row
			// prefab and collider as the breakthrough list.
			GameStateManager.Instance.GotoScene(GameScene.Transfer);
			game.RunUntil(() => Application.loadedLevelName == "TransferScene");
			var scene = Scene<RENLEZA.Transfer.TransferScene>();
			var view = (RENLEZA.Transfer.MainView)Get(scene, "m_view");
			GameObject row = Prefab<RENLEZA.PlayerListItem>();
			row.AddComponent<BoxCollider>();
			var list = (CListPoolCreator)Get(view, "m_memberList");
			Set(list, "m_itemPrefab", row);
			// The confirmation starts hidden, under a panel.
			scene.ConfirmPopup.gameObject.SetActive(false);
			// The popup's own visible flag is cleared to match its inactive object.
			Set(scene.ConfirmPopup, "m_visible", false);
			scene.ConfirmPopup.transform.parent.gameObject.AddComponent<UIPanel>();
			// The member list is clicked only after the view has initialized.
			game.RunUntil(() => view.HasInitialized);

			// Only the player in no team can go: a touch selects it and a second one lets it go; "all" takes it again.
			var model = scene.Model;
			int index = System.Array.FindIndex(model.CurrentUserPlayers, p => p.user_player_id == 15);
			list.itemClicked(index);
			// Selecting player 15 alone credits 10 team points, and a second touch on the same row
			// clears the selection.
			Assert.Equal(10, model.AcquireTeamPoint);
			list.itemClicked(index);
			Assert.Equal(0, model.SelectedPlayerCount);
			// Player 1 is in a team, so touching it selects nothing.
			list.itemClicked(System.Array.FindIndex(model.CurrentUserPlayers, p => p.user_player_id == 1));
			Assert.Equal(0, model.SelectedPlayerCount);
			view.OnClickSelectAll();
			Assert.Equal(new[] { 15 }, model.GetSelectedPlayers().Select(p => p.user_player_id));
			view.OnClickDone();
			Assert.True(scene.ConfirmPopup.IsOpened);
			Assert.Equal("Transfer these players for 10 team points?", ((UILabel)Get(scene.ConfirmPopup, "m_messageLabel")).text);
			scene.ConfirmPopup.OnPositive();
			game.RunUntil(() => GameObject.Find("SimpleDialogRightButton") != null);

			Assert.Equal("The players have been transferred.", GameObject.Find("SimpleDialogMessage").GetComponent<UILabel>().text);
			// 1000 + 10 = 1010, and with player 15 gone seven players remain, so eight were held.
			Assert.Equal(1010, GameStateManager.Instance.User.Value.team_point);
			Assert.DoesNotContain(GameStateManager.Instance.UserPlayers.Value, p => p.user_player_id == 15);
			Assert.Equal(7, model.SourceUserPlayers.Length);
			JsonObject state = State(game);
			Assert.Equal(1010, (int)state["user"]["team_point"]);
			Assert.Equal(7, state["user_players"].AsArray().Count);
		}
	}
}
