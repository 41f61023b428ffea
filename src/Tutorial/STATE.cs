namespace Tutorial
{
	/// <summary>
	/// Members run in tutorial order from OPENING 0 to COMPLETE 6; inserting one shifts every later
	/// value.
	/// </summary>
	public enum STATE{
		OPENING	=0,		//オープニング
		DRAFT,			//ドラフト
		TRAINING,		//トレーニング
		MATCH,			//ゲーム
		ORGANIZATION,	//オーガニゼーション
		ENDING,			//エンディング
		COMPLETE,		//完了
	};
}
