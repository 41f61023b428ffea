/*
 * Holds one pair of owned shoes as parsed by JsonHelper, with each field filled from the JSON key
 * of the same name; the rise_* fields come in two numbered sets of five. created_date and
 * updated_date are DateTime, so JsonHelper reads a numeric value as UNIX seconds and parses a
 * string with the invariant culture.
 */
using System;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// 所持シューズ（インベントリ）1 足分. user_shoes_id arrives as a string.
    /// </summary>
    [JsonSerializable]
    public class InventoryShoesData
    {
        /// <summary>
        /// A string, so JsonHelper takes a text id as it is and turns a numeric one into text
        /// through Convert.ChangeType.
        /// </summary>
        public string user_shoes_id;
        public int shoes_id;
        public string name;
        public string description;
        public int rarity;
        public int grade;
        public int medal_slot;
        public int image_id;
        public bool is_equip_point_guard;
        public bool is_equip_shooting_guard;
        public bool is_equip_small_forward;
        public bool is_equip_power_forward;
        public bool is_equip_center;
        public int rise_type1;
        public int rise_init_value1;
        public int rise_scale_value1;
        public int rise_bottomup_enhance_count1;
        public int rise_bottomup_value1;
        public int rise_type2;
        public int rise_init_value2;
        public int rise_scale_value2;
        public int rise_bottomup_enhance_count2;
        public int rise_bottomup_value2;
        public int skill_id_init;
        public int skill_id_upgrade;
        public int skill_upgrade_enhance_count;
        public int enhance_spray_id1;
        public int enhance_spray_id2;
        public int enhance_spray_id3;
        public int enhance_price;
        public int enhance_count;
        /// <summary>
        /// These long fields accept any JSON integer that fits in 64 bits, where an int field would
        /// fail on values past its range.
        /// </summary>
        public long equip_player_id;
        public long sell_price;
        public DateTime created_date;
        public DateTime updated_date;

        /// <summary>
        /// 装着中のメダル. Not part of the reply.
        /// </summary>
        [JsonNonSerialized]
        public List<UnityEngine.Object> equip_medals;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
