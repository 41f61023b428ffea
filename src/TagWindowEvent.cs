/*
 * Keeps one tag's selected mark visible and hides the marks of every other tag.
 */
using UnityEngine;

/// <summary>
/// タグ（見出しボタン）の付いたウィンドウ。選んだタグの印だけを出す。
/// </summary>
[RequireComponent(typeof(TweenPosition))]
public class TagWindowEvent : MonoBehaviour
{
	[SerializeField, Tooltip("タグごとの、選ばれている時に出す印")]
	private GameObject[] m_selectedMarks = new GameObject[0];

	/// <summary>タグを切り替える</summary>
	public void MainTagChange(int index)
	{
		for (int i = 0; i < m_selectedMarks.Length; ++i)
		{
			// An index outside the array, such as -1, hides every mark.
			m_selectedMarks[i].SetActive(i == index);
		}
	}
}
