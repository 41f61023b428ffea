/*
 * Event data carrying a value's old and new state. Both are set once in the constructor.
 */
using System;

namespace RENLEZA
{
	/// <summary>
	/// 値が変わったことを知らせるイベントの引数（変わる前と後の値）
	/// </summary>
	public class BeforeAfterEventArgs<T> : EventArgs
	{
		public BeforeAfterEventArgs(T from, T to)
		{
			From = from;
			To = to;
		}

		/// <summary>変わる前の値</summary>
		public T From { get; private set; }

		/// <summary>変わった後の値</summary>
		public T To { get; private set; }
	}
}
