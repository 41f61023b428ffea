/*
 * Builds the item list of the item-selection popup. AddItem wraps each ItemData in a ListData
 * whose Index is the item count before it is added, so the first item gets 0. CreateListContent
 * instantiates the row prefab under the content object and sets the row up with this adapter.
 * RefreshList shows the placeholder object when the list is empty and then rearranges the rows.
 */
using Network;
using UnityEngine;

namespace Popups.SelectItemToUse
{
	public class ListAdapter : global::ListAdapter<ListAdapter.ListData>
	{
		[System.Serializable]
		public class ListData
		{
			public int Index { get; set; }
			public ItemData Item { get; set; }
		}

		/// <summary>
		/// アイテムリスト項目のプレハブ
		/// </summary>
		[SerializeField]
		[Tooltip("アイテムリスト項目のプレハブ")]
		private GameObject m_listItemPrefab;

		/// <summary>
		/// アイテムリストに項目がひとつも無い場合に表示するオブジェクト
		/// </summary>
		[SerializeField]
		[Tooltip("アイテムリストに項目がひとつも無い場合に表示するオブジェクト")]
		private GameObject m_noItemsObject;

		public Popup Popup { get; set; }

		public override GameObject CreateListContent(GameObject content, ListData item)
		{
			// When instantiation yields no GameObject, null is returned and no row is set up.
			var go = Instantiate(m_listItemPrefab) as GameObject;
			if (go == null)
			{
				return null;
			}
			
			var t = go.transform;
			// Parented under the content with zero position and unit scale so ArrangeListItems
			// controls the layout.
			t.parent = content.transform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
			
			var listItemItem = go.GetComponent<ListAdapterItem>();
			listItemItem.Setup(this, item);
			// The row index is the adapter's ItemCount at the moment the row is created.
			listItemItem.Index = ItemCount;
			return go;
		}
		
		public void AddItem(ItemData item)
		{
			AddListItem(new ListData
			                   {
				                   Index = ItemCount,
								   Item = item
							   });
		}

		public void RefreshList()
		{
			if (m_noItemsObject != null)
			{
				// The placeholder shows when ItemCount is 0 or less and hides otherwise.
				m_noItemsObject.SetActive(ItemCount <= 0);
			}

			ArrangeListItems();
		}
	}
}
