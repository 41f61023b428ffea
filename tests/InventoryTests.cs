using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Inventory;
using UnityEngine;
using Xunit;

/// <summary>The inventory jobs: the list and its sales, the accessory enhance, the breakthrough and the transfer.</summary>
[Collection("game")]
public class InventoryTests
{
	internal static T Scene<T>() where T : Component
	{
		return Engine.AllObjects.Select(o => o.GetComponent<T>()).FirstOrDefault(s => s != null);
	}

	internal static object Get(object o, string field)
	{
		for (System.Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
			{
				return f.GetValue(o);
			}
		}
		throw new System.MissingFieldException(field);
	}

	internal static void Set(object o, string field, object value)
	{
		for (System.Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
			{
				f.SetValue(o, value);
				return;
			}
		}
		throw new System.MissingFieldException(field);
	}

	/// <summary>A prefab holding the component T, its serialized references filled as its prefab file would.</summary>
	internal static GameObject Prefab<T>() where T : Component
	{
		return (GameObject)Resources.Load(typeof(T).Name);
	}

	internal static JsonObject State(Game game)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")))["users"]["1"].AsObject();
	}

	/// <summary>Boots to the top screen and waits until its own start-up requests are done.</summary>
	internal static void BootToTop(Game game)
	{
		game.BootToTop();
		game.RunUntil(() => !GameStateManager.Instance.IsStartGaming && NetworkManager.Instance.ProcessCount == 0);
	}

	/// <summary>An inventory slot as its prefab holds it: the button on its background, and its icon.</summary>
	internal static InventorySlot Wire(InventorySlot slot)
	{
		var background = (UISprite)Get(slot, "BackGroundUI");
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
		var list = ((CListPoolCreator)Get(scene, creator)).ItemPool[0].GetComponent<InventoryList>();
		return ((System.Collections.Generic.SortedList<int, GameObject>)Get(list, "PoolData"))[position].GetComponent<InventorySlot>();
	}

	/// <summary>The inventory scene with the wiring of its scene file, its list loaded.</summary>
	internal static InventoryScene OpenInventory(Game game)
	{
		BootToTop(game);
		GameStateManager.Instance.GotoScene(GameScene.Inventory);
		game.RunUntil(() => Application.loadedLevelName == "InventoryScene");
		var scene = Scene<InventoryScene>();
		Set(scene, "InventoryWindows", new[] { new GameObject("All"), new GameObject("Accessory"), new GameObject("Material"), new GameObject("Medal") });
		GameObject row = Prefab<InventoryList>();
		row.AddComponent<BoxCollider>();
		Set(row.GetComponent<InventoryList>(), "InventoryItem", Wire(Prefab<InventorySlot>().GetComponent<InventorySlot>()).gameObject);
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
		Set(accessory.GetComponent<InventoryAccessory>(), "PositionIconGroup", Enumerable.Range(0, 5).Select(i => new GameObject("Position" + i).AddComponent<UISprite>()).ToArray());
		GameObject accessorySell = Prefab<InventoryAccessorySellWindow>();
		Wire((InventorySlot)Get(accessorySell.GetComponent<InventoryAccessorySellWindow>(), "AccessorySlot"));
		Set(accessorySell.GetComponent<InventoryAccessorySellWindow>(), "ResultDialog", result);
		Set(accessory.GetComponent<InventoryAccessory>(), "InventoryAccessorySellWindowPrefab", accessorySell);
		Set(scene, "AccessoryDetailWindow", accessory);
		GameObject material = Prefab<InventoryMaterial>();
		Wire((InventorySlot)Get(material.GetComponent<InventoryMaterial>(), "MaterialSlot"));
		GameObject materialSell = Prefab<InventoryMaterialSellWindow>();
		var sellWindow = materialSell.GetComponent<InventoryMaterialSellWindow>();
		Wire((InventorySlot)Get(sellWindow, "MaterialSlot"));
		foreach (string button in new[] { "RightButton", "RightButton10", "LeftButton", "LeftButton10" })
		{
			((UIButton)Get(sellWindow, button)).gameObject.AddComponent<InventoryButtonPress>();
			((UIButton)Get(sellWindow, button)).gameObject.AddComponent<UISprite>();
		}
		Set(sellWindow, "ResultDialog", result);
		Set(material.GetComponent<InventoryMaterial>(), "InventoryMaterialSellWindowPrefab", materialSell);
		Set(scene, "MaterialDetailWindow", material);
		game.RunUntil(() => ((UILabel)Get(scene, "PossessionCount")).text != "");
		return scene;
	}

	/// <summary>Runs frames until no request is open.</summary>
	internal static void Settle(Game game)
	{
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
	}

	[Fact]
	public void TheInventoryListsShoesAndSpraysAndSellsThemForTeamPoints()
	{
		using (var game = new Game())
		{
			var scene = OpenInventory(game);
			var count = (UILabel)Get(scene, "PossessionCount");
			Assert.Equal("4 / 30", count.text);

			// Shoes first in the list: their detail, sell, OK on the result, and the list comes again.
			ListSlot(scene, "AllListCreator", 0).OnButtonClick();
			var detail = ((GameObject)Get(scene, "InventoryDetailWindow")).GetComponent<InventoryAccessory>();
			Assert.Equal("Court Runner", ((UILabel)Get(detail, "AccessoryName")).text);
			detail.OnClickSellButton();
			Assert.Equal("[FFB50D]40[-]", ((UILabel)Get(Scene<InventoryAccessorySellWindow>(), "SellPrice")).text);
			Scene<InventoryAccessorySellWindow>().OnClickYes();
			game.RunUntil(() => Scene<InventoryResultDialog>() != null);
			Assert.Equal(1040, GameStateManager.Instance.User.Value.team_point);
			Scene<InventoryResultDialog>().OnClickOK();
			game.RunUntil(() => count.text == "3 / 30");

			// The material tab: three of the first spray sold.
			scene.OnClickMaterialTag();
			ListSlot(scene, "MaterialListCreator", 0).OnButtonClick();
			Scene<InventoryMaterial>().OnClickSellButton();
			var sell = Scene<InventoryMaterialSellWindow>();
			sell.OnClickArrowRight();
			sell.OnClickArrowRight();
			Assert.Equal(3, sell.PressCount);
			sell.OnClickYes();
			Settle(game);
			Assert.Equal(1055, GameStateManager.Instance.User.Value.team_point);
			Scene<InventoryResultDialog>().OnClickOK();
			Settle(game);

			JsonObject state = State(game);
			Assert.Equal(1055, (int)state["user"]["team_point"]);
			Assert.Equal(2, (int)state["user_shoes"][0]["shoes_id"]);
			Assert.Single(state["user_shoes"].AsArray());
			Assert.Equal(2, (int)state["user_sprays"][0]["amount"]);
			Assert.Equal("3 / 30", count.text);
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
			game.RunUntil(() => Application.loadedLevelName == "AccessoryEnhanceScene");

			// The wiring of the scene file: the list row, the icon, the stat rows, the buttons' colliders, the popups.
			var scene = Scene<AccessoryEnhanceScene>();
			GameObject slot = Wire(Prefab<InventorySlot>().GetComponent<InventorySlot>()).gameObject;
			GameObject row = Prefab<EnhanceInventoryList>();
			row.AddComponent<BoxCollider>();
			Set(row.GetComponent<EnhanceInventoryList>(), "InventoryItem", slot);
			Set(Get(scene, "AccessoryListCreator"), "m_itemPrefab", row);
			Set(scene, "IconPrefab", slot);
			Set(scene, "MedalInstance", Object.Instantiate(Prefab<MedalSlot>()));
			foreach (string stat in new[] { "EnhanceCountObject", "RiseInitValueObject", "RiseScaleValueObject" })
			{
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
			game.RunUntil(() => ((UILabel)Get(scene, "TeamPointPay")).text == "100");

			// The shoes from the inventory are chosen; both their sprays are held, so the button is on.
			Assert.True(((UIButton)Get(scene, "EnhanceButton")).GetComponent<BoxCollider>().enabled);
			scene.OnClickEnhanceButton();
			Scene<EnhanceConfirmationPopup>().OnClickYesButton();
			Assert.Equal(900, GameStateManager.Instance.User.Value.team_point);
			game.RunUntil(() => Scene<AnimationUIRoot>() != null);
			Scene<AnimationUIRoot>().OnClickSkip();
			game.RunUntil(() => Scene<EnhanceResultPopup>() != null);
			Scene<EnhanceResultPopup>().OnClickOK();
			game.RunUntil(() => ((InventoryData)Get(scene, "SelectedAccessoryData")).EnhanceCount == 1);

			JsonObject state = State(game);
			Assert.Equal(900, (int)state["user"]["team_point"]);
			Assert.Equal(1, (int)state["user_shoes"][0]["enhance_count"]);
			Assert.Equal(4, (int)state["user_sprays"][0]["amount"]);
			Assert.Equal(1, (int)state["user_sprays"][1]["amount"]);
		}
	}
}
