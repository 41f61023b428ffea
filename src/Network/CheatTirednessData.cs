namespace Network
{
	/// <summary>
	/// チートログの疲労度 1 クォーター分
	/// </summary>
	public class CheatTirednessData
	{
		public string quarter_state;
		public int tiredness;
		public int tiredness_encrypt;
	}
}
