/*
 * Turns two server record types into one display row for the history list: an item purchase
 * becomes a ConsumableItem row, and an IAP point addition becomes an InAppPurchaseItem row. Prices
 * are stored as preformatted strings and timestamps as date strings.
 */
using Utility = Network.Utility;
namespace Shop
{
	/// <summary>
	/// 表示部分用.
	/// </summary>
	public class HistoryData
	{
		public readonly PurchaseType	type						;	//	購入履歴リストでの種類
		
		public int						user_log_purchase_id		;	//	データベース側（サーバー側）での購入ログ ID

		public int						shop_item_id				;	//	IAP商品・一般アイテム
		public string					icon						;	//	アイコンのファイル名

		public Network.ShopPaymentType	payment_type				;	//	購入に使用した種類。
		public string					price						;	//	購入に使用した数

		public string					created_date				;	//	購入した日時

		public int iap_point;

		//----------------------------------------------
		//	データセットアップ
		//	
		public HistoryData(Network.PurchaseData _data)
		{
			type							= PurchaseType.ConsumableItem;
			
			user_log_purchase_id			= _data.user_log_purchase_id;

			shop_item_id					= _data.shop_item_id;
			icon							= _data.icon;
			
			payment_type					= _data.payment_type;
			// "N0" adds thousands grouping with no decimals, for example 1500 becomes "1,500"
			// under a comma-grouping culture.
			price							= _data.price.ToString( "N0" );

			created_date					= Utility.ToDateTimeString( _data.created_at );
		}

		public HistoryData(Network.IapPointAdditionData _data)
		{
			type							= PurchaseType.InAppPurchaseItem;
			
			shop_item_id					= _data.shop_iap_point_id;
			
			iap_point						= _data.iap_point;
			icon							= _data.icon;

			// RealMoney makes BuyHistoryInfo hide the coin icon and show the currency sign. In
			// this constructor user_log_purchase_id keeps its default 0.
			payment_type					= Network.ShopPaymentType.RealMoney;	//	ダミーデータ
			price							= _data.price.ToString();
			
			// The date comes from updated_at, not a creation time.
			created_date					= Utility.ToDateTimeString( _data.updated_at );
		}
	}
}
