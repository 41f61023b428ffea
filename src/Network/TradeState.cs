/*
 * Thirteen trade states numbered 0 to 12; NotAvailable is default.
 */
namespace Network {
	public enum TradeState
	{
		NotAvailable,
		Proposing,
		Proposed,
		Replying,
		Replied,
		Accepted,
		Aborted,
		Declined,
		Withdrawed,
		Available,
		TradableLimitOver,
		ConcludeOver,
		ReceiveOver,
	}
}
