/*
 * Wraps a grand menu bottom button: it exposes the background sprite, switches the lighting object
 * on or off, and enables or disables the UIButton on the same object.
 */
using UnityEngine;

namespace RENLEZA.GrandMenu
{
	/// <summary>
	/// グランドメニュー下段のボタン。今いる画面のボタンは点灯させたままにする。
	/// </summary>
	[RequireComponent(typeof(UIButton))]
	public class BottomButton : MonoBehaviour
	{
		[SerializeField, Tooltip("ボタンの背景（幅はメニューの幅に合わせて決める）")]
		private UISprite	m_backgroundSprite;
		[SerializeField, Tooltip("点灯している時に出す光")]
		private GameObject	m_lighting;

		public UISprite BackgroundSprite
		{
			get { return m_backgroundSprite; }
		}

		/// <summary>点灯したままにするか</summary>
		public bool IsFixLighting
		{
			get { return m_lighting.activeSelf; }
			set { m_lighting.SetActive(value); }
		}

		/// <summary>押せるか</summary>
		public bool IsEnabled
		{
			// RequireComponent keeps a UIButton on this object, so GetComponent finds one on each
			// call.
			get { return GetComponent<UIButton>().isEnabled; }
			set { GetComponent<UIButton>().isEnabled = value; }
		}
	}
}
