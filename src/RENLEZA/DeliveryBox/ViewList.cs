/*
 * Keeps the rows of a delivery box tab's current page in one list that the typed subclasses fill
 * and read, and reports its size as ItemCount.
 */
using System.Collections.Generic;

namespace RENLEZA.DeliveryBox
{
	/// <summary>
	/// 項目の型を持つ一覧。今のページの項目を Items に持つ。
	/// </summary>
	public abstract class ViewList<T> : ViewListBasic
	{
		private readonly List<T> m_items = new List<T>();

		protected ViewList( Model model ) : base( model )
		{
		}

		/// <summary>今のページの項目</summary>
		public List<T> Items
		{
			get { return m_items; }
		}

		public override int ItemCount
		{
			get { return m_items.Count; }
		}

		/// <summary>
		/// Appends without clearing, so RemoveAll has to run first when a new page replaces the old
		/// one.
		/// </summary>
		public void Add( IEnumerable<T> items )
		{
			m_items.AddRange( items );
		}

		public void RemoveAll()
		{
			m_items.Clear();
		}
	}
}
