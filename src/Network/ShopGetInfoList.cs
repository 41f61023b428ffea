/*
 * Two parallel enums share values 1 to 3, and neither defines zero.
 */
namespace Network {
	public enum ShopGetInfoList {
		Consumable = 1,
		PlayerSlot = 2,
		PlayerInventoryLimit = 3
	}

	public enum ShopItemCategory {
		Consumable = 1,
		PlayerSlot = 2,
		InventorySlot = 3
	}
}
