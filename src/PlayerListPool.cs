/*
 * Wraps a pooled list view around a set of user players. Create copies the players into an array,
 * passes them to TeamUtility, fills the table view from TeamUtility's array and attaches the click
 * callback. Destroy undoes each of those steps. A created flag turns a repeated Create or Destroy
 * into a warning and no-op until the other call has run.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Network;

public class PlayerListPool
{
	#region Fields

	private readonly CListPoolCreator m_listPoolCreator;
	private readonly CListPoolCreator.InfiniteItemItemIsClicked m_onSelectCallback;
	private bool m_created;

	private UserPlayerData[] m_userPlayers;

	#endregion


	#region Constructor

	public PlayerListPool(CListPoolCreator listPoolCreator, CListPoolCreator.InfiniteItemItemIsClicked onSelectCallback)
	{
		m_listPoolCreator = listPoolCreator;
		m_onSelectCallback = onSelectCallback;
	}

	#endregion


	#region Properties

	public int ListItemCount
	{
		get { return m_listPoolCreator.ListCount; }
	}

	#endregion


	#region Initialization/Finalization Methods

	public void Create(IEnumerable<UserPlayerData> userPlayers, int initialPosition = 0)
	{
		if (m_created)
		{
			Debug.LogWarning("<color=yellow>選手一覧が既に作られているのにまた作ろうとした！</color>");
			return;
		}

		// Get reads from this array, so it only returns data between Create and Destroy, in the
		// order the caller supplied.
		m_userPlayers = userPlayers.ToArray();

		TeamUtility.SetAllUserPlayerData(m_userPlayers);
		
		m_listPoolCreator.initTableView(new ArrayList(TeamUtility._UserPlayerDataArray), null, initialPosition);
		m_listPoolCreator.InfiniteItemItemIsClickedEvent += m_onSelectCallback;

		m_created = true;
	}

	public void Destroy()
	{
		if (!m_created)
		{
			Debug.LogWarning("<color=yellow>選手一覧が作られていないのに破棄しようとした！</color>");
			return;
		}

		// Removes the same delegate that Create added, so a later Create does not attach it a
		// second time.
		m_listPoolCreator.InfiniteItemItemIsClickedEvent -= m_onSelectCallback;
		m_listPoolCreator.kill(true);

		TeamUtility.DataClear();

		// Cleared together with the flag, so Get after Destroy has no array to read.
		m_userPlayers = null;
		m_created = false;
	}

	public UserPlayerData Get(int index)
	{
		return m_userPlayers[index];
	}

	#endregion
}
