/*
 * Sells a count of one spray item and reads back the team points gained as GetTeamPoint.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// 消費ドーピングの売却
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageMaterialSpraySell : Message {
		//input
		public int SprayId { get; set; }
		public int SellCount { get; set; }

		//戻り値
		public int GetTeamPoint { get; private set; }

		public MessageMaterialSpraySell(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.MaterialSpraySell, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			// Built with GetUrlWithApi; spray_id and sell_count travel as int parameters.
			url = GetUrlWithApi(Command);
			data = new Dictionary<string, int> {
				{ "spray_id", SprayId },
				{ "sell_count", SellCount },
			};
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}
			// GetTeamPoint changes only when success is true and get_team_point can be read.
			int get_team_point;
			if (!GetData(data, "get_team_point", out get_team_point)) {
				return false;
			}
			GetTeamPoint = get_team_point;
			
			return true;
		}
	}
}
