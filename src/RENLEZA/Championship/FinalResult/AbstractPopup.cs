using UnityEngine;

namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 大会の最終結果で順に出すポップアップの基底クラス
	/// </summary>
	public abstract class AbstractPopup : Popups.BlackWindowPopup
	{
		/// <summary>ポップアップの種類</summary>
		public abstract Kind PopupKind { get; }

		/// <summary>出す内容が無く、開かずに飛ばしたか</summary>
		public bool IsSkipped { get; private set; }

		/// <summary>
		/// 開かずに飛ばす。閉じた時と同じく Closed を知らせるので、見ている側は次へ進める。
		/// </summary>
		public void Skip()
		{
			IsSkipped = true;
			gameObject.SetActive(false);
			OnClosed();
		}
	}
}
