/*
 * Base class for lists built item by item. AddListItem makes an empty content object under the
 * container and asks the subclass to build the item view in it. The content is kept only if that
 * succeeds. ArrangeListItems repositions the contents and can reset the scroll view. Container
 * finds or adds a UIGrid, and subclasses may replace both the container and the reposition step.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 項目を一つずつ足していくリスト。
/// AddListItem で項目ごとに入れ物（content）を作り、派生クラスの CreateListContent にその下へ項目のオブジェクトを作らせる。
/// ArrangeListItems でグリッドに並べる。
/// </summary>
public abstract class ListAdapter<T> : MonoBehaviour
{
	[SerializeField]
	private UIScrollView	m_scrollView;
	[SerializeField]
	private UIGrid			m_grid;

	private readonly List<GameObject> m_contents = new List<GameObject>();
	private bool m_isScrollViewResetOnReposition;

	/// <summary>項目を足せる状態か（並べる入れ物があるか）</summary>
	public bool IsInitialized
	{
		get { return Container != null; }
	}

	/// <summary>項目の数</summary>
	public int ItemCount
	{
		get { return m_contents.Count; }
	}

	/// <summary>項目の入れ物を並べる親</summary>
	protected virtual GameObject Container
	{
		get
		{
			if (m_grid == null)
			{
				m_grid = GetComponentInChildren<UIGrid>();
				if (m_grid == null)
				{
					m_grid = gameObject.AddComponent<UIGrid>();
				}
			}
			return m_grid.gameObject;
		}
	}

	/// <summary>content の下に item の表示を作って返す。作れなければ null。</summary>
	public abstract GameObject CreateListContent(GameObject content, T item);

	/// <summary>項目を足す。表示が作れなければ何も足さずに false。</summary>
	public bool AddListItem(T item)
	{
		// Names use the current count, e.g. Content_0, Content_1; after a failed add, the next
		// content reuses that number.
		var content = new GameObject("Content_" + m_contents.Count);
		content.transform.parent = Container.transform;
		content.transform.localPosition = Vector3.zero;
		content.transform.localScale = Vector3.one;
		content.layer = Container.layer;
		if (CreateListContent(content, item) == null)
		{
			// A failed content is destroyed and not counted, so the indices used by GetListContent
			// stay contiguous.
			Destroy(content);
			return false;
		}
		m_contents.Add(content);
		return true;
	}

	public GameObject GetListContent(int index)
	{
		// Throws for an index outside 0 to ItemCount minus 1.
		return m_contents[index];
	}

	/// <summary>項目を並べ直す</summary>
	public void ArrangeListItems()
	{
		Reposition();
		if (m_isScrollViewResetOnReposition && m_scrollView != null)
		{
			m_scrollView.ResetPosition();
		}
	}

	/// <summary>並べ直した時にスクロール位置を先頭へ戻すか</summary>
	public void SetScrollViewResetOnReposition(bool isReset)
	{
		m_isScrollViewResetOnReposition = isReset;
	}

	/// <summary>項目をすべて消す</summary>
	public void DestroyList()
	{
		// Destroy takes effect later in the frame, but the list is cleared at once, so ItemCount
		// is 0 right after this call.
		foreach (var content in m_contents)
		{
			Destroy(content);
		}
		m_contents.Clear();
	}

	protected virtual void Reposition()
	{
		// Expects a UIGrid on the container; a subclass with a different container overrides this.
		Container.GetComponent<UIGrid>().Reposition();
	}
}
