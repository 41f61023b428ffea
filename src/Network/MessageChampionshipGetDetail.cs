/*
 * Loads championship details for one open number: the current schedule and, when present, the
 * previous result with its champion lineup and stat MVPs. The schedule is parsed with JsonHelper,
 * but the previous result is built by hand. GetChampionShipPreviousResultData reads its fields and
 * hands the champion block to GetChampionShipResultData and the MVP block to
 * GetChampionShipStatsMvps, which calls GetChampionShipStatsMvpData for each category. Times are
 * then converted, and each MVP player takes shoes_data from the matching champion player.
 */
using System.Collections;

namespace Network
{
	
    public sealed class MessageChampionshipGetDetail : Message
	{
		public MessageChampionshipGetDetail(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.ChampionshipGetDetail, callback, callbackError)
		{ }
		public int OpenNumber { get; set;}
		public ChampionshipCurrentScheduleData CurrentSchedule { get; private set;}
		public ChampionshipPreviousResultData PreviousResult { get; private set; }

        protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);
			data = new System.Collections.Generic.Dictionary<string, object>();
			data["open_number" ] = OpenNumber;
			// shoes_data on the champion's players is later copied onto the MVP players by
			// SetupStatsMvpUserShoes.
			data["need_shoes"] = true;
			return true;
		}
        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if ( success == false)
                return false;

			if (!JsonHelper.FromJson<ChampionshipCurrentScheduleData>(data, out ChampionshipCurrentScheduleData current_schedule, "current_schedule"))
			{
				return false;
			}
			// Phase times are derived from raw start_at and end_at. A null schedule or phase list
			// is stored without conversion.
			if (current_schedule != null && (current_schedule.phase_schedules != null))
			{
				foreach (ChampionshipPhaseScheduleData phase_schedule in current_schedule.phase_schedules)
				{
					ChampionshipPhaseScheduleData data2 = phase_schedule;
					data2.start_at_time = Utility.ToDateTime(data2.start_at);
					data2.end_at_time = Utility.ToDateTime(data2.end_at);
				}
			}
			CurrentSchedule = current_schedule;
			ChampionshipPreviousResultData preiousResultData;
			// The "previous_result" key must exist, but its value may be null. A null value leaves
			// PreviousResult null, and the callback still succeeds.
			if ( GetData( data, "previous_result", out System.Collections.IDictionary _championShipPreviousResultData) == false)
				return false;
			// Reset to null so the variable has a defined value when the raw dictionary is null
			// and the parser is skipped.
			preiousResultData = null;
			if ( _championShipPreviousResultData != null && GetChampionShipPreviousResultData( _championShipPreviousResultData, out preiousResultData) == false)
				return false;

			if (preiousResultData != null)
			{
				preiousResultData.start_at_time = Utility.ToDateTime(preiousResultData.start_at);
				preiousResultData.end_at_time = Utility.ToDateTime(preiousResultData.end_at);
				
				// Each of the five MVP categories is matched against the champion's players on its
				// own; a null category is skipped inside the helper.
				var stats = preiousResultData.stats_mvps;
				if ( stats != null)
				{
					SetupStatsMvpUserShoes(stats.point, preiousResultData);
					SetupStatsMvpUserShoes(stats.rebound, preiousResultData);
					SetupStatsMvpUserShoes(stats.assist, preiousResultData);
					SetupStatsMvpUserShoes(stats.steal, preiousResultData);
					SetupStatsMvpUserShoes(stats.block, preiousResultData);
				}
			}
			PreviousResult = preiousResultData;
            return true;
        }

		/// <summary>
		/// Copies shoes_data onto an MVP's player from the champion's player with the same
		/// user_player_id. It returns unchanged if the previous result, the MVP, the MVP's player
		/// or the champion result is null. The search is linear and stops at the first match. For
		/// example, an MVP with user_player_id 42 and champion players 17 and 42 takes the second
		/// entry's shoes. An MVP who is not on the champion's team keeps its own shoes_data.
		/// </summary>
		private void SetupStatsMvpUserShoes(StatsMvpData mvpData, ChampionshipPreviousResultData previous)
		{ 
			if ( previous == null)
				return;
			
			if ( mvpData == null)
			 	return;

			if ( mvpData.user_player == null)
				return;	
			
			if ( previous.champion_result == null)
				return;

			var userPlayer = mvpData.user_player;
			var result = previous.champion_result;
			for( int i = 0; i < result.user_players.Count; i++)
			{
				var ur = result.user_players[i];
				if ( ur == null)
					continue;
				
				if ( userPlayer.user_player_id != ur.user_player_id)
					continue;

				userPlayer.shoes_data = ur.shoes_data;
				break;
			}
		}

		/// <summary>
		/// Builds a ChampionResultData from a raw dictionary by reading user_id, nickname,
		/// original_team_id, level, win, lose, goal_diff and rank in order, then the player list.
		/// Every key is required. The first read that fails returns false with champion_result
		/// null, so a partly filled object is never returned.
		/// </summary>
		private bool GetChampionShipResultData(System.Collections.IDictionary data, out ChampionResultData champion_result)
		{
			ChampionResultData resultData = new ChampionResultData();
			champion_result = null;
			int userId = 0;
			if (!JsonUtility.GetData<int>(data, "user_id", out userId))
			{
				return false;
			}
			resultData.user_id = userId;
			string nickname;
			if (!JsonUtility.GetData<string>(data, "nickname", out nickname))
			{
				return false;
			}
			resultData.nickname = nickname;
			int originalTeamId =0;
			if (!JsonUtility.GetData<int>(data, "original_team_id", out originalTeamId))
			{
				return false;
			}
			resultData.original_team_id = originalTeamId;
			int level = 0;
			if (!JsonUtility.GetData<int>(data, "level", out level))
			{
				return false;
			}
			resultData.level = level;
			int win = 0;
			if (!JsonUtility.GetData<int>(data, "win", out win))
			{
				return false;
			}
			resultData.win = win;
			int lose = 0;
			if (!JsonUtility.GetData<int>(data, "lose", out lose))
			{
				return false;
			}
			resultData.lose = lose;
			int diff = 0;
			if (!JsonUtility.GetData<int>(data, "goal_diff", out diff))
			{
				return false;
			}
			resultData.goal_diff = diff;
			int rank;
			if (!JsonUtility.GetData<int>(data, "rank", out rank))
			{
				return false;
			}
			resultData.rank = rank;
			System.Collections.Generic.List<UserPlayerData> user_players;
			if (!GetUserPlayerList(data, out user_players))
			{
				return false;
			}
			resultData.user_players = user_players;
			champion_result = resultData;
			return true;
		}

		/// <summary>
		/// Parses one MVP entry: user_id, nickname, original_team_id and score, then the nested
		/// "user_player" object, then other_mvp_cnt. Any read that fails returns false with mvpdata
		/// null.
		/// </summary>
		private bool GetChampionShipStatsMvpData( System.Collections.IDictionary data, out StatsMvpData mvpdata)
		{
			mvpdata = null;
			StatsMvpData mvp = new StatsMvpData();
			int userId = 0;
			if (!JsonUtility.GetData<int>(data, "user_id", out userId))
			{
				return false;
			}
			mvp.user_id = userId;
			string nickName;
			if (!JsonUtility.GetData<string>(data, "nickname", out nickName))
			{
				return false;
			}
			mvp.nickname = nickName;
			int originalTeamId =0;
			if (!JsonUtility.GetData<int>(data, "original_team_id", out originalTeamId))
			{
				return false;
			}
			mvp.original_team_id = originalTeamId;
			int score = 0;
			if (!JsonUtility.GetData<int>(data, "score", out score))
			{
				return false;
			}
			mvp.score = score;

			// The nested player is read as a raw dictionary and then converted; a failure in
			// either step fails the whole MVP entry.
			if ( GetData( data, "user_player", out System.Collections.IDictionary user_player_dictionary) == false)
				return false;
			UserPlayerData user_player;
			if ( GetUserPlayer( user_player_dictionary, out user_player) == false)
				return false;
			mvp.user_player = user_player;
			int otherMvpCnt = 0;
			if (!JsonUtility.GetData<int>(data, "other_mvp_cnt", out otherMvpCnt))
			{
				return false;
			}
			mvp.other_mvp_cnt = otherMvpCnt;
			mvpdata = mvp;
			return true;
		}

		/// <summary>
		/// Reads the five MVP categories in turn. Each key must be present, but a null value is
		/// allowed and leaves that category null. A present value that fails to parse fails the
		/// whole set. For example, a payload whose "steal" is null gives a StatsMvps with steal
		/// null and the other categories filled.
		/// </summary>
		private bool GetChampionShipStatsMvps( System.Collections.IDictionary data, out StatsMvps statsMvp)
		{
			var stmMvps = new StatsMvps();
			statsMvp = null;
			if ( GetData( data, "point", out System.Collections.IDictionary _point) == false)
				return false;
			StatsMvpData point = null;
			// The && short-circuits, so the parser runs only for a non-null entry; otherwise point
			// stays null.
			if ( _point != null && GetChampionShipStatsMvpData( _point, out point) == false )
				return false;
			stmMvps.point = point;

			if ( GetData( data, "rebound", out System.Collections.IDictionary _rebound) == false)
				return false;
			StatsMvpData rebound = null;
			if ( _rebound != null && GetChampionShipStatsMvpData( _rebound, out rebound) == false)
				return false;
			stmMvps.rebound = rebound;

			if ( GetData( data, "assist", out System.Collections.IDictionary _assist) == false)
				return false;
			StatsMvpData asist = null;
			if ( _assist != null && GetChampionShipStatsMvpData( _assist, out asist) == false)
				return false;
			stmMvps.assist = asist;

			if ( GetData( data, "steal", out System.Collections.IDictionary _steal) == false)
				return false;
			StatsMvpData steal = null;
			if ( _steal != null && GetChampionShipStatsMvpData( _steal, out steal) == false)
				return false;
			stmMvps.steal = steal;

			if ( GetData( data, "block", out System.Collections.IDictionary _block) == false)
				return false;
			StatsMvpData block = null;
			if ( _block != null && GetChampionShipStatsMvpData( _block, out block) == false)
				return false;
			stmMvps.block = block;

			statsMvp = stmMvps;
			return true;
		}


		/// <summary>
		/// Builds the previous result by hand: schedule id, open number and phase number, then
		/// user_result through JsonHelper, the optional champion_result, ranking_awards, the
		/// optional stats_mvps, stats_award, and start_at and end_at read as ints. The fields go
		/// into a new object that is returned only after every read succeeds.
		/// </summary>
		private bool GetChampionShipPreviousResultData(System.Collections.IDictionary data, out ChampionshipPreviousResultData previous)
		{
			previous = null;
			ChampionshipPreviousResultData current = new ChampionshipPreviousResultData();
			int scheduleId = 0;
			if (!JsonUtility.GetData<int>(data, "championship_schedule_id", out scheduleId))
			{
				return false;
			}
			current.championship_schedule_id = scheduleId;
			int number = 0;
			if (!JsonUtility.GetData<int>(data, "open_number", out number))
			{
				return false;
			}
			current.open_number = number;
			int phaseNumber =0;
			if (!JsonUtility.GetData<int>(data, "phase_number", out phaseNumber))
			{
				return false;
			}
			current.phase_number = phaseNumber;
			ChampionshipUserResultData resultData;
			if (!JsonHelper.FromJson<ChampionshipUserResultData>(data, out resultData, "user_result"))
			{
				return false;
			}
			current.user_result = resultData;
			ChampionResultData championData;
			if ( GetData( data, "champion_result", out System.Collections.IDictionary _championData) == false)
				return false;
			// Follows the same optional-block pattern as the MVP categories: the key must exist,
			// and a null value gives a null champion_result.
			championData = null;
			if ( _championData != null && GetChampionShipResultData( _championData, out championData) == false)
				return false;

			current.champion_result = championData;
			System.Collections.Generic.List<AwardData> rankingAwards;
			if (!GetData<AwardData>(data, "ranking_awards", out rankingAwards))
			{
				return false;
			}
			current.ranking_awards = rankingAwards;
			if ( GetData( data, "stats_mvps", out System.Collections.IDictionary _mvps) == false)
				return false;
			StatsMvps mvps = null;
			if ( _mvps != null && GetChampionShipStatsMvps( _mvps, out mvps) == false)
				return false;

			current.stats_mvps = mvps;
			StatsAwardData statsAward;
			if (!JsonHelper.FromJson<StatsAwardData>(data, out statsAward, "stats_award"))
			{
				return false;
			}
			current.stats_award = statsAward;
			// start_at and end_at stay ints here; the caller turns them into start_at_time and
			// end_at_time with Utility.ToDateTime.
			int start_at = 0;
			if (!JsonUtility.GetData<int>(data, "start_at", out start_at))
			{
				return false;
			}
			current.start_at = start_at;
			int end_at = 0;
			if (!JsonUtility.GetData<int>(data, "end_at", out end_at))
			{
				return false;
			}
			current.end_at = end_at;
			previous = current;
			return true;
		}


    }
}
