/*
 * Names each request as an enum member, and ties a relative path to all members except
 * ChampionshipGet and Kind through UrlAttribute, for example UserLogin to "user/login". Most paths
 * take a feature/action shape, and some add a middle segment. No member sets a value, so numbers
 * run from 0 upward in declaration order. Adding, removing or moving a member therefore renumbers
 * everything after it, and the closing Kind always equals the count of members above it, 148 here.
 */
namespace Network {

	public enum Command {
		/// <summary>
		/// AppCheckMaintenance is 0, which also makes it default(Command), so an unassigned Command
		/// field reads as this command.
		/// </summary>
		[UrlAttribute("app/check_maintenance_state")]
		AppCheckMaintenance,

		[UrlAttribute("app/get_master_data")]
		AppGetMasterData,

		[UrlAttribute("app/get_operation_data")]
		AppGetOperationData,

		[UrlAttribute("user/login")]
		UserLogin,

		[UrlAttribute("user/get_special_login_bonuses")]
		UserGetSpecialLoginBonuses,

		[UrlAttribute("user/sign_up")]
		UserSignUp,

		[UrlAttribute("user/get")]
		UserGet,

		[UrlAttribute("user/get_other")]
		UserGetOther,

		[UrlAttribute("user/set")]
		UserSet,

		[UrlAttribute("user/get_points")]
		UserGetPoints,

		[UrlAttribute("user/set_tutorial_state")]
		UserSetTutorialState,

		[UrlAttribute("user/save_misp_connection")]
		UserSaveMispConnection,

		[UrlAttribute("user/get_misp_user")]
		UserGetMispUser,

		[UrlAttribute("user/change_device")]
		UserChangeDevice,

		[UrlAttribute("user/save_sns_connection")]
		UserSaveSnsConnection,

		[UrlAttribute("user/get_counts")]
		UserGetCounts,

		/// <summary>
		/// The path string, not the member name, is what UrlAttribute records, and the two do not
		/// always line up word for word, so names cannot be turned into paths mechanically.
		/// </summary>
		[UrlAttribute("pre_open_campaign/receive_by_misp_connect")]
		PreOpenCampaignReceiveByMispConnect,

		[UrlAttribute("team/get_user_teams")]
		TeamGetUserTeams,

		[UrlAttribute("team/save_user_team")]
		TeamSaveUserTeam,

		[UrlAttribute("team/delete_user_team")]
		TeamDeleteUserTeam,

		[UrlAttribute("player/update_parameters")]
		PlayerUpdateParameters,

		[UrlAttribute("player/sell")]
		PlayerSell,

		[UrlAttribute("player/recovery_tiredness")]
		PlayerRecoveryTiredness,

		[UrlAttribute("training/save_all_training")]
		TrainingSaveAllTraining,

		[UrlAttribute("training/save_personal_training_auto")]
		TrainingSavePersonalTrainingAuto,

		[UrlAttribute("training/begin_personal_training")]
		TrainingBeginPersonalTraining,

		[UrlAttribute("training/save_personal_training")]
		TrainingSavePersonalTraining,

		[UrlAttribute("training/get_personal_training")]
		TrainingGetPersonalTraining,

		[UrlAttribute("draft/get")]
		DraftGet,

		[UrlAttribute("draft/play")]
		DraftPlay,

		[UrlAttribute("draft/get_histories")]
		DraftGetHistories,

		[UrlAttribute("breakthrough/use_player")]
		BreakthroughUsePlayer,

		[UrlAttribute("breakthrough/use_item")]
		BreakthroughUseItem,

		[UrlAttribute("user_item_stack/get_list")]
		UserItemStackGetList,

		[UrlAttribute("user_item_stack/recover_point_by_item")]
		UserItemStackRecoverPointByItem,

		[UrlAttribute("user_item_stack/reset_player_params_by_item")]
		UserItemStackResetPlayerParamsByItem,

		[UrlAttribute("user_item_stack/sell")]
		UserItemStackSell,

		[UrlAttribute("user_item_stack/level_up_by_item")]
		UserItemStackLevelUpByItem,

