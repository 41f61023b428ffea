/*
 * Two draft count kinds, implicitly numbered Single 0 and Multi 1.
 */
namespace Network {
	public enum DraftCountType {
		Single,
		Multi,
	}
}
