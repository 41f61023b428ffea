/*
 * Handles mini-game training for the player held by a Personal; Shoot is the only game id besides
 * None and Max. BeginTraining checks the player's level and points, then sends a begin request
 * whose reply updates the user data and stores a transaction id on Personal.
 * CommunicateEndTraining later sends that id together with Score, so the begin reply must arrive
 * before the end request is made. Static helpers read master data to build the multiplier choices,
 * the experience range and the highest reachable score. A connection error on the end request
 * opens a retry dialog instead of failing.
 */
using System.Collections.Generic;
using System;
using DataBase;
using System.Linq;
using Network;
using UnityEngine;

namespace Training
{
	/// <summary>
	/// ミニゲーム練習
	/// </summary>
	[Serializable]
	public class MiniGameTraining : TrainingContent
	{
		/// <summary>
		/// ミニゲームID
		/// </summary>
		public enum Id
		{
			/// <summary>
			/// なし
			/// </summary>
			None = 0,

			/// <summary>
			/// シュート
			/// </summary>
			Shoot,

			/// <summary>
			/// 最大値
			/// </summary>
			Max,
		}

		#region 変数

		private Id m_selectedId;

		#endregion

		#region プロパティ

		/// <summary>
		/// 選択中ID
		/// </summary>
		public Id SelectedId { get { return m_selectedId; } set { m_selectedId = value; } }

		/// <summary>
		/// スコア
		/// </summary>
		public int Score { get; set; }

		/// <summary>
		/// 中断したか
		/// </summary>
		public bool IsInterrupted { get; set; }

		#endregion

		#region 関数

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MiniGameTraining(Personal personal)
			: base(personal)
		{
			Debug.Log("MiniGameTraining コンストラクト");
		}
	
		/// <summary>
		/// ミニゲーム練習
		/// </summary>
		public bool BeginTraining(BeginTrainingCallback callback)
		{
			// The level and point checks apply only after the tutorial is finished; during the
			// tutorial the request is sent without them. A failed check returns false and sends
			// nothing. Otherwise the method returns true before the reply arrives.
			if (Singleton<GameStateManager>.Instance.IsFinishTutorial)
			{
				if (!Personal.Scene.CheckPlayerLevel())
					return false;
				if (!Personal.Scene.CheckTrainingPoint())
					return false;
			}

			CommunicateBeginTraining(resultMessage =>
				{
					// セーブデータ上書き
					var gameState = Singleton<GameStateManager>.Instance;
					gameState.User.UpdateData(resultMessage.User);
					Debug.Log("<color=gray>ユーザーデータを更新した</color>");

					// CommunicateEndTraining sends the transaction id stored here.
					Personal.TransactionId = resultMessage.TransactionId;
					Debug.Log("<color=gray>ミニゲーム トランザクションID: '" + resultMessage.TransactionId + "'</color>");

					if (callback != null)
						callback(resultMessage);
				});
			return true;
		}

		/// <summary>
		/// ミニゲームIDから倍々情報を作成して取得
		/// </summary>
		public static IEnumerable<MultipleInfo> GetMultipleInfos(Id minigameId)
		{
			var infos = new List<MultipleInfo>();

			var gameData = PersonalTrainings.Get((int)minigameId);
			var expRange = GetExpRange(minigameId);
			foreach (var scaleData in PersonalTrainingScales.AllData)
			{
				// Only the scale rows for this game are kept. Each row multiplies the cost and
				// both experience bounds; for example, a cost of 5, a range of 10 to 40 and a
				// scale of 2 give a NeedPoint of 10 and experience of 20 to 80.
				if (scaleData.personal_training_id != gameData.personal_training_id)
					continue;

				infos.Add(new MultipleInfo
					{
						Id = scaleData.personal_training_scale_id,
						TrainingCount = scaleData.scale,
						NeedPoint = gameData.training_point_cost * scaleData.scale,
						AcquireExpMin = expRange.Min * scaleData.scale,
						AcquireExpMax = expRange.Max * scaleData.scale
					});
			}

			return infos;
		}

		/// <summary>
		/// 指定のIDから最大スコアを取得
		/// </summary>
		public static int GetMaximumScoreOf(Id minigameId)
		{
			var gameData = PersonalTrainings.Get((int)minigameId);
			if (gameData == null)
			{
				// A result of -1 means there is no master row.
				return -1;
			}

			// シュート チャレンジ回数無制限
			if (gameData.max_num < 0)
			{
				// A negative max_num also gives -1. Otherwise the result is score_type_excellent
				// times max_num; for example, 100 and 5 give 500.
				return -1;
			}

			var result = gameData.score_type_excellent * gameData.max_num;
			Debug.Log("とりうる最大スコア: " + result);
			
			return result;
		}