		[UrlAttribute("user_item_stack/add_exp_by_item")]
		UserItemStackAddExpByItem,

		[UrlAttribute("user_item_stack/level_up_by_items")]
		UserItemStackLevelUpByItems,

		[UrlAttribute("user_item_stack/add_exp_by_items")]
		UserItemStackAddExpByItems,

		[UrlAttribute("delivery_box/get_item_list")]
		DeliveryBoxGetItemList,

		[UrlAttribute("delivery_box/get_item_history")]
		DeliveryBoxGetItemHistory,

		[UrlAttribute("delivery_box/receive_item")]
		DeliveryBoxReceiveItem,

		[UrlAttribute("delivery_box/sell_item")]
		DeliveryBoxSellItem,

		[UrlAttribute("delivery_box/get_inventory_item_list")]
		DeliveryBoxGetInventoryItemList,

		[UrlAttribute("delivery_box/get_inventory_item_history")]
		DeliveryBoxGetInventoryItemHistory,

		[UrlAttribute("delivery_box/receive_inventory_item")]
		DeliveryBoxReceiveInventoryItem,

		[UrlAttribute("delivery_box/get_player_list")]
		DeliveryBoxGetPlayerList,

		[UrlAttribute("delivery_box/get_player_history")]
		DeliveryBoxGetPlayerHistory,

		[UrlAttribute("delivery_box/receive_player")]
		DeliveryBoxReceivePlayer,

		[UrlAttribute("delivery_box/sell_player")]
		DeliveryBoxSellPlayer,

		/// <summary>
		/// ChampionshipGet has no UrlAttribute, unlike its neighbours, yet it still takes value 52.
		/// Every later member's number counts it, so ChampionshipGetList is 53.
		/// </summary>
		ChampionshipGet,

		[UrlAttribute("championship/get_list")]
		ChampionshipGetList,

		[UrlAttribute("championship/get_detail")]
		ChampionshipGetDetail,

		[UrlAttribute("championship/get_rank")]
		ChampionshipGetRank,

		[UrlAttribute("championship/entry")]
		ChampionshipEntry,

		[UrlAttribute("championship/get_entry_teams")]
		ChampionshipGetEntryTeams,

		[UrlAttribute("championship/get_match_opponent")]
		ChampionshipGetMatchOpponent,

		[UrlAttribute("championship/begin_match")]
		ChampionshipBeginMatch,

		[UrlAttribute("championship/save_match")]
		ChampionshipSaveMatch,

		[UrlAttribute("championship/get_ranking")]
		ChampionshipGetRanking,

		[UrlAttribute("championship/get_award")]
		ChampionshipGetAward,

		[UrlAttribute("championship/get_stats_ranking")]
		ChampionshipGetStatsRanking,

		[UrlAttribute("championship/get_match_schedule")]
		ChampionshipGetMatchSchedule,

		/// <summary>
		/// The extra path segment here is part of the attribute string; the attribute form and the
		/// numbering are the same as for two-segment paths.
		/// </summary>
		[UrlAttribute("training/friendly_match/get_opponents")]
		TrainingFriendlyMatchGetOpponents,

		[UrlAttribute("training/friendly_match/get_opponent_team")]
		TrainingFriendlyMatchGetOpponentTeam,

		[UrlAttribute("training/friendly_match/begin_match")]
		TrainingFriendlyMatchBeginMatch,

		[UrlAttribute("training/friendly_match/save_match")]
		TrainingFriendlyMatchSaveMatch,

		[UrlAttribute("training/friendly_match/get_results")]
		TrainingFriendlyMatchGetResults,

		[UrlAttribute("training/unfriendly_match/get_opponents")]
		TrainingUnfriendlyMatchGetOpponents,

		[UrlAttribute("training/unfriendly_match/get_opponent_team")]
		TrainingUnfriendlyMatchGetOpponentTeam,

		[UrlAttribute("training/unfriendly_match/begin_match")]
		TrainingUnfriendlyMatchBeginMatch,

		[UrlAttribute("training/unfriendly_match/save_match")]
		TrainingUnfriendlyMatchSaveMatch,

