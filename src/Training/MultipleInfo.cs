namespace Training
{
	/// <summary>
	/// １トレーニングあたり複数回行われる時、１回あたりのパラメータ
	/// DB用のみ
	/// </summary>
	[System.Serializable]
	public struct MultipleInfo
	{
		/// <summary>
		/// ID
		/// </summary>
		public int Id;

		/// <summary>
		/// 回数
		/// </summary>
		public int TrainingCount;

		/// <summary>
		/// 必要エネルギー
		/// </summary>
		public int NeedPoint;
		
		/// <summary>
		/// 獲得経験値の最低
		/// </summary>
		public int AcquireExpMin;

		/// <summary>
		/// 獲得経験値の最高
		/// </summary>
		public int AcquireExpMax;
	}
}
