/// <summary>
/// Holds one bonus reward. ItemBonusDialog checks itemId, then playeId, then InventoryCategoryId,
/// and the first nonzero one chooses how the slot is filled; count is the quantity shown.
/// </summary>
public class BonusItemData
{
	public int	itemId;
	public int	playeId;
	public int	count;
	public int	InventoryCategoryId;
	public int	InventoryValueId;

	public BonusItemData(int _itemId, int _playerId, int _count)
	{
		itemId = _itemId;
		playeId = _playerId;
		count = _count;
	}
	public BonusItemData(int _itemId, int _playerId, int _count, int _InventoryCategoryId,int _InventoryValueId)
	{
		itemId = _itemId;
		playeId = _playerId;
		count = _count;
		InventoryCategoryId = _InventoryCategoryId;
		InventoryValueId = _InventoryValueId;
	}
}
