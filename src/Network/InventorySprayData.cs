/*
 * Holds one owned spray type with its amount and sell price, marked both [Serializable] and
 * [JsonSerializable]. JsonHelper fills it field by field and reads numeric created_date and
 * updated_date as UNIX seconds.
 */
using System;

namespace Network
{
    /// <summary>
    /// 所持スプレー（素材）1 種類分. icon_file is the numeric image id as text.
    /// </summary>
    [Serializable]
    [JsonSerializable]
    public class InventorySprayData
    {
        public int spray_id;
        public bool is_special;
        public string name;
        public string description;
        public int rarity;
        public int grade;
        public string icon_file;
        public int amount;
        public long sell_price;
        public DateTime created_date;
        public DateTime updated_date;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
