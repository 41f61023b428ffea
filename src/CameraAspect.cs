/*
 * Fits a camera's viewport to a fixed width-to-height ratio and bands the remainder.
 */
using UnityEngine;

/// <summary>
/// カメラの描画範囲を基準の縦横比に合わせ、余る分を上下（または左右）の帯にする
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraAspect : MonoBehaviour
{
	[SerializeField, Tooltip("基準の縦横比（幅 / 高さ）")]
	private float m_aspect = 640f / 1136f;

	public void SetAspect()
	{
		if (Screen.height <= 0)
		{
			return;
		}
		// A 640x960 screen gives scale ≈ 1.18, so the viewport width is ≈ 0.85, centred at x ≈
		// 0.077, with bands at the sides.
		float scale = ((float)Screen.width / Screen.height) / m_aspect;
		GetComponent<Camera>().rect = scale < 1f
			? new Rect(0f, (1f - scale) / 2f, 1f, scale)
			: new Rect((1f - 1f / scale) / 2f, 0f, 1f / scale, 1f);
	}

	/// <summary>画面全体に描画する状態に戻す</summary>
	public void Reset()
	{
		GetComponent<Camera>().rect = new Rect(0f, 0f, 1f, 1f);
	}
}
