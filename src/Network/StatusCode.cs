/*
 * Gives each result code an explicit integer, with Success at 0 and the other members gathered
 * into numeric bands by hundreds or thousands. Because every member states its own value, moving a
 * member changes no number, but changing a number breaks any comparison against the raw integer.
 * No two members share a value, so ToString of any listed value gives exactly one name. Bands are
 * not all contiguous, and declaration order does not always follow numeric order.
 */
namespace Network {
	public enum StatusCode {
		/// <summary>
		/// Success is 0, so default(StatusCode) and a cast of integer 0 both read as Success; every
		/// other member is nonzero.
		/// </summary>
		Success							= 0,
		UNKNOWN_ERROR					= 1,
		REQUEST_TIMEOUT					= 2,
		INVALID_ARGUMENT				= 3,
		DATABASE_ERROR					= 4,
		INVALID_ENVIRONMENT				= 5,


		// 101 ~ 110 リクエスト系
		INVALID_JSON					= 101,
		SESSION_ERROR					= 102,
		INVALID_REQUEST_HASH			= 103,
		INVALID_MASTERDATA				= 104,
		UNSUPPORTED_LANGUAGE			= 105,


		// 201 ~ 209 ユーザー系
		USER_NOT_FOUND					= 201,
		USER_ALREADY_EXISTS				= 202,
		WRONG_UUID						= 203,
		INSUFFICIENT_POINT				= 204,
		POINT_ALREADY_FULL				= 205,
		INSUFFICIENT_TEAM_POINT			= 206,
		TOO_MUCH_TEAM_POINT				= 207,
		MAX_PLAYER_CNT					= 208,
		MAX_BUY_PLAYER_CNT				= 209,
		USER_BANNED						= 210,		// 期限切れ対象ユーザー(離反)
		INCLUDE_NG_WORD					= 211,
		/// <summary>
		/// The user band jumps from 211 to 251 and then from 251 to 261, so 212 to 250 and 252 to
		/// 260 have no member.
		/// </summary>
		CHANGE_DEVICE_PREPARE_HK_PW_NG	= 251,
		CHANGE_DEVICE_HK_ID_AND_PW_NG	= 261,
		CHANGE_DEVICE_HK_ID_NG			= 262,
		CHANGE_DEVICE_HK_PW_NG			= 263,


		// 301 ~ 322 プレイヤー系
		LIMIT_MAX_RARITY				= 301,
		PLAYER_NOT_FOUND				= 302,
		USER_PLAYER_COUNT_FULL			= 303,
		PLAYER_NOT_FOR_SALE				= 304,
		USER_PLAYER_NOT_FOUND			= 305,
		USER_TEAM_NOT_FOUND				= 306,
		USER_TACTICS_NOT_FOUND			= 307,
		DUPLICATE_PLAYER_ID				= 308,
		DUPLICATE_USER_PLAYER_ID		= 309,
		INSUFFICIENT_BONUS_POINT		= 310,
		PALAMETER_FULL					= 311,
		KEYMAN_NOT_FOUND				= 312,
		USER_PLAYER_ID_NOT_SET			= 313,
		USER_PLAYER_MAX_LEVEL			= 314,
		MAX_BREAKTHROUGH_STEP			= 315,
		DIFFERENT_PLAYER_ID				= 316,
		BIG_BREAKTHROUGH_STEP			= 317,
		CHAMPIONSHIP_TEAM_ENTRY			= 318,
		USER_TEAM_ENTRY					= 319,
		USER_PLAYER_STATE_INVALID		= 320,			// 編集不可プレイヤー
		NOT_LEVEL_UP_SKILLS				= 321,			// 上げるスキルがない
		/// <summary>
		/// Player codes from 301 to 322 are all used, so the next free number in this band is 323.
		/// </summary>
		PLAYTER_TIREDNESS_NOT_RECOVERY	= 322,			// 疲労度回復しない状態のプレイヤー


