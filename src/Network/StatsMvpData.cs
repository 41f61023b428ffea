/*
 * One stats category's MVP: the user, their score, the player and other_mvp_cnt.
 */
namespace Network
{
	/// <summary>
	/// 大会のスタッツ部門別 MVP
	/// </summary>
	public class StatsMvpData
	{
		public int user_id;
		public string nickname;
		public int original_team_id;
		public int score;
		public UserPlayerData user_player;
		public int other_mvp_cnt;
	}
}
