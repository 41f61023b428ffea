/*
 * Tints a UISprite by navigation state and sets this object's local position and scale through
 * write-only properties.
 */
using UnityEngine;

public class NavigationIconControl : MonoBehaviour
{
	// 操作するUI
	[SerializeField]
	[Header("色変更用の画像")]
	private UISprite	NavigationIcon	= null;

	// --------------------------------------------------
	// 色のパターン
	// --------------------------------------------------
	public enum eNavigation
	{
		NONE		= -1,

		ON,
		OFF,
		NOT_ACTION,
	}
	public eNavigation	IconColor
	{
		set
		{
			// NONE, or any unlisted value, leaves the current color unchanged.
			switch(value)
			{
				// ON.
				case eNavigation.ON:
					NavigationIcon.color = new Color(1f, 1f, 1f, 1f);
					break;

				// OFF.
				case eNavigation.OFF:
					// Halving the tint dims the sprite while keeping it opaque.
					NavigationIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
					break;

				// 押せない.
				case eNavigation.NOT_ACTION:
					// Zero alpha hides the icon instead of dimming it.
					NavigationIcon.color = new Color(0f, 0f, 0f, 0f);
					break;
			}
		}
	}

	// 座標
	public	Vector3	Position
	{
		set
		{
			// Local, so the position is relative to the parent transform.
			transform.localPosition = value;
		}
	}

	// 大きさ
	public	Vector3	Scale
	{
		set
		{
			transform.localScale = value;
		}
	}
}