		// 401 ~ 410 ドラフト
		INVALID_DRAFT_GROUP				= 401,
		INVALID_REQUEST_PRICE			= 402,
		UNKOWN_PAYMENT_TYPE				= 403,
		NOT_ENOUGH_POINT				= 404,
		INVALID_REQUEST_PLAY_CNT		= 405,
		INVALID_REQUEST_STEP			= 406,
		LIMIT_LOCAL_DRAFT_COUNT			= 407,
		INVALID_NEWCOMER_USER			= 408,
		LIMIT_GLOBAL_DRAFT_COUNT		= 409,
		INVALID_DRAFT_LIMIT_TYPE		= 410,


		// 501 ~ 509 チャンピオンシップ系
		INVALID_SCHEDULE				= 501,
		NO_CHAMPIONSHIP_ENTRY			= 502,
		INVALID_OPPONENT_USER			= 503,
		INVALID_MATCH_SCORE				= 504,
		MATCH_SCHEDULE_NOT_FOUNT		= 505,
		OVER_MATCH_COUNT				= 506,
		CHAMPIONSHIP_DECISION_RANKING	= 507,
		INVALID_ENTRY_TEAM_REGULATION	= 508,


		// 601 ~ 610 トレーニング系
		TRAINING_SCALE_LOCK				= 601,
		TRAINING_LOCK					= 602,
		OVER_MAX_SCORE					= 603,


		// 701 ~ 710 ショップ系
		SHOP_ITEM_NOT_FOUND						= 701,
		SHOP_ITEM_NOT_FOR_SALE					= 702,
		ALREADY_PURCHASE_AVATER					= 703,
		WRONG_SHOP_CATEGORY_ID					= 704,
		WRONG_SHOP_ITEM_PRICE					= 705,
		SHOP_ITEM_STOCK_DEPLETE					= 706,
		SHOP_ITEM_USER_PURCHASE_LIMIT_REACH		= 707,
		SHOP_ITEM_PURCHASE_PERIOD_EXPIRES		= 708,
		SHOP_ITEM_REGISTER_PURCHASE_PRIOD_EXPIRES= 709,
		WRONG_SHOP_LIMIT_TYPE					= 710,


		// 801 ~ 810 アイテム系
		USER_ITEM_NOT_FOUND				= 801,
		WRONG_CATEGORY_ID				= 802,
		INSUFFICIENT_ITEM_CNT			= 803,
		ITEM_NOT_FOUND					= 804,
		ITEM_NOT_FOR_SALE				= 805,
		WRONG_EFFECT_ID					= 806,
		ITEM_UNAVAILABLE				= 807,
		ITEM_EXPIRED					= 808,		// アイテム有効期限切れ


		// 901 ~ 910 配達箱
		INSUFFICIENT_PAGE				= 901,
		ALREADY_RECEIVED_OR_SOLD		= 902,
		USER_ITEM_TYPE_COUNT_FULL		= 903,
		USER_ITEM_STACK_COUNT_FULL		= 904,
		USER_BOX_ITEM_NOT_FOUND			= 905,
		USER_BOX_PLAYER_NOT_FOUND		= 906,
		USER_DELIVERY_BOX_EXPIRES_RECEIVE= 907,		// 配達箱の有効期限切れ


		// 1001 ~ 1010 トランザクション
		USER_TRANSACTION_NOT_FOUND		= 1001,		// ユーザー トランザクション(業務単位)が存在しない時のエラーコード
		TRANSACTION_STATE_INVALID		= 1002,		// トランザクション ステータス不正
		TRANSACTION_TYPE_NOT_FOUND		= 1003,		// トランザクション業務 マスター未登録（サーバー側で同じ処理は動かせないので専用のエラー）


