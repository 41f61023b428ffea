/*
 * Lets the user pick a training player and a multiplier before starting. OnInitialize rebuilds
 * Personal's multiplier entries and fills the player list from GetTrainingPlayers. Refresh keeps
 * the player window, the start button and the multiplier label in step with Personal's selection.
 * Starting goes to the mini-game for special training and to the auto-training view otherwise.
 */
using DataBase;
using UnityEngine;

namespace Training
{
	/// <summary>
	/// 練習する選手と倍率を選ぶ画面
	/// </summary>
	public class PlayerSelectView : AbstractView
	{
		[SerializeField, Tooltip("【必須】選手一覧")]
		private CListPoolCreator m_memberList;

		[SerializeField, Tooltip("【必須】選んだ選手")]
		private PlayerWindow m_playerWindow;

		[SerializeField, Tooltip("【必須】倍率と必要ポイント")]
		private UILabel m_multipleLabel;

		[SerializeField, Tooltip("【必須】練習開始ボタン")]
		private UIButton m_startButton;

		private PlayerListPool m_playerList;

		private Personal Personal { get { return Scene.Personal; } }

		public override ViewType PreviousView { get { return ViewType.PersonalTrainingSelect; } }

		public override string Title { get { return TextDataManagerBase<TextResources>.Change(Personal.ActiveMethod.GetLabel()); } }

		protected override void OnInitialize()
		{
			// Destroying before creating rebuilds the multiplier entries each time the view opens.
			Personal.DestroyMultipleInfos();
			Personal.CreateMultipleInfos();

			m_playerList = new PlayerListPool(m_memberList, OnSelectPlayer);
			m_playerList.Create(Singleton<GameStateManager>.Instance.UserPlayers.Value.GetTrainingPlayers());
			Refresh();
			HasInitialized = true;
		}

		protected override void OnUninitialize()
		{
			m_playerList.Destroy();
		}

		private void OnSelectPlayer(int index)
		{
			Personal.SelectedPlayer = m_playerList.Get(index);
			Refresh();
		}

		/// <summary>倍率ボタン：次の倍率へ（最後の次は最初）</summary>
		public void OnClickMultiple()
		{
			if (0 < Personal.MultipleInfoCount)
			{
				// Cycles through the entries; with three, index 2 wraps back to 0.
				Personal.MultipleIndex = (Personal.MultipleIndex + 1) % Personal.MultipleInfoCount;
				Refresh();
			}
		}

		/// <summary>開始ボタン：スペシャル練習はミニゲームへ、通常練習は自動練習へ</summary>
		public void OnClickStart()
		{
			if (!Personal.IsPlayerSelected)
			{
				return;
			}
			if (Personal.ActiveMethod == Method.SpecialTraining)
			{
				StartSpecialTraining();
			}
			else
			{
				Scene.ActiveViewType = ViewType.AutoTraining;
			}
		}

		/// <summary>
		/// ミニゲーム練習を始める（レベル・ポイントが足りなければ始めない）
		/// </summary>
		public void StartSpecialTraining()
		{
			Personal.MiniGame.BeginTraining(result =>
			{
				// The view changes only when BeginTraining calls back, and the interrupted flag is
				// reset first.
				Personal.MiniGame.IsInterrupted = false;
				Scene.ActiveViewType = ViewType.MiniGame;
			});
		}

		private void Refresh()
		{
			m_playerWindow.Setup(Personal.SelectedPlayer);
			// Start stays disabled until a player is picked and at least one multiplier exists.
			m_startButton.isEnabled = Personal.IsPlayerSelected && 0 < Personal.MultipleInfoCount;
			if (0 < Personal.MultipleInfoCount)
			{
				MultipleInfo info = Personal.ActiveMultipleInfo;
				// For example, a count of 3 and 30 points gives x3, two spaces, the cost text, a
				// space, then 30.
				m_multipleLabel.text = "x" + info.TrainingCount + "  " + TextDataManagerBase<TextResources>.Change("COMMON_TRAINING_COST") + " " + info.NeedPoint;
			}
		}
	}
}
