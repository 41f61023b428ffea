/*
 * Displays one ListData's item name, count and icon, and on click passes that same data to the
 * adapter's popup through SelectItem; Setup must run before a click, since the click uses the
 * stored adapter.
 */
using UnityEngine;

namespace Popups.SelectItemToUse
{
	/// <summary>
	/// アイテム選択リストの一項目。アイテムの名前・所持数・アイコンを出し、押されるとポップアップでそのアイテムを選ぶ。
	/// </summary>
	public class ListAdapterItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel		m_nameLabel;
		[SerializeField]
		private UILabel		m_countLabel;
		[SerializeField]
		private UITexture	m_iconTexture;
		[SerializeField, Tooltip("選ばれている時に出すオブジェクト")]
		private GameObject	m_highlight;

		private ListAdapter				m_adapter;
		private ListAdapter.ListData	m_data;

		/// <summary>リストの中の位置</summary>
		public int Index { get; set; }

		/// <summary>選ばれている表示にするか</summary>
		public bool IsHighlighted
		{
			get { return m_highlight.activeSelf; }
			set { m_highlight.SetActive(value); }
		}

		public void Setup(ListAdapter adapter, ListAdapter.ListData data)
		{
			m_adapter = adapter;
			m_data = data;
			m_nameLabel.text = data.Item.name;
			m_countLabel.text = data.Item.cnt.ToString();
			ItemUtility.UpdateItemIcon(m_iconTexture, data.Item.icon);
		}

		/// <summary>
		/// Reached through NGUI's OnClick message to this object; nothing here wires a callback.
		/// </summary>
		private void OnClick()
		{
			m_adapter.Popup.SelectItem(m_data);
		}
	}
}
