/*
 * Fetches the match schedule for one championship schedule id. The id is the only request field,
 * and the list under the response key "matche_schedules" is stored in MatchSchedules.
 */
using System.Collections.Generic;

namespace Network
{
	public class MessageChampionshipGetMatchSchedule : Message
	{
		public MessageChampionshipGetMatchSchedule( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.ChampionshipGetMatchSchedule, callback, callbackError )
		{
		}

		public int ChampionshipScheduleId { get; set; } = 0;

		/// <summary>
		/// This is a public field, not a property. It stays null until a response parses
		/// successfully, and each later success replaces it with the new list.
		/// </summary>
		public List<ChampionshipMatchData> MatchSchedules	= null;

		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data )
		{
			url		= GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, int>();
			param["championship_schedule_id"]	= ChampionshipScheduleId;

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

			List<ChampionshipMatchData> matches;
			if ( !GetData<ChampionshipMatchData>( data, "matche_schedules", out matches ) )
			{
				return	false;
			}

			this.MatchSchedules = matches;

			return	true;
		}
	}
}
