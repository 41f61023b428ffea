/*
 * Requests the friend data with no parameters and splits the response into four FriendData lists,
 * friends, proposing, proposed and ban, plus the trade limit count. Each list goes through
 * GetFriendList, which parses every entry and converts its two timestamps. Parsing stops at the
 * first key that fails, and lists assigned before it keep their new values.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// フレンド一覧取得
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageFriendGetList : Message {
		//OUTPUT
		public List<FriendData> Friends { get; private set; }		//フレンド
		public List<FriendData> Proposing { get; private set; }		//交友申請中
		public List<FriendData> Proposed { get; private set; }		//誰かが交友申請中
		public List<FriendData> Ban { get; private set; }				//フレンド拒否中
		public int TradeLimitCount { get; private set; }				//フレンド交換の上限に達した時のカウント

		public MessageFriendGetList(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.FriendGetList, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			// Only the URL is set; no request body is sent.
			url = GetUrlWithBaseParam(Command);
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}

			//所有フレンド
			List<FriendData> friends;
			if (!GetFriendList(data, "friends", out friends)) {
				return false;
			}
			Friends = friends;

			//交友申請中
			List<FriendData> proposing;
			if (!GetFriendList(data, "proposing", out proposing)) {
				return false;
			}
			Proposing = proposing;

			//誰かが交友申請中
			List<FriendData> proposed;
			if (!GetFriendList(data, "proposed", out proposed)) {
				return false;
			}
			Proposed = proposed;

			//フレンド拒否中
			List<FriendData> ban;
			if (!GetFriendList(data, "ban", out ban)) {
				return false;
			}
			Ban = ban;

			// Read last, after all four lists have been assigned.
			int trade_limit_count;
			if (!GetData(data, "trade_limit_count", out trade_limit_count)) {
				return false;
			}
			TradeLimitCount = trade_limit_count;
			return true;
		}

		/// <summary>
		/// Entries that are not dictionaries are logged and skipped rather than failing the whole
		/// list, but an entry that JsonHelper cannot parse makes the method return false with a
		/// null list.
		/// </summary>
		private bool GetFriendList(IDictionary data, string key, out List<FriendData> friends) {
			List<object> listData;
			if (!GetData(data, key, out listData)) {
				friends = null;
				return false;
			}
			List<FriendData> retList = new List<FriendData>();
			foreach (object o in listData) {
				IDictionary dic = o as IDictionary;
				if (dic == null) {
					Debug.LogWarning("wrong FriendData");
					continue;
				}
				FriendData friend;
				if (!JsonHelper.FromJson(dic, out friend)) {
					friends = null;
					return false;
				}
				// The raw logged_in_at and trade_expires values are turned into DateTime with
				// Utility.ToDateTime and kept next to the raw values.
				friend.logged_in_at_time = Utility.ToDateTime(friend.logged_in_at);
				friend.trade_expires_time = Utility.ToDateTime(friend.trade_expires);
				retList.Add(friend);
				Debug.Log("MessageFriendGetList " + key + "=" + friend);
			}
			friends = retList;
			return true;
		}
	}
}
