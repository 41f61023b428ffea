/*
 * Holds the raid data rows and the message that pages through a raid group's ranking. The
 * JsonSerializable classes describe raid boss state and results: the boss classes derive
 * expires_at from an integer expires value, and results carry per-entry stats.
 * MessageRaidGetRanking sends a group, a page and a flag, then reads the paging fields, the page
 * rows and the user's own rank, all of them required.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// One stats entry; UserRaidBossResultData holds an array of these in stats_list.
	/// </summary>
	[JsonSerializable()]
	public class RaidStatsData{
		public int add_damage;
		public int item_effect_value;
		public int my_score;
		public int opponent_score;
		public int team_power;
		public int clutch_time_cnt;
		public int point;
		public int rebound;
		public int assist;
		public int steal;
		public int block;
	}

	/// <summary>
	/// Raid boss state. The expiry is stored as an int and exposed as DateTime only through
	/// expires_at.
	/// </summary>
	[JsonSerializable()]
	public class UserRaidBossData{
		public int user_raid_boss_id;
		public int raid_group_id;
		public int raid_boss_id;
		public int raid_team_id;
		public int level;
		public int max_hp;
		public int begin_match_hp;
		public int raid_point;
		public int expires;
		public int raid_status;
		/// <summary>
		/// Computed on each access with Utility.ToDateTime; no DateTime is stored in the object.
		/// </summary>
		public System.DateTime expires_at{
			get{
				return Utility.ToDateTime(expires);
			}
		}
	}

	/// <summary>
	/// Raid boss state after a match. Compared with UserRaidBossData, it adds save_match_hp and
	/// stats_list.
	/// </summary>
	[JsonSerializable()]
	public class UserRaidBossResultData
	{
		public int user_raid_boss_id;
		public int raid_group_id;
		public int raid_boss_id;
		public int raid_team_id;
		public int level;
		public int max_hp;
		public int begin_match_hp;
		public int save_match_hp;
		public RaidStatsData[] stats_list;
		public int raid_point;
		public int expires;
		public int raid_status;
		
		public System.DateTime expires_at
		{
			get { return Utility.ToDateTime(expires); }
		}
	}


	[JsonSerializable()]
	public class UserRaidGroupResultData{
		public int raid_group_id;
		public int raid_level;
		/// <summary>
		/// total_raid_point is a long, unlike the other counters, which are ints.
		/// </summary>
		public long total_raid_point;
		public int rank;
	}

	public class MessageRaidGetRanking : Message
	{
		public MessageRaidGetRanking(CallbackSuccess callbackSuccess, CallbackError callbackError = null)
			: base(Command.RaidGetRanking, callbackSuccess, callbackError)
		{
		}

		#region 送信項目
		public int RaidGroupId { get; set; }

		public int Page
		{
			get;
			set;
		}

		/// <summary>
		/// MyRankが欲しいかのフラグ。もう一回取得するのを面倒なのでこっちの協定になった。。
		/// </summary>
		/// <value>My ranking flag.</value>
		public int MyRankingFlag
		{
			get;
			set;
		}
		#endregion

		#region 受信データ

		/// <summary>
		/// ページ数.
		/// </summary>
		/// <value>The max page.</value>
		public int MaxPage{
			get;
			private set;
		}

		/// <summary>
		/// 現在のページ.
		/// </summary>
		/// <value>The current page.</value>
		public int CurrentPage{
			get;
			private set;
		}

		/// <summary>
		/// 1ページに含まれている数.
		/// </summary>
		/// <value>The count per page.</value>
		public int CountPerPage{
			get;
			private set;
		}


		/// <summary>
		/// ページデータ.
		/// </summary>
		/// <value>The ranking.</value>
		public List<RaidRankingData> Ranking{
			get;
			private set;
		}

		/// <summary>
		/// 自分のデータ.
		/// </summary>
		/// <value>My rank.</value>
		public RaidRaidMyRankData MyRank{
			get;
			private set;
		}

		#endregion

		#region 個別処理
		
		/// <summary>
		/// Sends the content.
		/// </summary>
		/// <returns>string</returns>
		protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
		{
			url = GetUrlWithBaseParam(Command);
			// An int-only dictionary, so all three values, the flag included, must be ints.
			data = new Dictionary<string, int>();
			data["raid_group_id"] = this.RaidGroupId;
			data["page"] = this.Page;
			// MyRankingFlag is sent as the raw int the caller set, under the key my_ranking_flg.
			data["my_ranking_flg"] = this.MyRankingFlag;
			return true;
		}

		/// <summary>
		/// Netwok callback.
		/// </summary>
		/// <returns>The network content.</returns>
		/// <param name="success">If set to <c>true</c> success.</param>
		/// <param name="data">Data.</param>
		protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
		{
			if(!success)
				return false;
			int maxPage;
			// The three paging values are read before the rows. A failure on any of them leaves
			// Ranking and MyRank from the previous reply.
			if(!GetData(data, "max_page", out maxPage)){
				return false;
			}
			this.MaxPage = maxPage;

			int currentPage;
			if(!GetData(data, "current_page", out currentPage)){
				return false;
			}
			this.CurrentPage = currentPage;

			int countPerPage;
			if(!GetData(data, "count_per_page", out countPerPage)){
				return false;
			}
			this.CountPerPage = countPerPage;


			List<RaidRankingData> ranking;
			if(!GetData<RaidRankingData>(data,"ranking", out ranking)){
				return false;
			}
			this.Ranking = ranking;

			RaidRaidMyRankData myRank;
			// my_rank is parsed the same way whatever MyRankingFlag was. If JsonHelper.FromJson
			// cannot read it, the reply fails after the paging fields and Ranking are set.
			if(!JsonHelper.FromJson<RaidRaidMyRankData>(data,out myRank, "my_rank")){
				return false;
			}
			this.MyRank = myRank;
			// Ranking and MyRank appear in the log through their string forms, not their contents.
			Debug.Log("MessageRaidGetRanking Result="+MaxPage +","+CountPerPage+","+Ranking+","+MyRank );
			
			return true;
		}
		#endregion
	}

}
