/*
 * Lists shop history views; on each view, TextResourceKey index 0 holds its history subject key
 * and index 1 its button key.
 */
namespace Shop
{
	using Text;

	public enum HistoryViewType
	{
		None = -1,

		[TextResourceKey(0, "SHOP_HISTORY_SUBJECT_ITEM")]
		[TextResourceKey(1, "SHOP_BUTTON_ITEM")]
		ConsumableItems = 0, // 消費アイテム

		[TextResourceKey(1, "SHOP_BUTTON_CTPOINT")]
		[TextResourceKey(0, "SHOP_HISTORY_SUBJECT_CTPOINT")]
		InAppPurchaseItems, // アプリ内課金

		/// <summary>
		/// Max is 2, one past the last real view.
		/// </summary>
		Max
	}
}
