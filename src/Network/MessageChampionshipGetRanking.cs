/*
 * Fetches championship rankings for one schedule id: the top-ten list, the list around the border,
 * the border rank, the next category value and the owner's own ranking entries. Each response key
 * is read in that order and assigned immediately. If a later key is missing, the callback returns
 * false while the earlier properties already hold the new response's values.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class MessageChampionshipGetRanking : Message
	{
		public MessageChampionshipGetRanking( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.ChampionshipGetRanking, callback, callbackError )
		{
		}

		public int ChampionshipScheduleId { get; set; }

		public List<OpponentUserData> Top10Ranking { get; private set; }
		public List<OpponentUserData> BorderRanking { get; private set; }
		public int BorderRank { get; private set; }
		public int NextCategory { get; private set; }
		public List<OpponentUserData> OwnerRanking { get; private set; }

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
				return	false;
			}

			List<OpponentUserData> top10_ranking;
			// GetData<OpponentUserData> turns each array element into an OpponentUserData; the
			// border and owner lists are read the same way.
			if ( !GetData<OpponentUserData>( data, "top10_ranking", out top10_ranking ) )
			{
				return	false;
			}
			this.Top10Ranking = top10_ranking;


			List<OpponentUserData> border_ranking;
			if ( !GetData<OpponentUserData>( data, "border_ranking", out border_ranking ) )
			{
				return	false;
			}
			this.BorderRanking = border_ranking;


			int border_rank;
			if ( !GetData( data, "border_rank", out border_rank ) )
			{
				return	false;
			}
			this.BorderRank	= border_rank;
			

			int next_category;
			if ( !GetData( data, "next_category", out next_category ) )
			{
				return	false;
			}
			this.NextCategory	= next_category;
			

			List<OpponentUserData> owner_ranking;
			if ( !GetData<OpponentUserData>( data, "owner_ranking", out owner_ranking ) )
			{
				return	false;
			}
			this.OwnerRanking = owner_ranking;



			return	true;
		}
	}
}
