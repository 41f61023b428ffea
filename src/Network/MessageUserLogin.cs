using System;
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// ログイン
	/// Sends this device's uuid. On success the reply's session id starts the session, and the gap
	/// between this device's clock and the server's is taken as the base of the time check.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserLogin : Message {
		//OUTPUT
		public UserData User { get; private set; }
		public UserStatsData UserStats { get; private set; }
		public List<UserTeamData> UserTeams { get; private set; }
		public List<UserPlayerData> UserPlayers { get; private set; }
		public List<ItemData> UserItemStacks { get; private set; }
		public int IapPoint { get; private set; }						//課金ポイント
		public int DailyLoginBonusId { get; private set; }				//デイリーログインボーナス 0:なし
		public int SpecialLoginBonusId { get; private set; }			//スペシャルログインボーナス 0:なし
		public int BeginnerLoginBonusId { get; private set; }			//ビギナーログインボーナス 0:なし
		public List<int> MissionIds { get; private set; }				//達成済みミッション
		public int FriendCnt { get; private set; }						//フレンド数
		public bool ValidNickname { get; private set; }				//ニックネームが使えるか
		public bool RegisteredAccountTransfer { get; private set; }	//引き継ぎ登録済みか

		public MessageUserLogin(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserLogin, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			// A login opens a new session, so the old one and its time gap are dropped first; the
			// request then goes out without a session header and without the time check.
			manager.EndSession();
			manager.EndServerTimeCheck();

			url = GetUrlWithBaseParam(Command);
			var param = new Dictionary<string, object>();
			param["uuid"] = manager.Uiid;
			param["need_shoes"] = true;
			data = param;
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}

			string session_id;
			if (!GetData(data, "session_id", out session_id)) {
				return false;
			}

			UserData user;
			if (!JsonHelper.FromJson(data, out user, "user")) {
				return false;
			}
			User = user;

			UserStatsData user_stats;
			if (!JsonHelper.FromJson(data, out user_stats, "user_stats")) {
				return false;
			}
			UserStats = user_stats;

			List<UserTeamData> user_teams;
			if (!GetData(data, "user_teams", out user_teams)) {
				return false;
			}
			UserTeams = user_teams;

			List<UserPlayerData> user_players;
			if (!GetUserPlayerList(data, out user_players)) {
				return false;
			}
			UserPlayers = user_players;

			// The master data may not be loaded yet, so the stacks are joined with the item
			// master later (GameStateManager.StartGameLoginAfter).
			List<ItemData> user_item_stacks;
			if (!GetData(data, "user_item_stacks", out user_item_stacks)) {
				return false;
			}
			UserItemStacks = user_item_stacks;

			int iap_point;
			if (!GetData(data, "iap_point", out iap_point)) {
				return false;
			}
			IapPoint = iap_point;

			int daily_login_bonus_id;
			if (!GetData(data, "daily_login_bonus_id", out daily_login_bonus_id)) {
				return false;
			}
			DailyLoginBonusId = daily_login_bonus_id;

			int special_login_bonus_id;
			if (!GetData(data, "special_login_bonus_id", out special_login_bonus_id)) {
				return false;
			}
			SpecialLoginBonusId = special_login_bonus_id;

			int beginner_login_bonus_id;
			if (!GetData(data, "beginner_login_bonus_id", out beginner_login_bonus_id)) {
				return false;
			}
			BeginnerLoginBonusId = beginner_login_bonus_id;

			List<int> mission_ids;
			if (!GetData(data, "mission_ids", out mission_ids)) {
				return false;
			}
			MissionIds = mission_ids;

			int friend_cnt;
			if (!GetData(data, "friend_cnt", out friend_cnt)) {
				return false;
			}
			FriendCnt = friend_cnt;

			bool valid_nickname;
			if (!GetData(data, "valid_nickname", out valid_nickname)) {
				return false;
			}
			ValidNickname = valid_nickname;

			bool registered_account_transfer;
			if (!GetData(data, "registered_account_transfer", out registered_account_transfer)) {
				return false;
			}
			RegisteredAccountTransfer = registered_account_transfer;

			// ServerTime is UTC, so the gap is how far this device's clock runs ahead of the
			// server's; later replies are checked against it.
			manager.StartSession(session_id);
			manager.StartServerTimeCheck(DateTime.UtcNow - ServerTime);
			return true;
		}
	}
}
