/// <summary>
/// 定数定義
/// </summary>
public static class ConstantData
{
	/// <summary>
	/// 所持品カテゴリ (inventory_category_id)
	/// </summary>
	public enum InventoryCategory
	{
		s_shoes = 1,
		s_sprays = 2,
	}
}
