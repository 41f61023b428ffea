/*
 * Fetches the list of unfriendly match results, with nothing sent but the base URL. It reads
 * friendly_match_results as raw objects and converts each dictionary into FriendlyMatchResultData
 * with its created_at_time filled. The list is stored only if every entry converts. The reply key
 * and result type are the same as in the friendly version.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Network
{
	/// <summary>
    /// 非親善試合結果リストデータの取得 
    /// 自分にとって不利と判断した対戦データが除外されデータが返却される。
    /// 具体的には、自分が対戦申し込みをして、当日に対戦をしていない場合は除外される。
    /// </summary>
	public sealed class MessageTrainingUnfriendlyMatchGetResults : Message
	{
		public MessageTrainingUnfriendlyMatchGetResults(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TrainingUnfriendlyMatchGetResults, callback, callbackError) {}
		
		//--------------------------------------------------
		#region Response
		/// <summary>
		/// 非親善試合結果情報プレイヤーデータ 
		/// </summary>
		public List<FriendlyMatchResultData> FriendlyMatchResults { get; set; }
		#endregion

		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam(this.Command);
			return true;
		}

		protected override bool CallbackNetworkContent(bool success,IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}

			List<object> friendly_match_results;
			// The key name is the same as in the friendly results reply.
			if (!GetData(data, "friendly_match_results",out friendly_match_results)) {
				return false;
			}

			List<FriendlyMatchResultData> results = new List<FriendlyMatchResultData>();
			// The first bad entry returns false, and the stored list keeps its previous value.
			foreach (var item in friendly_match_results) {
				var item_dict = item as IDictionary;
				// Non-dictionary entries log a warning; dictionaries that fail conversion return
				// false with no log.
				if (item_dict == null) {
					Debug.LogWarning("wrong FriendlyMatchResultData");
					return false;
				}

				FriendlyMatchResultData match;
				if (JsonHelper.FromJson<FriendlyMatchResultData>(item_dict, out match)) {
					// Every stored result has its creation time converted before it is added.
					match.created_at_time = match.created_at.ToDateTime();

					results.Add(match);
					Debug.Log (GetType().Name + " FriendlyMatchResults="+match);
				} else {
					return false;
				}
			}
			// An empty array stores an empty list, not null.
			this.FriendlyMatchResults = results;
			return true;
		}


	}
}
