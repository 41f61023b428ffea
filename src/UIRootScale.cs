/*
 * Setup scales the object down by how much narrower the screen's aspect is than the base one. For
 * example, 720x1600 against 640x1136 gives 0.45 / 0.563 ≈ 0.80, and wider screens stay at 1.
 */
using UnityEngine;

/// <summary>
/// 基準の画面より横幅の狭い（縦長の）画面では、UI 全体を縮めて基準の幅が画面に収まるようにする
/// </summary>
public class UIRootScale : MonoBehaviour
{
	[SerializeField, Tooltip("基準の画面の幅")]
	private int m_baseWidth = 640;
	[SerializeField, Tooltip("基準の画面の高さ")]
	private int m_baseHeight = 1136;

	public void Setup()
	{
		if (Screen.height <= 0)
		{
			return;
		}
		float scale = ((float)Screen.width / Screen.height) / ((float)m_baseWidth / m_baseHeight);
		transform.localScale = Vector3.one * Mathf.Min(scale, 1f);
	}
}
