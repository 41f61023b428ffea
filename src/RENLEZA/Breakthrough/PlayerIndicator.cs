/*
 * Wraps a PlayerWindow and an optional skill group for one player slot on the limit break screen.
 * Show, clear and count-up requests are passed straight to the window, and the window and
 * background widget are exposed to callers.
 */
namespace RENLEZA.Breakthrough
{
	using UnityEngine;

	using Network;

	/// <summary>
	/// リミットブレイク画面の選手枠（強化選手・パートナー・結果）。選手ウィンドウとスキル欄を持つ
	/// </summary>
	public class PlayerIndicator : MonoBehaviour
	{
		[SerializeField, Tooltip("【必須】選手の情報を表示するウィンドウを指定します。")]
		private PlayerWindow m_playerWindow;

		[SerializeField, Tooltip("スキル欄を指定します。")]
		private GameObject m_skillGroup;

		[SerializeField, Tooltip("【必須】枠の背景を指定します。")]
		private UIWidget m_backgroundWidget;

		public PlayerWindow PlayerWindow
		{
			get { return m_playerWindow; }
		}

		public UIWidget BackgroundWidget
		{
			get { return m_backgroundWidget; }
		}

		/// <summary>
		/// 選手を表示する。duration 秒かけて数値をカウントアップする
		/// </summary>
		public void Change(UserPlayerData userPlayer, float duration)
		{
			m_playerWindow.Change(userPlayer, duration);
		}

		/// <summary>
		/// 選手なしの表示にする
		/// </summary>
		public void SetupToEmpty()
		{
			m_playerWindow.SetupToEmpty();
		}

		public void SetPlayerWindowVisible(bool visible)
		{
			m_playerWindow.gameObject.SetActive(visible);
		}

		/// <summary>
		/// スキル欄を表示するか。afterVisible ならスキルの変化後も表示する
		/// </summary>
		public void SetSkillsVisible(bool visible, bool afterVisible)
		{
			// The skill group is optional. When it is missing, only the per-skill after groups are
			// toggled.
			if (m_skillGroup != null)
			{
				m_skillGroup.SetActive(visible);
			}
			foreach (var indicator in m_playerWindow.SkillIndicators)
			{
				// The after group shows only when both flags are true, so hiding the section also
				// hides every after group regardless of afterVisible.
				indicator.IsAfterGroupVisible = visible && afterVisible;
			}
		}
	}
}
