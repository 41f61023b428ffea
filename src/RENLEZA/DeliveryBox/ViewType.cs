/*
 * Two delivery box list views, each tagged with a label, sprite name and text key; Unknown is -1.
 */
namespace RENLEZA.DeliveryBox
{
	public enum ViewType
	{
		[Label("未受け取り一覧表示")]
		[Sprite("icon_giftbox"), TextResourceKey("DELIVERYBOX_CHANGES_RECEPT")]
		NotReceived         = 0,
		
		[Label("受け取り履歴一覧表示")]
		[Sprite("icon_history"), TextResourceKey("DELIVERYBOX_CHANGES_NON_RECEPT")]
		ReceivedHistory     = 1,

		Unknown             = -1,
	}
}
