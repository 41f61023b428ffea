namespace Network
{
	/// <summary>
	/// レベル付きの選手（ドラフト結果など）
	/// </summary>
	public class LeveledPlayerData
	{
		public int player_id;
		public int level;
	}
}
