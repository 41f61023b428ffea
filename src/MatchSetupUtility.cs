/*
 * Checks a match-point cost and runs the caller's success callback either at once or after an item
 * restores points. CostCheck stores the callback in m_OnFinishCallback, and each call overwrites
 * it. If points are short but the cost is within the user's maximum, items that raise match points
 * are offered in a popup. Choosing one sends a recovery message whose success handler updates user
 * and item state, shows the before and after values, then runs the stored callback. Without such
 * items, a dialog offers to go to the shop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utility = Network.Utility;

/// <summary>
/// マッチセットアップユーティリティー
/// </summary>
public class MatchSetupUtility : MonoBehaviour
{
	/// <summary>
	/// 選択アイテムポップアップ
	/// </summary>
	[SerializeField]
	Popups.SelectItemToUse.Popup m_SelectItemPopUp;

	System.Action m_OnFinishCallback;

	/// <summary>
	/// マッチポイントチェック
	/// </summary>
	public void CostCheck(int _cost, Action _successCallback)
	{
		m_OnFinishCallback = _successCallback;

		bool matchPointEnough = false;
		bool canUse = false;

		matchPointEnough = UserCostCheck(_cost);
		canUse = !UserMaxCostCheck(_cost);

		if (matchPointEnough)
		{
			if (m_OnFinishCallback != null)
			{
				m_OnFinishCallback(); ;
			}
		}
		else if (canUse)
		{
			// Reached when points are short and the cost exceeds the user's maximum match point. A
			// one-button notice is shown and the callback does not run.
			SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DataBase.TextResources.Change("CHAMPIONSHIP_MAX_MATCHCOST_LACK_MESSAGE"), ()=> { SimpleDialogManager.Instance.Exit(); }, null);
		}
		else 
		{
			ShortageCostItemUse();
		}
	}

	/// <summary>
	/// ユーザーマッチポイントチェック
	/// </summary>
	bool UserCostCheck(int _cost)
	{
		// ユーザーのマッチポイント
		var user = Singleton<GameStateManager>.Instance.User.Value;

		return user.match_point >= _cost;
	}

	/// <summary>
	/// チームのマッチポイントが最大マッチポイントを超えていないかチェック
	/// </summary>
	bool UserMaxCostCheck(int _cost)
	{
		//ユーザーの現在のマッチポイント
		Network.UserData user = Singleton<GameStateManager>.Instance.User.Value;

		return user.max_match_point >= _cost;
	}

	void ShortageCostItemUse()
	{
		var userItemData = Singleton<GameStateManager>.Instance.UserItemStacks.Value;
		var items = ItemUtility.SortByDefault(ItemUtility.ExtractByEffectId(userItemData, ItemEffectId.IncreaseMatchPoint), SortOrder.Ascending);
		if( 0 < items.Length)
		{
			m_SelectItemPopUp.SetupItems(items);
			m_SelectItemPopUp.Open();
			m_SelectItemPopUp.MessageText = DataBase.TextResources.Change("CHAMPIONSHIP_MATCHCOST_LACK_MESSAGE_USE_ITEM");
			// OnCloseSelectItemPopup removes this handler again, so reopening the popup does not
			// stack subscriptions.
			m_SelectItemPopUp.OnClose += OnCloseSelectItemPopup;
		}
		else
		{
			SwrveComponent.Instance.SDK.NamedEvent("quest.match_start.insufficient", null);
			var description = DataBase.TextResources.Change("CHAMPIONSHIP_MATCHCOST_LACK_MESSAGE_GO_SHOP");
			SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO, description, CostDialogYesCallback, () => { SimpleDialogManager.Instance.Exit(); });
		}
	}

	void OnCloseSelectItemPopup(bool _isPositive)
	{
		if( _isPositive)
		{
			UseItem(m_SelectItemPopUp.SelectedItem);
		}

		m_SelectItemPopUp.OnClose -= OnCloseSelectItemPopup;
	}

	void UseItem(Network.ItemData itemData)
	{
		var message            = new Network.MessageUserItemStackRecoverPointByItem(SendRecoverCallBack, SendRecoverCallBackError);
		message.ItemId         = itemData.item_id;
		message.ExpiresAt      = itemData.expires_at;
		message.Send();
	}

	bool SendRecoverCallBack(Network.Message _message)
	{
		var message = _message as Network.MessageUserItemStackRecoverPointByItem;

		var gameState = Singleton<GameStateManager>.Instance;
		// Points are read before the user record is replaced, so the result popup can show the
		// before and after values.
		var beforePoint = gameState.User.Value.match_point;
		gameState.User.UpdateData(message.User);
		var userItemStackList = new List<Network.ItemData>(gameState.UserItemStacks.Value);
		// Item stacks are written back only when UpdateToList reports a change to the copied list.
		if (ItemUtility.UpdateToList(message.UserItemStack, userItemStackList))
		{
			gameState.UserItemStacks.UpdateData(userItemStackList);
		}

		string description = string.Format(DataBase.TextResources.Change("ITEM_USE_RESULT_MESSAGE"), DataBase.TextResources.Change("COMMON_GAME_COST"));
		Popups.GeneralPopup.ValueBeforeAfter(description, beforePoint, gameState.User.Value.match_point, () =>
		{
			if(m_OnFinishCallback != null)
			{
				m_OnFinishCallback();
			}
		});

		return true;
	}

	bool SendRecoverCallBackError(Network.Message _message, Network.ErrorType _error, Network.StatusCode _status)
	{
		if (_status == Network.StatusCode.ITEM_EXPIRED)
		{
			SimpleDialogManager.Instance.PopUpUseExpiredItem(() =>
			{
				SimpleDialogManager.Instance.Exit(() =>
				{
					// Only stacks with a nonzero expires_at that is already past are removed, so a
					// stack with expires_at 0 is kept.
					Singleton<GameStateManager>.Instance.UserItemStacks.Value.RemoveAll(item => (item.expires_at != 0) ? DateTime.Now > Utility.ToDateTime(item.expires_at) : false);
				});
			});
			return true;
		}
		return false;
	}

	void CostDialogYesCallback()
	{
		// The end callback is registered before Exit, so the 0.5-second fade and the shop
		// transition start once the dialog closes.
		SimpleDialogManager.Instance.SetEndCallback(() =>
		{
			Singleton<FadeManager>.Instance.FadeOut(0.5f, () =>
			{
				Singleton<GameStateManager>.Instance.GotoScene(GameScene.Shop, false);
			}, false, true);
		});
		SimpleDialogManager.Instance.Exit();
	}
}
