/*
 * Fetches the teams already entered in the championship. The request carries only the base URL
 * parameters, and the "entry_teams" array from a successful response is copied into EntryTeams.
 */
namespace Network
{
	public class MessageChampionshipGetEntryTeams : Message
	{
		public MessageChampionshipGetEntryTeams( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.ChampionshipGetEntryTeams, callback, callbackError )
		{
		}

		/// <summary>チームエントリー済みのリスト</summary>
		public EntryTeamData[] EntryTeams { get; private set; }

		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data )
		{
			url	= GetUrlWithBaseParam( Command );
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


			System.Collections.Generic.List<EntryTeamData> entry_teams;
			// A missing or unreadable "entry_teams" returns false before EntryTeams is touched, so
			// it keeps its earlier value, which is null on a fresh message.
			if ( !GetData( data, "entry_teams", out entry_teams ) )
			{
				return	false;
			}

			EntryTeams = entry_teams.ToArray();

			return	true;
		}
	}
}
