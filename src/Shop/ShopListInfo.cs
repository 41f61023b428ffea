/*
 * Shows one shop product as a row in a scrolling list. setUpListData or Setup copies an
 * ItemListData into fields and fills the price, campaign, expiry, quantity-limit and possession
 * labels. It then grays out the row and turns off its button when the item can't be bought. A tap
 * plays a confirm or error sound based on CanBuy, and OnListButton passes the row index to the
 * callback set by SetCallback. RefreshItemCount and RefreshInventoryLimit let the owner update the
 * possession text later without calling Setup again.
 */
using Utility = Network.Utility;
namespace Shop
{
	using System;
	using System.Text;

	using UnityEngine;


	/// <summary>
	/// 1商品ボタン
	/// </summary>
	[RequireComponent(typeof(ItemWindow))]
	public class ShopListInfo : CListBaseObj
	{
		/// <summary>
		/// Setup copies these from the data so that RefreshItemCount can rebuild the possession
		/// text from fields alone.
		/// </summary>
		private int m_ShopItemId;
		private int m_ItemId;
		private int CategoryId;
		private int InventoryLimit;
		
		/// <summary>
		/// Stays Unknown until Setup runs; RefreshItemCount uses it to decide whether the
		/// possession label is shown.
		/// </summary>
		private Network.ShopPaymentType m_PaymentType = Network.ShopPaymentType.Unknown;

		private ItemListData m_data;
		public ItemListData Data { get { return m_data; } }

		[Header("--- UI ---")]
		[SerializeField]
		private UISprite m_Bg;
		[SerializeField]
		private UILabel m_PossessionLabel;
		[SerializeField]
		private UILabel m_PriceValueLabel;
		[SerializeField]
		private UILabel m_PriceCampaignValueLabel;
		[SerializeField]
		private UISprite m_PriceIcon;
		[SerializeField]
		private UILabel m_ExpireLabel;
		[SerializeField]
		private UILabel m_QuantityLabel;
		[SerializeField, Header("キャンペーンが有効な時だけ表示するオブジェクト")]
		private GameObject m_CampaignGroup;
		[SerializeField, Header("アイテムが購入できない時にグレー表示にするウィジェットたち")]
		private UIWidget[] m_GrayableWidgets;

		public UIButton Button
		{
			get
			{
				// The button is looked up lazily on m_Bg's GameObject, so m_Bg must be assigned;
				// the getter returns null if no UIButton is there.
				if (m_button == null)
				{
					m_button = m_Bg.GetComponent<UIButton>();
				}

				return m_button;
			}
		}

		private UIButton m_button;

		public UIButtonScale ButtonScale
		{
			get
			{
				if (m_buttonScale == null)
				{
					m_buttonScale = m_Bg.GetComponent<UIButtonScale>();
				}

				return m_buttonScale;
			}
		}

		private UIButtonScale m_buttonScale;

		/// <summary>
		/// 商品押下時のコールバック
		/// </summary>
		public delegate void ButtonCallBack(int _index);

		/// <summary>
		/// 商品押下時のコールバック
		/// </summary>
		private ButtonCallBack m_callback;

		/// <summary>
		/// アイテムデータ
		/// </summary>
		private ItemWindow m_itemIndicator;

		public ItemWindow ItemIndicator
		{
			get
			{
				if (m_itemIndicator == null)
				{
					m_itemIndicator = GetComponent<ItemWindow>();
				}

				return m_itemIndicator;
			}
		}

		public int ShopItemId
		{
			get
			{
				return m_ShopItemId;
			}
		}
		// -------------------------------------------------

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start() {
			init();
		}

		void Update() {
			if( moveCheck() ) {
				checkVisibilty();
			}
		}

		void OnDestroy() {
			kill();
		}

		// タップ時にタップ音を鳴らす
		void OnClick()
		{
			// m_data is null until Setup runs, so this needs Setup to have been called first.
			if (m_data.CanBuy)
			{
				SoundManager.instance.PlaySe(SOUND_LIST.SE.BUTTON_GO.GetLabel());
			}
			else
			{
				SoundManager.instance.PlaySe(SOUND_LIST.SE.ERROR.GetLabel());
			}
		}

		/// <summary>
		/// デバッグ用のToString.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();

			builder.AppendFormat("itemDataIndex = {0}\n", itemDataIndex);
			builder.AppendFormat("m_PaymentType = {0}\n", m_PaymentType);
			builder.AppendFormat("m_CountValue = {0}\n", ItemUtility.GetPossessionNumber(m_ItemId));

			return builder.ToString();
		}

