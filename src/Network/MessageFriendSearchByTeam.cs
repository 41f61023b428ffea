/*
 * Searches friend candidates by original team id and stores the parsed FriendData list in
 * Candidates. Its private GetFriendList is stricter than the one in the friend list message: any
 * entry that is not a dictionary fails the whole parse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フレンド検索(チーム指定)
/// </summary>
namespace Network {
	public class MessageFriendSearchByTeam : Message {
		//IN
		public int OriginalTeamId { get; set; }
		//OUT
		public List<FriendData> Candidates { get; private set; }

		public MessageFriendSearchByTeam(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.FriendSearchByTeam, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			// OriginalTeamId travels as the single int parameter original_team_id.
			data = new Dictionary<string, int> {
				{ "original_team_id", OriginalTeamId }
			};
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}

			//フレンド候補
			List<FriendData> friends;
			if (!GetFriendList(data, "candidates", out friends)) {
				return false;
			}
			Candidates = friends;

			return true;
		}

		private bool GetFriendList(IDictionary data, string key, out List<FriendData> friends) {
			List<object> listData;
			if (!GetData(data, key, out listData)) {
				friends = null;
				return false;
			}
			List<FriendData> retList = new List<FriendData>();
			foreach (object o in listData) {
				IDictionary dic = o as IDictionary;
				// A non-dictionary entry yields a null list and false, so Candidates keeps its
				// earlier value.
				if (dic == null) {
					Debug.LogWarning("wrong FriendData");
					friends = null;
					return false;
				}
				FriendData friend;
				if (!JsonHelper.FromJson(dic, out friend)) {
					friends = null;
					return false;
				}
				// Only the login timestamp is converted to DateTime in this list.
				friend.logged_in_at_time = Utility.ToDateTime(friend.logged_in_at);
				retList.Add(friend);
				Debug.Log("MessageFriendSearchByTeam " + key + "=" + friend);
			}
			friends = retList;
			return true;
		}
	}
}
