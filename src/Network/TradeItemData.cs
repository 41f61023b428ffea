/*
 * An item and the count of it put up in a trade, parsed from JSON.
 */
namespace Network
{
    /// <summary>
    /// トレードに出すアイテム.
    /// </summary>
    [JsonSerializable]
    public class TradeItemData
    {
        public int item_id;
        public int cnt;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
