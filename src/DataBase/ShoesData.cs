/*
 * Holds one shoes row: rarity, image and medal slot, two parameter rises each with initial, scale
 * and bottom-up values, the enhance count for a skill upgrade, one equip flag per position and a
 * description, with Get reading it from Shoes.
 */
namespace DataBase
{
    /// <summary>
    /// シューズマスター (Shoes)
    /// </summary>
    public class ShoesData
    {
        public int shoes_id;
        public int rarity;
        public int image_id;
        public int medal_slot;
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
        public int skill_upgrade_enhance_count;
        public int is_equip_point_guard;
        public int is_equip_shooting_guard;
        public int is_equip_small_forward;
        public int is_equip_power_forward;
        public int is_equip_center;
        public string description;

        public static ShoesData Get(int id)
        {
            return Shoes.Get(id);
        }
    }
}
