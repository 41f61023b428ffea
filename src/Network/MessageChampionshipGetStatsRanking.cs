/*
 * Fetches stats rankings for one schedule id. The request sends championship_schedule_id, and
 * JsonHelper maps the response's "stats_ranking" and "owner_stats_ranking" objects onto
 * StatsRankingData and OwnerStatsRankingData.
 */
using System.Collections.Generic;

namespace Network
{
	public class MessageChampionshipGetStatsRanking : Message
	{
		public MessageChampionshipGetStatsRanking( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.ChampionshipGetStatsRanking, callback, callbackError )
		{
		}

		public int ChampionshipScheduleId { get; set; }

		public StatsRankingData StatsRanking { get; private set; }
		public OwnerStatsRankingData OwnerStatsRanking { get; private set; }


		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data )
		{
			url		= GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, int>();
			param[ "championship_schedule_id" ] = ChampionshipScheduleId;

			data	= param;

			return	true;
		}

		protected override bool CallbackNetworkContent(
			bool success, 
			System.Collections.IDictionary data,
			Network.StatusCode statusCode )
		{
			if ( !success )
			{
				return false;
			}

			StatsRankingData	statsRanking;
			if ( !JsonHelper.FromJson<StatsRankingData>( data, out statsRanking, "stats_ranking" ) )
			{
				return	false;
			}
			this.StatsRanking = statsRanking;


			OwnerStatsRankingData	ownerStatsRanking;
			// This runs only after StatsRanking is set, so a missing owner object returns false
			// with StatsRanking already replaced.
			if ( !JsonHelper.FromJson<OwnerStatsRankingData>( data, out ownerStatsRanking, "owner_stats_ranking" ) )
			{
				return	false;
			}
			OwnerStatsRanking	= ownerStatsRanking;

			return	true;
		}
	}
}
