/*
 * Runs an automatic training session as soon as the view opens, then animates the result.
 * OnInitialize shows the selected player, marks the exp label unknown and calls SendAutoTraining.
 * SendAutoTraining sends the request only when Personal.Auto.BeginTraining and the scene's point
 * check both pass. ShowResult stores the new user and player data and counts up the gained exp
 * while the player window animates over the same duration. It then shows the team level-up popup
 * and then the player level-up popup, one after the other.
 */
using System.Collections;
using DataBase;
using Network;
using UnityEngine;

namespace Training
{
	/// <summary>
	/// 自動練習の画面。選んだ選手を選んだ倍率で練習させ、経験値の伸びを見せる
	/// </summary>
	public class AutoTrainingView : AbstractView
	{
		[SerializeField, Tooltip("【必須】練習する選手")]
		private PlayerWindow m_playerWindow;

		[SerializeField, Tooltip("【必須】獲得経験値")]
		private ParameterIntLabel m_acquireExp;

		private Personal Personal { get { return Scene.Personal; } }

		public override ViewType PreviousView { get { return ViewType.PlayerSelect; } }

		public override string Title { get { return TextDataManagerBase<TextResources>.Change(Personal.ActiveMethod.GetLabel()); } }

		protected override void OnInitialize()
		{
			m_playerWindow.Setup(Personal.SelectedPlayer);
			m_acquireExp.IsUnknown = true;
			HasInitialized = true;
			SendAutoTraining();
		}

		protected override void OnUninitialize()
		{
		}

		/// <summary>
		/// 自動練習を送る（レベル・ポイントが足りなければ送らない）
		/// </summary>
		public void SendAutoTraining()
		{
			// If either check fails, nothing is sent; CheckTrainingPoint may already have opened
			// an item prompt or a shop prompt.
			if (!Personal.Auto.BeginTraining() || !Scene.CheckTrainingPoint())
			{
				return;
			}
			Personal.Auto.CommunicateAutoTraining(message => StartCoroutine(ShowResult(message)));
		}

		private IEnumerator ShowResult(MessageTrainingSavePersonalTrainingAuto message)
		{
			GameStateManager gameState = Singleton<GameStateManager>.Instance;
			UserData beforeUser = gameState.User.Value;
			// 選手は一覧の選手を書き換えるので、前の状態は写しで持つ
			UserPlayerData beforePlayer = (UserPlayerData)Personal.SelectedPlayer.Clone();
			UserPlayerData afterPlayer = message.UserPlayer;
			gameState.User.UpdateData(message.User);
			PlayerDataUtility.UpdateToList(afterPlayer, gameState.UserPlayers.Value);
			Personal.SelectedPlayer = afterPlayer;

			// The gain is the difference in total exp; for example, 1200 before and 1500 after
			// gives 300.
			int acquireExp = afterPlayer.exp_total - beforePlayer.exp_total;
			float duration = Extensions.CalcDurationFromAcquireExp(acquireExp);
			m_acquireExp.IsUnknown = false;
			m_acquireExp.SetValueToCountup(acquireExp, duration, (from, to) => m_acquireExp.Value = to);
			m_playerWindow.Change(afterPlayer, duration);
			yield return new WaitForSeconds(duration);

			// The jingle plays only with the first popup shown, so a team level-up and a player
			// level-up together play it once.
			bool playJingle = true;
			if (beforeUser.level < message.User.level)
			{
				Scene.ShowTeamLevelUpPopup(beforeUser, message.User, playJingle);
				playJingle = false;
				// Each popup is waited on until it closes, so the two never overlap.
				while (Scene.IsShowingTeamLevelUpPopup) { yield return null; }
			}
			if (beforePlayer.level < afterPlayer.level)
			{
				Scene.ShowPlayerLevelUpPopup(beforePlayer, afterPlayer, playJingle);
				while (Scene.IsShowingPlayerLevelUpPopup) { yield return null; }
			}
		}
	}
}
