/*
 * Holds the paging state and counts of one delivery box tab and declares the filter and server
 * calls each tab implements. Subclasses set TotalPageCount and TotalItemCount from replies and
 * call EndCommunication on success. ErrorOnCommunication calls it on failure before showing the
 * error, so OnEndCommunication subscribers hear of both outcomes.
 */
using System;
using System.Collections.Generic;
using Network;

namespace RENLEZA.DeliveryBox
{
	/// <summary>
	/// 受け取りボックスのタブ一つ分の一覧（ページ送り、絞り込み、サーバーとの通信）。
	/// </summary>
	public abstract class ViewListBasic
	{
		protected ViewListBasic( Model model )
		{
			Model = model;
		}

		/// <summary>通信が終わった時に呼ばれる</summary>
		public event Action OnEndCommunication;

		#region Properties

		/// <summary>この一覧を持つモデル</summary>
		public Model Model { get; private set; }

		/// <summary>未受け取り一覧か受け取り履歴か</summary>
		public ViewType ViewType { get; set; }

		/// <summary>今のページ（0 から）</summary>
		public int CurrentPageIndex { get; set; }

		/// <summary>ページ数（サーバーの答え）</summary>
		public int TotalPageCount { get; set; }

		/// <summary>今の絞り込みでの全件数（サーバーの答え）</summary>
		public int TotalItemCount { get; set; }

		/// <summary>今のページにある件数</summary>
		public abstract int ItemCount { get; }

		public bool IsNextPageEnabled
		{
			// With TotalPageCount 3, page index 1 allows next (2 < 3) but index 2 does not; a
			// count of 0 disables it.
			get { return CurrentPageIndex + 1 < TotalPageCount; }
		}

		public bool IsPreviousPageEnabled
		{
			get { return CurrentPageIndex > 0; }
		}

		/// <summary>一括受け取りできるか（未受け取り一覧に何かあり、通信中でない）</summary>
		public bool IsAllGettingEnabled
		{
			// Reads the model's shared busy flag, so a request from any tab disables bulk
			// receiving here too.
			get { return ViewType == ViewType.NotReceived && ItemCount > 0 && !Model.IsCommunicating; }
		}

		public abstract int FilterValue { get; }
		public abstract string ListName { get; }
		public abstract string TitleText { get; }
		public abstract string NoItemsText { get; }

		#endregion

		#region Abstract methods

		/// <summary>絞り込みの名前一覧（並びは絞り込みの値の順）</summary>
		public abstract List<string> GetFilterTypeNames();
		public abstract void SetFilter( string newFilterName );
		public abstract void CommunicateToGetNotReceivedList();
		public abstract void CommunicateToGetHistory();
		public abstract void CommunicateToAcquire( int[] deliveryIds );
		public abstract void CommunicateToAcquire( string[] deliveryIds );
		public abstract void CommunicateToAcquireAll();
		public abstract void CommunicateToTransfer( int[] deliveryIds );

		#endregion

		/// <summary>通信が終わったことを知らせる</summary>
		protected void EndCommunication()
		{
			// With no subscriber there is nothing to notify.
			if (OnEndCommunication != null)
			{
				OnEndCommunication();
			}
		}

		/// <summary>通信エラー。画面にエラーを出す。</summary>
		protected bool ErrorOnCommunication( Message message, ErrorType error, StatusCode status )
		{
			// Listeners are told first so their waiting state ends before the error is shown; the
			// result is whatever ShowError returns for the status.
			EndCommunication();
			return Model.Scene.View.ShowError( status );
		}
	}
}
