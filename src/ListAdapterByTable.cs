/*
 * Uses a found or added UITable as the container instead of a grid. Repositioning is requested by
 * setting repositionNow rather than by calling a method.
 */
using UnityEngine;

/// <summary>
/// 項目の高さがまちまちなリスト。項目の入れ物を UITable で並べる。
/// </summary>
public abstract class ListAdapterByTable<T> : ListAdapter<T>
{
	[SerializeField]
	private UITable m_table;

	protected override GameObject Container
	{
		get
		{
			if (m_table == null)
			{
				m_table = GetComponentInChildren<UITable>();
				if (m_table == null)
				{
					m_table = gameObject.AddComponent<UITable>();
				}
			}
			return m_table.gameObject;
		}
	}

	protected override void Reposition()
	{
		Container.GetComponent<UITable>().repositionNow = true;
	}
}