		/// <summary>
		/// 指定のIDからスコアと獲得EXPのマスタデータを取得
		/// </summary>
		public static PersonalTrainingScoreExpData[] GetScoreExpDatasByPersonalTrainingId(Id minigameId)
		{
			var result = PersonalTrainingScoreExps.AllData.Where(n => n.personal_training_id == (int)minigameId);
			// Returns null rather than an empty array when no row matches, and GetExpRange checks
			// for that null.
			if (result.Count() <= 0)
			{
				return null;
			}

			return result.ToArray();
		}

		/// <summary>
		/// 指定のIDから獲得EXPのRangeマスタを作成
		/// </summary>
		public static ValueRange<int> GetExpRange(Id minigameId)
		{
			var expDatas = GetScoreExpDatasByPersonalTrainingId(minigameId);
			if (expDatas == null)
			{
				// With no rows, the default range of 0 to 0 is returned.
				return new ValueRange<int>();
			}

			// These start values let the first row set both bounds. For example, rows of 10, 30
			// and 20 give a Min of 10 and a Max of 30.
			var expMin = int.MaxValue;
			var expMax = 0;
			foreach (var data in expDatas)
			{
				Debug.Log("<color=blue>" + data + "</color>");
				if (data.player_exp < expMin)
					expMin = data.player_exp;
				if (expMax < data.player_exp)
					expMax = data.player_exp;
			}
			var expRange = new ValueRange<int>
				{
					Min = expMin,
					Max = expMax
				};

			return expRange;
		}

		#endregion

		#region 関数(通信)

		/// <summary>
		/// 通信して練習ミニゲーム
		/// </summary>
		public void CommunicateBeginTraining(BeginTrainingCallback callback)
		{
			new MessageTrainingBeginPersonalTraining(resultMessage =>
				{
					if (callback != null)
						callback(resultMessage as MessageTrainingBeginPersonalTraining);
					return true;
				}, null)
				{
					// Reads SelectedId, the selected player and the active multiplier, so a player
					// must be selected and CreateMultipleInfos must have run first.
					PersonalTrainingId = (int)SelectedId,
					UserPlayerId = Personal.SelectedPlayer.user_player_id,
					PersonalTrainingScaleId = Personal.ActiveMultipleInfo.Id
				}.Send();
		}

		/// <summary>
		/// 通信してスコアを登録
		/// </summary>
		public void CommunicateEndTraining(EndTrainingCallback callback)
		{
			new MessageTrainingSavePersonalTraining(resultMessage =>
				{
					return CallbackEndTraining(resultMessage as MessageTrainingSavePersonalTraining, callback);
				},
				(result, error, status) =>
					{
						// 通信エラーの場合リトライする
						if (error == ErrorType.Connect)
						{
							RetrySaveTraining(result);
							return true;
						}
						return false;
					})
				{
					TransactionId = Personal.TransactionId,
					Score = Score,
				}.Send();
		}

		#endregion

		#region 関数(コールバック)

		/// <summary>
		/// 通信が終わった時のコールバック
		/// </summary>
		private bool CallbackEndTraining(MessageTrainingSavePersonalTraining message, EndTrainingCallback callback)
		{
			if (callback != null)
				callback(message);
			return true;
		}

		/// <summary>
		/// スコア結果保存のリトライ
		/// </summary>
		/// <param name="message"></param>
		private void RetrySaveTraining(Message message)
		{
			// ダイアログ表示
			SimpleDialogManager.Instance.PopUp(
				DialogParam.BUTTON_NUM.TWO,
				DataBase.TextDataManagerBase<DataBase.TextResources>.Change("NETWORK_MESSGE_ERROR_RETRY"),
				() =>
					{
						// The first action closes the dialog and resends the same message. The
						// second action closes it and goes to the login screen.
						SimpleDialogManager.Instance.Exit();
						Debug.Log("retry send commnd=" + message.Command);
						message.SendDelay();
					},
				() =>
					{
						SimpleDialogManager.Instance.Exit();
						// リトライしないので強制でログイン画面に戻る
						Singleton<GameStateManager>.Instance.GotoLogin();
					});

			// The right button's label is replaced with the retry text after the dialog has
			// opened.
			SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_BUTTON_RETRY"));
		}

		#endregion

		#region Delegate

		public delegate void BeginTrainingCallback(MessageTrainingBeginPersonalTraining resultMessage);

		public delegate void EndTrainingCallback(MessageTrainingSavePersonalTraining resultMessage);
	
		#endregion
	}
}
