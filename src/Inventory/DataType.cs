namespace Inventory
{
	/// <summary>
	/// 所持品の種類 (InventoryData.Type). Accessory is shoes, Material is sprays; None marks an empty record.
	/// </summary>
	public enum DataType
	{
		None,
		Accessory,
		Material,
		Medal,
	}
}
