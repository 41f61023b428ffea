/*
 * Identifies scroll textures, numbered from 1, so zero matches no member.
 */
namespace Scroll
{
	public enum TEXTURE_ID
	{
		NBA = 1, // 1
		CLUTCH_TIME, // 2
		CHAMPIONS_WIN, // 3
		DRAFT_PRODUCTION1, // 4 ドラフトプロダクション1
		DRAFT_PRODUCTION2, // 5 ドラフトプロダクション2
		ALL_STAR, // 6
	}
}
