/*
 * Error kinds Non through Session take 0 to 4; Kind equals 5.
 */
namespace Network {
	public enum ErrorType {
		Non,
		Connect,
		Etc,
		Maintainance,
		Session,
		Kind
	}
}
