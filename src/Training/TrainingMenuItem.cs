/*
 * A button in the training menu for one Method. Setting Method refreshes the title and sprite and
 * clears the campaign and time labels. A click forwards the method to the scene's active view when
 * that view is the personal training view, and is ignored otherwise.
 */
using DataBase;
using UnityEngine;
using Utility = Network.Utility;

namespace Training
{
	public class TrainingMenuItem : MonoBehaviour
	{
		private TrainingScene m_scene;

		[SerializeField] private Method m_method;

		[Header("--- UI")]
		private UIButton m_button;
		[SerializeField] private UILabel m_title;
		[SerializeField] private UILabel m_campaign;
		[SerializeField] private UILabel m_timeRemain;
		[SerializeField] private UISprite m_sprite;

		/// <summary>
		/// 親
		/// </summary>
		public TrainingScene Scene { get { if (m_scene == null) m_scene = GetComponentInParent<TrainingScene>(); return m_scene; } }

		/// <summary>
		/// 練習メソッド
		/// </summary>
		public Method Method { get { return m_method; } set { m_method = value; Refresh(); } }

		/// <summary>
		/// ボタン
		/// </summary>
		public UIButton Button { get { return m_button; } }

		public string CampaignText { get { return m_campaign.text; } set { m_campaign.text = value; } }
		public string TimeRemainText { get { return m_timeRemain.text; } set { m_timeRemain.text = value; } }

		private void Awake()
		{
			// The button is looked up in Awake, so Button returns null before Awake has run.
			m_button = Utility.GetComponentInChildren<UIButton>(this, true);
		}

		/// <summary>
		/// 表示を更新
		/// </summary>
		public void Refresh()
		{
			m_title.text = TextDataManagerBase<TextResources>.Change(Method.GetLabel());
			// Refresh blanks these labels, so CampaignText and TimeRemainText must be set after
			// any change to Method.
			m_campaign.text = string.Empty;
			m_timeRemain.text = string.Empty;
			m_sprite.spriteName = Method.GetSpriteAttribute().SpriteName;
		}

		/// <summary>
		/// 練習メソッドボタンを押した時
		/// </summary>
		public void OnClickButton()
		{
			// 練習選択画面でないなら何もしない
			var training = Scene.ActiveView as PersonalTrainingView;
			if (training == null)
			{
				Debug.LogWarning("<color=yellow>練習選択画面じゃないので何もしない</color>");
				return;
			}

			// 練習選択画面での処理を勝手に使う
			training.SelectMethod(Method);
		}
	}
}