		// 1101 ~ 1120 フレンド系
		INVALID_FRIENDSHIP_ACTION				= 1101,
		INVALID_FRIENDSHIP_STATE				= 1102,
		FRIENDSHIP_NOT_FOUND					= 1103,
		FRIENDSHIP_ACCEPTED_COUNT_MAX_EXCEEDED	= 1104,
		TARGET_FRIENDSHIP_ACCEPTED_COUNT_MAX_EXCEEDED = 1105,
		FRIENDSHIP_PROPOSING_COUNT_MAX_EXCEEDED	= 1106,
		TARGET_FRIENDSHIP_PROPOSED_COUNT_MAX_EXCEEDED = 1107,
		BAN_COUNT_MAX_EXCEEDED					= 1108,
		/// <summary>
		/// 1109 and 1110 have no member, so this code is 1111 rather than 1109.
		/// </summary>
		FRIENDSHIP_ALREADY_PROPOSING			= 1111,
		FRIENDSHIP_ALREADY_PROPOSED				= 1112,
		FRIENDSHIP_ALREADY_ACCEPTED				= 1113,
		FRIENDSHIP_NOT_PROPOSING				= 1114,
		FRIENDSHIP_BANNING						= 1115,
		FRIENDSHIP_BANNED						= 1116,


		// 1201 ~ 1210 フレンド系 試合
		FRIENDLY_MATCH_COUNT_EXHAUSTED			= 1201,
		INVALID_FRIENDLY_MATCH_OPPONENT			= 1202,
		FRIENDLY_MATCH_ALREADY_DONE				= 1203,
		FRIENDLY_MATCH_RECOVERPOINT_OVER		= 1204,		// フレンドへの回復ポイント上限


		// 1301 ~ 1310 クエスト系
		INVALID_QUEST_TYPE						= 1301,
		QUEST_NOT_FOUND							= 1302,
		QUEST_GROUP_NOT_FOUND					= 1303,
		QUEST_GROUP_LOCK						= 1304,
		QUEST_LOCK								= 1305,
		USER_QUEST_NOT_FOUND					= 1306,
		USER_QUEST_GROUP_NOT_FOUND				= 1307,
		QUEST_WEEKLY_SCHEDULE_NOT_FOUND			= 1308,
		QUEST_MONTHLY_SCHEDULE_NOT_FOUND		= 1309,
		QUEST_WEEKLY_SCHEDULE_STATUS_NOT_FOUND 	= 1310,
		QUEST_MONTHLY_SCHEDULE_STATUS_NOT_FOUND = 1311,
		QUEST_DECISION_RANKING					= 1312,

		/// <summary>
		/// Quest codes continue from 1312 without a gap up to 1315.
		/// </summary>
		SPECIAL_QUEST_NOT_OPEN					= 1313, // クリック中のスペシャルクエストが開催外
		INVALID_USER_QUEST_MONTLY_SCHEDULE_STATUS = 1314, // 月次報酬未受取
		USER_QUEST_MONTLY_RESULT_NOT_FOUND       = 1315,


		//  1401 ~ 1410 IAPエラー
		HTTP_REQUEST_ERROR						= 1401, // IAP リクエストタイムアウト
		PURCHASE_INFO_ALREADY_REGISTER			= 1402, // すでに登録済みの情報
		PURCHASE_INFO_NOT_FOUND					= 1403, // 購入情報が見つからない
		TRANSACTION_ID_NOT_FOUND				= 1404, // トランザクションIDが見つからない
		PRODUCT_ID_NOT_FOUND					= 1405, // プロダクトIDが見つからない
		IAP_POINT_CONSUME_REASON_NOT_FOUND		= 1406, // 課金ポント付与理由が見つからない
		IAP_POINT_INSUFFICIENCY					= 1407, // 課金ポント不足
		SHOP_IAP_POINT_NOT_FOUND				= 1408, // ショップ課金ポント情報が見つからない

