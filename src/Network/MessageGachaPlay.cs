/*
 * Plays a gacha with the given group, payment, price and count, then reads the obtained targets,
 * owned players, gacha bonus state, user, item stacks and IAP point from the response.
 * UserGetTargetData is the row shape for the obtained targets. Each output is assigned as soon as
 * it is read, and parsing stops at the first key that fails. The enriched item stacks are pushed
 * into the shared GameStateManager before iap_point is read.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// Fields are filled by name from each entry of user_get_targets.
	/// </summary>
	[JsonSerializable]
	public class UserGetTargetData {
		public int player_id;
		public int level;
		public int item_id;
		public int cnt;
		public int inventory_category_id;
		public int inventory_value_id;
	}

	/// <summary>
	/// ガチャ実行
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageGachaPlay : Message {
		//input
		public int GachaGroupId { get; set; }
		public int PaymentType { get; set; }
		public int UseItemId { get; set; }
		public int Price { get; set; }
		public int PlayCnt { get; set; }

		//戻り値
		public List<UserGetTargetData> GetTargets { get; private set; }		//獲得したアイテム
		public List<GachaData> Gachas { get; private set; }								//ガチャのボーナス獲得結果
		public UserData User { get; private set; }														//ユーザー
		public List<ItemData> UserItemStacks { get; private set; }						//アイテム・素材
		public List<UserPlayerData> UserPlayers { get; private set; }					//所有プレイヤー
		public int IapPoint { get; private set; }															//IAPの現在の所持数

		public MessageGachaPlay(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.GachaPlay, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			// PaymentType is already an int here, so all five inputs go straight into the
			// int-valued body.
			data = new Dictionary<string, int> {
				{ "gacha_group_id", GachaGroupId },
				{ "payment_type", PaymentType },
				{ "use_item_id", UseItemId },
				{ "price", Price },
				{ "play_cnt", PlayCnt },
			};
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			// No output property changes when success is false.
			if (!success) {
				return false;
			}
			//ガチャの結果
			List<UserGetTargetData> user_get_targets;
			if (!GetData(data, "user_get_targets", out user_get_targets)) {
				return false;
			}
			GetTargets = user_get_targets;
			//所有プレイヤー
			List<UserPlayerData> user_players;
			if(!GetUserPlayerList(data, out user_players)) {
				return false;
			}
			UserPlayers = user_players;
			//ガチャのボーナス状況
			List<GachaData> gachas;
			if (!GetData(data, "gachas", out gachas)) {
				return false;
			}
			Gachas = gachas;
			//ユーザー
			UserData user;
			if (!JsonHelper.FromJson(data, out user, "user")) {
				return false;
			}
			User = user;

			//所有アイテムの更新対象 契約金、ストレージ拡張アイテム、ドラフト宝箱
			List<ItemData> user_item_stacks;
			if (!GetData(data, "user_item_stacks", out user_item_stacks)) {
				return false;
			}
			//item_idを元に、ItemDataに必要なデータを関連付けて、GameStateに保存する。
			if (user_item_stacks != null) {
				foreach (var item in user_item_stacks) {
					ItemData update_item = item;
					DataBase.Items.Instance.SetItemData(ref update_item);
				}
			}
			UserItemStacks = user_item_stacks;
			// Overwrites the shared item stacks even if a later key still fails.
			Singleton<GameStateManager>.Instance.UserItemStacks.UpdateData(UserItemStacks); //現在の所持アイテムの上書き

			//IAP complementary pointの取得
			int iap_point;
			if (!GetData(data, "iap_point", out iap_point)) {
				return false;
			}
			IapPoint = iap_point;

			return true;
		}

		/// <summary>
		/// Reads user_players row by row and returns false on the first entry that is not a
		/// dictionary or cannot be parsed; the list is set to null only when the key itself cannot
		/// be read.
		/// </summary>
		private bool GetUserPlayersFromJson(IDictionary data, out List<UserPlayerData> user_players) {
			List<object> listData;
			if (!GetData(data, "user_players", out listData)) {
				user_players = null;
				return false;
			}
			user_players = new List<UserPlayerData>();
			foreach (object o in listData) {
				IDictionary dic = o as IDictionary;
				if (dic == null) {
					Debug.LogWarning("wrong UserPlayerData");
					return false;
				}
				UserPlayerData userPlayer;
				if (!JsonHelper.FromJson(dic, out userPlayer)) {
					return false;
				}
				user_players.Add(userPlayer);
				Debug.Log("MessageGachaPlay UserPlayers=" + userPlayer);
			}
			return true;
		}
	}
}
