/*
 * Keeps a fixed pool of row objects for a scrolling list. Data is flattened into an entry list
 * with section headers inserted, and refreshTableView fills the pool slots with a consecutive
 * window of entries. Rows that report themselves invisible are moved to the other end of that
 * window. Slot state lives in m_slotEntries, indexed like m_itemPool. Each row's y is its entry
 * index times the cell height, and Update repositions every row once after each refresh or
 * rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*!
 *  @brief 使い回しリストの作成
 *
 *  表示に要る数だけ行（m_itemPrefab の複製）を作り、データを並び順に詰める。
 *  行が見えなくなると（itemIsInvisible）反対側の端へ回し、次のデータで詰め直す。
 *  行は CListBaseObj を持ち、setUpListData に自分のデータを受け取る。
 *  見出しの位置（データ番号）を渡すと、その前に見出し行（m_sectionPrefab、データは見出しの番号）を挟む。
 */
public class CListPoolCreator : MonoBehaviour
{
	// Delegates
	public delegate void InfiniteItemItemIsClicked(int in_index);
	public delegate void InfiniteItemItemIsButtonPush();
	public delegate void InfiniteItemItemIsDrag(int in_index, Vector2 in_delta);

	// Events
	public event InfiniteItemItemIsClicked InfiniteItemItemIsClickedEvent;
	public event InfiniteItemItemIsButtonPush InfiniteItemItemIsButtonPushEvent;
	public event InfiniteItemItemIsDrag InfiniteItemItemIsDragEvent;

	[SerializeField]
	private GameObject		m_itemPrefab = null;		//!< 行の元
	[SerializeField]
	private GameObject		m_sectionPrefab = null;		//!< 見出し行の元
	[SerializeField]
	private UIScrollView	m_scrollView = null;
	[SerializeField]
	private GameObject		m_table = null;				//!< 行の親（無ければ自分）
	[SerializeField]
	private int				m_poolCount = 10;			//!< 作る行の数（ExtraBuffer を足す）
	[SerializeField]
	private float			m_cellHeight = 0f;			//!< 行の高さ（0 なら元の BoxCollider の高さ）

	/// <summary>並び順の行（データ番号と見出しかどうか）</summary>
	private struct Entry
	{
		/// <summary>
		/// In a section entry, data and index both hold the section's ordinal, counted from 0.
		/// </summary>
		public object	data;
		public int		index;
		public bool		isSection;
	}

	/// <summary>
	/// m_itemPool and m_slotEntries grow and clear together, so a slot number indexes both lists.
	/// </summary>
	private readonly List<Transform>	m_itemPool = new List<Transform>();
	private readonly List<int>			m_slotEntries = new List<int>();	// 行ごとの表示中の Entry 番号（-1 は空き）
	private readonly List<object>		m_original = new List<object>();
	/// <summary>
	/// Flattened order: a header directly precedes each listed data index. Data 0 to 4 with
	/// sections at 0 and 3 becomes S0, D0, D1, D2, S1, D3, D4.
	/// </summary>
	private readonly List<Entry>		m_entries = new List<Entry>();
	private List<int>					m_sectionIndices;
	private int		m_startIndex;
	private int		m_selectSlot = -1;
	private bool	m_isScrollBarTouch;
	/// <summary>
	/// Decides whether each row's CListBaseObj component is enabled when it is filled.
	/// </summary>
	private bool	m_isVisibleOptimize = true;

	#region Properties

	public List<Transform> ItemPool
	{
		get { return m_itemPool; }
	}

	public UIScrollView ScrollView
	{
		get { return m_scrollView; }
	}

	public GameObject Table
	{
		get { return m_table != null ? m_table : gameObject; }
	}

	/// <summary>データの数（見出しは数えない）</summary>
	public int ListCount
	{
		get { return m_original.Count; }
	}

	/// <summary>行の数に足す数</summary>
	public int ExtraBuffer { get; set; }

	/// <summary>並べ直しを終えて行が置かれたか（並べ直した次のフレームで真になる）</summary>
	public bool IsFinishedRefresh { get; private set; }

	public float CellHegiht
	{
		get
		{
			// Measured from the prefab's BoxCollider on first read and cached. Without a collider
			// it stays 0, and every row stacks at the same y.
			if (m_cellHeight <= 0f && m_itemPrefab != null)
			{
				var box = m_itemPrefab.GetComponent<BoxCollider>();
				if (box != null)
				{
					m_cellHeight = box.size.y;
				}
			}
			return m_cellHeight;
		}
	}

	public bool IsScrollBarTouch
	{
		get { return m_isScrollBarTouch; }
		set
		{
			m_isScrollBarTouch = value;
			foreach (var item in m_itemPool)
			{
				var obj = item != null ? item.GetComponent<CListBaseObj>() : null;
				if (obj != null)
				{
					obj.SetScrollBarTouch(value);
				}
			}
		}
	}

	#endregion

	#region 作成・破棄