		//  1421 ~ 1430 IAP AppStoreエラー
		APP_STORE_CONNECTION_ERROR				= 1421, // Apple サーバ接続エラー
		RECEIPT_NOT_FOUND						= 1422, // レシートが見つからない

		//  1441 ~ 1450 IAP GooglePlayエラー
		GOOGLE_PLAY_CONNECTION_ERROR			= 1441, // GooglePlay サーバ接続エラー
		SIGNATURE_VERICATION_FAILED				= 1442, // 署名検証失敗
		ACCESS_TOKEN_UNUSABLE					= 1443, // アクセストークンが使えない
		PAYLOAD_VERIFICATION_FAILED				= 1444, // ペイロード差異あり
		PURCHASE_INFO_NOT_COLLATION				= 1445, // 取得したパラメータと検索条件の不一致
		IAP_ITEM_ALREADY_CONSUMED				= 1446, // 消費済み
		IAP_ITEM_ALREADY_CANCELED				= 1447, // 取消され

		//  1601 ~ 1610 MISPエラー
		INVALD_MISP_STATUS_CODE					= 1601, // MISPのステータスコード不正
		MISP_USER_NOT_FOUND						= 1602, // MISPユーザーが見つからない
		INVALD_MISP_TOKEN						= 1603, // MISPとの連携に失敗した


		//  1701 ~ 1710 SpecialMatch エラー
		INVALID_SPECIAL_MATCH_TYPE				= 1701, // 不正なスペシャルマッチタイプ
		SPECIAL_MATCH_NOT_FOUND					= 1702, // 対象の討伐対象が見つからない
		/// <summary>
		/// 1703 has no member, and this band later jumps to 1713. Casting an integer such as 1703
		/// still yields a StatusCode, but Enum.IsDefined returns false for it and its ToString is
		/// just the digits "1703".
		/// </summary>
		SPECIAL_MATCH_GROUP_LOCK				= 1704,
		SPECIAL_MATCH_LOCK						= 1705,
		SPECIAL_MATCH_NOT_OPEN					= 1713,


		//  1801 ~ 1810 ガチャ関連エラー
		GACHA_NOT_OPEN							= 1801,


		//  1901 ~ 1910 レイド
		RAID_GROUP_NOT_OPEN						= 1904,
		/// <summary>
		/// Raid codes begin at 1904; 1901 to 1903 have no member.
		/// </summary>
		USER_RAID_EXPIRES_OF_DEADLINE			= 1905,

		/// <summary>
		/// Trade codes run from 50001 to 50024 but are declared before the 2103 band.
		/// Enum.GetValues sorts by value, so it lists them after 19999 and before 80001, not in
		/// declaration order.
		/// </summary>
		TRADE_STATE_INVALID						= 50001, // ステータス不整合
		TRADE_STATE_REVERSE_INVALID				= 50002, // ステータス(相手）不整合
		TRADE_PROPOSE_DISPLAY_INVALID			= 50003, // トレード申請一覧の申請中に反応
		TRADE_PROPOSE_DISPLAY_REVERSE_INVALID	= 50004, // トレード申請一覧の申請中に反応(相手）
		TRADE_NOT_FOUND							= 50005, // 自分のトレードデータがない
		TRADE_REVERSE_NOT_FOUND					= 50006, // 相手のトレードデータがない
		TRADE_STATE_CHANGE						= 50007, // ステータスが異なる
		TRADE_TARGET_USER_ID_INVALID			= 50008, // 相手のユーザーIDの不整合
		TRADE_STATE_ACCEPTED					= 50009, // トレードが締結済
		TRADE_FORBIDDEN_PLAYER					= 50010, // トレード中プレイヤーが編集禁止
		TRADE_FORBIDDEN_ITEM					= 50011, // トレード中アイテムが編集禁止
		TRADE_ACCEPT_EXPIRES					= 50012, // 締結可能期限切れ
		TRADE_RECEIVE_EXPIRES					= 50013, // 確定可能期限切れ
		TRADE_STATE_WITHDRAW_FORBIDDEN			= 50014, // 下げ禁止状態で下げ
		TRADE_STATE_DECLINE_FORBIDDEN			= 50015, // 取消禁止状態で取消
		TRADE_FORBIDDEN_USER_PLAYER				= 50016, // 交換不可のプレイヤーが指定された
		TRADE_LIMIT_COUNT_EXHAUSTED				= 50017, // 回数制限
		TRADE_END								= 50018,
		TRADE_REQUEST_DISPLAYS_INVALID			= 50019, // 表示中に申請が来た
		TRADE_COST_DIFFERENT					= 50020, // 申請時の金額と一致しない
		TRADE_LOGIN_DAYS_NOT_ENOUGH				= 50021, // 申請できるログイン日数が足りない
		TRADE_TARGET_USER_LOGIN_DAYS_NOT_ENOUGH	= 50022, // 相手が申請できるログイン日数が足りない
		TRADE_LEVEL_TOO_LOW						= 50023, // 申請できるレベルが足りない
		TRADE_TARGET_USER_LEVEL_TOO_LOW			= 50024, // 相手が申請できるレベルが足りない


