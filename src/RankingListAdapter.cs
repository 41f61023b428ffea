/*
 * Builds ranking list rows for a table-based list. Each entry pairs a prefab with a setup
 * callback, and AddItem queues one through the base class. CreateListContent later clones that
 * prefab under the list's content object and hands the clone to the callback.
 */
using System;
using UnityEngine;

/// <summary>
/// レイド・アリーナのランキング系リストの共通アダプター。
/// 項目ごとにプレハブを複製し、初期化の処理に渡して並べる
/// </summary>
public class RankingListAdapter : ListAdapterByTable<RankingListAdapter.ListItem>
{
	public class ListItem
	{
		public GameObject prefab;				//!< 項目のプレハブ
		public Action<GameObject> setup;		//!< 複製した項目の初期化
	}

	/// <summary>prefab の複製を setup で初期化する項目を足す</summary>
	protected bool AddItem(GameObject _prefab, Action<GameObject> _setup)
	{
		return AddListItem(new ListItem { prefab = _prefab, setup = _setup });
	}

	public override GameObject CreateListContent(GameObject _content, ListItem _item)
	{
		// The clone is activated right away, so a prefab kept inactive as a template still yields
		// a visible row.
		GameObject obj = (GameObject)GameObject.Instantiate(_item.prefab);
		obj.SetActive(true);
		obj.transform.parent = _content.transform;
		// Setting parent keeps the world transform, so local position and scale are reset here to
		// put the row at the content origin at unit size.
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		// setup runs last, after the row is placed, and receives the clone rather than the prefab.
		_item.setup(obj);
		return obj;
	}
}
