/*
 * Requires implementers to expose two read-only integers, TotalCnt and MaxPage.
 */
namespace Network {
	public interface IPagenation {
		int TotalCnt { get; }
		int MaxPage { get; }
	}
}