		[UrlAttribute("training/unfriendly_match/get_results")]
		TrainingUnfriendlyMatchGetResults,

		[UrlAttribute("friend/get_list")]
		FriendGetList,

		[UrlAttribute("friend/search_by_team")]
		FriendSearchByTeam,

		[UrlAttribute("friend/propose")]
		FriendPropose,

		[UrlAttribute("friend/withdraw")]
		FriendWithDraw,

		[UrlAttribute("friend/accept")]
		FriendAccept,

		[UrlAttribute("friend/decline")]
		FriendDecline,

		[UrlAttribute("friend/cancel")]
		FriendCancel,

		[UrlAttribute("greeting/send")]
		GreetingSend,

		[UrlAttribute("greeting/get_list")]
		GreetingGetList,

		[UrlAttribute("quest/get")]
		QuestGet,

		[UrlAttribute("quest/begin_match")]
		QuestBeginMatch,

		[UrlAttribute("quest/save_match")]
		QuestSaveMatch,

		[UrlAttribute("quest/get_ranking")]
		QuestGetRanking,

		[UrlAttribute("quest/get_complete")]
		QuestGetComplete,

		/// <summary>
		/// NormalMatchGetComplete sits in the quest block, away from the other normal_match members
		/// further down. Position sets only its number, 89, while its path comes from the
		/// attribute.
		/// </summary>
		[UrlAttribute("normal_match/get_complete")]
		NormalMatchGetComplete,

		[UrlAttribute("special_match/get")]
		SpecialMatchGet,

		[UrlAttribute("special_match/begin_match")]
		SpecialMatchBeginMatch,

		[UrlAttribute("special_match/save_match")]
		SpecialMatchSaveMatch,

		/// <summary>
		/// The two raid match members are 93 and 94, while RaidGetRanking is declared much later,
		/// at 115, so members sharing a path prefix are not kept together numerically.
		/// </summary>
		[UrlAttribute("raid/begin_match")]
		RaidBeginMatch,

		[UrlAttribute("raid/save_match")]
		RaidSaveMatch,

		[UrlAttribute("gacha/play")]
		GachaPlay,

		[UrlAttribute("gacha/get_histories")]
		GachaGetHistories,

		/// <summary>
		/// The Obsolete attribute makes each reference to ShopGetInfo raise a warning that points
		/// to ShopGet. Removing this member would drop ShopGet from 98 to 97, lower every later
		/// value by one, and bring Kind down to 147.
		/// </summary>
		[UrlAttribute("shop/get_info")]
		[System.Obsolete("use ShopGet instead")]
		ShopGetInfo,

		[UrlAttribute("shop/get")]
		ShopGet,

		[UrlAttribute("shop/get_info_list")]
		ShopGetInfoList,

		[UrlAttribute("shop/purchase_item")]
		ShopPurchaseItem,

		[UrlAttribute("shop/get_purchase_history")]
		ShopGetPurchaseHistory,

		/// <summary>
		/// Each store gets its own member and path; the enum holds no platform logic, so choosing
		/// among the iOS, Android and MyCard members is left to whoever builds the request.
		/// </summary>
		[UrlAttribute("shop/get_info_iap_ios")]
		ShopGetInfoIapIos,

		[UrlAttribute("shop/get_info_iap_android")]
		ShopGetInfoIapAndroid,

		[UrlAttribute("shop/get_info_iap_mycard")]
		ShopGetInfoIapMyCard,

		[UrlAttribute("shop/add_iap_point_ios")]
		ShopAddIapPointIos,

		[UrlAttribute("shop/add_iap_point_android")]
		ShopAddIapPointAndroid,

		[UrlAttribute("shop/get_iap_history")]
		ShopGetIapHistory,

		[UrlAttribute("shop/purchase_player_count")]
		ShopPurchasePlayerCount,

		[UrlAttribute("shop/PurchaseInventoryCount")]
		ShopPurchaseInventoryCount,

		[UrlAttribute("shop/get_iap_point_balance")]
		ShopGetIapPointBalance,

