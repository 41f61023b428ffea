/*
 * Static limit break checks: whether a player can still be a base, and whether a before/after pair
 * shows a skill change or a higher rarity max level.
 */
using DataBase;
using Network;

namespace RENLEZA.Breakthrough
{
	/// <summary>
	/// リミットブレイクの判定
	/// </summary>
	public static class Extensions
	{
		/// <summary>ベースの選手に選べるか（まだ突破できるか）</summary>
		public static bool CanDisplayAsBasePlayer(UserPlayerData userPlayer)
		{
			return userPlayer.CanBreakthrough();
		}

		/// <summary>スキルレベルアップに成功したか（スキルが一つでも変わったか）</summary>
		public static bool IsSkillLevelUpSucceeded(UserPlayerData before, UserPlayerData after)
		{
			return before.skill_id1 != after.skill_id1
				|| before.skill_id2 != after.skill_id2
				|| before.skill_id3 != after.skill_id3;
		}

		/// <summary>最大レベルアップに成功したか（レアリティの最大レベルが上がったか）</summary>
		public static bool IsLevelMaxUpSucceeded(UserPlayerData before, UserPlayerData after)
		{
			return GetMaxLevel(after) > GetMaxLevel(before);
		}

		/// <summary>レアリティの最大レベル。マスタに無いレアリティは 0。</summary>
		private static int GetMaxLevel(UserPlayerData userPlayer)
		{
			RarityData rarity = Rarities.Get(userPlayer.rarity_id);
			// An unknown rarity counts as 0, so a player whose after-rarity is unknown never
			// reports a max level gain.
			return rarity != null ? rarity.max_level : 0;
		}
	}
}
