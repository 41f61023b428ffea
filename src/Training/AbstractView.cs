/*
 * Base for training-screen views; it supplies the owning scene and requires every view to give a
 * back target and a title.
 */
using UnityEngine;

namespace Training
{
	/// <summary>
	/// トレーニング画面上のビューの基底クラス
	/// </summary>
	public abstract class AbstractView : RENLEZA.View
	{
		private TrainingScene m_scene;

		/// <summary>このビューを持つシーン</summary>
		public TrainingScene Scene
		{
			get
			{
				// Searched for in the parent chain and then cached; while none is found, each call
				// searches again.
				if (m_scene == null)
				{
					m_scene = GetComponentInParent<TrainingScene>();
				}
				return m_scene;
			}
		}

		/// <summary>戻る操作で戻る先のビュー</summary>
		public abstract ViewType PreviousView { get; }

		/// <summary>画面の題名</summary>
		public abstract string Title { get; }
	}
}
