/*
 * Plain public fields, so JsonHelper maps each one to a same-named JSON key.
 */
namespace Network
{
	/// <summary>
	/// チートログのスコア（クォーター名と両チームの得点）
	/// </summary>
	public class MatchScoreData
	{
		public string quarter_state;
		public int user_score;
		public int opponent_score;
	}
}
