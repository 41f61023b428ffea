/*
 * Award popup for near-MVP players, identified by its NearMvp popup kind.
 */
namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 惜しいトップ選手の表彰ポップアップの制御を行います．
	/// </summary>
	public sealed class NearMvpPopup : MvpAwardsPopup
	{
		public override Kind PopupKind
		{
			get
			{
				return Kind.NearMvp;
			}
		}
	}
}
