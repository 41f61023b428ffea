/*
 * Fetches the championship list. The request sends only the base URL parameters, and the
 * "championships" array from a successful response is turned into the Championships array.
 */
using System.Collections.Generic;

namespace Network
{
	public sealed class MessageChampionshipGetList : Message
	{
		public MessageChampionshipGetList( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.ChampionshipGetList, callback, callbackError )
		{
		}

		public ChampionshipData[] Championships	{ get; private set; }

		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data )
		{
			url		= GetUrlWithBaseParam( Command );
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

			List<ChampionshipData> championships;
			// On failure Championships is left as it was, which is null if this message has never
			// succeeded before.
			if ( !GetData<ChampionshipData>( data, "championships", out championships ) )
			{
				return false;
			}

			Championships = championships.ToArray();

			return true;
		}
	}
}
