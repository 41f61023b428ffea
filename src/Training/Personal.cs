/*
 * Holds the state of one personal training session and owns the mini-game and auto training
 * helpers, which reach back to it through their Personal property. The caller picks a method with
 * SetMethod and builds the multiplier list with CreateMultipleInfos. The entry at MultipleIndex
 * then feeds the point checks and the requests, and DestroyMultipleInfos clears the list and sets
 * the index back to -1. Using an item sends a recovery request, refreshes the user and item data,
 * shows the change in points and resumes auto or special training from the current view. An
 * expired-item error removes expired items from the local data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Network;
using Popups;

namespace Training
{
	[Serializable]
	public class Personal
	{
		#region 変数

		/// <summary>
		/// 親
		/// </summary>
		private readonly TrainingScene m_scene;

		private readonly MiniGameTraining m_miniGame;
		private readonly AutoTraining m_autoTraining;
		private readonly UserPlayerStatusAnalyzer m_statusAnalyzer;

		private Method m_activeMethod = Method.Unknown;
		private List<MultipleInfo> m_multipleInfos = new List<MultipleInfo>();

		[SerializeField]
		private int m_multipleIndex = -1;

		#endregion

		#region プロパティ

		/// <summary>
		/// 親
		/// </summary>
		public TrainingScene Scene { get { return m_scene; } }

		public MiniGameTraining MiniGame { get { return m_miniGame; } }
		public AutoTraining Auto { get { return m_autoTraining; } }
		public Method ActiveMethod { get { return m_activeMethod; } set { m_activeMethod = value; } }
		public UserPlayerStatusAnalyzer StatusAnalyzer { get{ return m_statusAnalyzer; } }

		/// <summary>
		/// 選手が選択されているか
		/// </summary>
		public UserPlayerData SelectedPlayer { get; set; }
		public bool IsPlayerSelected { get { return SelectedPlayer != null; } }
		public PersonalTrainingCampaignData Campaign { get; set; }
		public string TransactionId { get; set; }

		/// <summary>
		/// 倍々の数
		/// </summary>
		public int MultipleInfoCount { get { return m_multipleInfos.Count; } }

		/// <summary>
		/// 倍々を瑞珊している設定中のインデックス
		/// </summary>
		public int MultipleIndex
		{
			get { return m_multipleIndex; }
			set
			{
				Debug.Log("MultipleIndex: " + m_multipleIndex + " -> " + value);
				m_multipleIndex = value;
			}
		}

		/// <summary>
		/// This is a plain list index, so reading it while MultipleIndex is -1 or past the end
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public MultipleInfo ActiveMultipleInfo { get { return m_multipleInfos[MultipleIndex]; } }

		#endregion

		#region 関数

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Personal(TrainingScene scene)
		{
			Debug.Log("PersonalTraining コンストラクト");
			m_scene = scene;
			
			m_miniGame = new MiniGameTraining(this);
			m_autoTraining = new AutoTraining(this);

			m_statusAnalyzer = new UserPlayerStatusAnalyzer();
		}

		/// <summary>
		/// 倍々情報を作成して倍数を取得
		/// </summary>
		public void CreateMultipleInfos()
		{
			var method = ActiveMethod;	// 継続に備えて保持

			IEnumerable<MultipleInfo> multiInfos = null;
			// NormalTraining uses the auto training data. Every other method uses the mini-game
			// data for MiniGame.SelectedId.
			if (method == Method.NormalTraining)
			{
				multiInfos = AutoTraining.GetMultipleInfos();
			}
			else
			{
				multiInfos = MiniGameTraining.GetMultipleInfos(MiniGame.SelectedId);
			}

			// AddRange appends to the list, so DestroyMultipleInfos must run before the list is
			// built again, or the old entries stay in front. Index 0 is set only when at least one
			// entry was added.
			m_multipleInfos.AddRange(multiInfos);
			
			if (0 < m_multipleInfos.Count)
				MultipleIndex = 0; // 先頭を指す
		}

		/// <summary>
		/// 倍々情報を破棄して倍数をリセット
		/// </summary>
		public void DestroyMultipleInfos()
		{
			m_multipleInfos.Clear();
			MultipleIndex = -1; // 無効なインデックスを指す
		}

		/// <summary>
		/// トレーニングポイントが足りない場合は回復を促す
		/// </summary>
		public bool IsTrainingPointLack()
		{
			var userData = Singleton<GameStateManager>.Instance.User.Value;
			var needTrainingPoint = ActiveMultipleInfo.NeedPoint;
			var isLackOf = (userData.training_point < needTrainingPoint);
			// Zero points always counts as lacking, even when the need is zero. For example, a
			// need of 30 with 20 points held gives true.
			if (userData.training_point == 0)
			{
				isLackOf = true;
			}
			if (isLackOf)
				Debug.Log("<color=red>練習コストが足りない (必要: " + needTrainingPoint + ", 現在: " + userData.training_point + "/" + userData.max_training_point + ")</color>");
			return isLackOf;
		}

		/// <summary>
		/// 練習メソッドを設定する
		/// </summary>
		public void SetMethod(Method newMethod)
		{
			// Values not listed here, such as Unknown, leave both the method and the selected id
			// unchanged.
			switch (newMethod)
			{
				case Method.SpecialTraining:
					ActiveMethod = newMethod;
					MiniGame.SelectedId = MiniGameTraining.Id.Shoot;
					break;
				case Method.NormalTraining:
				case Method.FriendlyMatch:
				case Method.RandomMatch:
					ActiveMethod = newMethod;
					MiniGame.SelectedId = MiniGameTraining.Id.None;
					break;
			}
		}

		#endregion

		#region 関数(通信)

		/// <summary>
		/// 通信して選手情報を取得する
		/// </summary>
		public void CommunicateToGetPersonalTraining(GetPersonalTrainingCallback callback)
		{
			MessageTrainingGetPersonalTraining messageObj = new MessageTrainingGetPersonalTraining(
				result =>
				{
					var resultMesage = result as MessageTrainingGetPersonalTraining;
					// Campaign is stored before the callback runs, so the callback can read it.
					Campaign = resultMesage.PersonalTrainingCampaign;

					if (callback != null)
						callback(resultMesage);
					return true;
				}, null);

			messageObj.Send();
		}

		/// <summary>
		/// 回復アイテム使用通信
		/// </summary>
		/// <param name="itemData"></param>
		public void CommunicateToUseItem(ItemData itemData)
		{
			new MessageUserItemStackRecoverPointByItem(resultMessage =>
				{
					// 練習ポイント回復
					return CallbackUseItem(resultMessage as MessageUserItemStackRecoverPointByItem);
				},
				ErrorOnCommunication)
				{
					ItemId = itemData.item_id,
					ExpiresAt = itemData.expires_at
				}.Send();


			Debug.Log("<color=gray>通信開始 回復アイテム使用</color>");
		}

		#endregion

		#region 関数(コールバック)

		private bool CallbackUseItem(MessageUserItemStackRecoverPointByItem message)
		{
			GameStateManager gameState = Singleton<GameStateManager>.Instance;

			// The point value is read before the reply is applied, so the popup can show it as the
			// before value.
			int beforeValue = gameState.User.Value.training_point;

			// The update works on a copy of the item list, and the stored stacks are replaced only
			// when UpdateToList reports a change.
			List<ItemData> wasteBasket = new List<ItemData>(gameState.UserItemStacks.Value);
			if (ItemUtility.UpdateToList(message.UserItemStack, wasteBasket))
				gameState.UserItemStacks.UpdateData(wasteBasket);

			// セーブデータ上書き
			gameState.User.UpdateData(message.User);
			Debug.Log("<color=gray>ユーザーデータを更新した</color>");

			string itemUseResultMessage = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("ITEM_USE_RESULT_MESSAGE"), DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_TRAINING_COST"));
			GeneralPopup.ValueBeforeAfter<int>(itemUseResultMessage, beforeValue, gameState.User.Value.training_point,
				() =>
					{
						// When the popup closes, training resumes only from the auto training view
						// or the player select view; from any other view nothing happens.
						if (Scene.ActiveViewType == ViewType.AutoTraining)
						{
							var view = Scene.ActiveView as AutoTrainingView;
							if (view != null)
								view.SendAutoTraining();
							return;
						}
						
						if (Scene.ActiveViewType == ViewType.PlayerSelect)
						{
							var view = Scene.ActiveView as PlayerSelectView;
							if (view != null)
								view.StartSpecialTraining();
							return;
						}
					});
			Debug.Log("<color=gray>通信終了 回復アイテム使用</color>");

			return true;
		}


		/// <summary>
		/// 通信エラーでコールバック
		/// </summary>
		private bool ErrorOnCommunication(Message message, ErrorType error, StatusCode status)
		{
			Debug.LogWarning("回復通信でえらった (" + error + ", " + status + ")");
			// Only ITEM_EXPIRED is handled, and it returns true; every other error returns false.
			if (status == StatusCode.ITEM_EXPIRED)
			{
				SimpleDialogManager.Instance.PopUpUseExpiredItem(
					() =>
						{
							SimpleDialogManager.Instance.Exit(
										() =>
										{
											// ユーザーアイテム情報を更新しないとおかしくなるので行う
											GameStateManager gameState = Singleton<GameStateManager>.Instance;
											// Removes items whose expires_at is nonzero and
											// earlier than the current local time; items with an
											// expires_at of 0 are kept.
											gameState.UserItemStacks.Value.RemoveAll((item) =>
											{
												return item.expires_at != 0 && DateTime.Now > Utility.ToDateTime(item.expires_at);
											});
										});
						});
				return true;
			}

			return false;
		}

		#endregion

		#region デリゲート

		public delegate void GetPersonalTrainingCallback(MessageTrainingGetPersonalTraining response);

		#endregion
	}
}
