/*
 * Slides a page to the local origin and back to wherever it sat when SlideIn last ran, then tells
 * the parent PlayOffScene to show Top; before any SlideIn that position is the zero vector.
 */
using UnityEngine;

/// <summary>
/// プレイオフ画面で右の画面外から出入りするページ（日程・報酬・カテゴリーなど）の基底
/// </summary>
public abstract class PlayOffSubPage : MonoBehaviour
{
	private const float SLIDE_DURATION = 0.3f;

	// しまっている時の位置
	private Vector3 m_hiddenPosition;

	/// <summary>画面外から中央へ出す</summary>
	protected void SlideIn()
	{
		m_hiddenPosition = transform.localPosition;
		TweenPosition.Begin(gameObject, SLIDE_DURATION, Vector3.zero);
	}

	/// <summary>戻る：ページをしまってプレイオフのトップへ</summary>
	public void OnBackButton()
	{
		TweenPosition.Begin(gameObject, SLIDE_DURATION, m_hiddenPosition);
		GetComponentInParent<PlayOffScene>().Show = PlayOffScene.ShowType.Top;
	}
}
