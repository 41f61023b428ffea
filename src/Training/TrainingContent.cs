/*
 * Base class for the training modes, tying each mode to the Personal that owns it. It also adds
 * CanTraining, which returns true while the player is below the maximum level.
 */
using System;
using UnityEngine;

namespace Training
{
	[Serializable]
	public abstract class TrainingContent
	{
		/// <summary>
		/// 所属する管理者
		/// </summary>
		[SerializeField] private readonly Personal m_personal;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		protected TrainingContent(Personal personal)
		{
			// A null Personal throws during construction, so the Personal property is never null
			// afterwards.
			if (personal == null)
				throw new ArgumentNullException("personalTraining");
			m_personal = personal;
		}

		public Personal Personal { get { return m_personal; } }

	}

	public static class Extension
	{
		/// <summary>
		/// カウント可能な選手か
		/// </summary>
		public static bool CanTraining(this Network.UserPlayerData userPlayer)
		{
			return !PlayerDataUtility.IsLevelMax(userPlayer);
		}
	}
}
