/*
 * Draft limit kinds numbered 0 to 3, with None as default.
 */
namespace Network {
	public enum DraftLimitType
	{
		None,
		LimitUser,
		LimitNewComer,
		LimitGlobal,
	}
}
