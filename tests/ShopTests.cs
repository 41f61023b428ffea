using System.Linq;
using Shop;
using UnityEngine;
using Xunit;
using static DraftItemTests;
using static Game;

/// <summary>The shop: items and slots for CT points, histories, balance; CT points bought through the billing stand-in.</summary>
[Collection("game")]
public class ShopTests
{
	/// <summary>
	/// The shop scene with the wiring its scene file gives: the purchase listener on the game state's
	/// object, the tab windows, the list rows; once its point list is in.
	/// </summary>
	internal static ShopScene OpenShop(Game game)
	{
		BootToTop(game);
		if (GameStateManager.Instance.GetComponent<PurchaseEventListener>() == null)
		{
			GameStateManager.Instance.gameObject.AddComponent<PurchaseEventListener>();
		}
		GameStateManager.Instance.GotoSceneFromMenu(GameScene.Shop);
		game.RunUntil(() => Application.loadedLevelName == "ShopScene");
		var scene = Scene<ShopScene>();
		((Component)Get(scene, "m_TagWindow")).gameObject.AddComponent<TweenPosition>();
		if (scene.GetComponentInChildren<ShopItemDetail>().GetComponent<TweenPosition>() == null)
		{
			((Component)Get(scene, "m_ItemDetail")).gameObject.AddComponent<TweenPosition>();
		}
		Set(scene, "m_ShopWindows", Enumerable.Range(0, 4).Select(i => new GameObject("ShopWindow" + i)).ToArray());
		var row = (GameObject)Resources.Load("Shop/ShopListInfo");
		row.AddComponent<BoxCollider>();
		var background = ((Component)Get(row.GetComponent<ShopListInfo>(), "m_Bg")).gameObject;
		background.AddComponent<UIButton>();
		background.AddComponent<UIButtonScale>();
		foreach (string list in new[] { "m_CtlistCreator", "m_ItemlistCreator", "m_PlayerCountlistCreator" })
		{
			Set(Get(scene, list), "m_itemPrefab", row);
		}
		var historyRow = (GameObject)Resources.Load("Shop/BuyHistoryInfo");
		historyRow.AddComponent<BoxCollider>();
		Set(Get(scene, "m_HistorylistCreator"), "m_itemPrefab", historyRow);
		// The scene file's first history view: the consumable items.
		((History)Get(scene, "m_ShopHistory")).CurrentViewType = HistoryViewType.ConsumableItems;
		game.RunUntil(() => Singleton<GrandMenuManager>.Instance.BackCallback != null && !((ShopApiManager)Get(scene, "m_ShopApi")).IsCommunicating);
		return scene;
	}

	/// <summary>Touches the row of a list, as the row's button would.</summary>
	static void Touch(ShopScene scene, string list, int index)
	{
		((CListPoolCreator)Get(scene, list)).ItemPool.Select(t => t.GetComponent<ShopListInfo>()).First(r => r.ItemDataIndex == index).OnListButton();
	}

	/// <summary>The open dialog's message, or null.</summary>
	internal static string Dialog()
	{
		GameObject label = GameObject.Find("SimpleDialogMessage");
		return label != null && label.activeInHierarchy ? label.GetComponent<UILabel>().text : null;
	}

