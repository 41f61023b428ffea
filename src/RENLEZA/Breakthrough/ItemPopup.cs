/*
 * Fills the inherited item selection popup with the base player's limit break items, then opens it
 * and returns Open's result.
 */
namespace RENLEZA.Breakthrough
{
	using Network;

	/// <summary>
	/// リミットブレイクに使うアイテムを選ぶポップアップ
	/// </summary>
	public class ItemPopup : Popups.SelectItemToUse.Popup
	{
		/// <summary>
		/// 強化選手に使えるリミットブレイクアイテムを並べて開く。
		/// 使用中のアイテム（usingItemId）は呼び出し側のマークで示すので、ここでは選択しない
		/// </summary>
		public bool Open(UserPlayerData baseUserPlayer, int usingItemId)
		{
			SetupItems(baseUserPlayer.GetBreakthroughItems());
			return Open();
		}
	}
}
