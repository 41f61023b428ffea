/*
 * Moves a label left at a fixed speed every frame and wraps it back to the right edge.
 */
using UnityEngine;

/// <summary>
/// 横に流れ続ける文章（マーキー）。左端から出切ったら右端へ戻る。
/// </summary>
public class TextScroll : MonoBehaviour
{
	[SerializeField]
	private UILabel	m_label;
	[SerializeField, Tooltip("1 秒に流れる距離")]
	private float	m_speed = 100f;
	[SerializeField, Tooltip("流す幅（右端から左端まで）")]
	private float	m_width = 640f;

	private void Update()
	{
		Vector3 position = m_label.transform.localPosition;
		position.x -= m_speed * Time.deltaTime;
		// With a width of 640 and a label width of 200, x jumps to 320 once it drops below -520.
		if (position.x < -m_width / 2f - m_label.width)
		{
			position.x = m_width / 2f;
		}
		m_label.transform.localPosition = position;
	}
}
