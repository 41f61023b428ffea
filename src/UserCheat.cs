/*
 * Collects signs of tampered match values during a match and packages them as cheat logs. Init
 * creates a fresh XOR key and calls MatchClear to reset the per-match state. The match_type set by
 * callers picks the GameConstants switches that enable the score check and the player check.
 * UpdateMatch keeps the running totals in plain text and stores each quarter's scores through
 * XORTransform. RecordCheatPlayers notes players whose plain tiredness disagrees with XORTransform
 * of its stored copy. RecordCheatCSV gathers data keyed by file and identifier, and skips any hash
 * it has already seen. At the end, GetCheatLogDataByEndMatch runs all checks and returns one JSON
 * log per failed check; GetCheatLogData returns only the CSV log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Encoders;
using GameDecisions;
using Network;

public class UserCheat
{
	/// <summary>
	/// Chooses which GameConstants switches and which match id apply. NotMatch, the value
	/// MatchClear sets, makes both the score check and the player check return 0.
	/// </summary>
	public CheatLogData.MatchType match_type;
	/// <summary>
	/// Holds the latest values from UpdateMatch as strings, which are parsed back with Int32.Parse
	/// when checked. MatchClear resets the scores to "0" and the quarter to empty.
	/// </summary>
	protected string current_quarter;
	protected string current_user_score;
	protected string current_opponent_score;
	public Encoder encoder = new Encoder();
	/// <summary>
	/// One entry per UpdateMatch call, in call order. GetScoreCheatLog reads index i of this list
	/// together with index i of opponent_crypto.
	/// </summary>
	public List<string>  user_crypto = new List<string>();
	public List<string>  opponent_crypto = new List<string>();
	/// <summary>
	/// Keyed by user_player_id, each value is a CheatPlayerData that gathers one tiredness record
	/// per mismatching call.
	/// </summary>
	public Hashtable cheat_user_players = new Hashtable();
	public Hashtable cheat_opponent_players = new Hashtable();
	/// <summary>
	/// MatchClear clears neither the hash list nor the CSV data table. A hash seen once is ignored
	/// for the life of the instance, and the CSV data is emptied only by GetCSVCheatLog.
	/// </summary>
	public List<string> cheat_csv_data_hash_list = new List<string>();
	public Hashtable cheat_csv_data_list = new Hashtable();
	/// <summary>
	/// An empty value turns off the GameDecisionUtillity hash check.
	/// </summary>
	public string GameDecisionUtilityHash = string.Empty;

	public UserCheat()
    {
    }

    public void Init()
    {
		encoder = new Encoder();
		// The key is replaced here, so any values stored under the old key would no longer
		// transform back. The MatchClear call right after discards them.
		encoder.GenerateKey(EncoderType.XOR);
        MatchClear();
    }

    public void MatchClear()
    {
		match_type = CheatLogData.MatchType.NotMatch;
		GameDecisionUtilityHash = string.Empty;		
		current_quarter = string.Empty;
		current_user_score = "0";
		current_opponent_score = "0";
		user_crypto.Clear();
        opponent_crypto.Clear();
		cheat_user_players.Clear();		 
		cheat_opponent_players.Clear();			
    }  

	public void UpdateMatch(int user_score, int opponent_score, int quarter_user_score, int quarter_opponent_score, int quarter)
	{
		// When the score check is off, nothing is stored, and the crypto lists stay empty.
		if (IsCheckMatchScore() == 0)
		{
			return;
		}
		this.current_user_score = user_score.ToString();
		this.current_opponent_score = opponent_score.ToString();
		this.current_quarter = quarter.ToString();
		this.user_crypto.Add(encoder.XORTransform(quarter_user_score).ToString());
		this.opponent_crypto.Add(encoder.XORTransform(quarter_opponent_score).ToString());
	}

	protected bool CheckUserCheatScore()
	{
		int user_scores = 0;		
		foreach (var user_crypto in user_crypto)
		{
			// Applies XORTransform again to each stored quarter value and sums the results.
			user_scores += encoder.XORTransform(Int32.Parse(user_crypto));
		}

		int opponent_scores = 0;
		foreach (var opponent_crypto in opponent_crypto)
		{
			opponent_scores += encoder.XORTransform(Int32.Parse(opponent_crypto));
		}

		// For example, quarters of 20/15 and 18/22 stored through UpdateMatch, with totals of
		// 38/37, give equal sums and return true. A mismatch on either side returns false.
		return (user_scores == Int32.Parse(current_user_score) && opponent_scores == Int32.Parse(current_opponent_score));
	}

	protected bool CheckUserCheatPlayer()
	{
		// Returns true only when no player mismatch has been recorded for either team.
		return (cheat_user_players.Count == 0 && cheat_opponent_players.Count == 0);
	}
		
	protected bool CheckUserCheatCSV()
	{
		// Reports only when entries were collected and NetworkDefine.CheckCheatCSV is set.
		return (cheat_csv_data_list.Count > 0 && NetworkDefine.CheckCheatCSV);
	}

	protected bool CheckUserCheatGameDecisionUtility()
	{
		// An empty stored hash means no check. Otherwise the result is true when the MD5 of the
		// current GameDecisionUtillity string differs from the stored hash.
		if(GameDecisionUtilityHash == string.Empty)
		{
			return false;
		}
		return (GameDecisionUtilityHash != MD5Encoder.Encrypt(GameDecisionUtillity.GetStringValue()) ? true : false);
	}

	protected int GetMatchId(CheatLogData.MatchType matchType)
	{
		switch (matchType)
		{
			case CheatLogData.MatchType.Quest:
				return Singleton<GameStateManager>.Instance.QuestId;
			case CheatLogData.MatchType.SpecialQuest:
				return Singleton<GameStateManager>.Instance.SpecialQuestId;
			case CheatLogData.MatchType.Championship:
				// For a Championship, the current phase number is used as the match id. Match
				// types without a case give 0.
				return Singleton<GameStateManager>.Instance.CurrentChampionship.current_phase_number;
			default:
				break;
		}
		return 0;
	}

	public void RecordCheatPlayers(List<UserPlayerData> user_team, List<UserPlayerData> opponent_team, int m_Quarter)
	{
		if (IsCheckMatchPlayers() == 0)
		{
			return;
		}
		foreach (var users_player in user_team)
		{
			// A player is recorded only when the plain tiredness differs from XORTransform of
			// tiredness_crypto. The first mismatch creates the player's entry with its plain and
			// transformed level. Every mismatching call then appends a tiredness record labelled
			// with m_Quarter cast to QuarterState.
			if (users_player.tiredness != encoder.XORTransform(users_player.tiredness_crypto))
			{
				var user_player_id = users_player.user_player_id;
				if (!cheat_user_players.Contains(user_player_id))
				{
					var cheat_player = new CheatPlayerData();
					cheat_player.level = users_player.level;
					cheat_player.level_encrypt = encoder.XORTransform(users_player.level_crypto);
					cheat_user_players.Add(user_player_id, cheat_player);
				}
				var cheat_tiredness = new CheatTirednessData();
				cheat_tiredness.quarter_state = ((CheatLogData.QuarterState)m_Quarter).ToString();
				cheat_tiredness.tiredness = users_player.tiredness;
				cheat_tiredness.tiredness_encrypt = encoder.XORTransform(users_player.tiredness_crypto);
				((CheatPlayerData)cheat_user_players[user_player_id]).quarter_tiredness.Add(cheat_tiredness);
			}
		}
		foreach (var opponents_player in opponent_team)
		{
			if (opponents_player.tiredness != encoder.XORTransform(opponents_player.tiredness_crypto))
			{
				var user_player_id = opponents_player.user_player_id;
				if (!cheat_opponent_players.Contains(user_player_id))
				{
					var cheat_player = new CheatPlayerData();
					cheat_player.level = opponents_player.level;
					cheat_player.level_encrypt = encoder.XORTransform(opponents_player.level_crypto);
					cheat_opponent_players.Add(user_player_id, cheat_player);
				}
				var cheat_tiredness = new CheatTirednessData();
				cheat_tiredness.quarter_state = ((CheatLogData.QuarterState)m_Quarter).ToString();
				cheat_tiredness.tiredness = opponents_player.tiredness;
				cheat_tiredness.tiredness_encrypt = encoder.XORTransform(opponents_player.tiredness_crypto);
				((CheatPlayerData)cheat_opponent_players[user_player_id]).quarter_tiredness.Add(cheat_tiredness);
			}
		}
	}

	public void RecordCheatCSV(string csv, string idnt, string hash, object data)
	{
		// A hash that was already seen is ignored, even when it arrives with a different csv or
		// idnt.
		if (!cheat_csv_data_hash_list.Contains(hash))
		{
			cheat_csv_data_hash_list.Add(hash);
			// The key is "csv,idnt"; a repeated key with a new hash replaces the earlier
			// entry.
			cheat_csv_data_list[string.Format("{0},{1}", csv, idnt)] = data;
		}
	}

	protected CheatLogData GetScoreCheatLog()
	{
		var log = new CheatLogData();
		log.type = CheatLogData.CheatType.CHEAT_SCORE;
		log.match_type = match_type.ToString();
		log.match_id = GetMatchId(match_type);
		IDictionary json = new Dictionary<string, object>();
		int user_score = 0;
		int opponent_score = 0;
		var cheated_score = new MatchScoreData();
		cheated_score.quarter_state = CheatLogData.QuarterState.MatchEnd.ToString();
		// The current_score JSON is built from the plain totals before this same object is
		// overwritten with the summed quarter values for encrypt_score, so the two entries differ
		// when the scores disagree.
		cheated_score.user_score = int.Parse(current_user_score);
		cheated_score.opponent_score = int.Parse(current_opponent_score);
		json.Add("current_score", JsonHelper.ToJson(cheated_score));
		int count = user_crypto.Count;
		List<object> crypto_score_json = new List<object>();		
		for (int i = 0; i < count; i++)
		{	
			var score = new MatchScoreData();
			// Indices 0 to 3 map to the first four QuarterState values, and every later index is
			// labelled OverTime. For example, six entries give two OverTime records. The opponent
			// list has the same length because UpdateMatch adds to both lists together.
			score.quarter_state = i < 4 ? ((CheatLogData.QuarterState)i).ToString() : CheatLogData.QuarterState.OverTime.ToString();
			score.user_score = encoder.XORTransform(Int32.Parse(user_crypto[i]));
			score.opponent_score = encoder.XORTransform(Int32.Parse(opponent_crypto[i]));
			user_score += score.user_score;
			opponent_score += score.opponent_score;
			crypto_score_json.Add(JsonHelper.ToJson(score));
		}
		cheated_score.user_score = user_score;
		cheated_score.opponent_score = opponent_score;
		json.Add("encrypt_score", JsonHelper.ToJson(cheated_score));
		json.Add("each_quarter", crypto_score_json);
		// The serialized JSON is appended to whatever msg the new CheatLogData starts with.
		log.msg += MiniJSON.Json.Serialize(json);
		return log;
	}

	protected CheatLogData GetPlayerCheatLog()
	{
		var log = new CheatLogData();
		log.type = CheatLogData.CheatType.CHEAT_PLAYER;
		log.match_type = match_type.ToString();
		log.match_id = GetMatchId(match_type);
		IDictionary json = new Dictionary<string, object>();
		// A team's key is added only when that team has recorded players.
		if (cheat_user_players.Count > 0)
		{
			List<object> cheated_user_players_json = new List<object>();
			foreach (CheatPlayerData cheated_player in cheat_user_players.Values)
			{
				cheated_user_players_json.Add(JsonHelper.ToJson(cheated_player));
			}
			json.Add("user_players", cheated_user_players_json);
		}
		if (cheat_opponent_players.Count > 0)
		{
			List<object> cheated_opponent_players_json = new List<object>();
			foreach (CheatPlayerData cheated_player in cheat_opponent_players.Values)
			{
				cheated_opponent_players_json.Add(JsonHelper.ToJson(cheated_player));
			}
			json.Add("opponent_players", cheated_opponent_players_json);
		}
		log.msg += MiniJSON.Json.Serialize(json);
		return log;
	}

	protected CheatLogData GetCSVCheatLog()
	{
		var log = new CheatLogData();
		log.type = CheatLogData.CheatType.CHEAT_CSV;
		IDictionary json = new Dictionary<string, object>();
		foreach (var p in cheat_csv_data_list.Keys)
		{
			json.Add((string)p, cheat_csv_data_list[p].ToString());			
		}
		// Clearing after the log is built means each collected CSV entry is reported once. Because
		// the hash list is kept, the same hash will not be collected again.
		cheat_csv_data_list.Clear();
		log.msg += MiniJSON.Json.Serialize(json);
		return log;
	}

	protected CheatLogData GetGameDecisionUtilityCheatLog()
	{
		var log = new CheatLogData();
		log.type = CheatLogData.CheatType.CHEAT_CSV_VALUE;
		Dictionary<string, object> json = new Dictionary<string, object>();
		// Sends the current GameDecisionUtillity data, which is the data whose MD5 was compared in
		// CheckUserCheatGameDecisionUtility.
		json.Add("GameDecisionUtillity", JsonHelper.ToJson(GameDecisionUtillity.GetData()));
		log.msg += MiniJSON.Json.Serialize(json);
		return log;
	}

	/// <summary>
	/// Returns the configured switch, or 0 when the match type has no case or the constant is
	/// missing. UpdateMatch records for any nonzero value, while the end-of-match check needs a
	/// value above 0.
	/// </summary>
	protected int IsCheckMatchScore()
	{
		switch (match_type)
		{
			case CheatLogData.MatchType.FriendlyMatch:
				if (DataBase.GameConstants.ContainsId("FRIENDLY_MATCH_CHEAT_SCORE_CHECKING"))
				{
					return DataBase.GameConstants.Get("FRIENDLY_MATCH_CHEAT_SCORE_CHECKING").intValue;
				}
				break;
			case CheatLogData.MatchType.Quest:
			case CheatLogData.MatchType.SpecialQuest:
				if (DataBase.GameConstants.ContainsId("QUEST_CHEAT_SCORE_CHECKING"))
				{
					return DataBase.GameConstants.Get("QUEST_CHEAT_SCORE_CHECKING").intValue;
				}
				break;
			case CheatLogData.MatchType.Championship:
				if (DataBase.GameConstants.ContainsId("CHAMPIONSHIP_CHEAT_SCORE_CHECKING"))
				{
					return DataBase.GameConstants.Get("CHAMPIONSHIP_CHEAT_SCORE_CHECKING").intValue;
				}
				break;
		}
		return 0;
	}

	protected int IsCheckMatchPlayers()
	{
		switch (match_type)
		{
			case CheatLogData.MatchType.FriendlyMatch:
				if (DataBase.GameConstants.ContainsId("FRIENDLY_MATCH_CHEAT_PLAYER_CHECKING"))
				{
					return DataBase.GameConstants.Get("FRIENDLY_MATCH_CHEAT_PLAYER_CHECKING").intValue;
				}
				break;
			case CheatLogData.MatchType.Quest:
			case CheatLogData.MatchType.SpecialQuest:
				if (DataBase.GameConstants.ContainsId("QUEST_CHEAT_PLAYER_CHECKING"))
				{
					return DataBase.GameConstants.Get("QUEST_CHEAT_PLAYER_CHECKING").intValue;
				}
				break;
			case CheatLogData.MatchType.Championship:
				if (DataBase.GameConstants.ContainsId("CHAMPIONSHIP_CHEAT_PLAYER_CHECKING"))
				{
					return DataBase.GameConstants.Get("CHAMPIONSHIP_CHEAT_PLAYER_CHECKING").intValue;
				}
				break;
		}
		return 0;
	}

	/// <summary>
	/// Used during a match, this returns at most the CSV log, and building that log empties the
	/// collected CSV data.
	/// </summary>
	public List<object> GetCheatLogData()
	{
		List<object> user_cheats = new List<object>();
		if (CheckUserCheatCSV())
		{
			user_cheats.Add(JsonHelper.ToJson(GetCSVCheatLog()));
		}
		return user_cheats;
	}

	public List<object> GetCheatLogDataByEndMatch()
	{
		// Logs are added in a fixed order: score, players, CSV, then GameDecisionUtillity. Each
		// one is converted with JsonHelper.ToJson.
		List<object> user_cheats = new List<object>();
		int isCheckMatchScore = IsCheckMatchScore();
		int isCheckMatchPlayers = IsCheckMatchPlayers();	

		if (isCheckMatchScore > 0 && !CheckUserCheatScore())
		{
			user_cheats.Add(JsonHelper.ToJson(GetScoreCheatLog()));
		}
		if (isCheckMatchPlayers > 0 && !CheckUserCheatPlayer())
		{
			user_cheats.Add(JsonHelper.ToJson(GetPlayerCheatLog()));
		}
		if (CheckUserCheatCSV())
		{
			user_cheats.Add(JsonHelper.ToJson(GetCSVCheatLog()));
		}
		if (CheckUserCheatGameDecisionUtility())
		{
			user_cheats.Add(JsonHelper.ToJson(GetGameDecisionUtilityCheatLog()));
		}
		return user_cheats;
	}
}
