/*
 * Handles auto training for the player held by a Personal. BeginTraining runs only the scene's
 * player level check. GetMultipleInfos builds the multiplier choices from master data.
 * CommunicateAutoTraining sends the selected player together with the active multiplier id, so
 * Personal.CreateMultipleInfos must already have filled the list and set the index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataBase;
using Network;

namespace Training
{
	/// <summary>
	/// 自動練習
	/// </summary>
	[Serializable]
	public class AutoTraining : TrainingContent
	{
		#region 関数

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AutoTraining(Personal personal)
			: base(personal)
		{
			Debug.Log("AutoTraining コンストラクト");
		}

		public bool BeginTraining()
		{
			if (!Personal.Scene.CheckPlayerLevel())
				return false;
			return true;
		}

		public static IEnumerable<MultipleInfo> GetMultipleInfos()
		{
			var infos = new List<MultipleInfo>();

			// Each multiplier row scales the cost and both experience bounds of the single auto
			// entry. For example, a cost of 10 with a scale of 3 gives a NeedPoint of 30.
			var autoData = PersonalTrainingAutos.Get(1);
			foreach (var scaleData in PersonalTrainingScaleAutos.AllData)
			{
				infos.Add(new MultipleInfo
					{
						Id = scaleData.personal_training_scale_auto_id,
						TrainingCount = scaleData.scale,
						NeedPoint = autoData.training_point_cost * scaleData.scale,
						AcquireExpMin = autoData.min_player_exp * scaleData.scale,
						AcquireExpMax = autoData.max_player_exp * scaleData.scale
					});
			}

			return infos;
		}

		/// <summary>
		/// 通信して自動練習
		/// </summary>
		public void CommunicateAutoTraining(AutoTrainingCallback callback = null)
		{
			// The reply handler always returns true and passes the reply to the callback only when
			// one was given.
			new MessageTrainingSavePersonalTrainingAuto(result =>
				{
					if (callback != null)
						callback(result as MessageTrainingSavePersonalTrainingAuto);
					return true;
				}, null)
				{
					UserPlayerId = Personal.SelectedPlayer.user_player_id,
					PersonalTrainingScaleAutoId = Personal.ActiveMultipleInfo.Id
				}.Send();
		}


		#endregion

		#region 内部クラス

		public delegate void AutoTrainingCallback(MessageTrainingSavePersonalTrainingAuto message);

		#endregion
	}
}
