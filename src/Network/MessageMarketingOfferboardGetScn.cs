/*
 * Requests an scn value with no parameters and stores the returned scn string as TransactionId;
 * false is returned if success is false or scn cannot be read.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	public class MessageMarketingOfferboardGetScn : Message {
		public string TransactionId { get; private set; }

		public MessageMarketingOfferboardGetScn(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.OfferBoardGetScn, callback, callbackError) {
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

			string scn;
			if (!GetData(data, "scn", out scn)) {
				return false;
			}
			TransactionId = scn;
			return true;
		}
	}
}
