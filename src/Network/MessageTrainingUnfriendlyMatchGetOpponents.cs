/*
 * Fetches the list of unfriendly match opponents, with no body fields. It reads opponents into
 * FriendlyMatchOpponentData, the same type the friendly list uses. It rejects the whole list if
 * any opponent's key player id is zero, and fills each challenged_at_time from challenged_at.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
    /// 非親善試合相手リストデータの取得
    /// 対戦相手リストデータを取得する。
    /// 選手キャラ、コーチキャラなども通信パケットに含まれてくるが、
    /// 各キャラの詳細情報はキャラ取得リクエストで取得する必要がある。
    /// </summary>
	public sealed class MessageTrainingUnfriendlyMatchGetOpponents : Message
	{
		public MessageTrainingUnfriendlyMatchGetOpponents(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TrainingUnfriendlyMatchGetOpponents, callback, callbackError) {}
		
		//--------------------------------------------------
		#region Response
		/// <summary>
		/// 対戦相手リスト
		/// </summary>
		public List<FriendlyMatchOpponentData> Opponents { get; set; }
		#endregion

		protected override bool SendContent(ref string url, ref IDictionary data)
		{

			// Only the URL is set, so no parameters are sent.
			url = GetUrlWithBaseParam(this.Command);
			return true;
		}

		protected override bool CallbackNetworkContent(bool success,IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}

			List<FriendlyMatchOpponentData> opponents;
			// GetData fills the typed list directly from the reply array.
			if (!GetData(data, "opponents",out opponents)) {
				return false;
			}

			// A null list is accepted and stored, so Opponents may be null after a true return.
			if (opponents != null) {
				foreach (var item in opponents) {
					var o = item;
					// A zero key_player_id on any opponent returns false before Opponents is
					// assigned.
					if (o.user.key_player_id==0) {
						return false;
					}

					// The converted time is stored on the same object that goes into Opponents.
					o.challenged_at_time = o.challenged_at.ToDateTime();
				}
			}
			this.Opponents = opponents;
			return true;
		}


	}
}
