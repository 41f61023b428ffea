/*
 * Fetches arena rewards for one group and date. The URL carries user_id, and the JSON body carries
 * arena_group_id and date. The reply must contain all five award arrays, read in a fixed order
 * through the generic GetData<T>. Each element is converted to its award type.
 */
using System.Collections;
using System.Collections.Generic;
using DataBase;

namespace Network
{
	// アリーナの報酬を取得
	public class MessageArenaGetAwards : Message
	{
		public MessageArenaGetAwards(Message.CallbackSuccess callback, Message.CallbackError callbackError = null)
			: base(Network.Command.ArenaGetAwards, callback, callbackError)
		{
		}

		// アリーナのグループID
		public int ArenaGroupId
		{
			get;
			set;
		}

		// 日付
		public string Date
		{
			get;
			set;
		}

		public  List<ArenaTotalPointAwardData>		TotalPointAwards	{ get; private set; }	// ランキング累積得点で獲得した報酬リスト
		public  List<ArenaDailyPointAwardData>		DailyPointAwards	{ get; private set; }	// ランキング日次得点で獲得した報酬リスト
		public  List<ArenaFinalGradeAwardData>		FinalGradeAwards	{ get; private set; }	// ランキング最終階級で獲得した報酬リスト
		public  List<ArenaTotalRankingAwardData>	TotalRankingAwards	{ get; private set; }	// ランキング累積順位で獲得した報酬リスト
		public  List<ArenaGradeRankingAwardData>	GradeRankingAwards	{ get; private set; }	// ランキング戦最終 or 日次で獲得した報酬リスト
		#region メッセージ

		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = this.GetUrlWithBaseParam(this.Command);
			data = new Dictionary<string, object>();
			// The group ID goes out as a JSON number and the date as whatever string the caller
			// set.
			data["arena_group_id"] = this.ArenaGroupId;
			data["date"] = this.Date;
			
			return true;
		}
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode)
		{
			if (!success)
			{
				return false;
			}

			List<ArenaTotalPointAwardData> total_point_awards;
			// A null or empty array yields an empty list. A missing key or an unreadable element
			// fails the message at that point, so the lists read before it stay assigned and the
			// later ones keep their previous values.
			if( !GetData<ArenaTotalPointAwardData>( data, "total_point_awards", out total_point_awards ) ) {
				return false;
			}
			this.TotalPointAwards = total_point_awards;

			List<ArenaDailyPointAwardData> daily_point_awards;
			if( !GetData<ArenaDailyPointAwardData>( data, "daily_point_awards", out daily_point_awards ) ) {
				return false;
			}
			this.DailyPointAwards = daily_point_awards;


			List<ArenaFinalGradeAwardData> final_grade_awards;
			if( !GetData<ArenaFinalGradeAwardData>( data, "final_grade_awards", out final_grade_awards ) ) {
				return false;
			}
			this.FinalGradeAwards = final_grade_awards;


			List<ArenaTotalRankingAwardData> total_ranking_awards;
			if( !GetData<ArenaTotalRankingAwardData>( data, "total_ranking_awards", out total_ranking_awards ) ) {
				return false;
			}
			this.TotalRankingAwards = total_ranking_awards;


			List<ArenaGradeRankingAwardData> grade_ranking_awards;
			if( !GetData<ArenaGradeRankingAwardData>( data, "grade_ranking_awards", out grade_ranking_awards ) ) {
				return false;
			}
			this.GradeRankingAwards = grade_ranking_awards;

			return true;
		}
		#endregion //メッセージ

	}
}
