/*
 * Fetches one opponent's team and player list for an arena match, using the training unfriendly
 * match command. The caller sets OpponentUserId before sending. The reply's "opponent_team" object
 * and the opponent's player list are parsed in that order, and a failure in either returns false.
 */
using UnityEngine;
using System.Collections;

namespace Network
{
	public sealed class MessageArenaGetOpponentTeam : Message 
	{
		public MessageArenaGetOpponentTeam( CallbackSuccess callback, CallbackError callbackError = null)
            :base(Command.TrainingUnfriendlyMatchGetOpponentTeam, callback, callbackError)
        {
        }
		public int OpponentUserId { get; set;}
		public OpponentTeamData OpponentTeam { get; private set;}
		public System.Collections.Generic.List<UserPlayerData> OpponentPlayers {get;private set;} 
		protected override bool SendContent (ref string url, ref System.Collections.IDictionary data)
		{

            url = GetUrlWithBaseParam(Command);
            data = new System.Collections.Generic.Dictionary<string, object>();
            data["opponent_user_id"] = OpponentUserId;
            // need_shoes is always sent as true with this request.
            data["need_shoes"] = true;
            return true;
		}
        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
			if ( success ==false )
				return false;

			OpponentTeamData opponentTeam;
			if ( JsonHelper.FromJson<OpponentTeamData>(data, out opponentTeam, "opponent_team") == false )
				return false;
			OpponentTeam = opponentTeam;

			Debug.Log( this.GetType().Name + " OpponentTeam=" + OpponentTeam);

			System.Collections.Generic.List<UserPlayerData> opoonentPlayerDatas;
			// OpponentTeam is already assigned before this step, so a failure here returns false
			// with the team set but OpponentPlayers unchanged.
			if ( GetOpponentUserPlayerList( data, out opoonentPlayerDatas) == false)
				return false;
			OpponentPlayers = opoonentPlayerDatas;

			return true;
        }

    }


}
