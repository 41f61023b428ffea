/*
 * Training menu view: when opened, it refreshes every TrainingMenuItem beneath it, inactive ones
 * included. It sends the chosen method either to player selection or to the match scene.
 */
using DataBase;
using UnityEngine;
using RENLEZA.UserMatch;

namespace Training
{
	/// <summary>
	/// 練習選択画面。TrainingMenuItem から練習メソッドを選ぶ
	/// </summary>
	public class PersonalTrainingView : AbstractView
	{
		/// <summary>
		/// Unknown makes Back leave the training scene instead of changing the view.
		/// </summary>
		public override ViewType PreviousView { get { return ViewType.Unknown; } }

		public override string Title { get { return TextDataManagerBase<TextResources>.Change("TRAINING_TITLE"); } }

		protected override void OnInitialize()
		{
			foreach (var item in GetComponentsInChildren<TrainingMenuItem>(true))
			{
				item.Refresh();
			}
			HasInitialized = true;
		}

		protected override void OnUninitialize()
		{
		}

		/// <summary>
		/// 練習メソッドを選ぶ。練習は選手選択へ、試合はフレンドリーマッチのシーンへ
		/// </summary>
		public void SelectMethod(Method method)
		{
			switch (method)
			{
				case Method.SpecialTraining:
				case Method.NormalTraining:
					Scene.Personal.SetMethod(method);
					Scene.ActiveViewType = ViewType.PlayerSelect;
					break;
				case Method.FriendlyMatch:
				case Method.RandomMatch:
					// RandomMatch maps to the UnFriendlyMatch type; a method with no case here
					// does nothing.
					FriendlyMatchScene.InitialUserMatchType = method == Method.FriendlyMatch ? UserMatchType.FriendlyMatch : UserMatchType.UnFriendlyMatch;
					Singleton<GameStateManager>.Instance.GotoScene(GameScene.FriendlyMatch, false);
					break;
			}
		}
	}
}
