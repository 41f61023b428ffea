/*
 * Keeps the team and player state of the current screen or match in static fields, with helpers
 * that read and change it. A lineup is ten user player ids, five starters then five bench, and
 * SearchPlayerId turns it into player records by looking each id up in the user or opponent player
 * list of the GameStateManager singleton. SetAllTeamData fills per-quarter copies of both teams
 * and their players, and AttackDamage later reads them. The public SetUserTeamData overload, the
 * first ChangeTeamMember overload and SetPartnerTeamData rebuild the combo tables through
 * UpdateCombo. Power, rarity and stamina figures are sums of PlayerDataUtility parameters and
 * master data lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TeamUtility
{
	/// <summary>
	/// Master data of the player last loaded by GetPlayerData. GetPlayerName, SetRarity and
	/// GetSubPositonNumber read it, so GetPlayerData must run before them.
	/// </summary>
	public static DataBase.PlayerData _PlayerData = null;
	/// <summary>
	/// Working copy of a single user player. SetUserPlayerData fills it, and the stamina and total
	/// power helpers use it when they get no player argument.
	/// </summary>
	public static Network.UserPlayerData _UserPlayerData = null;
	/// <summary>
	/// The user lineup being edited. The helpers with an optional team argument fall back to it,
	/// and CopyUserTeamNotTeamNo and ChangeTeamMember need it to be non-null.
	/// </summary>
	public static Network.UserTeamData _UserTeamData = null;
	public static Network.UserPlayerData[] _UserPlayerDataArray = null;
	public static Network.UserPlayerData[] _OpponentPlayerDataArray = null;
	/// <summary>
	/// Opponent lineup rebuilt as a UserTeamData by SetPartnerTeamData. It is the lineup
	/// UpdateCombo(false) reads.
	/// </summary>
	public static Network.UserTeamData _PartnerTeamData = null;
	public static List<Network.UserPlayerData> _backupOpponentPlayerData = null;
	/// <summary>
	/// Backing field of _MatchType. It starts as NotMatch, so IsOpponentNPC, IsRaidMatch and
	/// IsArenaMatch are all false until a match type is set.
	/// </summary>
	private static GameDecisions.StateTypes.MatchType MatchType = GameDecisions.StateTypes.MatchType.NotMatch;

	/// <summary>
	/// User lineup per quarter. Entries are copies owned by this class, updated in place by
	/// SetUserTeamData.
	/// </summary>
	private static Dictionary<GameDecisions.StateTypes.QuarterType, Network.UserTeamData> QuarterUserTeamDataDictonary = null;

	/// <summary>
	/// Opponent lineup per quarter, kept the same way as the user one.
	/// </summary>
	private static Dictionary<GameDecisions.StateTypes.QuarterType, Network.OpponentTeamData> QuarterOpponentTeamDataDictonary = null;

	/// <summary>
	/// Cloned user player records per quarter, written by BackupPlayerDatas and read by
	/// GetUserPlayers.
	/// </summary>
	private static Dictionary<GameDecisions.StateTypes.QuarterType, List<Network.UserPlayerData>> QuarterUserPlayerDictionary = null;

	/// <summary>
	/// Cloned opponent player records per quarter. All opponent players are stored here, not only
	/// those in the lineup.
	/// </summary>
	private static Dictionary<GameDecisions.StateTypes.QuarterType, List<Network.UserPlayerData>> QuarterOpponentPlayerDataDictionary = null;

	public static GameDecisions.StateTypes.MatchType _MatchType
	{
		get
		{
			return TeamUtility.MatchType;
		}
		set
		{
			TeamUtility.MatchType = value;
		}
	}

	public static GameDecisions.StateTypes.QuarterType PrevQuarterType
	{
		get;
		set;
	}

	public static bool IsUserTeam
	{
		get;
		set;
	}

	/// <summary>
	/// Highest rarity allowed for any single team member. A value of 0 or less turns the limit off
	/// in CheckRaritySinglePlayer.
	/// </summary>
	public static int RarityLimit
	{
		get;
		set;
	}

	public static bool IsBeforeChampionshipEntry
	{
		get;
		set;
	}

	/// <summary>
	/// Only the single player fields and the player array are dropped. Team data, per-quarter data
	/// and combos stay as they are.
	/// </summary>
	public static void DataClear()
	{
		TeamUtility._PlayerData = null;
		TeamUtility._UserPlayerData = null;
		TeamUtility._UserPlayerDataArray = null;
	}

	/// <summary>
	/// Resets both combo tables to empty as well, so no combo from an earlier lineup is left after
	/// the lineup fields are cleared.
	/// </summary>
	public static void TeamDataClear()
	{
		TeamUtility._UserTeamData = null;
		TeamUtility._PartnerTeamData = null;
		TeamUtility.UserComboData = new Dictionary<int, int>();
		TeamUtility.OpponentComboData = new Dictionary<int, int>();
	}

	/// <summary>
	/// Drops the per-quarter team dictionaries. The per-quarter player backups are kept, so
	/// GetUserPlayers can still return them.
	/// </summary>
	public static void TeamDataListClear()
	{
		if (TeamUtility.QuarterUserTeamDataDictonary != null)
		{
			TeamUtility.QuarterUserTeamDataDictonary.Clear();
			TeamUtility.QuarterUserTeamDataDictonary = null;
		}
		if (TeamUtility.QuarterOpponentTeamDataDictonary != null)
		{
			TeamUtility.QuarterOpponentTeamDataDictonary.Clear();
			TeamUtility.QuarterOpponentTeamDataDictonary = null;
		}
	}

	/// <summary>
	/// The order matters: BackupPlayerDatas resolves the user players from the quarter team stored
	/// by SetUserTeamData, so the team must be stored first.
	/// </summary>
	public static void SetAllTeamData(GameDecisions.StateTypes.QuarterType in_QuarterType, Network.UserTeamData in_userTeamData, Network.OpponentTeamData in_opponentTeamData)
	{
		TeamUtility.SetUserTeamData(in_QuarterType, in_userTeamData);
		TeamUtility.SetOpponentTeamData(in_QuarterType, in_opponentTeamData);
		TeamUtility.BackupPlayerDatas(in_QuarterType);
	}

	/// <summary>
	/// Replaces both player lists for this quarter with new ones and fills them with clones. Later
	/// changes to the live player records then do not change what was saved for the quarter. The
	/// user side holds only the players named in the quarter's lineup that can be found, and the
	/// opponent side holds every record in OpponentPlayers.
	/// </summary>
	public static void BackupPlayerDatas(GameDecisions.StateTypes.QuarterType quarter)
	{
		TeamUtility.QuarterUserPlayerDictionary = (TeamUtility.QuarterUserPlayerDictionary ?? new Dictionary<GameDecisions.StateTypes.QuarterType, List<Network.UserPlayerData>>());
		TeamUtility.QuarterOpponentPlayerDataDictionary = (TeamUtility.QuarterOpponentPlayerDataDictionary ?? new Dictionary<GameDecisions.StateTypes.QuarterType, List<Network.UserPlayerData>>());
		TeamUtility.QuarterUserPlayerDictionary[quarter] = new List<Network.UserPlayerData>();
		TeamUtility.QuarterOpponentPlayerDataDictionary[quarter] = new List<Network.UserPlayerData>();
		// If no team was stored for this quarter, GetQuarterUserTeamData logs an error and returns
		// null.
		Network.UserPlayerData[] array = TeamUtility.SearchPlayerId(TeamUtility.GetQuarterUserTeamData(quarter));
		for (int i = 0; i < array.Length; i++)
		{
			Network.UserPlayerData item = array[i];
			TeamUtility.QuarterUserPlayerDictionary[quarter].Add(item.Clone() as Network.UserPlayerData);
		}
		foreach (Network.UserPlayerData current in Singleton<GameStateManager>.Instance.OpponentPlayers)
		{
			TeamUtility.QuarterOpponentPlayerDataDictionary[quarter].Add(current.Clone() as Network.UserPlayerData);
		}
	}

	/// <summary>
	/// _quarter is cast straight to QuarterType. A quarter that was never backed up returns null.
	/// </summary>
	public static List<Network.UserPlayerData> GetUserPlayers(int _quarter, bool _isUser)
	{
		GameDecisions.StateTypes.QuarterType key = (GameDecisions.StateTypes.QuarterType)_quarter;
		// Both dictionaries are created on demand, so a call made before any backup returns null
		// instead of throwing.
		TeamUtility.QuarterUserPlayerDictionary = (TeamUtility.QuarterUserPlayerDictionary ?? new Dictionary<GameDecisions.StateTypes.QuarterType, List<Network.UserPlayerData>>());
		TeamUtility.QuarterOpponentPlayerDataDictionary = (TeamUtility.QuarterOpponentPlayerDataDictionary ?? new Dictionary<GameDecisions.StateTypes.QuarterType, List<Network.UserPlayerData>>());
		// Returns null unless both sides were backed up for this quarter, even when only one side
		// is asked for.
		if (!TeamUtility.QuarterUserPlayerDictionary.ContainsKey(key) || !TeamUtility.QuarterOpponentPlayerDataDictionary.ContainsKey(key) || TeamUtility.QuarterUserPlayerDictionary[key] == null || TeamUtility.QuarterOpponentPlayerDataDictionary[key] == null)
		{
			return null;
		}
		if (_isUser)
		{
			return TeamUtility.QuarterUserPlayerDictionary[key];
		}
		return TeamUtility.QuarterOpponentPlayerDataDictionary[key];
	}

	/// <summary>
	/// The first call for a quarter adds a new copy. Later calls copy into the object already
	/// stored, so any reference taken earlier through GetQuarterUserTeamData sees the new lineup.
	/// </summary>
	private static void SetUserTeamData(GameDecisions.StateTypes.QuarterType in_QuarterType, Network.UserTeamData in_userTeamData)
	{
		if (TeamUtility.QuarterUserTeamDataDictonary == null)
		{
			TeamUtility.QuarterUserTeamDataDictonary = new Dictionary<GameDecisions.StateTypes.QuarterType, Network.UserTeamData>();
		}
		if (!TeamUtility.QuarterUserTeamDataDictonary.ContainsKey(in_QuarterType))
		{
			Network.UserTeamData userTeamData = new Network.UserTeamData();
			userTeamData.CopyFrom(in_userTeamData);
			TeamUtility.QuarterUserTeamDataDictonary.Add(in_QuarterType, userTeamData);
		}
		else
		{
			TeamUtility.QuarterUserTeamDataDictonary[in_QuarterType].CopyFrom(in_userTeamData);
		}
	}

	/// <summary>
	/// A missing quarter gives an error log and null. The dictionary itself must already exist,
	/// which means SetAllTeamData must have run at least once.
	/// </summary>
	public static Network.UserTeamData GetQuarterUserTeamData(GameDecisions.StateTypes.QuarterType in_QuarterType)
	{
		if (TeamUtility.QuarterUserTeamDataDictonary.ContainsKey(in_QuarterType))
		{
			return TeamUtility.QuarterUserTeamDataDictonary[in_QuarterType];
		}
		Debug.LogError("QuarterUserTeamDataDictonary Not Key = !" + in_QuarterType, null);
		return null;
	}

	/// <summary>
	/// Same contract as GetQuarterUserTeamData, for the opponent side.
	/// </summary>
	public static Network.OpponentTeamData GetQuarterOpponentTeamData(GameDecisions.StateTypes.QuarterType in_QuarterType)
	{
		if (TeamUtility.QuarterOpponentTeamDataDictonary.ContainsKey(in_QuarterType))
		{
			return TeamUtility.QuarterOpponentTeamDataDictonary[in_QuarterType];
		}
		Debug.LogError("QuarterOpponentTeamDataDictonary Not Key = !" + in_QuarterType, null);
		return null;
	}

	private static void SetOpponentTeamData(GameDecisions.StateTypes.QuarterType in_QuarterType, Network.OpponentTeamData in_opponentTeamData)
	{
		if (TeamUtility.QuarterOpponentTeamDataDictonary == null)
		{
			TeamUtility.QuarterOpponentTeamDataDictonary = new Dictionary<GameDecisions.StateTypes.QuarterType, Network.OpponentTeamData>();
		}
		if (!TeamUtility.QuarterOpponentTeamDataDictonary.ContainsKey(in_QuarterType))
		{
			Network.OpponentTeamData opponentTeamData = new Network.OpponentTeamData();
			opponentTeamData.CopyFrom(in_opponentTeamData);
			TeamUtility.QuarterOpponentTeamDataDictonary.Add(in_QuarterType, opponentTeamData);
		}
		else
		{
			TeamUtility.QuarterOpponentTeamDataDictonary[in_QuarterType].CopyFrom(in_opponentTeamData);
		}
	}

	/// <summary>
	/// Copies only the tactics id and the ten lineup slots into a new UserTeamData, then rebuilds
	/// the opponent combo table from it.
	/// </summary>
	public static void SetPartnerTeamData(Network.OpponentTeamData in_srcPartnerTeamData)
	{
		TeamUtility._PartnerTeamData = new Network.UserTeamData();
		TeamUtility._PartnerTeamData.tactics_id = in_srcPartnerTeamData.tactics_id;
		TeamUtility._PartnerTeamData.user_player_id1 = in_srcPartnerTeamData.user_player_id1;
		TeamUtility._PartnerTeamData.user_player_id2 = in_srcPartnerTeamData.user_player_id2;
		TeamUtility._PartnerTeamData.user_player_id3 = in_srcPartnerTeamData.user_player_id3;
		TeamUtility._PartnerTeamData.user_player_id4 = in_srcPartnerTeamData.user_player_id4;
		TeamUtility._PartnerTeamData.user_player_id5 = in_srcPartnerTeamData.user_player_id5;
		TeamUtility._PartnerTeamData.user_player_id_bench1 = in_srcPartnerTeamData.user_player_id_bench1;
		TeamUtility._PartnerTeamData.user_player_id_bench2 = in_srcPartnerTeamData.user_player_id_bench2;
		TeamUtility._PartnerTeamData.user_player_id_bench3 = in_srcPartnerTeamData.user_player_id_bench3;
		TeamUtility._PartnerTeamData.user_player_id_bench4 = in_srcPartnerTeamData.user_player_id_bench4;
		TeamUtility._PartnerTeamData.user_player_id_bench5 = in_srcPartnerTeamData.user_player_id_bench5;
		TeamUtility.UpdateCombo(false);
	}

	/// <summary>
	/// Does nothing when there is no current OpponentTeam. Otherwise it starts from a copy of that
	/// team so its other fields survive, puts the given tactics and lineup on top, writes the
	/// result back into OpponentTeam, and passes it to the OpponentTeamData overload, which also
	/// updates the combos.
	/// </summary>
	public static void SetPartnerTeamData(Network.UserTeamData in_opponentTeamData)
	{
		if (Singleton<GameStateManager>.Instance.OpponentTeam != null)
		{
			Network.OpponentTeamData opponentTeamData = new Network.OpponentTeamData();
			opponentTeamData.CopyFrom(Singleton<GameStateManager>.Instance.OpponentTeam);
			opponentTeamData.tactics_id = in_opponentTeamData.tactics_id;
			opponentTeamData.user_player_id1 = in_opponentTeamData.user_player_id1;
			opponentTeamData.user_player_id2 = in_opponentTeamData.user_player_id2;
			opponentTeamData.user_player_id3 = in_opponentTeamData.user_player_id3;
			opponentTeamData.user_player_id4 = in_opponentTeamData.user_player_id4;
			opponentTeamData.user_player_id5 = in_opponentTeamData.user_player_id5;
			opponentTeamData.user_player_id_bench1 = in_opponentTeamData.user_player_id_bench1;
			opponentTeamData.user_player_id_bench2 = in_opponentTeamData.user_player_id_bench2;
			opponentTeamData.user_player_id_bench3 = in_opponentTeamData.user_player_id_bench3;
			opponentTeamData.user_player_id_bench4 = in_opponentTeamData.user_player_id_bench4;
			opponentTeamData.user_player_id_bench5 = in_opponentTeamData.user_player_id_bench5;
			Singleton<GameStateManager>.Instance.OpponentTeam.CopyFrom(opponentTeamData);
			// The argument is an OpenTeamData-typed local, so this resolves to the other overload
			// and does not call this method again.
			TeamUtility.SetPartnerTeamData(opponentTeamData);
			opponentTeamData = null;
		}
	}

	/// <summary>
	/// The source is enumerated once by ToArray. Each element is copied into a new object, so the
	/// stored array shares no references with the caller.
	/// </summary>
	public static void SetAllUserPlayerData(IEnumerable<Network.UserPlayerData> in_sourceUserPlayers)
	{
		Network.UserPlayerData[] array = in_sourceUserPlayers.ToArray<Network.UserPlayerData>();
		int num = array.Length;
		TeamUtility._UserPlayerDataArray = null;
		TeamUtility._UserPlayerDataArray = new Network.UserPlayerData[num];
		for (int i = 0; i < num; i++)
		{
			// The array was just allocated, so every slot is null here and a new record is always
			// created.
			if (TeamUtility._UserPlayerDataArray[i] == null)
			{
				TeamUtility._UserPlayerDataArray[i] = new Network.UserPlayerData();
			}
			TeamUtility._UserPlayerDataArray[i].CopyFrom(array[i]);
		}
	}

	/// <summary>
	/// Mirrors SetAllUserPlayerData for the opponent array. A null source array throws when its
	/// Length is read.
	/// </summary>
	public static void SetAllOpponentPlayerData(Network.UserPlayerData[] in_srcOpponentPlayerDataArray)
	{
		int num = in_srcOpponentPlayerDataArray.Length;
		TeamUtility._OpponentPlayerDataArray = null;
		TeamUtility._OpponentPlayerDataArray = new Network.UserPlayerData[num];
		for (int i = 0; i < num; i++)
		{
			if (TeamUtility._OpponentPlayerDataArray[i] == null)
			{
				TeamUtility._OpponentPlayerDataArray[i] = new Network.UserPlayerData();
			}
			TeamUtility._OpponentPlayerDataArray[i].CopyFrom(in_srcOpponentPlayerDataArray[i]);
		}
	}

	/// <summary>
	/// Copies the tactics id and the ten lineup slots only. All other fields of _UserTeamData keep
	/// their current values, and _UserTeamData must not be null.
	/// </summary>
	public static void CopyUserTeamNotTeamNo(Network.UserTeamData in_srcUserTeam)
	{
		TeamUtility._UserTeamData.tactics_id = in_srcUserTeam.tactics_id;
		TeamUtility._UserTeamData.user_player_id1 = in_srcUserTeam.user_player_id1;
		TeamUtility._UserTeamData.user_player_id2 = in_srcUserTeam.user_player_id2;
		TeamUtility._UserTeamData.user_player_id3 = in_srcUserTeam.user_player_id3;
		TeamUtility._UserTeamData.user_player_id4 = in_srcUserTeam.user_player_id4;
		TeamUtility._UserTeamData.user_player_id5 = in_srcUserTeam.user_player_id5;
		TeamUtility._UserTeamData.user_player_id_bench1 = in_srcUserTeam.user_player_id_bench1;
		TeamUtility._UserTeamData.user_player_id_bench2 = in_srcUserTeam.user_player_id_bench2;
		TeamUtility._UserTeamData.user_player_id_bench3 = in_srcUserTeam.user_player_id_bench3;
		TeamUtility._UserTeamData.user_player_id_bench4 = in_srcUserTeam.user_player_id_bench4;
		TeamUtility._UserTeamData.user_player_id_bench5 = in_srcUserTeam.user_player_id_bench5;
	}

	/// <summary>
	/// Compares the rarity sum of the user starters with max_rarity_cnt from the team level row for
	/// the user's level. The limit may be met exactly: with a limit of 15, a total of 15 passes and
	/// 16 fails.
	/// </summary>
	public static bool CheckRarity()
	{
		int max_rarity_cnt = DataBase.ManagerBase<DataBase.TeamLevels, DataBase.TeamLevelData>.Get(Singleton<GameStateManager>.Instance.User.Value.level).max_rarity_cnt;
		int totalRarity = TeamUtility.GetTotalRarity(null, true);
		return max_rarity_cnt >= totalRarity;
	}

	public static bool CheckRaritySinglePlayer()
	{
		// With a limit set, every resolved member, bench included, must have a rarity no higher
		// than RarityLimit. With limit 3, one member at rarity 4 makes this false.
		return TeamUtility.RarityLimit <= 0 || null == TeamUtility.SearchPlayerId(TeamUtility._UserTeamData).FirstOrDefault((Network.UserPlayerData n) => DataBase.ManagerBase<DataBase.Rarities, DataBase.RarityData>.Get(n.rarity_id).rarity > TeamUtility.RarityLimit);
	}

	/// <summary>
	/// Indexes 0 to 4 are starter slots 1 to 5 and indexes 5 to 9 are bench slots 1 to 5. Any other
	/// index changes nothing, but the user combos are still rebuilt.
	/// </summary>
	public static void ChangeTeamMember(int in_index, int in_userPlayerId)
	{
		switch (in_index)
		{
		case 0:
			TeamUtility._UserTeamData.user_player_id1 = in_userPlayerId;
			break;
		case 1:
			TeamUtility._UserTeamData.user_player_id2 = in_userPlayerId;
			break;
		case 2:
			TeamUtility._UserTeamData.user_player_id3 = in_userPlayerId;
			break;
		case 3:
			TeamUtility._UserTeamData.user_player_id4 = in_userPlayerId;
			break;
		case 4:
			TeamUtility._UserTeamData.user_player_id5 = in_userPlayerId;
			break;
		case 5:
			TeamUtility._UserTeamData.user_player_id_bench1 = in_userPlayerId;
			break;
		case 6:
			TeamUtility._UserTeamData.user_player_id_bench2 = in_userPlayerId;
			break;
		case 7:
			TeamUtility._UserTeamData.user_player_id_bench3 = in_userPlayerId;
			break;
		case 8:
			TeamUtility._UserTeamData.user_player_id_bench4 = in_userPlayerId;
			break;
		case 9:
			TeamUtility._UserTeamData.user_player_id_bench5 = in_userPlayerId;
			break;
		}
		TeamUtility.UpdateCombo(true);
	}

	/// <summary>
	/// Same slot mapping as the overload above, applied to the given team. The combo tables are not
	/// touched.
	/// </summary>
	public static void ChangeTeamMember(int in_index, int in_userPlayerId, ref Network.UserTeamData io_teamData)
	{
		switch (in_index)
		{
		case 0:
			io_teamData.user_player_id1 = in_userPlayerId;
			break;
		case 1:
			io_teamData.user_player_id2 = in_userPlayerId;
			break;
		case 2:
			io_teamData.user_player_id3 = in_userPlayerId;
			break;
		case 3:
			io_teamData.user_player_id4 = in_userPlayerId;
			break;
		case 4:
			io_teamData.user_player_id5 = in_userPlayerId;
			break;
		case 5:
			io_teamData.user_player_id_bench1 = in_userPlayerId;
			break;
		case 6:
			io_teamData.user_player_id_bench2 = in_userPlayerId;
			break;
		case 7:
			io_teamData.user_player_id_bench3 = in_userPlayerId;
			break;
		case 8:
			io_teamData.user_player_id_bench4 = in_userPlayerId;
			break;
		case 9:
			io_teamData.user_player_id_bench5 = in_userPlayerId;
			break;
		}
	}

	/// <summary>
	/// The first call creates the working record. Later calls copy into the same object, so holders
	/// of _UserPlayerData see the new values.
	/// </summary>
	public static void SetUserPlayerData(Network.UserPlayerData in_srcUserPlayerData)
	{
		if (TeamUtility._UserPlayerData == null)
		{
			TeamUtility._UserPlayerData = new Network.UserPlayerData();
		}
		TeamUtility._UserPlayerData.CopyFrom(in_srcUserPlayerData);
	}

	/// <summary>
	/// Makes sure _UserTeamData exists, copies the lineup in, and rebuilds the user combos from it.
	/// </summary>
	public static void SetUserTeamData(Network.UserTeamData in_userTeamData)
	{
		if (TeamUtility._UserTeamData == null)
		{
			TeamUtility._UserTeamData = new Network.UserTeamData();
		}
		TeamUtility.CopyUserTeamNotTeamNo(in_userTeamData);
		TeamUtility.UpdateCombo(true);
	}

	public static void GetPlayerData(int in_playerId)
	{
		TeamUtility._PlayerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(in_playerId);
	}

	/// <summary>
	/// Returns remaining stamina as a share of full stamina. Full stamina 80 and tiredness 20 give
	/// (80 - 20) / 80 = 0.75. With no argument it reads _UserPlayerData, which must have been set.
	/// </summary>
	public static float GetStaminaComparatively(Network.UserPlayerData in_srcUserPlayerData = null)
	{
		Network.UserPlayerData userPlayerData = new Network.UserPlayerData();
		if (in_srcUserPlayerData != null)
		{
			userPlayerData.CopyFrom(in_srcUserPlayerData);
		}
		else
		{
			userPlayerData.CopyFrom(TeamUtility._UserPlayerData);
		}
		int oneParam = PlayerDataUtility.GetOneParam(userPlayerData, ParamType.Stamina, false);
		return (float)(oneParam - userPlayerData.tiredness) / (float)oneParam;
	}

	/// <summary>
	/// Always measures _UserPlayerData. The gauge fill is the stamina ratio, and the color comes
	/// from one of three tiers: above 0.5, above 0.25, then the rest, including exactly 0.25.
	/// </summary>
	public static void SetSatminaComparatively(UISprite in_staminaGaugeSprite)
	{
		float staminaComparatively = TeamUtility.GetStaminaComparatively(null);
		Color color = default(Color);
		if (staminaComparatively > 0.5f)
		{
			color = new Color(0.5411765f, 0.9254902f, 0.28235295f, 1f);
		}
		else if (staminaComparatively > 0.25f)
		{
			color = new Color(0.84705883f, 0.6627451f, 0.05490196f, 1f);
		}
		else
		{
			color = new Color(0.7921569f, 0.14117648f, 0.14117648f, 1f);
		}
		in_staminaGaugeSprite.fillAmount = staminaComparatively;
		in_staminaGaugeSprite.color = color;
	}

	public static string GetPlayerName()
	{
		return TeamUtility._PlayerData.name;
	}

	public static int GetNowPlayerLevel()
	{
		return TeamUtility._UserPlayerData.level;
	}

	/// <summary>
	/// Turns on as many sprites as the rarity value of the _PlayerData rarity and turns off the
	/// rest. Rarity 3 over five sprites shows indexes 0 to 2. Null entries are skipped.
	/// </summary>
	public static void SetRarity(UISprite[] io_RarityObjArray)
	{
		DataBase.RarityData rarity = DataBase.ManagerBase<DataBase.Rarities, DataBase.RarityData>.Get(TeamUtility._PlayerData.rarity_id);
		for (int i = 0; i < io_RarityObjArray.Length; i++)
		{
			if (io_RarityObjArray[i] != null)
			{
				if (i < rarity.rarity)
				{
					io_RarityObjArray[i].gameObject.SetActive(true);
				}
				else
				{
					io_RarityObjArray[i].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Sums five attack parameters. Rebound is in both this sum and DefencePower.
	/// </summary>
	public static int OffencePower(this Network.UserPlayerData in_userPlayer, bool in_isStamina = false)
	{
		int num = 0;
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.InsideShoot, in_isStamina);
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.OutsideShoot, in_isStamina);
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Dribble, in_isStamina);
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Pass, in_isStamina);
		return num + PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Rebound, in_isStamina);
	}

	public static int DefencePower(this Network.UserPlayerData in_userPlayer, bool in_isStamina = false)
	{
		int num = 0;
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Block, in_isStamina);
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Steal, in_isStamina);
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Passcut, in_isStamina);
		return num + PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Rebound, in_isStamina);
	}

	/// <summary>
	/// Sums the eight skill parameters of OffencePower and DefencePower, with Rebound counted once.
	/// Stamina is left out.
	/// </summary>
	public static int BalancePower(this Network.UserPlayerData in_userPlayer, bool in_isStamina = false)
	{
		int num = 0;
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.InsideShoot, in_isStamina);
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.OutsideShoot, in_isStamina);
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Dribble, in_isStamina);
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Pass, in_isStamina);
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Rebound, in_isStamina);
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Block, in_isStamina);
		num += PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Steal, in_isStamina);
		return num + PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Passcut, in_isStamina);
	}

	/// <summary>
	/// Always counts shoes.
	/// </summary>
	public static int TotalPower(Network.UserPlayerData in_srcUserPlayer = null)
	{
		return TeamUtility.TotalPowerEquip(true, in_srcUserPlayer);
	}

	/// <summary>
	/// Sums the eight skills plus stamina through the equipment-aware lookup. The player is copied
	/// into a new record first, so the caller's object is not changed. With no argument it reads
	/// _UserPlayerData.
	/// </summary>
	public static int TotalPowerEquip(bool _is_shoes, Network.UserPlayerData in_srcUserPlayer = null)
	{
		int num = 0;
		Network.UserPlayerData userPlayerData = new Network.UserPlayerData();
		if (in_srcUserPlayer != null)
		{
			userPlayerData.CopyFrom(in_srcUserPlayer);
		}
		else
		{
			userPlayerData.CopyFrom(TeamUtility._UserPlayerData);
		}
		num += PlayerDataUtility.GetOneParamEquip(userPlayerData, ParamType.InsideShoot, _is_shoes, false);
		num += PlayerDataUtility.GetOneParamEquip(userPlayerData, ParamType.OutsideShoot, _is_shoes, false);
		num += PlayerDataUtility.GetOneParamEquip(userPlayerData, ParamType.Dribble, _is_shoes, false);
		num += PlayerDataUtility.GetOneParamEquip(userPlayerData, ParamType.Pass, _is_shoes, false);
		num += PlayerDataUtility.GetOneParamEquip(userPlayerData, ParamType.Rebound, _is_shoes, false);
		num += PlayerDataUtility.GetOneParamEquip(userPlayerData, ParamType.Block, _is_shoes, false);
		num += PlayerDataUtility.GetOneParamEquip(userPlayerData, ParamType.Steal, _is_shoes, false);
		num += PlayerDataUtility.GetOneParamEquip(userPlayerData, ParamType.Passcut, _is_shoes, false);
		return num + PlayerDataUtility.GetOneParamEquip(userPlayerData, ParamType.Stamina, _is_shoes, false);
	}

	/// <summary>
	/// The eight skills are read for the given position, but the final stamina term uses the
	/// overload without a position.
	/// </summary>
	public static int TotalPower(PositionId in_positionId, Network.UserPlayerData in_srcUserPlayer = null)
	{
		int num = 0;
		Network.UserPlayerData userPlayerData = new Network.UserPlayerData();
		if (in_srcUserPlayer != null)
		{
			userPlayerData.CopyFrom(in_srcUserPlayer);
		}
		else
		{
			userPlayerData.CopyFrom(TeamUtility._UserPlayerData);
		}
		num += PlayerDataUtility.GetOneParam(userPlayerData, ParamType.InsideShoot, in_positionId, false);
		num += PlayerDataUtility.GetOneParam(userPlayerData, ParamType.OutsideShoot, in_positionId, false);
		num += PlayerDataUtility.GetOneParam(userPlayerData, ParamType.Dribble, in_positionId, false);
		num += PlayerDataUtility.GetOneParam(userPlayerData, ParamType.Pass, in_positionId, false);
		num += PlayerDataUtility.GetOneParam(userPlayerData, ParamType.Rebound, in_positionId, false);
		num += PlayerDataUtility.GetOneParam(userPlayerData, ParamType.Block, in_positionId, false);
		num += PlayerDataUtility.GetOneParam(userPlayerData, ParamType.Steal, in_positionId, false);
		num += PlayerDataUtility.GetOneParam(userPlayerData, ParamType.Passcut, in_positionId, false);
		return num + PlayerDataUtility.GetOneParam(userPlayerData, ParamType.Stamina, false);
	}

	/// <summary>
	/// Returns the non-zero sub positions of _PlayerData in slot order. Sub ids 2, 0, 4, 0 give the
	/// list [2, 4].
	/// </summary>
	public static List<int> GetSubPositonNumber()
	{
		List<int> list = new List<int>();
		int[] array = new int[]
		{
			TeamUtility._PlayerData.position_id_sub1,
			TeamUtility._PlayerData.position_id_sub2,
			TeamUtility._PlayerData.position_id_sub3,
			TeamUtility._PlayerData.position_id_sub4
		};
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != 0)
			{
				list.Add(array[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Ids 1 to 5 each have a fixed color. Every other id, 0 included, gives white.
	/// </summary>
	public static Color GetSubPositionColor(int in_subPositionId)
	{
		switch (in_subPositionId)
		{
		case 1:
			return new Color(0.039215688f, 0.60784316f, 0.13333334f);
		case 2:
			return new Color(0f, 0.39215687f, 0.7921569f);
		case 3:
			return new Color(0.93333334f, 0f, 0f);
		case 4:
			return new Color(0.62352943f, 0.10980392f, 0.6431373f);
		case 5:
			return new Color(1f, 0.7529412f, 0f);
		default:
			return Color.white;
		}
	}

	/// <summary>
	/// Counts starters only. Each rarity is taken from the master player row reached through
	/// player_id, not from the rarity_id held on the user player.
	/// </summary>
	public static int GetTotalRarity(Network.UserTeamData in_teamData = null, bool in_isUser = true)
	{
		Network.UserTeamData userTeamData = null;
		if (in_teamData == null)
		{
			userTeamData = TeamUtility._UserTeamData;
		}
		else
		{
			userTeamData = in_teamData;
		}
		Network.UserPlayerData[] array = TeamUtility.SearchPlayerId(userTeamData, true, in_isUser);
		int num = 0;
		for (int i = 0; i < array.Length; i++)
		{
			DataBase.PlayerData playerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(array[i].player_id);
			num += DataBase.ManagerBase<DataBase.Rarities, DataBase.RarityData>.Get(playerData.rarity_id).rarity;
		}
		return num;
	}

	/// <summary>
	/// For a found player at index i below 5, the position is i + 1, so index 0 is scored as
	/// PositionId 1. Later entries, which appear only when isOnlyStamen is false, are scored with
	/// PositionId.None. Ids that cannot be found are skipped before this step, which moves the
	/// later players to lower indexes.
	/// </summary>
	public static int GetTeamTotalPower(Network.UserTeamData in_teamData = null, bool in_isUser = true, bool isOnlyStamen = true)
	{
		Network.UserTeamData userTeamData = null;
		if (in_teamData == null)
		{
			userTeamData = TeamUtility._UserTeamData;
		}
		else
		{
			userTeamData = in_teamData;
		}
		int num = 0;
		Network.UserPlayerData[] array = TeamUtility.SearchPlayerId(userTeamData, isOnlyStamen, in_isUser);
		for (int i = 0; i < array.Length; i++)
		{
			if (i + 1 <= 5)
			{
				num += TeamUtility.TotalPower((PositionId)(i + 1), array[i]);
			}
			else
			{
				num += TeamUtility.TotalPower(PositionId.None, array[i]);
			}
		}
		return num;
	}

	/// <summary>
	/// Counts all ten slots and reads rarity_id straight from each user player record, unlike
	/// GetTotalRarity.
	/// </summary>
	public static int GetTeamTotalRarityCount(Network.UserTeamData in_teamData = null, bool in_isUser = true)
	{
		Network.UserTeamData userTeamData = null;
		if (in_teamData == null)
		{
			userTeamData = TeamUtility._UserTeamData;
		}
		else
		{
			userTeamData = in_teamData;
		}
		int num = 0;
		Network.UserPlayerData[] array = TeamUtility.SearchPlayerId(userTeamData, false, in_isUser);
		for (int i = 0; i < array.Length; i++)
		{
			num += DataBase.ManagerBase<DataBase.Rarities, DataBase.RarityData>.Get(array[i].rarity_id).rarity;
		}
		return num;
	}

	/// <summary>
	/// Linear scan that returns the index of the first record with the id, or -1. A null array
	/// throws.
	/// </summary>
	public static int CheckPlayerId(int in_userPlayerId, Network.UserPlayerData[] in_playerArray)
	{
		for (int i = 0; i < in_playerArray.Length; i++)
		{
			if (in_userPlayerId == in_playerArray[i].user_player_id)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Looks only in the user's own players. Returns null when the id, such as 0 for an empty slot,
	/// is not found.
	/// </summary>
	public static Network.UserPlayerData GetUserPlayerData(int in_userPlayerId)
	{
		Network.UserPlayerData[] array = Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray();
		int num = TeamUtility.CheckPlayerId(in_userPlayerId, array);
		if (num != -1)
		{
			return array[num];
		}
		return null;
	}

	/// <summary>
	/// Looks in OpponentPlayers when in_isUser is false and in UserPlayers otherwise.
	/// </summary>
	public static Network.UserPlayerData GetUserPlayerData(int in_userPlayerId, bool in_isUser)
	{
		Network.UserPlayerData[] array = (!in_isUser) ? Singleton<GameStateManager>.Instance.OpponentPlayers.ToArray() : Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray();
		int num = TeamUtility.CheckPlayerId(in_userPlayerId, array);
		if (num != -1)
		{
			return array[num];
		}
		return null;
	}

	/// <summary>
	/// Resolves the lineup in slot order and drops any id with no matching record. A team with two
	/// empty bench slots therefore gives at most eight players. When only starters are wanted, the
	/// loop stops after the first five slots.
	/// </summary>
	public static Network.UserPlayerData[] SearchPlayerId(this Network.UserTeamData in_teamData, bool in_isStartinglineupOnly = false, bool in_isUser = true)
	{
		Network.UserPlayerData[] array = (!in_isUser) ? Singleton<GameStateManager>.Instance.OpponentPlayers.ToArray() : Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray();
		int[] teamMemberArray = TeamUtility.GetTeamMemberArray(in_teamData, UserTeamCategory.All);
		List<Network.UserPlayerData> list = new List<Network.UserPlayerData>();
		for (int i = 0; i < teamMemberArray.Length; i++)
		{
			if (in_isStartinglineupOnly && i >= 5)
			{
				break;
			}
			int num = TeamUtility.CheckPlayerId(teamMemberArray[i], array);
			if (num != -1)
			{
				list.Add(array[num]);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Same as the extension overload, fixed to _UserTeamData and the user's players.
	/// </summary>
	public static Network.UserPlayerData[] SearchPlayerId(bool in_isStartinglineupOnly = false)
	{
		Network.UserPlayerData[] array = Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray();
		int[] teamMemberArray = TeamUtility.GetTeamMemberArray(UserTeamCategory.All);
		List<Network.UserPlayerData> list = new List<Network.UserPlayerData>();
		for (int i = 0; i < teamMemberArray.Length; i++)
		{
			if (in_isStartinglineupOnly && i >= 5)
			{
				break;
			}
			int num = TeamUtility.CheckPlayerId(teamMemberArray[i], array);
			if (num != -1)
			{
				list.Add(array[num]);
			}
		}
		return list.ToArray();
	}

	public static int[] GetTeamMemberArray(UserTeamCategory categories = UserTeamCategory.All)
	{
		return TeamUtility.GetTeamMemberArray(TeamUtility._UserTeamData, categories);
	}

	/// <summary>
	/// Starters come before bench, each in slot order 1 to 5, which gives ten ids for All. Empty
	/// slots stay in the result as their raw id.
	/// </summary>
	public static int[] GetTeamMemberArray(this Network.UserTeamData in_teamData, UserTeamCategory categories = UserTeamCategory.All)
	{
		List<int> list = new List<int>();
		if ((categories & UserTeamCategory.StartingMember) != 0)
		{
			list.AddRange(new int[]
			{
				in_teamData.user_player_id1,
				in_teamData.user_player_id2,
				in_teamData.user_player_id3,
				in_teamData.user_player_id4,
				in_teamData.user_player_id5
			});
		}
		if ((categories & UserTeamCategory.BenchMember) != 0)
		{
			list.AddRange(new int[]
			{
				in_teamData.user_player_id_bench1,
				in_teamData.user_player_id_bench2,
				in_teamData.user_player_id_bench3,
				in_teamData.user_player_id_bench4,
				in_teamData.user_player_id_bench5
			});
		}
		return list.ToArray();
	}

	/// <summary>
	/// Merges the lineups of several teams through a HashSet, so each id appears once and no order
	/// is guaranteed.
	/// </summary>
	public static int[] GetTeamMemberArray(this IEnumerable<Network.UserTeamData> userTeams, UserTeamCategory categories = UserTeamCategory.All)
	{
		HashSet<int> hashSet = new HashSet<int>();
		foreach (Network.UserTeamData current in userTeams)
		{
			hashSet.UnionWith(TeamUtility.GetTeamMemberArray(current, categories));
		}
		return hashSet.ToArray<int>();
	}

	/// <summary>
	/// A null player returns false with a log line, but a null team throws ArgumentNullException.
	/// </summary>
	public static bool IsInTeam(this Network.UserPlayerData userPlayer, Network.UserTeamData userTeam, UserTeamCategory categories = UserTeamCategory.All)
	{
		if (userPlayer == null)
		{
			Debug.Log("null", null);
			return false;
		}
		if (userTeam == null)
		{
			throw new ArgumentNullException("userTeam");
		}
		return 0 <= Array.IndexOf<int>(TeamUtility.GetTeamMemberArray(userTeam, categories), userPlayer.user_player_id);
	}

	public static bool IsInTeam(this Network.UserPlayerData userPlayer, IEnumerable<Network.UserTeamData> userTeams, UserTeamCategory categories = UserTeamCategory.All)
	{
		if (userPlayer == null)
		{
			Debug.Log("null", null);
			return false;
		}
		if (userTeams == null)
		{
			throw new ArgumentNullException("userTeams");
		}
		return 0 <= Array.IndexOf<int>(TeamUtility.GetTeamMemberArray(userTeams, categories), userPlayer.user_player_id);
	}

	/// <summary>
	/// Builds the same starter-then-bench order as GetTeamMemberArray for an entry team, and throws
	/// on a null team.
	/// </summary>
	public static int[] GetUserPlayerIds(this Network.EntryTeamData entryTeam, UserTeamCategory category)
	{
		if (entryTeam == null)
		{
			throw new ArgumentNullException("entryTeam");
		}
		List<int> list = new List<int>();
		if (category.HasFlag(UserTeamCategory.StartingMember))
		{
			list.AddRange(new int[]
			{
				entryTeam.user_player_id1,
				entryTeam.user_player_id2,
				entryTeam.user_player_id3,
				entryTeam.user_player_id4,
				entryTeam.user_player_id5
			});
		}
		if (category.HasFlag(UserTeamCategory.BenchMember))
		{
			list.AddRange(new int[]
			{
				entryTeam.user_player_id_bench1,
				entryTeam.user_player_id_bench2,
				entryTeam.user_player_id_bench3,
				entryTeam.user_player_id_bench4,
				entryTeam.user_player_id_bench5
			});
		}
		return list.ToArray();
	}

	/// <summary>
	/// Sets the layer on the object and then, by recursion, on every descendant. A null object
	/// stops the walk at that point.
	/// </summary>
	public static void ChangeLayersChildlen(this GameObject in_obj, string in_layerName)
	{
		if (in_obj == null)
		{
			return;
		}
		in_obj.layer = LayerMask.NameToLayer(in_layerName);
		foreach (Transform transform in in_obj.transform)
		{
			if (!(transform == null))
			{
				transform.gameObject.ChangeLayersChildlen(in_layerName);
			}
		}
	}

	/// <summary>
	/// True when the previous scene is none of the eight match-related scenes listed. The scene is
	/// also written to the log on every read.
	/// </summary>
	public static bool IsNormalEdit
	{
		get
		{
			Debug.Log("<color=yellow>Scene = " + Singleton<GameStateManager>.Instance.PrevScene.ToString() + "</color>", null);
			GameScene prevScene = Singleton<GameStateManager>.Instance.PrevScene;
			return prevScene != GameScene.PlayOff && prevScene != GameScene.FriendlyMatch && prevScene != GameScene.Arena && prevScene != GameScene.PlayByPlay && prevScene != GameScene.Match && prevScene != GameScene.Quest && prevScene != GameScene.SpecialMatch && prevScene != GameScene.TutorialMatch;
		}
	}

	/// <summary>
	/// Lists six scenes. Match and PlayByPlay are left out here, unlike IsNormalEdit, so after
	/// those two scenes both properties are false.
	/// </summary>
	public static bool IsBeforeMatch
	{
		get
		{
			GameScene prevScene = Singleton<GameStateManager>.Instance.PrevScene;
			return prevScene == GameScene.PlayOff || prevScene == GameScene.FriendlyMatch || prevScene == GameScene.Arena || prevScene == GameScene.Quest || prevScene == GameScene.SpecialMatch || prevScene == GameScene.TutorialMatch;
		}
	}

	public static bool IsOpponentNPC()
	{
		return TeamUtility._MatchType == GameDecisions.StateTypes.MatchType.Quest || TeamUtility._MatchType == GameDecisions.StateTypes.MatchType.SpecialMatch;
	}

	/// <summary>
	/// True for raid and arena matches only.
	/// </summary>
	public static bool IsKillerBonus
	{
		get
		{
			return TeamUtility.IsRaidMatch || TeamUtility.IsArenaMatch;
		}
	}

	public static bool IsRaidMatch
	{
		get
		{
			return TeamUtility._MatchType == GameDecisions.StateTypes.MatchType.Raid;
		}
	}

	public static bool IsArenaMatch
	{
		get
		{
			return TeamUtility._MatchType == GameDecisions.StateTypes.MatchType.ArenaMatch;
		}
	}

	/// <summary>
	/// With the check on, it compares every pair of filled slots, ten slots giving 45 pairs, and
	/// reports any two user players that share the same player_id. Slots with id 0 or less are
	/// skipped.
	/// </summary>
	public static bool IsExistSamePlayer()
	{
		if (!TeamUtility.IsUseSamePlayerCheck())
		{
			return false;
		}
		int[] teamMemberArray = TeamUtility.GetTeamMemberArray(UserTeamCategory.All);
		int num = teamMemberArray.Length;
		for (int i = 0; i < num; i++)
		{
			for (int j = i + 1; j < num; j++)
			{
				if (teamMemberArray[i] > 0 && teamMemberArray[j] > 0 && TeamUtility.GetUserPlayerData(teamMemberArray[i]).player_id == TeamUtility.GetUserPlayerData(teamMemberArray[j]).player_id)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The check is on only when the constant exists and its value is exactly 1.
	/// </summary>
	public static bool IsUseSamePlayerCheck()
	{
		if (DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.ContainsId("SAME_PLAYER_ID_CHECK_FLAG"))
		{
			int intvalue = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("SAME_PLAYER_ID_CHECK_FLAG").intValue;
			if (intvalue == 1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Base cost plus the floored percentage of the whole team's rarity count. Base 10, rate 50 and
	/// a rarity count of 17 give 10 + floor(8.5) = 18.
	/// </summary>
	public static int GetRaidSpendPoint()
	{
		int baseCost = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("RAID_MATCH_POINT_BASE_VALUE").intValue;
		int rarityRate = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("RAID_MATCH_POINT_RATE").intValue;
		return baseCost + Mathf.FloorToInt((float)TeamUtility.GetTeamTotalRarityCount(null, true) * (float)rarityRate * 0.01f);
	}

	/// <summary>
	/// Raid damage is the team power of the Q1 lineup plus the stat bonus of the first saved user
	/// team, times a win or loss rate given in percent. Power 2000, bonus 30 and a rate of 80 give
	/// ceil(2030 * 0.8) = 1624. SetAllTeamData must have stored Q1 first.
	/// </summary>
	public static int AttackDamage(bool isWin)
	{
		float damageRate = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("RAID_DAMAGE_MATCH_LOSE_RATE").floatValue * 0.01f;
		if (isWin)
		{
			damageRate = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("RAID_DAMAGE_MATCH_WIN_RATE").floatValue * 0.01f;
		}
		Network.UserTeamData savedTeam = Singleton<GameStateManager>.Instance.UserTeams.Value[0];
		Network.UserTeamData q1Team = TeamUtility.QuarterUserTeamDataDictonary[GameDecisions.StateTypes.QuarterType.Q1];
		float statBonus = 0f;
		// The five starter slots are always looked up, while bench slots are looked up only when
		// filled. An id with no stats adds nothing.
		statBonus += TeamUtility.GetRaidDamageStatBonus(savedTeam.user_player_id1);
		statBonus += TeamUtility.GetRaidDamageStatBonus(savedTeam.user_player_id2);
		statBonus += TeamUtility.GetRaidDamageStatBonus(savedTeam.user_player_id3);
		statBonus += TeamUtility.GetRaidDamageStatBonus(savedTeam.user_player_id4);
		statBonus += TeamUtility.GetRaidDamageStatBonus(savedTeam.user_player_id5);
		if (savedTeam.user_player_id_bench1 != 0)
		{
			statBonus += TeamUtility.GetRaidDamageStatBonus(savedTeam.user_player_id_bench1);
		}
		if (savedTeam.user_player_id_bench2 != 0)
		{
			statBonus += TeamUtility.GetRaidDamageStatBonus(savedTeam.user_player_id_bench2);
		}
		if (savedTeam.user_player_id_bench3 != 0)
		{
			statBonus += TeamUtility.GetRaidDamageStatBonus(savedTeam.user_player_id_bench3);
		}
		if (savedTeam.user_player_id_bench4 != 0)
		{
			statBonus += TeamUtility.GetRaidDamageStatBonus(savedTeam.user_player_id_bench4);
		}
		if (savedTeam.user_player_id_bench5 != 0)
		{
			statBonus += TeamUtility.GetRaidDamageStatBonus(savedTeam.user_player_id_bench5);
		}
		bool hadClutchTime = false;
		// The last play of the fourth quarter is taken as the state at the end of regulation. The list
		// must be non-empty, or indexing throws.
		List<MatchData> quarterPlays = Singleton<GameStateManager>.Instance.MatchDatas[(int)GameDecisions.StateTypes.QuarterType.Q4];
		MatchData matchData = quarterPlays[quarterPlays.Count - 1];
		if (matchData.isClutchTime)
		{
			hadClutchTime = true;
		}
		// Five quarter lists mean overtime was played, and its last play is checked for clutch
		// time too.
		if (Singleton<GameStateManager>.Instance.MatchDatas.Count == 5)
		{
			quarterPlays = Singleton<GameStateManager>.Instance.MatchDatas[(int)GameDecisions.StateTypes.QuarterType.OverTime];
			matchData = quarterPlays[quarterPlays.Count - 1];
			if (matchData.isClutchTime)
			{
				hadClutchTime = true;
			}
		}
		if (hadClutchTime)
		{
			// Clutch time adds the clutch count times its percent rate, rounded up. A count of 3
			// at 50 percent adds ceil(1.5) = 2.
			statBonus += (float)Mathf.CeilToInt((float)GameDecisions.GameDecision.GetClutchTimeCount() * DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("RAID_DAMAGE_CLUTCHTIME_RATE").floatValue * 0.01f);
		}
		return Mathf.CeilToInt(((float)TeamUtility.GetTeamTotalPower(q1Team, true, true) + statBonus) * damageRate);
	}

	/// <summary>
	/// With no stats list the bonus is 0. Every stats row for the id is added, and each stat is
	/// weighted by its own percent constant.
	/// </summary>
	private static float GetRaidDamageStatBonus(int userPlayerid)
	{
		float bonus = 0f;
		if (Singleton<GameStateManager>.Instance.Stats != null)
		{
			StatsData[] stats = Singleton<GameStateManager>.Instance.Stats.ToArray();
			for (int i = 0; i < stats.Length; i++)
			{
				StatsData statsData = stats[i];
				if (statsData.userPlayerId == userPlayerid)
				{
					// Field goals include three-pointers, so only the two-point part is doubled. 5
					// made field goals with 2 threes and 3 free throws give 3 * 2 + 2 * 3 + 3 = 15
					// points.
					int points = (statsData.fgSuccess - statsData.threePointSuccess) * 2 + statsData.threePointSuccess * 3 + statsData.freeThrowSuccess;
					bonus += (float)points * DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("RAID_DAMAGE_STAT_PTS_RATE").floatValue * 0.01f;
					bonus += statsData.ast * DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("RAID_DAMAGE_STAT_AST_RATE").floatValue * 0.01f;
					bonus += statsData.reb * DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("RAID_DAMAGE_STAT_REB_RATE").floatValue * 0.01f;
					bonus += statsData.stl * DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("RAID_DAMAGE_STAT_STL_RATE").floatValue * 0.01f;
					bonus += statsData.blk * DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("RAID_DAMAGE_STAT_BLK_RATE").floatValue * 0.01f;
				}
			}
		}
		return bonus;
	}

	/// <summary>
	/// Maps a user player id to the combo type it currently takes part in. UpdateCombo(true)
	/// replaces it as a whole.
	/// </summary>
	public static Dictionary<int, int> UserComboData = new Dictionary<int, int>();

	/// <summary>
	/// Same mapping for the partner lineup, rebuilt by UpdateCombo(false).
	/// </summary>
	public static Dictionary<int, int> OpponentComboData = new Dictionary<int, int>();

	/// <summary>
	/// When the combo system is off, or its constant is missing, it returns early and leaves both
	/// tables as they were. Otherwise it builds a new table from the five starters only.
	/// </summary>
	public static void UpdateCombo(bool isUser)
	{
		if (!DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.ContainsId("ENABLE_COMBO_SYSTEM") || DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("ENABLE_COMBO_SYSTEM").intValue < 1)
		{
			return;
		}
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		Network.UserPlayerData[] array = new Network.UserPlayerData[5];
		int[] array2;
		if (isUser)
		{
			array2 = TeamUtility.GetTeamMemberArray(TeamUtility._UserTeamData, UserTeamCategory.All);
			for (int i = 0; i < 5; i++)
			{
				// Only the first five ids are resolved, so bench players never form combos. The
				// first five ids must exist, which the ten-id All array ensures.
				array[i] = PlayerDataUtility.GetUserPlayerData(Singleton<GameStateManager>.Instance.UserPlayers.Value, array2[i]);
			}
		}
		else
		{
			array2 = TeamUtility.GetTeamMemberArray(TeamUtility._PartnerTeamData, UserTeamCategory.All);
			for (int j = 0; j < 5; j++)
			{
				array[j] = PlayerDataUtility.GetUserPlayerData(Singleton<GameStateManager>.Instance.OpponentPlayers, array2[j]);
			}
		}
		for (int k = 0; k < 5; k++)
		{
			int num = array2[k];
			// Empty slots (id 0 or less) and unresolved players are skipped as the source player.
			// The inner loop skips empty or unresolved partners as well.
			if (num > 0 && array[k] != null && !dictionary.ContainsKey(num))
			{
				Network.UserPlayerData userPlayerData = array[k];
				DataBase.PlayerData playerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(userPlayerData.player_id);
				// Every combo set the player's same_player_id belongs to is checked. For each one,
				// the other starters are tested for membership in that combo.
				Dictionary<int, DataBase.ComboSetData> comboSetsBySamePlayerId = DataBase.ComboSets.GetComboSetsBySamePlayerId(playerData.same_player_id);
				using (Dictionary<int, DataBase.ComboSetData>.KeyCollection.Enumerator enumerator = comboSetsBySamePlayerId.Keys.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						int current = enumerator.Current;
						Dictionary<int, DataBase.ComboSetData> comboSetsByComboId = DataBase.ComboSets.GetComboSetsByComboId(current);
						for (int l = 0; l < 5; l++)
						{
							if (k != l && array[l] != null)
							{
								int num2 = array2[l];
								DataBase.PlayerData playerData2 = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(array[l].player_id);
								// Two cards with the same same_player_id cannot pair with each
								// other. When a partner is found, both players get their own
								// combo_type_id from that combo set.
								if (playerData2.same_player_id != playerData.same_player_id && comboSetsByComboId.ContainsKey(playerData2.same_player_id))
								{
									if (dictionary.ContainsKey(num))
									{
										// A player in several matching combos keeps the type
										// written last, which depends on the order in which the
										// combo ids come up.
										dictionary[num] = comboSetsByComboId[playerData.same_player_id].combo_type_id;
									}
									else
									{
										dictionary.Add(num, comboSetsByComboId[playerData.same_player_id].combo_type_id);
									}
									if (dictionary.ContainsKey(num2))
									{
										dictionary[num2] = comboSetsByComboId[playerData2.same_player_id].combo_type_id;
									}
									else
									{
										dictionary.Add(num2, comboSetsByComboId[playerData2.same_player_id].combo_type_id);
									}
								}
							}
						}
					}
				}
			}
		}
		// The new table replaces the old one instead of being merged into it, so combos from the
		// previous lineup are gone.
		if (isUser)
		{
			TeamUtility.UserComboData = dictionary;
		}
		else
		{
			TeamUtility.OpponentComboData = dictionary;
		}
	}
}
