/*
 * Base class for each tab's panel. ArenaRankingView starts Setup as a coroutine with the group ID
 * and checks IsBusy before switching tabs or going back.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// アリーナランキングのタブごとのサブビュー
/// </summary>
public abstract class ArenaRankingSubView : MonoBehaviour
{
	[SerializeField]
	private ArenaRankingView m_parentView;

	protected ArenaRankingView ParentView
	{
		get { return m_parentView; }
	}

	/// <summary>
	/// Setup や追加の通信をしている間 true
	/// </summary>
	public bool IsBusy { get; protected set; }

	public abstract IEnumerator Setup(int _arenaGroupId);
}
