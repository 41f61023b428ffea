using UnityEngine;

namespace Training
{
	/// <summary>
	/// Unknown is -1 so TrainingSelect, the first screen, is 0 and the default.
	/// </summary>
	public enum ViewType
	{
		// 不明
		Unknown = -1,

		// トレーニング：トレーニング選択
		// このクラスで１番目の表示をするもの
		TrainingSelect,

		// トレーニング：全て 
		AllTraining,

		// トレーニング：個別訓練
		PersonalTrainingSelect,

		// トレーニング：選手選択
		PlayerSelect,

		// トレーニング：自動訓練
		AutoTraining,

		// トレーニング：ミニゲーム
		MiniGame,

		// トレーニング：結果
		Result
	}
}
