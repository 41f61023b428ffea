using Network;

namespace ArenaRanking
{
	/// <summary>
	/// Holds one team's arena ranking entry, copied field by field from the network data.
	/// </summary>
	public class RankData
	{
		public int user_id;
		public string nickName;
		public int original_team_id;
		public int rank;
		public int arenaGradeId;
		public int totalArenaPoint;
		public int matchWins;
		public int matchLoses;

		public RankData( ArenaRankingUserData data )
		{
			user_id = data.user_id;
			nickName = data.nickname;
			original_team_id = data.original_team_id;
			rank = data.rank;
			arenaGradeId = data.arena_grade_id;
			totalArenaPoint = data.total_arena_point;
			matchWins = data.match_wins;
			matchLoses = data.match_loses;
		}
	}
}
