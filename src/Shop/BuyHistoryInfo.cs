/*
 * Renders one row of the shop purchase history list. setUpListData takes a HistoryData and fills
 * the attached ItemWindow. For IAP point purchases it also replaces the name and description, then
 * shows the date and a price whose icon depends on the payment type. Rows get alternating
 * backgrounds. Start, Update and OnDestroy pass the Unity lifecycle on to the base list item.
 */
using UnityEngine;

namespace Shop
{
	/// <summary>
	/// 購入履歴の情報管理.
	/// </summary>
	[RequireComponent( typeof( ItemWindow ) )]
	public class BuyHistoryInfo : CListBaseObj
	{
		[SerializeField]
		[Header( "--- UI ---" )]
		private UISprite		m_Bg;				// 背景

		[SerializeField]
		private UISprite		m_BuyImage;

		[SerializeField]
		private UILabel			m_BuyValue;			// 値段
		
		[SerializeField]
		private UILabel			m_BuyDateTime;		// 買った日付

		private ItemWindow m_itemIndicator;
		/// <summary>
		/// Fetched with GetComponent on first access and cached; RequireComponent guarantees the
		/// ItemWindow exists.
		/// </summary>
		public ItemWindow ItemIndicator
		{
			get
			{
				if( m_itemIndicator == null ){ m_itemIndicator = GetComponent<ItemWindow>(); }
				return m_itemIndicator;
			}
		}

		private void Start()
		{
			init();
		}

		private void Update()
		{
			if( moveCheck() == true ){
				checkVisibilty();
			}
		}

		private void OnDestroy()
		{
			kill();
		}
		
		public override void setUpListData( System.Object in_listOneData ){
			// Input that is not a HistoryData is ignored and leaves the row as it was.
			var data = in_listOneData as HistoryData;
			if( data == null ){
				return;
			}

			ItemIndicator.Setup( data );
			if( data.type == Shop.PurchaseType.InAppPurchaseItem )
			{
				ItemIndicator.ItemName = string.Format( "{0:N0} {1}", data.iap_point, DataBase.TextResources.Change( "SHOP_BUTTON_CTPOINT" ) );
				ItemIndicator.ItemDescription = DataBase.ShopIapPointSummaries.Change( data.shop_item_id );
			}

			m_BuyDateTime.text = data.created_date;

			// The icon is shown by default. RealMoney hides it and puts the currency text in front
			// of the price. An unknown type logs an error and leaves the price label unchanged.
			this.m_BuyImage.gameObject.SetActive( true );
			switch( data.payment_type ){
			default:
				Debug.LogError( "不正な PaymentType です： " + data.payment_type );
				break;

			case Network.ShopPaymentType.RealMoney:
				this.m_BuyImage.gameObject.SetActive( false );
				this.m_BuyValue.text = DataBase.TextResources.Change( "NX_DOLLAR_SIGN" ) + data.price;
				break;

			case Network.ShopPaymentType.InAppPurchasePoint:
				this.m_BuyImage.spriteName = "Icon_CTcoin";
				this.m_BuyValue.text = data.price;
				break;

			case Network.ShopPaymentType.InGamePoint:
				this.m_BuyImage.spriteName = "Icon_Tpoint";
				this.m_BuyValue.text = data.price;
				break;
			}

			// Even indexes give "Table_bg01" and odd ones give "Table_bg02" (for example, 0 % 2 +
			// 1 = 1 and 3 % 2 + 1 = 2), which stripes the rows.
			string spName = string.Format( "Table_bg{0:D2}", this.itemDataIndex % 2 + 1 );
			m_Bg.spriteName = spName;
		}
	}
}
