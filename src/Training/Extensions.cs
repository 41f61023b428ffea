/*
 * Helpers for training: converting experience to a duration, ordering players the default way, and
 * keeping only the items that raise training points.
 */
using System.Collections.Generic;
using System.Linq;
using Network;

namespace Training
{
	public static class Extensions
	{
		public static float CalcDurationFromAcquireExp(int acquireExp)
		{
			// Uses a linear factor of 0.02, so 500 experience gives 10.0.
			return (float)(acquireExp * 0.02f);
		}

		public static List<UserPlayerData> GetTrainingPlayers(this IEnumerable<UserPlayerData> userPlayers)
		{
			var datas = userPlayers;
			datas = PlayerDataUtility.SortAsDefault(datas);
			return datas.ToList();
		}

		public static List<ItemData> GetIncreaseTrainingPointItems(this IEnumerable<ItemData> items)
		{
			return ItemUtility.Extract(items, n => n.effect_id == (int)ItemEffectId.IncreaseTrainingPoint).ToList();
		}
	}
}
