/*
 * Checks the guards that the draft, item box and shop apply around their requests, comparing the
 * dialog shown, the client's user state and the server's saved user after each step. A request
 * count of zero right after a refusal shows that the check stopped the request on the client. The
 * store facts set GoogleIAB to fail or to return a given purchase, and restore its SKUs in finally
 * so that the next test starts with the usual products.
 */
using System.Collections.Generic;
using System.Linq;
using Network;
using Shop;
using UnityEngine;
using Xunit;
using static DraftItemTests;
using static ShopTests;
using static Game;

/// <summary>The checks the draft, item box and shop make on the way, and the server codes they handle.</summary>
[Collection("game")]
public class ItemRuleTests
{
	[Fact]
	public void TheTeamPointDraftCountsThePlaysItsPointsPayForAndADailyFreeDrawAddsOne()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			GameStateManager.Instance.User.Value.team_point = 250;
			var drafts = new List<DraftData> { new DraftData { payment_type = DraftPaymentType.TeamPoint, price = 100, normal_price = 100 } };
			// 250 points at 100 a play: 250 / 100 gives 2, and the remaining 50 are dropped.
			Assert.Equal(2, DraftUtility.CalcTeamPoint(drafts, 0));
			GameStateManager.Instance.User.Value.team_point = 0;
			drafts[0].campaign_status = CampaignStatus.DayOnceFree;
			// With no points left, the daily free campaign alone makes one play.
			Assert.Equal(1, DraftUtility.CalcTeamPoint(drafts, 0));
		}
	}

	[Fact]
	public void ADraftDearerThanTheCtPointsHeldIsNotSentAndOffersTheShop()
	{
		using (var game = new Game())
		{
			var scene = OpenDraft(game);
			((DraftBanners)Get(scene, "bannersTemplate")).Buttons.ElementAt(1).gameObject.SendMessage("OnClick");
			Click("Play_0", scene.OnClickDraftPlay);

			Assert.Equal("Not enough CT points. Buy more?", Dialog());
			// No request was opened, so the refusal happened on the client.
			Assert.Equal(0, NetworkManager.Instance.ProcessCount);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => Application.loadedLevelName == "ShopScene");
			// The shop opens with the saved CT points still at 100, nothing spent.
			Assert.Equal(100, (int)SavedUser(game)["iap_point"]);
		}
	}

	[Fact]
	public void ADraftWhosePriceChangedOnTheServerIsRefusedWithItsDialog()
	{
		using (var game = new Game())
		{
			var scene = OpenDraft(game);
			((DraftBanners)Get(scene, "bannersTemplate")).Buttons.First().gameObject.SendMessage("OnClick");
			// The list the screen holds still says 90; the server now asks 100.
			((List<DraftData>)Get(scene, "m_draftDataList"))[0].price = 90;
			Click("Play_0", scene.OnClickDraftPlay);
			// The dialog object can exist while inactive, so the wait also requires it to be
			// active.
			game.RunUntil(() => GameObject.Find("DialogMessage") != null && GameObject.Find("DialogMessage").activeInHierarchy);

			Assert.Equal("The price has changed. Please check it again.", GameObject.Find("DialogMessage").GetComponent<UILabel>().text);
			// The saved player count still equals the client's, so no player was drawn and no team
			// points were taken.
			Assert.Equal(GameStateManager.Instance.UserPlayers.Value.Count, SavedUser(game)["user_players"].AsArray().Count);
			Assert.Equal(1000, (int)SavedUser(game)["user"]["team_point"]);
		}
	}

	[Fact]
	public void AMatchPointItemIsNotUsedOnFullPointsAndAnExpiredItemIsRefusedAndDropped()
	{
		using (var game = new Game())
		{
			var scene = OpenItemBox(game);
			var request = scene.m_RequestWindow.GetComponent<ItemRequestWindow>();

			// Full match points: only the dialog, no request.
			TouchItem(scene, 2);
			// With match points full, OK shows only the dialog and sends nothing.
			request.OnClickOk();
			Assert.Equal("Your match points are already full.", Dialog());
			Assert.Equal(0, NetworkManager.Instance.ProcessCount);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");

			// An event letter past its expiry: the server refuses it and the box drops it.
			TouchItem(scene, 7);
			request.OnClickOk();
			game.RunUntil(() => Dialog() == "This item has expired.");
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			// Both conditions are needed: the list must be rebuilt to the stack count and item 7
			// must be gone from the stacks.
			game.RunUntil(() => scene.m_listCreator.ListCount == GameStateManager.Instance.UserItemStacks.Value.Count && !GameStateManager.Instance.UserItemStacks.Value.Any(i => i.item_id == 7));
			Assert.DoesNotContain(GameStateManager.Instance.UserItemStacks.Value, i => i.item_id == 7);
			// The server still saves one of item 7 and the friendly match count stays at 0; only
			// the client's list drops the item.
			Assert.Equal(1, (int)SavedUser(game)["user_item_stacks"].AsArray().First(i => (int)i["item_id"] == 7)["cnt"]);
			Assert.Equal(0, GameStateManager.Instance.User.Value.friendly_match_cnt);
		}
	}

	[Fact]
	public void AShopItemDearerThanTheCtPointsHeldOffersThePointListInstead()
	{
		using (var game = new Game())
		{
			var scene = OpenShop(game);
			scene.OnClickTagItem();
			var items = (CListPoolCreator)Get(scene, "m_ItemlistCreator");
			game.RunUntil(() => items.ListCount == 2);
			// The entry whose item data index is 1 costs more CT points than are held.
			items.ItemPool.Select(t => t.GetComponent<ShopListInfo>()).First(r => r.ItemDataIndex == 1).OnListButton();

			Assert.Equal("Not enough CT points. Buy more?", Dialog());
			Assert.Equal(0, NetworkManager.Instance.ProcessCount);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			// Accepting the dialog switches the shop to its point purchase list instead of sending
			// a purchase.
			Assert.Equal(ShopType.PurchasePointList, (ShopType)Get(scene, "m_ShopType"));
			Assert.Equal(100, (int)SavedUser(game)["iap_point"]);
		}
	}

	[Fact]
	public void APurchaseTheStoreReportsCancelledSaysNothingAndOneAlreadyOwnedReloadsTheShop()
	{
		using (var game = new Game())
		{
			try
			{
				var scene = OpenPointShop(game);
				// A purchase the store reports as cancelled ends with no dialog at all.
				GoogleIAB.SetUpFailure("User canceled", -1005);
				BuyPoints(scene);
				Assert.Null(Dialog());

				GoogleIAB.SetUpFailure("Item already owned", -1002);
				BuyPoints(scene);
				Assert.Equal("The purchase could not be completed. Please try again.", Dialog());
				GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
				// OK reloads the shop: the same scene name comes back with a new ShopScene
				// instance.
				game.RunUntil(() => Application.loadedLevelName == "ShopScene" && Scene<ShopScene>() != scene);
				Assert.Equal(100, (int)SavedUser(game)["iap_point"]);
			}
			finally
			{
				// Runs even when an assertion fails, so the store setup changed above does not
				// carry into other tests.
				GoogleIAB.SetUpSkus();
			}
		}
	}

	[Fact]
	public void AReceiptSentTwiceAddsItsPointsOnceAndASavedOneResentAtStartCountsAsDone()
	{
		using (var game = new Game())
		{
			try
			{
				var scene = OpenPointShop(game);
				GoogleIAB.SetUpPurchase(Purchase("GPA.0002"));
				BuyPoints(scene);
				game.RunUntil(() => Dialog() == "You bought 100 CT points.");
				GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");

				// The same order again: the server knows it and adds nothing; the purchase stays unconsumed and saved.
				GoogleIAB.SetUpPurchase(Purchase("GPA.0002"));
				BuyPoints(scene);
				game.RunUntil(() => Dialog() == "This purchase has already been added.");
				GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
				// 200 is the 100 held plus the 100 of the first buy; the repeated receipt added
				// nothing.
				Assert.Equal(200, (int)SavedUser(game)["iap_point"]);
				// The order id stays saved because the repeated purchase was not consumed.
				Assert.Equal("GPA.0002", SaveDataManager.Data.shopOrderId);

				// At the next start with receipts (as the accessory screen starts), the saved receipt is sent again:
				// already registered counts as done, and the purchase is consumed and forgotten.
				GameStateManager.Instance.QueryInventryAfter = true;
				bool started = false;
				// The start is run with the receipt check on, so the saved order is offered again
				// before the callback fires.
				GameStateManager.Instance.StartGame(() => started = true, false, true);
				game.RunUntil(() => Dialog() == "A purchase is not finished yet. Send it again?");
				GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
				game.RunUntil(() => Dialog() == "You bought 100 CT points.");
				GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
				game.RunUntil(() => started);
				// Once the server counts the receipt as done, the saved order id is cleared; the
				// points stay at 200 and one receipt is kept.
				Assert.Null(SaveDataManager.Data.shopOrderId);
				Assert.Equal(200, (int)SavedUser(game)["iap_point"]);
				Assert.Single(SavedUser(game)["iap_receipts"].AsArray());
			}
			finally
			{
				GoogleIAB.SetUpSkus();
			}
		}
	}
}
