/*
 * Plain holder for one award entry: a player, an item, its count and two inventory identifiers.
 */
using UnityEngine;

namespace RaidRanking
{
	public class AwardData
	{
		public int player_id { get; set; }
		public int item_id { get; set; }
		public int count { get; set; }
		public int inventory_category_id { get; set; }
		public int inventory_value_id { get; set; }
	}
}