	/*!
	 * @brief リストを作る
	 * @param in_data 行のデータ
	 * @param in_sectionIndices 見出しを挟むデータ番号
	 * @param in_startIndex 先頭に出すデータ番号
	 */
	public void initTableView(ICollection in_data, List<int> in_sectionIndices = null, int in_startIndex = 0)
	{
		m_sectionIndices = in_sectionIndices;
		m_startIndex = in_startIndex;
		setOriginalData(in_data, true);
	}

	/// <summary>データを差し替える。in_isRefresh が真ならすぐに並べ直す。</summary>
	public void setOriginalData(ICollection in_data, bool in_isRefresh)
	{
		m_original.Clear();
		foreach (object o in in_data)
		{
			m_original.Add(o);
		}
		BuildEntries();
		if (in_isRefresh)
		{
			refreshTableView();
		}
	}

	public void setSectionIndices(List<int> in_sectionIndices)
	{
		m_sectionIndices = in_sectionIndices;
		BuildEntries();
	}

	/// <summary>指定したデータ番号が先頭に来るように並べ直す</summary>
	public void setStartIndex(int in_startIndex)
	{
		m_startIndex = in_startIndex;
		refreshTableView();
	}

	/// <summary>今のデータで行を詰め直す</summary>
	public void refreshTableView()
	{
		IsFinishedRefresh = false;
		// Slots are capped at the entry count: 4 entries with a pool of 10 fill 4 slots.
		int count = System.Math.Min(m_entries.Count, m_poolCount + ExtraBuffer);
		while (m_itemPool.Count < count)
		{
			m_itemPool.Add(null);
			m_slotEntries.Add(-1);
		}
		// FindIndex returns -1 for a data index that is not present; the clamp below then starts
		// the window at 0.
		int start = EntryOf(m_startIndex);
		// 先頭のデータの見出しも出す
		if (start > 0 && m_entries[start - 1].isSection)
		{
			--start;
		}
		// The window never runs past the end: with 30 entries and 12 slots, a start of 25 becomes
		// 18.
		start = System.Math.Max(0, System.Math.Min(start, m_entries.Count - count));
		for (int slot = 0; slot < m_itemPool.Count; ++slot)
		{
			// Slots beyond the count, left from a larger earlier list, are hidden rather than
			// destroyed.
			Fill(slot, slot < count ? start + slot : -1);
		}
	}

	/// <summary>行を片付ける。isMemoryRelease が真なら行を破棄し、偽なら隠して次に使う。</summary>
	public void kill(bool isMemoryRelease = false)
	{
		for (int slot = 0; slot < m_itemPool.Count; ++slot)
		{
			// Without release, rows are only hidden and stay in the pool for the next refresh. The
			// data and entries are cleared in both cases.
			if (isMemoryRelease && m_itemPool[slot] != null)
			{
				Destroy(m_itemPool[slot].gameObject);
			}
			else
			{
				Fill(slot, -1);
			}
		}
		if (isMemoryRelease)
		{
			m_itemPool.Clear();
			m_slotEntries.Clear();
		}
		m_original.Clear();
		m_entries.Clear();
		m_selectSlot = -1;
	}

	private void BuildEntries()
	{
		m_entries.Clear();
		int section = 0;
		for (int i = 0; i < m_original.Count; ++i)
		{
			// Contains means a repeated index adds only one header, and an index past the data
			// count adds none.
			if (m_sectionIndices != null && m_sectionIndices.Contains(i))
			{
				m_entries.Add(new Entry { data = section, index = section, isSection = true });
				++section;
			}
			m_entries.Add(new Entry { data = m_original[i], index = i });
		}
		// Marking the list unfinished makes Update reposition the rows on the next frame, even
		// when no refresh follows.
		IsFinishedRefresh = false;
	}

	private int EntryOf(int dataIndex)
	{
		return m_entries.FindIndex(e => !e.isSection && e.index == dataIndex);
	}

	/// <summary>行 slot に Entry entry を出す（-1 なら隠す）</summary>
	private void Fill(int slot, int entry)
	{
		// The slot keeps the entry only if it is valid; otherwise -1 is recorded and the row is
		// hidden.
		m_slotEntries[slot] = entry;
		Transform row = m_itemPool[slot];
		if (entry < 0 || entry >= m_entries.Count)
		{
			m_slotEntries[slot] = -1;
			if (row != null)
			{
				row.gameObject.SetActive(false);
			}
			return;
		}

		Entry e = m_entries[entry];
		string rowName = (e.isSection ? "Section_" : "Item_") + e.index;
		// 種類が違う行は作り直す
		if (row != null && row.name.StartsWith("Section_") != e.isSection)
		{
			Destroy(row.gameObject);
			row = null;
		}
		if (row == null)
		{
			GameObject prefab = e.isSection ? m_sectionPrefab : m_itemPrefab;
			// With no prefab assigned, a bare GameObject is used. It has no CListBaseObj, so it
			// receives no data.
			row = (prefab != null ? NGUITools.AddChild(Table, prefab) : new GameObject()).transform;
			row.parent = Table.transform;
			m_itemPool[slot] = row;
		}
		row.name = rowName;
		// Rows sit at y = −entry × cell height, so entry 5 with a height of 100 lands at −500.
		// Section rows take the same height.
		row.localPosition = new Vector3(0f, -entry * CellHegiht, 0f);
		row.gameObject.SetActive(true);

		var obj = row.GetComponent<CListBaseObj>();
		if (obj != null)
		{
			obj.ListCreator = this;
			obj.ItemNumber = slot;
			// Sections report a data index of −1, so they match no click and no data lookup.
			obj.ItemDataIndex = e.isSection ? -1 : e.index;
			obj.BasePanel = m_scrollView != null ? m_scrollView.panel : null;
			obj.enabled = m_isVisibleOptimize;
			obj.SetScrollBarTouch(m_isScrollBarTouch);
			obj.setUpListData(e.data);
		}
	}

