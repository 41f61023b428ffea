/*
 * Fetches a set of counters with no request body: championship rank data, delivery box counts,
 * friendly trade and proposal counts, and beginner draft data. Each value is read in order and
 * assigned at once, and the method returns false at the first failure. After everything is read,
 * the start and end times from the single-rank entry are converted and stored in the shared
 * GameStateManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// 通知メニュー表示のタイミングで送受信する。
	/// </summary>
	public class MessageGetCounts : Message {
		//OUT
		[Obsolete("use `user_championship_ranks` array instead")]
		public UserChampionshipRankData user_championship_rank { get; private set; }
		public UserChampionshipRankData[] user_championship_ranks { get; private set; }
		public int user_delivery_box_item_cnt { get; private set; }
		public int user_delivery_box_player_cnt { get; private set; }
		public int user_delivery_box_inventory_cnt { get; private set; }
		public int user_friendly_trade_cnt { get; private set; }
		public int proposed_cnt { get; private set; }
		public BeginnerDraftData beginner_draft_data { get; private set; }

		public MessageGetCounts(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserGetCounts, callback, callbackError) {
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
			UserChampionshipRankData rank_data;
			// The single rank entry is still parsed and must succeed, because the championship
			// times at the end are taken from it.
			if (!JsonHelper.FromJson(data, out rank_data, "user_championship_rank")) {
				return false;
			}
			user_championship_rank = rank_data;

			List<UserChampionshipRankData> ranks_data;
			if (!GetData(data, "user_championship_ranks", out ranks_data)) {
				return false;
			}
			// The parsed list is copied into an array for the output.
			user_championship_ranks = ranks_data.ToArray();

			int user_delivery_box_item_cnt;
			if (!GetData(data, "user_delivery_box_item_cnt", out user_delivery_box_item_cnt)) {
				return false;
			}
			// this. is needed because the local of the same name hides the property.
			this.user_delivery_box_item_cnt = user_delivery_box_item_cnt;

			int user_delivery_box_player_cnt;
			if (!GetData(data, "user_delivery_box_player_cnt", out user_delivery_box_player_cnt)) {
				return false;
			}
			this.user_delivery_box_player_cnt = user_delivery_box_player_cnt;

			int user_delivery_box_inventory_cnt;
			if (!GetData(data, "user_delivery_box_inventory_cnt", out user_delivery_box_inventory_cnt)) {
				return false;
			}
			this.user_delivery_box_inventory_cnt = user_delivery_box_inventory_cnt;

			int user_friendly_trade_cnt;
			if (!GetData(data, "user_friendly_trade_cnt", out user_friendly_trade_cnt)) {
				return false;
			}
			this.user_friendly_trade_cnt = user_friendly_trade_cnt;

			int proposed_cnt;
			if (!GetData(data, "proposed_cnt", out proposed_cnt)) {
				return false;
			}
			this.proposed_cnt = proposed_cnt;

			BeginnerDraftData beginner_draft;
			if (!JsonHelper.FromJson(data, out beginner_draft, "beginner_draft")) {
				return false;
			}
			beginner_draft_data = beginner_draft;

			//今期終了までの時間を保持
			Singleton<GameStateManager>.Instance.ChampionshipStartTime = Utility.ToDateTime(user_championship_rank.start_at);
			Singleton<GameStateManager>.Instance.ChampionshipEndTime = Utility.ToDateTime(user_championship_rank.end_at);

			return true;
		}
	}
}
