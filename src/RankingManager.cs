/*
 * Shows and hides one ranking window: the top-ranking button activates it, the back button
 * deactivates it, and no other state is kept.
 */
using UnityEngine;

/// <summary>
/// 大会のランキング画面の出し入れ
/// </summary>
public class RankingManager : MonoBehaviour
{
	[SerializeField, Tooltip("ランキングのウィンドウ")]
	private GameObject m_rankingWindow;

	/// <summary>上位ランキングを開く</summary>
	public void OnClickTopRankingButton()
	{
		m_rankingWindow.SetActive(true);
	}

	/// <summary>戻る：ランキングを閉じる</summary>
	public void OnBackButton()
	{
		m_rankingWindow.SetActive(false);
	}
}
