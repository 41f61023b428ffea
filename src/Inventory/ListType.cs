namespace Inventory
{
    /// <summary>
    /// インベントリ画面の一覧の種類。値はウィンドウの並び（InventoryWindows の添字）
    /// </summary>
    public enum ListType
    {
        All,
        Accessory,
        Material,
        Medal,
    }
}