		//	2103 ~ 2109	アクセサリー関連エラー
		USER_ACCESSORY_COUNT_FULL				= 2103, // アクセサリーボックス満タン
		/// <summary>
		/// 2103 and 2109 are the only accessory codes; 2104 to 2108 have no member.
		/// </summary>
		USER_ACCESSORY_HAVE_FULL				= 2109, // 装備中のアクセサリーを新品にすると破壊され、保有可能数を超える


		// 2401 ~	アリーナ関連エラー
		ARENA_MATCH_NOT_OPEN					= 2403, // アリーナ開催期間外


		// 8000 ~ 8004 admin
		ADMIN_USER_NOT_FOUND					= 8001,	// 未ログイン
		ADMIN_AUTHENTICATION_ERROR				= 8002,
		ADMIN_AUTHORIZATION_ERROR				= 8003,
		ADMIN_OPERATION_NOT_ALLOWED				= 8004,


		// 9000 ~ 9001 メンテナンス(アプリケーション利用系)
		MAINTENANCE_ALL							= 9000,
		MAINTENANCE_ALL_EMERGENCY				= 9001,


		/// <summary>
		/// Non is 10000 and distinct from Success at 0. It opens a block from 10000 to 19999 that
		/// lies numerically between the 9000s and the trade codes.
		/// </summary>
		Non								= 10000,
		DebugForceError					= 10100,
		NothingHtml						= 11000,
		WrongJson						= 11010,
		NothingStatusCode				= 11100,
		WrongStatusCode					= 11101,
		NothingServerTime				= 11110,
		WrongServerTime					= 11111,
		PurchaseCancel					= 11401,		// 購入キャンセル
		PurchaseFailed					= 11402,		// 購入に失敗
		PurchaseAlready					= 11403,		// 購入済み
		ServerTimeOverGapError			= 12000,		// サーバー時間時間差エラー
		FrameTimeBackError				= 12010,		// 時間逆行エラー
		NothingMasterDataHash			= 13000,
		NothingOperationDataHash		= 13001,
		/// <summary>
		/// At 19999, NetworkManagerError is the highest value in the block that starts at Non.
		/// </summary>
		NetworkManagerError				= 19999,

		// SoftWorld BlockChain 関連
		SoftWorldWrongConfig			= 80001,		// 開発者環境の設定誤り
		/// <summary>
		/// 80001, 80002 and the cheat block code 90001 are the largest values here, and all fit in
		/// the enum's default int underlying type.
		/// </summary>
		softWorldUnexpectedResults		= 80002,		// 想定外のチェック結果だった

		// チートブロック関連
		USER_CHEAT_BLOCK	= 90001, // チート疑いでブロック済み
	}
}
