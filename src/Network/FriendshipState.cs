/*
 * Six friendship states, numbered from Owner 0 to BlackList_Registered 5.
 */
namespace Network {
	public enum FriendshipState
	{
		Owner,
		Proposing,
		Proposed,
		Friends,
		BlackList_Register,
		BlackList_Registered
	}
}