		public override void setUpListData(object in_listOneData)
		{
			ItemListData data = in_listOneData as ItemListData;

			// Input that isn't an ItemListData is ignored here, whereas a null passed straight to
			// Setup throws.
			if (data == null)
			{
				return;
			}

			Setup(data);
		}

		/// <summary>
		/// 手動セットアップ
		/// </summary>
		/// <param name="_data"></param>
		public void Setup(ItemListData _data)
		{
			Debug.Log(_data);
			// -----------------------------------------------
			if (_data == null)
			{
				throw new ArgumentNullException("data");
			}

			m_data = _data;

			m_ShopItemId = _data.id;
			m_ItemId = _data.itemId;
			CategoryId = _data.CategoryId;
			InventoryLimit = _data.InventoryLimit;
			m_PaymentType = _data.payment_type;

			// -------------------------------------------------

			ItemIndicator.Setup(_data);
			m_PriceValueLabel.text = _data.stringPrice;

			// キャンペーン価格表記
			m_PriceCampaignValueLabel.text = _data.campaignPrice.ToString("N0");

			// 購入アイテムのスプライト名を取得する
			string purchaseItemSpriteName = ShopUtility.GetPurchaseItemSpriteName(_data.payment_type);

			// The icon is hidden when the payment type gives a null or empty sprite name.
			m_PriceIcon.gameObject.SetActive(!string.IsNullOrEmpty(purchaseItemSpriteName));
			m_PriceIcon.spriteName = purchaseItemSpriteName;

			// キャンペーン表示
			m_CampaignGroup.SetActive(_data.IsInCampaign);

			RefreshItemCount();

			// 枠
			string spriteName = string.Format("Table_bg{0:D2}", (this.itemDataIndex % 2) + 1);

			m_Bg.spriteName = spriteName;
			Button.normalSprite = spriteName;
			// A white disabled color leaves the disabled button untinted, so SetGray's alpha
			// change alone shows that the item can't be bought.
			Button.disabledColor = Color.white;

			// 期限
			m_ExpireLabel.text = (_data.HasExpireLimit) ? Utility.GetTimeLimitText(_data.expireTime) : string.Empty;
			m_ExpireLabel.gameObject.SetActive(_data.HasExpireLimit);

			m_QuantityLabel.text = ShopUtility.GetLimitCountText(_data.limitType, _data.limitCount);
			m_QuantityLabel.color = ShopUtility.GetLimitCountColor(_data.limitType);
			// The quantity label shows only when the item has a purchase limit.
			m_QuantityLabel.gameObject.SetActive(_data.limitType != Network.ShopLimitType.None);

			SetGray(!_data.CanBuy);

			// 購入ボタンを有効 / 無効にする
			Button.enabled = ButtonScale.enabled = _data.CanBuy;
		}

		/// <summary>
		/// ボタン押下時のコールバックを設定する。
		/// </summary>
		public void SetCallback(ButtonCallBack callback)
		{
			m_callback = callback;
		}

		/// <summary>
		/// 所持アイテムの表示文字列を更新する
		/// </summary>
		public void RefreshItemCount()
		{
			// 所持領域の表示・非表示を行う
			m_PossessionLabel.gameObject.SetActive(m_PaymentType != Network.ShopPaymentType.RealMoney);
			m_PossessionLabel.text = ShopUtility.GetPossessionString(m_ItemId, m_PaymentType, CategoryId, InventoryLimit);
		}

		/// <summary>
		/// 外部からのボタン押下処理用。
		/// </summary>
		public void OnListButton()
		{
			Debug.Log("<color=gray>商品を押した</color>（リストインデックス: " + ItemDataIndex + ", item_id: " + m_ItemId + "）");
			// 購入画面を表示させる。
			if (m_callback != null)
			{
				// The callback gets the row's list position, not m_ShopItemId.
				m_callback(this.itemDataIndex);
			}
		}

		private void SetGray(bool gray)
		{
			if (m_GrayableWidgets == null)
			{
				return;
			}

			for (int i = 0, length = m_GrayableWidgets.Length; i < length; i++)
			{
				var color = m_GrayableWidgets[i].color;

				// Only alpha changes, to 0.3 when gray and 1 otherwise, so calling this again with
				// the same flag gives the same result.
				m_GrayableWidgets[i].color = new Color(color.r, color.g, color.b, gray ? 0.3f : 1f);
			}
		}

		/// <summary>
		/// 在庫数を更新する（ガチャチケット用）
		/// </summary>
		public void RefreshInventoryLimit(int _inventoryLimit)
		{
			// This only stores the value; RefreshItemCount must be called afterwards for the label
			// to show it.
			InventoryLimit = _inventoryLimit;
		}
	}
}
