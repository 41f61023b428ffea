/*
 * Sends a draft play request built from the input properties and, on success, reads the draft
 * outcome, acquired players, owned players, draft history, user, item stacks, IAP point and bonus
 * list from the response dictionary into read-only output properties. SendContent packs the seven
 * inputs into an int-valued body. CallbackNetworkContent reads keys in a fixed order and returns
 * false at the first one that GetData, GetUserPlayerList or JsonHelper.FromJson cannot read. Item
 * stacks are enriched through DataBase.Items and written into the shared GameStateManager before
 * the last two keys are read.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	public class MessageDraftPlay : Message {
		//input
		public int DraftGroupId { get; set; }
		public DraftPaymentType PaymentType { get; set; }
		public int UseItemId { get; set; }
		public int Price { get; set; }
		public int PlayCnt { get; set; }
		public int Step { get; set; }
		public int LimitType { get; set; }

		//output
		public int DraftResult { get; private set; }
		public List<LeveledPlayerData> LeveledPlayers { get; private set; }
		public List<DraftData> Drafts { get; private set; }
		public UserData User { get; private set; }
		public List<ItemData> UserItemStacks { get; private set; } //アイテム・素材
		public List<UserPlayerData> UserPlayers { get; private set; }
		public int IapPoint { get; private set; }
		public List<DraftAddBonus> Add_bonuses { get; private set; }

		public MessageDraftPlay(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.DraftPlay, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			// Every value is an int, so PaymentType is cast to its underlying integer before it
			// goes into the body.
			data = new Dictionary<string, int> {
				{ "draft_group_id", DraftGroupId },
				{ "payment_type", (int) PaymentType },
				{ "use_item_id", UseItemId },
				{ "price", Price },
				{ "play_cnt", PlayCnt },
				{ "step", Step },
				{ "limit_type", LimitType },
			};
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			// On a failed call no output property is touched.
			if (!success) {
				return false;
			}

			//スカウトの結果
			int draft_result;
			// Outputs are assigned one by one as each key is read, so if a later key fails,
			// properties set before it keep their new values and later ones keep their old ones.
			if (!GetData(data, "draft_result", out draft_result)) {
				return false;
			}
			DraftResult = draft_result;
			Debug.Log("MessageDraftPlay DraftResult=" + DraftResult);

			//獲得した選手
			List<LeveledPlayerData> get_players;
			if (!GetData(data, "get_players", out get_players)) {
				return false;
			}
			LeveledPlayers = get_players;

			//所有プレイヤー
			List<UserPlayerData> user_players;
			if (!GetUserPlayerList(data, out user_players)) {
				return false;
			}
			UserPlayers = user_players;

			//ドラフト履歴
			List<DraftData> drafts;
			if (!GetData(data, "drafts", out drafts)) {
				return false;
			}
			Drafts = drafts;

			//ユーザー
			UserData user;
			// The user object is read from the nested user key through JsonHelper rather than
			// GetData.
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
					// A foreach variable is read-only and cannot be passed by ref, so each item
					// goes through a local for SetItemData.
					ItemData update_item = item;
					DataBase.Items.Instance.SetItemData(ref update_item);
				}
			}
			UserItemStacks = user_item_stacks;
			// Shared game state is overwritten here, before iap_point and add_bonuses are read, so
			// it already holds the new stacks even if one of those keys fails.
			Singleton<GameStateManager>.Instance.UserItemStacks.UpdateData(UserItemStacks); //現在の所持アイテムの上書き


			//IAP complementary pointの取得
			int iap_point;
			if (!GetData(data, "iap_point", out iap_point)) {
				return false;
			}
			IapPoint = iap_point;

			//UIメッセージ
			List<DraftAddBonus> add_bonuses;
			if (!GetData(data, "add_bonuses", out add_bonuses)) {
				return false;
			}
			Add_bonuses = add_bonuses;

			return true;
		}

		/// <summary>
		/// Reads user_players entry by entry with JsonHelper and returns false on the first entry
		/// that is not a dictionary or cannot be parsed; the out list is set to null only when the
		/// key itself cannot be read.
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
				Debug.Log("MessageDraftPlay UserPlayers=" + userPlayer);
			}
			return true;
		}
	}
}
