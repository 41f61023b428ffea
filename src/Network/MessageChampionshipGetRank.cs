/*
 * Fetches the player's championship standing: entry status, rank, phase number and the display
 * window. The five integer keys are read in order, and each is copied into its property as soon as
 * it parses. A missing key therefore returns false with the earlier properties already updated.
 * Only when all five are present are start_at and end_at converted to DateTime and written into
 * the shared GameStateManager singleton, so the period is also held outside this message.
 */
using System.Collections;
using Utility = Network.Utility;

namespace Network
{
	public class MessageChampionshipGetRank : Message
	{
		public MessageChampionshipGetRank( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.ChampionshipGetRank, callback, callbackError )
		{
		}

		/// <summary>SFG拡張しているプレイヤーが現在どの状態か（enum ChampionshipEntryStatusType）</summary>
		public int	entry_status
		{
			get;
			private set;
		}

		/// <summary>順位（順位が確定していない場合 -1）</summary>
		public int	rank
		{
			get;
			private set;
		}

		/// <summary>参加フェーズ番号</summary>
		public int	phase_number
		{
			get;
			private set;
		}

		/// <summary>表示開始時間</summary>
		public int	start_at
		{
			get;
			private set;
		}

		/// <summary>表示終了時間</summary>
		public int	end_at
		{
			get;
			private set;
		}

		/// <summary>表示開始時間</summary>
		public System.DateTime	start_at_time
		{
			get;
			private set;
		}

		/// <summary>表示終了時間</summary>
		public System.DateTime	end_at_time
		{
			get;
			private set;
		}

		protected override bool SendContent(ref string url, ref System.Collections.IDictionary data )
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
				return	false;
			}

			int entry_status;
			if ( !GetData( data, "entry_status", out entry_status ) )
			{
				return	false;
			}
			this.entry_status	= entry_status;


			int rank;
			if ( !GetData( data, "rank", out rank ) )
			{
				return	false;
			}
			this.rank	= rank;


			int phase_number;
			if ( !GetData( data, "phase_number", out phase_number ) )
			{
				return	false;
			}
			this.phase_number	= phase_number;
			

			int start_at;
			if ( !GetData( data, "start_at", out start_at ) )
			{
				return	false;
			}
			this.start_at	= start_at;

			int end_at;
			if ( !GetData( data, "end_at", out end_at ) )
			{
				return	false;
			}
			this.end_at	= end_at;

			// Conversion happens only after both raw values have parsed, so GameStateManager never
			// receives a window from a partial response.
			this.start_at_time	= Utility.ToDateTime( start_at );
			this.end_at_time	= Utility.ToDateTime( end_at );
			Singleton<GameStateManager>.Instance.ChampionshipStartTime	= this.start_at_time;
			Singleton<GameStateManager>.Instance.ChampionshipEndTime	= this.end_at_time;

			return	true;
		}
	}
}
