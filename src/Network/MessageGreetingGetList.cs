/*
 * Requests the greeting list with no parameters and parses the greetings key into GreetingData
 * entries, each with its created_at converted to a DateTime.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// 挨拶 一覧取得
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageGreetingGetList : Message {
		//OUTPUT
		public List<GreetingData> Greetings { get; private set; }		//挨拶

		public MessageGreetingGetList(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.GreetingGetList, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}

			//挨拶
			List<GreetingData> greetings;
			if (!GetGreetingList(data, "greetings", out greetings)) {
				return false;
			}
			Greetings = greetings;
			return true;
		}

		/// <summary>
		/// Takes the response key as a parameter and logs each parsed greeting under that key.
		/// </summary>
		private bool GetGreetingList(IDictionary data, string key, out List<GreetingData> greetings) {
			List<object> listData;
			if (!GetData(data, key, out listData)) {
				greetings = null;
				return false;
			}
			List<GreetingData> retList = new List<GreetingData>();
			foreach (object o in listData) {
				IDictionary dic = o as IDictionary;
				// Any entry that is not a dictionary, or that fails JsonHelper, aborts the whole
				// list, so Greetings keeps its earlier value.
				if (dic == null) {
					Debug.LogWarning("wrong GreetingData");
					greetings = null;
					return false;
				}
				GreetingData greeting;
				if (!JsonHelper.FromJson(dic, out greeting)) {
					greetings = null;
					return false;
				}
				// created_at_time holds the DateTime form of created_at, made with
				// Utility.ToDateTime.
				greeting.created_at_time = Utility.ToDateTime(greeting.created_at);
				retList.Add(greeting);
				Debug.Log("MessageGreetingGetList " + key + "=" + greeting);
			}
			greetings = retList;
			return true;
		}
	}
}
