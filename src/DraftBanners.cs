/*
 * Holds one page of draft banners, their textures and the matching draw-count displays, with the
 * arrays meant to share one order. Paging moves a page off screen with SlideOut, which deactivates
 * it when the tween ends, and brings the next page in from the opposite side with SlideIn.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ドラフトのメインメニューのバナー一ページ分（バナーのボタン・画像と、引いた回数の表示）。
/// ページ送りで左右にスライドする
/// </summary>
public class DraftBanners : MonoBehaviour
{
	[SerializeField, Header("バナー（position_id の順）")]
	private UIButton[] m_buttons;
	[SerializeField]
	private UITexture[] m_textures;

	[SerializeField, Header("引いた回数の表示（バナーと同じ並び）")]
	private DraftScene.DraftCountAccess[] m_counts;

	[SerializeField, Header("スライドの幅と時間")]
	private float m_slideWidth = 640f;
	[SerializeField]
	private float m_slideDuration = 0.3f;

	/// <summary>このページのバナーの数</summary>
	public int Length
	{
		get { return m_buttons.Length; }
	}

	public IEnumerable<UIButton> Buttons
	{
		get { return m_buttons; }
	}

	public IEnumerable<UITexture> Textures
	{
		get { return m_textures; }
	}

	public DraftScene.DraftCountAccess[] Counts
	{
		get { return m_counts; }
	}

	public void Show()
	{
		gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>direction の向き（-1 左、1 右）へ画面外までスライドして隠れる</summary>
	public void SlideOut(float direction)
	{
		// With width 640, direction 1 tweens to x = 640 and direction -1 to x = -640.
		TweenPosition.Begin(gameObject, m_slideDuration, Vector3.right * m_slideWidth * direction).SetOnFinished(Hide);
	}

	/// <summary>direction と逆の画面外から中央へスライドして出る</summary>
	public void SlideIn(float direction)
	{
		gameObject.SetActive(true);
		// Direction 1 starts at x = -640, the side opposite the one SlideOut(1) leaves by.
		transform.localPosition = Vector3.left * m_slideWidth * direction;
		// TweenPosition.Begin reuses the object's tween, so this replaces a Hide left by an
		// earlier SlideOut that would otherwise deactivate the incoming page.
		TweenPosition.Begin(gameObject, m_slideDuration, Vector3.zero).SetOnFinished(delegate { });
	}
}
