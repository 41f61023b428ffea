/*
 * Sends each shop request as a message object and routes the reply back to the caller. A public
 * method stores the caller's callback in a private event field by plain assignment, so a new call
 * replaces the previous callback. It then builds the message with a success lambda and, for
 * purchases, a failure handler, and sends it; most of these methods also raise m_communicating. A
 * success handler clears the flag, updates any local game state, and then invokes the stored
 * callback. Failure handlers open a localized dialog per status code and clear the flag either up
 * front or when the dialog closes. They return whether they handled the status.
 */
namespace Shop
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using DataBase;
	using Network;
	using ItemData = Network.ItemData;

	/// <summary>
	/// ショップAPIマネージャー
	/// </summary>
	public class ShopApiManager
	{
		public delegate void BuyItemEventHandler(int _iapPoint);
		/// <summary>
		/// These private events each act as a single callback slot. The public methods assign them
		/// with =, and the success handlers null-check them before raising.
		/// </summary>
		private event BuyItemEventHandler BuyItemSucceeded;

		public delegate void BuyPlayerSlotEventHandler(int _iapPoint);
		private event BuyPlayerSlotEventHandler BuyPlayerSlotSucceeded;

		public delegate void GetBuyItemHistoryEventHandler(int _itemCount, int _currentPageNumber, int _maxPageNumber, List<PurchaseData> _histories);
		private event GetBuyItemHistoryEventHandler GetBuyItemHistorySucceeded;

		public delegate void GetInfoListEventHandler(ShopInfoItemData[] _list, int _inventoryLimit);
		private event GetInfoListEventHandler GetInfoListSucceeded;

		public delegate void GetPurchaseHistoryEventHandler(int _itemCount, int _currentPageNumber, int _maxPageNumber, List<IapPointAdditionData> _histories);
		/// <summary>
		/// Starts as an empty delegate, unlike the other slots. GetIapPointHistory replaces it with
		/// whatever the caller passes.
		/// </summary>
		private event GetPurchaseHistoryEventHandler GetPurchaseHistorySucceeded = delegate{ };

		public delegate void GetShopIapListEventHandler(int _iapPoint, string _payload, ShopIapPointData[] _list);
		private event GetShopIapListEventHandler GetShopIapListSucceeded;

		public delegate void PurchaseIapEventHandler(int _iapPoint, string _payLoad);
		private event PurchaseIapEventHandler PurchaseIapSucceeded;

		public delegate void PurchaseInventoryCountEventHandler(int _iapPoint, int _inventoryLimit);
		private event PurchaseInventoryCountEventHandler PurchaseInventoryCountSucceeded;

		/// <summary>
		/// True from a send until that request's success handler or failure path clears it, and
		/// read through IsCommunicating.
		/// </summary>
		private bool m_communicating = false;
		public bool IsCommunicating { get { return this.m_communicating; } }

		/// <summary>
		/// ショップ商品リストを取得
		/// </summary>
		/// <param name="_callback"></param>
		public void GetShopIapList(GetShopIapListEventHandler _callback)
		{
			this.GetShopIapListSucceeded = _callback;
			
			// The failure argument is null for this request, so nothing in this class reacts to
			// its failure or clears m_communicating for it.
			var message = new MessageShopGetInfoIap(
				result => this.SucceededGetShopIapList(result as MessageShopGetInfoIap), null
			);
			message.Send();

			this.m_communicating = true;
		}

		private bool SucceededGetShopIapList(MessageShopGetInfoIap response)
		{
			this.m_communicating = false;
			
			// コールバック呼び出し
			if(this.GetShopIapListSucceeded != null)
				this.GetShopIapListSucceeded(response.IapPoint, response.DeveloperPayload, response.ShopIapPoints.ToArray());

			return true;
		}

		/// <summary>
		/// アイテムリストを取得
		/// </summary>
		/// <param name="_ids">取得したいアイテムカテゴリのID</param>
		/// <param name="_callback"></param>
		public void GetInfoList(ArrayList _ids, GetInfoListEventHandler _callback)
		{
			this.GetInfoListSucceeded = _callback;

			var message = new MessageShopGetInfoList(
				result => this.SucceededGetInfoList(result as MessageShopGetInfoList), null
			);
			// The ArrayList is passed through as-is as the category ID list. The reply's
			// InventoryLimit reaches the callback together with the item array.
			message.CategoryIds = _ids;
			message.Send();

			this.m_communicating = true;
		}

		private bool SucceededGetInfoList(MessageShopGetInfoList response)
		{
			this.m_communicating = false;

			// コールバック呼び出し
			if(this.GetInfoListSucceeded != null)
				this.GetInfoListSucceeded(response.ShopItems.ToArray(), response.InventoryLimit);

			return true;
		}

		/// <summary>
		/// IAPポイントを購入
		/// </summary>
		/// <param name="_name"></param>
		/// <param name="_productId"></param>
		/// <param name="_price"></param>
		/// <param name="_int_price"></param>
		/// <param name="_payLoad"></param>
		/// <param name="_callback"></param>
		public void PurchaseIapPoint(string _name, string _productId, string _price, int _int_price, string _payLoad, PurchaseIapEventHandler _callback)
		{
			this.PurchaseIapSucceeded = _callback;

			// メッセージ送信
			var message = new MessageShopPurchaseIapPoint(
				result => this.SucceededPurchaseIap(result as MessageShopPurchaseIapPoint),
				this.FailedPurchaseIap
			);
			// Both the display price string and its integer form are sent. The reply's
			// DeveloperPayload is what the success callback receives.
			message.ProductName = _name;
			message.ProductId = _productId;
			message.Price = _price;
			message.IntPrice = _int_price;
			message.DeveloperPayload = _payLoad;

			message.Send();
			this.m_communicating = true;
		}

		private bool SucceededPurchaseIap(MessageShopPurchaseIapPoint response)
		{
			this.m_communicating = false;
			if (this.PurchaseIapSucceeded != null)
			{
				this.PurchaseIapSucceeded(response.IapPoint, response.DeveloperPayload);
			}
			return true;
		}

		/// <summary>
		/// Every status gets a dialog or a close, and the method always returns true, so each
		/// failure counts as handled here.
		/// </summary>
		private bool FailedPurchaseIap(Message message, ErrorType error, StatusCode status)
		{
			// 課金失敗のステータスコードは、なぜかエラー処理を行うと通信処理が二重に行われてしまうので、ここで通信判定をfalseにしておく。
			this.m_communicating = false;

			if (status == StatusCode.PurchaseFailed)
			{
				string errorMessage = TextDataManagerBase<TextResources>.Change("ANDROID_PURCHASE_RETRY_MESSAGE");
				SimpleDialogManager.Instance.PopUp(
				DialogParam.BUTTON_NUM.ONE
				, errorMessage
				, () =>
				{
					SimpleDialogManager.Instance.Exit();
				});
			}
			else if (status == StatusCode.PurchaseCancel)
			{
				// On cancel no dialog opens. The simple dialog is closed and an event named
				// "shop.purchase.cancel" is sent with no parameters.
				SimpleDialogManager.Instance.Exit();

				SwrveComponent.Instance.SDK.NamedEvent("shop.purchase.cancel", null);
			}
			else if (status == StatusCode.PurchaseAlready)
			{
				string errorMessage = TextDataManagerBase<TextResources>.Change("ANDROID_PURCHASE_RETRY_MESSAGE");
				SimpleDialogManager.Instance.PopUp(
				DialogParam.BUTTON_NUM.ONE
				, errorMessage
				, () =>
				{
					SimpleDialogManager.Instance.Exit();
					// Closing this dialog clears QueryInventryAfter before reloading the Shop
					// scene with true as the second argument.
					Singleton<GameStateManager>.Instance.QueryInventryAfter = false;
					Singleton<GameStateManager>.Instance.GotoScene(GameScene.Shop, true);
				});
			}
			else if (status == StatusCode.PURCHASE_INFO_ALREADY_REGISTER)
			{
				string errorMessage = TextDataManagerBase<TextResources>.Change("SHOP_ALREADY_ADD_IAP_POINT");
				SimpleDialogManager.Instance.PopUp(
				DialogParam.BUTTON_NUM.ONE
				, errorMessage
				, () =>
				{
					SimpleDialogManager.Instance.Exit();
				});
			}
			else
			{
				string errorMessage = TextDataManagerBase<TextResources>.Change("SHOP_PURCHASE_ERROR_MESSAGE");
				SimpleDialogManager.Instance.PopUp(
				DialogParam.BUTTON_NUM.ONE
				, errorMessage
				, () =>
				{
					SimpleDialogManager.Instance.HideWindow();
					// For any other status, pressing the button hides the window and sends the
					// same message object again, with its own success and failure handlers. A
					// further failure therefore comes back through this method.
					message.Send();
				});
				// Runs after PopUp, so it relabels the right button of the dialog that was just
				// opened with the localized retry text.
				SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_RETRY"));
			}
			return true;
		}

		/// <summary>
		/// ゲーム内通貨を使用して商品を購入
		/// </summary>
		/// <param name="_id">ショップ商品ID</param>
		/// <param name="_price">商品価格</param>
		/// <param name="_limitType">リミットタイプ</param>
		/// <param name="_callback"></param>
		public void PurchaseShopItem(int _id, int _price, ShopLimitType _limitType, BuyItemEventHandler _callback)
		{
			this.BuyItemSucceeded = _callback;

			var message = new MessageShopPurchaseItem(
				result => this.SucceededBuyItem(result as MessageShopPurchaseItem),
				this.FailedBuyItem
			);
			message.ShopItemId = _id;
			message.Price = _price;
			message.LimitType = _limitType;
			message.Send();

			this.m_communicating = true;
		}

		private bool SucceededBuyItem(MessageShopPurchaseItem response)
		{
			FB.AppEvents.LogEvent("Spent Credit",
                              parameters: new Dictionary<string, object>
                              { { "Shop Item ID", response.ShopItemId } });

			// Order here: the flag is cleared, then the user data is refreshed from response.User,
			// then the returned stacks are merged. The callback runs last with the new point
			// balance, so it sees updated state.
			this.m_communicating = false;

			// ユーザー情報更新
			Singleton<GameStateManager>.Instance.User.UpdateData(response.User);

			// アイテム所持情報更新
			bool add = true;

			// Merges the returned stacks into the local list by item_id. A local entry with a
			// matching ID is updated in place through CopyFrom, and a returned stack with no match
			// is appended. Example: local [A], response [A', B] leaves [A updated from A', B].
			foreach(ItemData data in response.UserItemStacks)
			{
				foreach(ItemData item in Singleton<GameStateManager>.Instance.UserItemStacks.Value)
				{
					if(data.item_id == item.item_id)
					{
						// The inner loop keeps scanning after a match, so every local entry with
						// this item_id is overwritten.
						item.CopyFrom(data);
						add = false;
					}
				}

				if (add)
					Singleton<GameStateManager>.Instance.UserItemStacks.Value.Add(data);

				// Reset for the next returned stack. Without it, one match would stop every later
				// unmatched stack from being appended.
				add = true;
			}
			
			// コールバック実行
			if (this.BuyItemSucceeded != null)
				this.BuyItemSucceeded(response.IapPoint);

			return true;
		}

		/// <summary>
		/// The listed statuses get a dialog and return true. Any other status logs only a warning
		/// and falls through to return false. In most handled cases m_communicating stays true
		/// until the player closes the dialog, so IsCommunicating reports true while it is open.
		/// </summary>
		private bool FailedBuyItem(Message message, ErrorType error, StatusCode status)
		{
			switch (status)
			{
			default:
				Debug.LogWarning("ゲーム内消費アイテム購入エラー (StatusCode: " + status + ")");
				break;

			case StatusCode.WRONG_SHOP_ITEM_PRICE:
			{
				string errorMessageSubject = TextDataManagerBase<TextResources>.Change("SHOP_ERROR_PRICECHANGE_SUBJECT");
				string errorMessage = TextDataManagerBase<TextResources>.Change("SHOP_ERROR_PRICECHANGE_MESSAGE");
				Debug.LogWarning("<color=yellow>【"+errorMessageSubject+"】" + errorMessage + "</color> (StatusCode: " + status + ")");

				DialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DialogParam.WINDOW_ANIM.ALL,
					errorMessageSubject
					, errorMessage
					, () =>
					{
						DialogManager.Instance.Exit();
						this.m_communicating = false;
					});

				return true;
			}

			case StatusCode.SHOP_ITEM_NOT_FOUND:
			{
				string errorMessageSubject = TextDataManagerBase<TextResources>.Change("SHOP_ERROR_NOTEXIST_SUBJECT");
				string errorMessage = TextDataManagerBase<TextResources>.Change("SHOP_ERROR_NOTEXIST_MESSAGE");
				Debug.LogWarning("<color=yellow>【"+errorMessageSubject+"】" + errorMessage + "</color> (StatusCode: " + status + ")");

				DialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DialogParam.WINDOW_ANIM.ALL,
					errorMessageSubject
					, errorMessage
					, () =>
					{
						DialogManager.Instance.Exit();
						this.m_communicating = false;
					});

				return true;
			}

			case StatusCode.USER_ITEM_STACK_COUNT_FULL:
			{
				// The count shown comes from the MAX_ITEM_COUNT game constant and is inserted into
				// the localized message with string.Format.
				int max = ManagerBase<GameConstants, GameConstantData>.Get("MAX_ITEM_COUNT").intValue;

				string errorMessage = string.Format(DataBase.TextDataManagerBase<TextResources>.Change (
					"USER_ITEM_COUNT_FULL_MESSAGE"), max);
				Debug.LogWarning("<color=yellow>" + errorMessage + "</color> (StatusCode: " + status + ")");

				SimpleDialogManager.Instance.PopUp(
						DialogParam.BUTTON_NUM.ONE
						, errorMessage
						, () =>
						{
							SimpleDialogManager.Instance.Exit();
							this.m_communicating = false;
						});

				return true;
			}

			// Stock run out and the per-user purchase limit reached share one count-based sold-out
			// message.
			case StatusCode.SHOP_ITEM_STOCK_DEPLETE:
			case StatusCode.SHOP_ITEM_USER_PURCHASE_LIMIT_REACH:
			{
				string errorMessage = TextDataManagerBase<TextResources>.Change("SHOP_LIMITED_SOLDOUT_MESSAGE_COUNT");
				Debug.LogWarning("<color=yellow>" + errorMessage + "</color> (StatusCode: " + status + ")");

				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE
					, errorMessage
					, () =>
					{
						SimpleDialogManager.Instance.Exit();
						this.m_communicating = false;
					});

				return true;
			}

			// Both period-expired statuses share the time-based sold-out message.
			case StatusCode.SHOP_ITEM_PURCHASE_PERIOD_EXPIRES:
			case StatusCode.SHOP_ITEM_REGISTER_PURCHASE_PRIOD_EXPIRES:
			{
				string errorMessage = TextDataManagerBase<TextResources>.Change("SHOP_LIMITED_SOLDOUT_MESSAGE_TIME");
				Debug.LogWarning("<color=yellow>" + errorMessage + "</color> (StatusCode: " + status + ")");

				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE
					, errorMessage
					, () =>
					{
						SimpleDialogManager.Instance.Exit();
						this.m_communicating = false;
					});

				return true;
			}

			// Closing this dialog goes to the Top scene, and this case does not clear
			// m_communicating.
			case StatusCode.WRONG_SHOP_LIMIT_TYPE:
			{
				string errorMessage = TextDataManagerBase<TextResources>.Change("SHOP_LIMITED_CONDITION_CHANGE_MESSAGE");
				Debug.LogWarning("<color=yellow>" + errorMessage + "</color> (StatusCode: " + status + ")");

				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE
					, errorMessage
					, () =>
					{
						SimpleDialogManager.Instance.Exit();
						Singleton<GameStateManager>.Instance.GotoScene(GameScene.Top, false);
					});

				return true;
			}
			}

			// Reached only through the default case, after its warning log.
			return false;
		}

		/// <summary>
		/// ゲーム内通貨を使用して保管数を購入
		/// </summary>
		/// <param name="_id"></param>
		/// <param name="_price"></param>
		/// <param name="_callback"></param>
		public void PurchaseShopPlayerCount(int _id, int _price, BuyPlayerSlotEventHandler _callback)
		{
			this.BuyPlayerSlotSucceeded = _callback;

			var message = new MessageShopPurchasePlayerCount(
				result => this.SucceededBuyPlayerSlot(result as MessageShopPurchasePlayerCount),
				this.FailedBuyPlayerSlot
			);
			message.ShopItemId = _id;
			message.Price = _price;
			message.Send();

			this.m_communicating = true;
		}

		/// <summary>
		/// Unlike SucceededBuyItem, only the user data is refreshed; no item stacks are merged.
		/// </summary>
		private bool SucceededBuyPlayerSlot(MessageShopPurchasePlayerCount response)
		{
			FB.AppEvents.LogEvent("Spent Credit",
                              parameters: new Dictionary<string, object>
                              { { "Shop Item ID", response.ShopItemId } });

			this.m_communicating = false;

			// ユーザー情報更新
			Singleton<GameStateManager>.Instance.User.UpdateData(response.User);

			// コールバック実行
			if (this.BuyPlayerSlotSucceeded != null)
				this.BuyPlayerSlotSucceeded(response.IapPoint);

			return true;
		}

		/// <summary>
		/// Handles only the price-changed and item-not-found statuses, each clearing
		/// m_communicating when its dialog closes. Any other status returns false with no dialog or
		/// log.
		/// </summary>
		private bool FailedBuyPlayerSlot(Message message, ErrorType error, StatusCode status)
		{
			switch (status)
			{
			case StatusCode.WRONG_SHOP_ITEM_PRICE:
			{
				DialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DialogParam.WINDOW_ANIM.ALL,
					TextDataManagerBase<TextResources>.Change("SHOP_ERROR_PRICECHANGE_SUBJECT")
					, TextDataManagerBase<TextResources>.Change("SHOP_ERROR_PRICECHANGE_MESSAGE")
					, () =>
					{
						DialogManager.Instance.Exit();
						this.m_communicating = false;
					});

				return true;
			}

			case StatusCode.SHOP_ITEM_NOT_FOUND:
			{
				DialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DialogParam.WINDOW_ANIM.ALL,
					TextDataManagerBase<TextResources>.Change("SHOP_ERROR_NOTEXIST_SUBJECT")
					, TextDataManagerBase<TextResources>.Change("SHOP_ERROR_NOTEXIST_MESSAGE")
					, () =>
					{
						DialogManager.Instance.Exit();
						this.m_communicating = false;
					});

				return true;
			}
			}

			return false;
		}
		
		/// <summary>
		/// IAPポイントを使用して保管数を購入 
		/// </summary>
		/// <param name="_inventoryLimit"></param>
		/// <param name="_shopItemId"></param>
		/// <param name="_price"></param>
		/// <param name="_callback"></param>
		public void PurchaseInventoryCount(int _inventoryLimit, int _shopItemId, int _price, PurchaseInventoryCountEventHandler _callback)
		{
			this.PurchaseInventoryCountSucceeded = _callback;

			var message = new MessageShopPurchaseInventoryCount(
				result => this.SucceededPurchaseInventoryCount(result as MessageShopPurchaseInventoryCount),
				this.FailedPurchaseInventoryCount
			);
			message.InventoryLimit = _inventoryLimit;
			message.ShopItemId = _shopItemId;
			message.Price = _price;
			message.Send();

			this.m_communicating = true;
		}

		/// <summary>
		/// The callback receives the reply's InventoryLimitResult, not the _inventoryLimit that was
		/// requested.
		/// </summary>
		private bool SucceededPurchaseInventoryCount(MessageShopPurchaseInventoryCount response)
		{
			this.m_communicating = false;
			
			// コールバック実行
			if (this.PurchaseInventoryCountSucceeded != null)
				this.PurchaseInventoryCountSucceeded(response.IapPoint, response.InventoryLimitResult);
			
			return true;
		}

		/// <summary>
		/// Handles the same two statuses as FailedBuyPlayerSlot, with the same dialogs and the same
		/// point where the flag is cleared.
		/// </summary>
		private bool FailedPurchaseInventoryCount(Message message, ErrorType error, StatusCode status)
		{
			switch (status)
			{
			case StatusCode.WRONG_SHOP_ITEM_PRICE:
			{
				DialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DialogParam.WINDOW_ANIM.ALL,
					TextDataManagerBase<TextResources>.Change("SHOP_ERROR_PRICECHANGE_SUBJECT")
					, TextDataManagerBase<TextResources>.Change("SHOP_ERROR_PRICECHANGE_MESSAGE")
					, () =>
					{
						DialogManager.Instance.Exit();
						this.m_communicating = false;
					});

				return true;
			}

			case StatusCode.SHOP_ITEM_NOT_FOUND:
			{
				DialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DialogParam.WINDOW_ANIM.ALL,
					TextDataManagerBase<TextResources>.Change("SHOP_ERROR_NOTEXIST_SUBJECT")
					, TextDataManagerBase<TextResources>.Change("SHOP_ERROR_NOTEXIST_MESSAGE")
					, () =>
					{
						DialogManager.Instance.Exit();
						this.m_communicating = false;
					});

				return true;
			}
			}

			return false;
		}

		/// <summary>
		/// 購入履歴を取得
		/// </summary>
		/// <param name="_type">選択したタイプ</param>
		/// <param name="_currentPageNumber">ページ番号</param>
		/// <param name="_callback"></param>
		public void GetPurchaseHistory(HistorySelectType _type, int _currentPageNumber, GetBuyItemHistoryEventHandler _callback)
		{
			this.GetBuyItemHistorySucceeded = _callback;

			// インデックスから購入方法取得
			List<ShopPaymentType> types = new List<ShopPaymentType>();
			// All leaves the list empty, and the empty list is sent as-is, as is the list for any
			// unlisted value. Money lists both point payment types, and CTPoint and TeamPoint list
			// one each. RealMoney is never added.
			switch(_type)
			{
			case HistorySelectType.All:
				break;
				
			case HistorySelectType.Money:
				types.Add(ShopPaymentType.InAppPurchasePoint);
				types.Add(ShopPaymentType.InGamePoint);
				break;
				
			case HistorySelectType.CTPoint:
				types.Add(ShopPaymentType.InAppPurchasePoint);
				break;
				
			case HistorySelectType.TeamPoint:
				types.Add(ShopPaymentType.InGamePoint);
				break;
			}

			var message = new MessageShopGetPurchaseHistory(
				result => this.SucceededGetBuyItemHistory(result as MessageShopGetPurchaseHistory),
				null
			);
			message.PaymentTypes = types;
			message.Page = _currentPageNumber;
			message.Send();			
			this.m_communicating = true;
		}
		
		/// <summary>
		/// The callback receives total count, current page, page count and the purchase entries, in
		/// that order.
		/// </summary>
		private bool SucceededGetBuyItemHistory(MessageShopGetPurchaseHistory response)
		{
			this.m_communicating = false;

			if (this.GetBuyItemHistorySucceeded != null)
			{
				this.GetBuyItemHistorySucceeded(
					response.Cnt,
					response.Page,
					response.PageCnt,
					response.UserLogPurchases);
			}
			return true;
		}


		/// <summary>
		/// IAP購入履歴を取得
		/// </summary>
		/// <param name="_page"></param>
		/// <param name="_callback"></param>
		public void GetIapPointHistory(int _page, GetPurchaseHistoryEventHandler _callback)
		{
			// Replaces the empty default delegate. The reply's IAP point additions reach it with
			// count, page and page count.
			this.GetPurchaseHistorySucceeded = _callback;

			var message = new MessageShopGetIapHistory(
				result => this.SucceededGetIapHistory(result as MessageShopGetIapHistory),
				null
			);
			message.Page = _page;
			message.Send();
		}

		private bool SucceededGetIapHistory(MessageShopGetIapHistory response)
		{
			this.m_communicating = false;
			
			if (this.GetPurchaseHistorySucceeded != null)
			{
				this.GetPurchaseHistorySucceeded(
					response.Cnt,
					response.Page,
					response.PageCnt,
					response.UserIapPointAdditions);
			}
			
			return true;
		}
	}
}
