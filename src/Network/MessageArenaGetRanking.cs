/*
 * Requests one range of an arena group's ranking, bounded by RankStart and RankEnd, and reads back
 * the player's own rank, the listed users and the total user count. The three response fields are
 * read in order, and each value is stored as soon as it parses. A failure at a later key therefore
 * returns false with the earlier properties already filled.
 */
namespace Network
{
    public class MessageArenaGetRanking : Message
	{
		public MessageArenaGetRanking(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.ArenaGetRanking, callback, callbackError)
		{ }
		public int ArenaGroupId {get;set;}
		public int RankStart {get;set;}
		public int RankEnd {get;set;}

		public int UserRank { get; private set;}
		public System.Collections.Generic.List<ArenaRankingUserData> Users { get; private set;}
		public int UserCount { get; private set;}

        protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
        {

            url = GetUrlWithBaseParam(Command);
            // Int-typed dictionary, which fits because all three request values are ints.
            data = new System.Collections.Generic.Dictionary<string, int>();
			data["arena_group_id" ] = ArenaGroupId;
			data["rank_start" ] = RankStart;
			data["rank_end" ] = RankEnd;
            return true;
        }
        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if ( success == false)
                return false;

    		if ( GetData( data, "user_rank", out int userRank) == false)
				return false;
			UserRank = userRank;

			if ( GetData( data, "users", out System.Collections.Generic.List<ArenaRankingUserData> arenaRankingUserDatas) == false)
				return false;
			Users = arenaRankingUserDatas;

			if ( GetData( data, "user_count", out int userCount) == false)
				return false;
			UserCount = userCount;

            return true;
        }
    }
}
