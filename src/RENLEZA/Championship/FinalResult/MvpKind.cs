namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// スタッツ MVP の部門（値は一覧の行番号）
	/// </summary>
	public enum MvpKind
	{
		Point,
		Rebound,
		Assist,
		Steal,
		Block,
	}
}
