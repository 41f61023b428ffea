/*
 * Has no [JsonSerializable] attribute, yet JsonHelper.ToJson still sends all eight fields keyed by
 * their names.
 */
namespace Network
{
	/// <summary>
	/// 試合保存で送る選手 1 人分（疲労度とスタッツ）
	/// </summary>
	public class MatchPlayerData
	{
		public int user_player_id;
		public int tiredness;
		public int play_time;
		public int point;
		public int rebound;
		public int assist;
		public int steal;
		public int block;
	}
}
