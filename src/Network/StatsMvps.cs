namespace Network
{
	/// <summary>
	/// 大会のスタッツ部門別 MVP（部門ごとに null あり）
	/// </summary>
	public class StatsMvps
	{
		public StatsMvpData point;
		public StatsMvpData rebound;
		public StatsMvpData assist;
		public StatsMvpData steal;
		public StatsMvpData block;
	}
}