	[Fact]
	public void CtPointsBuyAnItemAndMoreSlotsWhichTheHistoryAndTheBalanceThenShow()
	{
		using (var game = new Game())
		{
			var scene = OpenShop(game);
			var detail = (ShopItemDetail)Get(scene, "m_ItemDetail");

			// An item: a match point drink for 10 CT points.
			scene.OnClickTagItem();
			game.RunUntil(() => ((CListPoolCreator)Get(scene, "m_ItemlistCreator")).ListCount == 2);
			Touch(scene, "m_ItemlistCreator", 0);
			detail.OnClickYesButton();
			game.RunUntil(() => Dialog() != null);
			Assert.Equal(3, GameStateManager.Instance.UserItemStacks.Value.First(i => i.item_id == 2).cnt);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);

			// Five player slots for 30, ten inventory slots for 20.
			scene.OnClickTagPossessionCount();
			var slots = (CListPoolCreator)Get(scene, "m_PlayerCountlistCreator");
			game.RunUntil(() => slots.ListCount == 2);
			Touch(scene, "m_PlayerCountlistCreator", 0);
			detail.OnClickYesButton();
			game.RunUntil(() => Dialog() != null);
			Assert.Equal(5, GameStateManager.Instance.User.Value.add_player_cnt);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			Touch(scene, "m_PlayerCountlistCreator", 1);
			detail.OnClickYesButton();
			game.RunUntil(() => Dialog() != null);
			Assert.Equal(40, (int)Get(scene, "InventoryLimit"));
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");

			var saved = SavedUser(game);
			Assert.Equal(40, (int)saved["iap_point"]);
			Assert.Equal(3, (int)saved["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 2)["cnt"]);
			Assert.Equal(5, (int)saved["user"]["add_player_cnt"]);
			Assert.Equal(40, (int)saved["inventory_limit"]);

			// The history lists the three purchases, newest first.
			scene.OnClickTagHistory();
			var history = (CListPoolCreator)Get(scene, "m_HistorylistCreator");
			game.RunUntil(() => history.ListCount == 3);
			Assert.Equal(new[] { 4, 3, 1 }, ((System.Collections.Generic.List<HistoryData>)Get(scene, "m_HistoryData")).Select(d => d.shop_item_id));

			// The balance.
			scene.OnClickCTPointViewWindow();
			var view = (CTPointAnnounceView)Get(scene, "m_CtpointView");
			game.RunUntil(() => ((UILabel)Get(view, "IapPoint")).text == "40");

			// The offer wall gets its transaction from the server.
			scene.OnClickMetaps();
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
		}
	}

	/// <summary>The store lists the shop's CT-point product; the shop is opened on its point list.</summary>
	internal static ShopScene OpenPointShop(Game game)
	{
		GoogleIAB.SetUpSkus(new GoogleSkuInfo { productId = "ct_point_100", price = "HK$15" });
		var scene = OpenShop(game);
		Assert.Equal(1, ((CListPoolCreator)Get(scene, "m_CtlistCreator")).ListCount);
		return scene;
	}

	/// <summary>A purchase of the CT-point product as the store would report it.</summary>
	internal static GooglePurchase Purchase(string orderId)
	{
		return new GooglePurchase { productId = "ct_point_100", orderId = orderId, packageName = "test.package", purchaseToken = "token-" + orderId, signature = "sig", purchaseTime = 1767225600000 };
	}

	/// <summary>Touches the point product and says yes to it.</summary>
	internal static void BuyPoints(ShopScene scene)
	{
		Touch(scene, "m_CtlistCreator", 0);
		((ShopItemDetail)Get(scene, "m_ItemDetail")).OnClickYesButton();
	}

	[Fact]
	public void CtPointsBoughtInTheStoreAreAddedOnceTheServerHasTheReceiptWhichIsThenConsumed()
	{
		using (var game = new Game())
		{
			try
			{
				var scene = OpenPointShop(game);

				// Nothing set up: the store turns the purchase down and the player is told.
				BuyPoints(scene);
				game.RunUntil(() => Dialog() != null);
				Assert.Equal("The purchase could not be completed. Please try again.", Dialog());
				GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
				Assert.Equal(100, (int)SavedUser(game)["iap_point"]);

				// The test's own purchase: the receipt goes to the server, the points come back, the purchase is consumed.
				GoogleIAB.SetUpPurchase(Purchase("GPA.0001"));
				BuyPoints(scene);
				game.RunUntil(() => Dialog() == "You bought 100 CT points.");
				Assert.Equal(200, (int)Get(scene, "m_UserIapPoint"));
				Assert.Null(SaveDataManager.Data.shopOrderId);
				var saved = SavedUser(game);
				Assert.Equal(200, (int)saved["iap_point"]);
				Assert.Equal("GPA.0001", (string)saved["iap_receipts"][0]["order_id"]);
				Assert.Equal((string)saved["developer_payload"], (string)saved["iap_receipts"][0]["developer_payload"]);
				GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");

				// The in-app history shows it.
				var history = (History)Get(scene, "m_ShopHistory");
				history.CurrentViewType = HistoryViewType.InAppPurchaseItems;
				scene.OnClickTagHistory();
				game.RunUntil(() => ((CListPoolCreator)Get(scene, "m_HistorylistCreator")).ListCount == 1);
				Assert.Equal(100, ((System.Collections.Generic.List<HistoryData>)Get(scene, "m_HistoryData"))[0].iap_point);
			}
			finally
			{
				GoogleIAB.SetUpSkus();
			}
		}
	}
}
