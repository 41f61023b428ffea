/*
 * Entry states numbered 0 to 3; default(EntryStatus) is CannotEntry, not NoEntry.
 */
namespace Network {
	public enum EntryStatus {
		CannotEntry,
		NoEntry,
		Entried,
		Finished,
	}
}
