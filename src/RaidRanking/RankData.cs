/*
 * Holds one player's raid ranking entry, copied field by field from a RaidRankingData in the
 * constructor, so the constructor needs a non-null argument.
 */
using UnityEngine;
using Network;

/**
	@brief	1人分のランキングデータを保持するためのクラス.

 */

namespace RaidRanking
{
	public class RankData
	{
		// 各種パラメータ
		public int user_id;
		public string nickName;
		public int original_team_id;
		public int rank;
		public long raidPoint;
		public int level;

		/**
			@param	data	親から受け取ったランキングデータ.
		 */
		public RankData( RaidRankingData data )
		{
			user_id = data.user_id;
			nickName = data.nickname;
			original_team_id = data.original_team_id;
			rank = data.rank;
			raidPoint = data.raid_point;
			level = data.level;
		}
	}
}
