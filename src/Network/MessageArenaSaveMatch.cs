/*
 * Reports a finished arena match and applies its results. SendContent posts the transaction id,
 * both scores and the ids of the players used. CallbackNetworkContent then reads point totals, the
 * grade-up flag, award lists, the gacha ticket award, the updated user, players and grade in a
 * fixed order, returning false at the first field that fails. While parsing, it also adds the
 * ticket award to the shared item stacks in GameStateManager.
 */
namespace Network
{
    public class MessageArenaSaveMatch : Message 
	{
		public MessageArenaSaveMatch(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.ArenaSaveMatch, callback, callbackError)
        { }
		public string TransactionId { get; set; }
		public int UserScore {get;set;}
		public int OpponentScore {get;set;}
		public System.Collections.Generic.List<int> MatchPlayers {get;set;}
		public int BeforeTotalPoint { get; private set;}
		public int AfterTotalPoint { get; private set;}
		public bool IsGradeUp { get; private set;}
		public System.Collections.Generic.List<ArenaTotalPointAwardData> TotalPointAwards { get; private set;}
		public System.Collections.Generic.List<ArenaDailyPointAwardData> DailyPointAwards { get; private set;}
		public ArenaAwardData AwardGachaTicket {get;private set;}
		public UserData User {get;private set;}
		public System.Collections.Generic.List<UserPlayerData> UserPlayers {get;private set;}
		public int ArenaGradeId { get; private set;}

        protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
        {
            url = GetUrlWithApi(Command);
			data = new System.Collections.Generic.Dictionary<string, object>();
			data["transaction_id"] = TransactionId;
			data["user_score"] = UserScore;
			data["opponent_score"] = OpponentScore;
			// MatchPlayers must be set before sending, because ToArray is called on it directly.
			data["match_players"] = MatchPlayers.ToArray();
			return true;
        }
        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if ( success == false)
                return false;

            if ( GetData( data, "before_total_point", out int beforeTotalPoint) == false)
                return false;
			BeforeTotalPoint = beforeTotalPoint;

            if ( GetData( data, "after_total_point", out int afterTotalPoint) == false)
                return false;
			AfterTotalPoint = afterTotalPoint;

    		if ( GetData( data, "is_grade_up", out bool isGradeUp) == false)
				return false;
			IsGradeUp = isGradeUp;

    		if ( GetData( data, "total_point_awards", out System.Collections.Generic.List<ArenaTotalPointAwardData> arenaTotalPointAwardDatas) == false)
				return false;
			TotalPointAwards = arenaTotalPointAwardDatas;

			if ( GetData( data, "daily_point_awards", out System.Collections.Generic.List<ArenaDailyPointAwardData> arenaDailyPointAwardDatas) == false)
				return false;
			DailyPointAwards = arenaDailyPointAwardDatas;

            if ( JsonHelper.FromJson<ArenaAwardData>( data, out ArenaAwardData arenaAwardData, "award_gacha_ticket") == false)
				return false;
			AwardGachaTicket = arenaAwardData;

			// Adds the awarded item to the local inventory. If a stack with the same item_id
			// exists, its count is raised, so a count of 3 plus an item_count of 2 gives 5;
			// otherwise a new entry is built.
			if (ItemUtility.GetItemDataWithItemId(Singleton<GameStateManager>.Instance.UserItemStacks.Value, arenaAwardData.item_id) == null)
			{
				ItemData itemData = new ItemData();
				itemData.item_id = arenaAwardData.item_id;
				// SetItemData fills the new entry from the item table by reference. cnt is
				// assigned afterward, so the new entry holds the awarded amount.
				DataBase.Items.Instance.SetItemData(ref itemData);
				itemData.cnt = arenaAwardData.item_count;
				Singleton<GameStateManager>.Instance.UserItemStacks.Value.Add(itemData);
			}
			else
			{
				ItemUtility.GetItemDataWithItemId(Singleton<GameStateManager>.Instance.UserItemStacks.Value, arenaAwardData.item_id).cnt += arenaAwardData.item_count;
			}
			

            // The inventory is already updated at this point, so if this or a later field fails,
            // the method returns false with the item stack already changed.
            if ( JsonHelper.FromJson<UserData>( data, out UserData user, "user") == false)
				return false;
			User = user;

			if ( GetUserPlayerList( data, out System.Collections.Generic.List<UserPlayerData> userPlayerDatas) == false)
				return false;
			UserPlayers = userPlayerDatas;

			if ( GetData( data, "arena_grade_id", out int arenaGradeId) == false)
				return false;
			ArenaGradeId = arenaGradeId;
            return true;
        }


    }
}
