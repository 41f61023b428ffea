namespace Constant
{
    /// <summary>
    /// インベントリの定義
    /// </summary>
    public static class InventoryDefine
    {
        /// <summary>inventory_category_id の値（Inventory.InventoryData.INVENTORY_CATEGORY_* と同じ）</summary>
        public enum Category
        {
            SHOES = 1,
            SPRAY = 2,
        }
    }
}
