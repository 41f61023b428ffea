/*
 * Requests inventory data with five exclusion flags and reads the inventory limit and the shoes
 * and spray lists from the response. All three outputs are assigned only after every key has been
 * read, so a failure leaves them unchanged.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// インベントリ状況を取得する
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageInventoryGetList : Message {

		//input
		public bool ExcludeShoes { get; set; }	//レンタルインベントリデータを除く
		public bool ExcludeWristband { get; set; }
		public bool ExcludeSpray { get; set; }
		public bool ExcludeOridecon { get; set; }
		public bool ExcludeMedal { get; set; } //メダルを除く

		// output
		public int InventoryLimit { get; private set; }	//インベントリ上限
		public List<InventoryShoesData> ShoesData { get; private set; }	
		public List<InventorySprayData> SprayData { get; private set; }	

		public MessageInventoryGetList(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.InventoryGetList, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			// Built with GetUrlWithApi rather than GetUrlWithBaseParam, as in the spray sell
			// message.
			url = GetUrlWithApi(Command);
			// The body is bool-valued; no wristband, oridecon or medal data is read back, only
			// shoes and spray.
			data = new Dictionary<string, bool> {
				{ "exclude_shoes", ExcludeShoes },
				{ "exclude_wristband", ExcludeWristband },
				{ "exclude_spray", ExcludeSpray },
				{ "exclude_oridecon", ExcludeOridecon },
				{ "exclude_medal", ExcludeMedal },
			};
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}
			int inventory_limit;
			if (!GetData(data, "inventory_limit", out inventory_limit)) {
				return false;
			}

			List<InventoryShoesData> shoes_data;
			if (!GetData(data, "shoes", out shoes_data)) {
				return false;
			}

			List<InventorySprayData> spray_data;
			if (!GetData(data, "spray", out spray_data)) {
				return false;
			}

			//各データをセット
			InventoryLimit = inventory_limit;
			ShoesData = shoes_data;
			SprayData = spray_data;

			return true;
		}
	}
}
