/*
 * A tab button with a selected and an unselected look plus a count badge. The IsSelected and
 * BadgeNumber setters redraw only when the value changes, and Start draws it once.
 */
using System;
using UnityEngine;

namespace RENLEZA.DeliveryBox
{
	/// <summary>
	/// 項目種類切り替えのボタン
	/// 選手かアイテムかを切り替えるタブです。
	/// 項目種類切り替えパネルの子になっています。 
	/// </summary>
	[RequireComponent( typeof( UIButton ) ), RequireComponent( typeof( CTPlaySound ) )]
	public class TabButton : MonoBehaviour
	{
		bool m_selected;

		[SerializeField, Tooltip("")]
		UIWidget[] m_widgets;

		[SerializeField, Tooltip("【必須】タブが持つボタンを指定します。")]
		UIButton m_button;

		[SerializeField, Tooltip("【必須】タブ非選択時に表示するオブジェクトを指定します。")]
		GameObject m_inactiveObject;

		[SerializeField, Tooltip("【必須】タブ選択時に表示するオブジェクトを指定します。")]
		GameObject m_activeObject;

		[SerializeField, Tooltip("【必須】アイテムの個数を表すバッジのスプライトを指定します。")]
		UISprite m_badgeSprite;

		[SerializeField, Tooltip("タブ選択時の前景色を指定します。")]
		Color m_activeForegroundColor = new Color( 1.0f, 0.784f, 0.0f );

		[SerializeField, Tooltip("タブ非選択時の前景色を指定します。")]
		Color m_inactiveForegroundColor = Color.white;

		[SerializeField, Tooltip("【必須】タブが表す内容の種類を指定します。")]
		TabType m_tabType = TabType.Unknown;

		/// <summary>
		/// Int32.MinValue makes the first real count differ and trigger a redraw; it is still ≤ 0,
		/// so the badge starts hidden.
		/// </summary>
		int m_badgeNumber = Int32.MinValue;


		/// <summary>
		/// タブが選択中か
		/// </summary>
		public bool IsSelected {
			get { return m_selected; }
			set {
				// Skips the redraw when the value is the same.
				if( m_selected != value )
				{
					m_selected = value;
					Refresh();
				}
			}
		}

		/// <summary>
		/// タブが表す内容の種類
		/// </summary>
		public TabType Type {
			get { return m_tabType; }
		}

		/// <summary>
		/// バッジに表示する数字
		/// </summary>
		public int BadgeNumber {
			get { return m_badgeNumber; }
			set {
				if( m_badgeNumber != value )
				{
					m_badgeNumber = value;
					Refresh();
				}
			}
		}

		void Start ()
		{
			Refresh();
		}

		void Refresh ()
		{
			// ボタンは選択状態中でなければ押していい
			m_button.isEnabled = !m_selected;

			// 文字の色
			foreach( var widget in m_widgets )
			{
				widget.color = IsSelected ? m_activeForegroundColor : m_inactiveForegroundColor;
			}

			// ボタン本体
			m_inactiveObject.SetActive( !m_selected );
			m_activeObject.SetActive( m_selected );

			// バッジ本体
			if( m_badgeNumber <= 0 )
			{
				m_badgeSprite.gameObject.SetActive( false );
			}
			else
			{
				m_badgeSprite.gameObject.SetActive( true );

				// バッジ内数字
				var text = m_badgeSprite.GetComponentInChildren<UILabel>();
				// "#,##0" groups thousands with the current culture's separator, so 12345 shows as
				// 12,345 under an English culture.
				text.text = m_badgeNumber.ToString( "#,##0" );
			}
		}
	}
}
