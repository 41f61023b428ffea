/*
 * Item table with helpers that copy master values onto item records passed by ref. A record whose
 * item_id has no row is left unchanged.
 */
namespace DataBase
{
    /// <summary>
    /// アイテムマスター。Items.csv
    /// </summary>
    public class Items : ManagerBase<Items, ItemData>
    {
        /// <summary>
        /// 所持アイテムにマスターの名前・アイコン・効果を写す (nothing when the item is not in the master)
        /// </summary>
        public void SetItemData(ref Network.ItemData item)
        {
            ItemData data = Get(item.item_id);
            if (data != null)
            {
                item.category_id = data.category_id;
                item.effect_id = data.effect_id;
                item.effect_value = data.effect_value;
                item.icon = data.icon;
                item.name = data.name;
            }
        }

        /// <summary>
        /// プレゼントボックスのアイテムにマスターのアイコンを写す
        /// </summary>
        public void SetDeliveryBoxItemData(ref Network.DeliveryBoxItemData item)
        {
            // Presents receive only the icon. Category, effect and name stay as they came.
            ItemData data = Get(item.item_id);
            if (data != null)
            {
                item.icon = data.icon;
            }
        }
    }
}
