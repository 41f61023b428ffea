/*
 * Holds a player's level and per-quarter tiredness for the cheat log, each value beside an
 * _encrypt value; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// チートログの選手（レベルと、クォーターごとの疲労度の食い違い）
	/// </summary>
	public class CheatPlayerData
	{
		public int level;
		public int level_encrypt;
		public List<CheatTirednessData> quarter_tiredness = new List<CheatTirednessData>();
	}
}