		[UrlAttribute("shop/prepare_iap_point_softworld")]
		ShopPrepareIapPointSoftWorld,

		[UrlAttribute("shop/check_iap_point_status_softworld")]
		ShopCheckIapPointStatusSoftWorld,

		[UrlAttribute("mission/get")]
		MissionGet,

		[UrlAttribute("mission/achieve")]
		MissionAchieve,

		[UrlAttribute("raid/get_ranking")]
		RaidGetRanking,

		/// <summary>
		/// OfferBoardGetScn leaves the marketing segment of its path out of its name, another case
		/// where only the attribute string gives the real path.
		/// </summary>
		[UrlAttribute("marketing/offer_board/get_scn")]
		OfferBoardGetScn,

		[UrlAttribute("normal_match/get")]
		NormalMatchGet,

		[UrlAttribute("normal_match/begin_match")]
		NormalMatchBeginMatch,

		[UrlAttribute("normal_match/save_match")]
		NormalMatchSaveMatch,

		[UrlAttribute("trade/get")]
		TradeGet,

		[UrlAttribute("trade/get_detail")]
		TradeGetDetail,

		[UrlAttribute("trade/get_history")]
		TradeGetHistory,

		[UrlAttribute("trade/propose")]
		TradePropose,

		[UrlAttribute("trade/reply")]
		TradeReply,

		[UrlAttribute("trade/accept")]
		TradeAccept,

		[UrlAttribute("trade/receive")]
		TradeReceive,

		[UrlAttribute("trade/decline")]
		TradeDecline,

		[UrlAttribute("trade/withdraw")]
		TradeWithdraw,

		[UrlAttribute("trade/get_history_detail")]
		TradeGetHistoryDetail,

		[UrlAttribute("inventory/get_list")]
		InventoryGetList,

		[UrlAttribute("accessory/shoes_enhance")]
		AccessoryShoesEnhance,

		[UrlAttribute("accessory/shoes_sell")]
		AccessoryShoesSell,

		/// <summary>
		/// MaterialSpraySell uses a material path while sitting among the accessory members; its
		/// place in the list sets its value, 133, and nothing else.
		/// </summary>
		[UrlAttribute("material/spray_sell")]
		MaterialSpraySell,

		[UrlAttribute("accessory/shoes_equip")]
		AccessoryShoesEquip,

		[UrlAttribute("arena/get_matching")]
		ArenaGetMatching,

		[UrlAttribute("arena/get_ranking")]
		ArenaGetRanking,

		[UrlAttribute("arena/get_awards")]
		ArenaGetAwards,

		[UrlAttribute("arena/get_status")]
		ArenaGetStatus,

		/// <summary>
		/// ArenaMatchHistories drops Get from its name, although its path is
		/// arena/get_match_histories.
		/// </summary>
		[UrlAttribute("arena/get_match_histories")]
		ArenaMatchHistories,

		[UrlAttribute("arena/begin_match")]
		ArenaBeginMatch,

		[UrlAttribute("arena/save_match")]
		ArenaSaveMatch,

		/// <summary>
		/// The four debug members are ordinary values, 142 to 145, and nothing in the enum marks
		/// them apart from the other commands.
		/// </summary>
		[UrlAttribute("debug/add_team_point")]
		DebugAddTeamPoint,

		[UrlAttribute("debug/add_item")]
		DebugAddItem,

		[UrlAttribute("debug/add_player")]
		DebugAddPlayer,

		[UrlAttribute("debug/add_iap_point")]
		DebugAddIapPoint,

		/// <summary>
		/// Both paths sit under user/, like UserChangeDevice, but these are declared last, as 146
		/// and 147, rather than beside the other user members.
		/// </summary>
		[UrlAttribute("user/change_device_prepare_hk")]
		ChangeDevicePrepareHK,

		[UrlAttribute("user/change_device_hk")]
		ChangeDeviceHK,

		/// <summary>
		/// Kind has no attribute. Because no member has an explicit value, it equals 148, the
		/// number of members above it, and it rises by one for each member added before it.
		/// </summary>
		Kind
	}
}
