namespace Util
{
	/// <summary>
	/// 並べ替えの一つの基準（キーを取り出す関数と向き）
	/// </summary>
	public class LinqSorter<T>
	{
		/// <summary>並べ替えのキー</summary>
		public SorterFunc<T> func;

		/// <summary>並べる向き</summary>
		public SortOrder order = SortOrder.Ascending;
	}
}
