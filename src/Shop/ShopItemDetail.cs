/*
 * Runs the confirmation panel for one shop item. SetItemDetail fills the icon, labels, price
 * sprite and campaign group from an ItemListData. The Yes and No buttons forward to callbacks the
 * caller assigns, and SlideIn and SlideOut play the attached TweenPosition forward or in reverse.
 * The panel holds no purchase logic of its own; the callbacks decide what a choice does. The
 * possession, expiry, quantity and price-icon elements are shown or hidden per item, so one panel
 * serves both real-money and in-game-currency items.
 */
namespace Shop
{

using UnityEngine;
using Network;

/// <summary>
/// ショップアイテム詳細の制御
/// </summary>
[RequireComponent(typeof(TweenPosition))]
public class ShopItemDetail : MonoBehaviour 
{
	[Header("--- 購入アイテム情報 ---")]
	[SerializeField] private UITexture m_ItemImage;
	[SerializeField] private UILabel m_ItemName;
	[SerializeField] private UILabel m_ItemInfo;
	[SerializeField] private UILabel m_PossessionLabel;
	[SerializeField] private UILabel m_ItemCenterInfo;
	[SerializeField] private UILabel m_ExpireLabel;
	[SerializeField] private UILabel m_QuantityLabel;

	[Header("--- 購入確認 ---")]
	[SerializeField] private UISprite m_PriceImage;
	[SerializeField] private UILabel m_PriceValue;
	[SerializeField] private UILabel m_PriceCampaignValue;
	[SerializeField] private GameObject m_CampaignGroup;

	/// <summary>
	/// Set only while a Yes or No callback runs and reset after it returns. It stops nested clicks
	/// made during a callback, not a later second tap.
	/// </summary>
	private bool mIsClickButton = false;

	public System.Action YesCallback;
	public System.Action NoCallback;

	/// <summary>
	/// Fetches the component on first access and caches it. RequireComponent makes sure the
	/// GameObject has one.
	/// </summary>
	public TweenPosition TweenPosition
	{
		get
		{
			if(m_tweenPosition == null)
				m_tweenPosition = GetComponent<TweenPosition>();
			return m_tweenPosition;
		}
	}
	private TweenPosition m_tweenPosition;

	/// <summary>
	/// アイテムの詳細情報をセットする
	/// </summary>
	/// <param name="_data"></param>
	public void SetItemDetail(ItemListData _data)
	{
		// Reset for each new item, so a guard left set by a callback that threw does not block the
		// buttons for the next item.
		this.mIsClickButton = false;

		// 画像設定
		ItemUtility.UpdateItemIcon(this.m_ItemImage, _data.icon_id);
		
		// 各アイテム情報ラベルにセット
		this.m_ItemName.text				= _data.name;
		this.m_ItemInfo.text				= _data.summary;
		this.m_ItemCenterInfo.text			= _data.description;
		this.m_PriceValue.text				= _data.stringPrice;
		// Filled even when campaignPrice is 0. Only m_CampaignGroup, when assigned, is shown or
		// hidden by the campaign state.
		this.m_PriceCampaignValue.text     = _data.campaignPrice.ToString("N0");

		// 購入方法セット
		var spriteName = ShopUtility.GetPurchaseItemSpriteName(_data.payment_type);
		// A null or empty sprite name from ShopUtility hides the price icon.
		this.m_PriceImage.gameObject.SetActive(!string.IsNullOrEmpty(spriteName));
		this.m_PriceImage.spriteName = spriteName;

		// キャンペーンフラグ
		if (this.m_CampaignGroup != null)
		{
			this.m_CampaignGroup.SetActive(_data.IsInCampaign);
		}

		// 所持情報セット
		this.m_PossessionLabel.gameObject.SetActive(_data.payment_type != ShopPaymentType.RealMoney);
		this.m_PossessionLabel.text = ShopUtility.GetPossessionString(_data.itemId, _data.payment_type, _data.CategoryId, _data.InventoryLimit);
		
		// 有効期限をセット
		this.m_ExpireLabel.text = _data.HasExpireLimit ? Utility.GetTimeLimitText(_data.expireTime) : string.Empty;
		// Items without an expiry also get an empty label, so text from a previously shown item
		// does not linger while hidden.
		this.m_ExpireLabel.gameObject.SetActive(_data.HasExpireLimit);

		// 数量制限をセット
		this.m_QuantityLabel.text = ShopUtility.GetLimitCountText(_data.limitType, _data.limitCount);
		this.m_QuantityLabel.color = ShopUtility.GetLimitCountColor(_data.limitType);
		// Text and color are set for every item; the label is shown only for limited items. The
		// icon is then tinted gray whenever CanBuy is false.
		this.m_QuantityLabel.gameObject.SetActive(_data.limitType != ShopLimitType.None);

		// 購入不可能アイテムはグレーアウト
		this.m_ItemImage.color = _data.CanBuy ? Color.white : Color.gray;
	}
	
	/// <summary>
	/// Yesボタンが押された時のコールバック
	/// </summary>
	public void OnClickYesButton()
	{
		// Ignores a click that arrives while either button's callback is still running.
		if (this.mIsClickButton)
			return;

		this.mIsClickButton = true;

		if (this.YesCallback != null)
			this.YesCallback();

		this.mIsClickButton = false;
	}

	/// <summary>
	/// Noボタンが押された時のコールバック
	/// </summary>
	public void OnClickNoButton()
	{
		if (this.mIsClickButton)
			return;

		this.mIsClickButton = true;

		if (this.NoCallback != null)
			this.NoCallback();

		this.mIsClickButton = false;
	}

    #region 表示制御

	/// <summary>
	/// スライドイン
	/// </summary>
	public void SlideIn()
	{
		this.TweenPosition.PlayForward();
	}

	/// <summary>
	/// スライドアウト
	/// </summary>
	public void SlideOut()
	{
		this.TweenPosition.PlayReverse();
	}
    #endregion
}




}
