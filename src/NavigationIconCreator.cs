/*
 * Builds a row of navigation dots centred on this object and lights the one for the current page;
 * Kill destroys the dots it made.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ページの数だけナビゲーションの点（NavigationIconControl）を横に並べ、今のページの点を点灯させる
/// </summary>
public class NavigationIconCreator : MonoBehaviour
{
	[SerializeField, Tooltip("点の元")]
	private GameObject	m_iconPrefab;
	[SerializeField, Tooltip("点の間隔")]
	private float		m_interval = 30f;

	private readonly List<GameObject> m_icons = new List<GameObject>();

	/// <summary>count 個の点を作り、先頭を点灯させる</summary>
	public void SetCreateNavigationIcon(int count)
	{
		for (int i = 0; i < count; ++i)
		{
			GameObject go = NGUITools.AddChild(gameObject, m_iconPrefab);
			go.name = "NavigationIcon_" + i;
			// Centres the row: with count 3 and interval 30, x is -30, 0 and 30.
			go.transform.localPosition = new Vector3((i - (count - 1) * 0.5f) * m_interval, 0f, 0f);
			m_icons.Add(go);
		}
		// With count 0 no dots exist and this call changes nothing.
		ChangeNavigationIcon(0);
	}

	/// <summary>index 番目の点だけを点灯させる</summary>
	public void ChangeNavigationIcon(int index)
	{
		for (int i = 0; i < m_icons.Count; ++i)
		{
			// Dots whose prefab lacks NavigationIconControl are skipped; an index out of range
			// turns every dot off.
			NavigationIconControl icon = m_icons[i].GetComponent<NavigationIconControl>();
			if (icon != null)
			{
				icon.IconColor = i == index ? NavigationIconControl.eNavigation.ON : NavigationIconControl.eNavigation.OFF;
			}
		}
	}

	/// <summary>点をすべて消す</summary>
	public void Kill()
	{
		foreach (GameObject icon in m_icons)
		{
			Destroy(icon);
		}
		m_icons.Clear();
	}
}
