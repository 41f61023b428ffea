/*
 * Delivery box tabs with Japanese labels; Unknown is -1, outside indices 0 to 3.
 */
namespace RENLEZA.DeliveryBox
{
	public enum TabType
	{
		[Label("アイテム一覧")]
		Items       = 0,
		
		[Label("選手一覧")]
		Players     = 1,
		
		[Label("装備品一覧")]
		Accessories = 2,
		
		[Label("メダル一覧")]
		Medals      = 3,

		Unknown     = -1,
	}
}