	#endregion

	#region 行からの通知

	/// <summary>行がクリックされた（データ番号）</summary>
	public void itemClicked(int in_index)
	{
		m_selectSlot = -1;
		for (int slot = 0; slot < m_slotEntries.Count; ++slot)
		{
			int entry = m_slotEntries[slot];
			// Matches by data index. If no slot shows that index, nothing is selected, but the
			// event still fires.
			if (entry >= 0 && !m_entries[entry].isSection && m_entries[entry].index == in_index)
			{
				m_selectSlot = slot;
			}
		}
		if (InfiniteItemItemIsClickedEvent != null)
		{
			InfiniteItemItemIsClickedEvent(in_index);
		}
	}

	/// <summary>行の中のボタンが押された</summary>
	public void itemIsPushButton()
	{
		if (InfiniteItemItemIsButtonPushEvent != null)
		{
			InfiniteItemItemIsButtonPushEvent();
		}
	}

	/// <summary>行が横にドラッグされた（-1 でドラッグ終わり）</summary>
	public void itemIsDrag(int in_index, Vector2 in_delta)
	{
		if (InfiniteItemItemIsDragEvent != null)
		{
			InfiniteItemItemIsDragEvent(in_index, in_delta);
		}
	}

	/// <summary>行が見えなくなった。端の行なら反対側の端へ回して次のデータを詰める。</summary>
	public void itemIsInvisible(int in_itemNumber)
	{
		if (in_itemNumber < 0 || in_itemNumber >= m_slotEntries.Count || m_slotEntries[in_itemNumber] < 0)
		{
			return;
		}
		// Only the slot holding the lowest or highest shown entry is recycled. If the row for
		// entry 3 leaves while 3 to 12 are shown, it takes entry 13. A middle row, or an end with
		// nothing beyond it, is left alone.
		int min = int.MaxValue;
		int max = -1;
		foreach (int entry in m_slotEntries)
		{
			if (entry >= 0)
			{
				min = System.Math.Min(min, entry);
				max = System.Math.Max(max, entry);
			}
		}
		int current = m_slotEntries[in_itemNumber];
		if (current == min && max + 1 < m_entries.Count)
		{
			Fill(in_itemNumber, max + 1);
		}
		else if (current == max && min > 0)
		{
			Fill(in_itemNumber, min - 1);
		}
	}

	#endregion

	/// <summary>最後にクリックされた行</summary>
	public GameObject getSelectObject()
	{
		// Null when nothing was selected or the selected row was destroyed.
		return m_selectSlot >= 0 && m_itemPool[m_selectSlot] != null ? m_itemPool[m_selectSlot].gameObject : null;
	}

	/// <summary>選んでいる行をデータで詰め直す</summary>
	public void RefreshSelectItem()
	{
		if (m_selectSlot >= 0)
		{
			// Refills the selected slot from its current entry, so changes made to that data
			// object show up.
			Fill(m_selectSlot, m_slotEntries[m_selectSlot]);
		}
	}

	/// <summary>行を並び位置に置き直す</summary>
	public void CallRepositionList()
	{
		for (int slot = 0; slot < m_itemPool.Count; ++slot)
		{
			if (m_itemPool[slot] != null && m_slotEntries[slot] >= 0)
			{
				// Uses each slot's current entry, so rows moved by itemIsInvisible also land at
				// the right y.
				m_itemPool[slot].localPosition = new Vector3(0f, -m_slotEntries[slot] * CellHegiht, 0f);
			}
		}
	}

	/// <summary>行ごとの見え隠れの確認を使うか</summary>
	public void SetListVisibleOptimize(bool in_isEnable)
	{
		// Applies to existing rows now, and to rows filled later through Fill.
		m_isVisibleOptimize = in_isEnable;
		foreach (var item in m_itemPool)
		{
			var obj = item != null ? item.GetComponent<CListBaseObj>() : null;
			if (obj != null)
			{
				obj.enabled = in_isEnable;
			}
		}
	}

	private void Update()
	{
		// Runs once per rebuild or refresh, on the next frame, which is when IsFinishedRefresh
		// turns true.
		if (!IsFinishedRefresh)
		{
			CallRepositionList();
			IsFinishedRefresh = true;
		}
	}
}
