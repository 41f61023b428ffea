/*
 * Computes player stat values for matches and screens, and answers status questions about the
 * user's players. A stat starts as a master-data base plus a per-level type bonus (CalcParam).
 * Depending on the overload, it then gains a combo percentage and shoe rise values, is scaled by a
 * killer-bonus ratio from the raid and arena tables, and is cut by a tiredness percentage looked
 * up from remaining stamina. The owner overload also applies a foul-count cut for steal and
 * passcut, and the position overloads finish with a floored position multiplier. Shared state is
 * read from GameStateManager.Instance (player lists, teams, raid and arena group ids) and
 * TeamUtility (killer-bonus flag, combo maps, match kind). The remaining helpers map ids to icons,
 * localized text, colors and flags, filter and sort player lists, and derive level, breakthrough,
 * team and transfer-price status.
 */
using DataBase;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Network;
using GameDecisions.StateTypes;

/// <summary>
/// 選手のデータのユーティリティ
/// </summary>
public static partial class PlayerDataUtility
{
    /// <summary>
    /// Multiplier for every shoe rise value. At 1 the rise value is added unchanged: a rise_value1
    /// of 5 adds exactly 5 points.
    /// </summary>
    private const int		RISE_SCALE	= 1;

    /// <summary>
    /// ユーザーの選手データを取得する
    /// </summary>
    /// <param name='_id'>
    /// 選手ID
    /// </param>
    public static UserPlayerData GetUserPlayerData(int _id)
    {
        // Only the user's own list is searched, so an opponent's user_player_id returns null here;
        // opponents are looked up through GetOpponentPlayerData.
        List<UserPlayerData>		userPlayerList = GameStateManager.Instance.UserPlayers.Value;

        // Delegates to the extension overload below, which does the linear search.
        return GetUserPlayerData(userPlayerList, _id);
    }

    public static UserPlayerData GetUserPlayerData(this IEnumerable<UserPlayerData> userPlayers, int _id)
    {
        // Linear scan that returns the first entry with a matching id. A duplicate id later in the
        // sequence is never reached.
        foreach (var player in userPlayers)
        {
            if (player.user_player_id == _id)
                return player;
        }

        // Null means no entry matched, including when the sequence is empty. Callers must check
        // before dereferencing.
        return null;
    }

    /// <summary>
    /// 相手チームの選手データを取得する
    /// </summary>
    /// <param name='_id'>
    /// 選手ID
    /// </param>
    public static UserPlayerData GetOpponentPlayerData(int _id)
    {
        // Same first-match search as the user overload, but over the opponent list held by
        // GameStateManager.
        List<UserPlayerData> playerList = GameStateManager.Instance.OpponentPlayers;
        foreach (UserPlayerData player in playerList)
        {
            if (player.user_player_id == _id)
            {
                return player;
            }
        }

        return null;
    }

    /// <summary>
    /// パラメータ取得(計算式)
    /// </summary>
    /// <param name='_userPlayer'>
    /// ユーザー選手データ
    /// </param>
    /// <param name='_type'>
    /// パラメータ種類
    /// </param>
    /// <param name='_tired'>
    /// 疲労度の考慮
    /// </param>
    public static int GetOneParam(this UserPlayerData _userPlayer, ParamType _type, bool _tired = false)
    {
        // Always passes true for shoes, so this overload includes equipment bonuses. Use
        // GetOneParamEquip directly to leave the shoes out.
        return GetOneParamEquip(_userPlayer, _type, true, _tired);
    }

    /// <summary>
    /// パラメータ取得(計算式 + 装備込み)
    /// </summary>
    /// <returns>The one parameter equip.</returns>
    /// <param name="_userPlayer">User player.</param>
    /// <param name="_type">Type.</param>
    /// <param name="_is_shoes">If set to <c>true</c> is shoes.</param>
    /// <param name="_tired">If set to <c>true</c> tired.</param>
    public static int GetOneParamEquip(this UserPlayerData _userPlayer, ParamType _type, bool _is_shoes, bool _tired = false)
    {
        // Both stay 0 when _type matches no case below (for example ParamType.Non), so such a call
        // returns 0 whatever the bonuses.
        int									tiredValue = 0;
        int									param = 0;
        int									ratio = 100;

        // キラーボーナス
        if (TeamUtility.IsKillerBonus)
        {
            // A percentage where 100 means unchanged. It scales base stamina (and so the tiredness
            // lookup) as well as the final stat.
            ratio = GetKillerBonusRatio(_userPlayer);
        }

        // Master data for the player and their type. The stat is derived from these, not from the
        // stat fields stored on _userPlayer.
        PlayerData							baseParam = Players.Get(_userPlayer.player_id);
        PlayerTypeData          playerType = PlayerTypes.Get( baseParam.player_type_id );

        // Stamina ceiling used only for the tiredness lookup, scaled by the killer ratio. For
        // example, base 80 and bonus 2 at level 10 give 100; at ratio 120 that becomes ceil(120.0)
        // = 120.
        int                     baseStamina = Mathf.CeilToInt(CalcParam(baseParam.stamina, playerType.stamina, _userPlayer.level) * (float)ratio / 100.0f);
        // Remaining stamina as an integer percentage, which selects the tiredness row. With
        // baseStamina 200 and tiredness 50: (150 * 100) / 200 = 75. A baseStamina of 0 makes this
        // integer division throw DivideByZeroException.
        TirednessData						tiredData = Tiredness.GetTirednessData(((baseStamina - _userPlayer.tiredness) * 100) / baseStamina);

        // Each case picks the level-scaled stat for _type and the matching percentage cut from the
        // tiredness row, so the two always refer to the same stat.
        switch (_type)
        {
        case ParamType.InsideShoot:
            param = CalcParam(baseParam.inside_shoot, playerType.inside_shoot, _userPlayer.level);
            tiredValue = tiredData.inside_shoot;
            break;
        case ParamType.OutsideShoot:
            param = CalcParam(baseParam.outside_shoot, playerType.outside_shoot, _userPlayer.level);
            tiredValue = tiredData.outside_shoot;
            break;
        case ParamType.Dribble:
            param = CalcParam(baseParam.dribble, playerType.dribble, _userPlayer.level);
            tiredValue = tiredData.dribble;
            break;
        case ParamType.Pass:
            param = CalcParam(baseParam.pass, playerType.pass, _userPlayer.level);
            tiredValue = tiredData.pass;
            break;
        case ParamType.Rebound:
            param = CalcParam(baseParam.rebound, playerType.rebound, _userPlayer.level);
            tiredValue = tiredData.rebound;
            break;
        case ParamType.Block:
            param = CalcParam(baseParam.block, playerType.block, _userPlayer.level);
            tiredValue = tiredData.block;
            break;
        case ParamType.Steal:
            param = CalcParam(baseParam.steal, playerType.steal, _userPlayer.level);
            tiredValue = tiredData.steal;
            break;
        case ParamType.Passcut:
            param = CalcParam(baseParam.passcut, playerType.passcut, _userPlayer.level);
            tiredValue = tiredData.passcut;
            break;
        case ParamType.Stamina:
            param = CalcParam(baseParam.stamina, playerType.stamina, _userPlayer.level);
            tiredValue = tiredData.stamina;
            break;
        }

        // Shoes count only when the caller asks for them and the player has a pair equipped.
        if (_is_shoes
         && _userPlayer.shoes_data != null)
        {
            // The enum value is compared as an int against the shoe's rise type id, so the two
            // numbering schemes must agree.
            if (((int)_type) == _userPlayer.shoes_data.rise_type1)
            {   // 数値上昇タイプ１
                param += _userPlayer.shoes_data.rise_value1 * RISE_SCALE;
            }

            // Checked independently of the first slot: if both rise types equal _type, both values
            // are added.
            if (((int)_type) == _userPlayer.shoes_data.rise_type2)
            {   // 数値上昇タイプ２
                param += _userPlayer.shoes_data.rise_value2 * RISE_SCALE;
            }
        }

        int originParam = param;

        // キラーボーナス分
        param = Mathf.CeilToInt((float)param * (float)ratio / 100.0f);

        //疲労度%DOWN分
        if (_tired)
        {
            param = SubtractionParam(param, tiredValue);
        }

        // Order: level stat, shoe bonus, killer ratio rounded up, tiredness cut truncated. Base
        // 50, bonus 2, level 10 gives 70; shoes +5 gives 75; ratio 120 gives ceil(90.0) = 90; a
        // 10% tired cut gives trunc(90 - 9.0) = 81.
        return param;
    }

    /// <summary>
    /// パラメータ取得(計算式)
    /// </summary>
    /// <param name='_userPlayer'>
    /// ユーザー選手データ
    /// </param>
    /// <param name='_type'>
    /// パラメータ種類
    /// </param>
    /// <param name='_searchPosId'>
    /// ポジション判定に使うPositionId
    /// </param>
    public static int GetOneParam(this UserPlayerData _userPlayer, ParamType _type, PositionId _searchPosId, bool _tired = false)
    {
        // positionBonus is a percentage applied last and floored. It stays 100 only for
        // PositionId.None when None matches neither the main position nor a sub position.
        int									tiredValue = 0;
        int									param = 0;
        int									positionBonus = 100;
        int									ratio = 100;

        // キラーボーナス
        if (TeamUtility.IsKillerBonus)
        {
            // The same ratio later scales this stat after combo and shoe bonuses.
            ratio = GetKillerBonusRatio(_userPlayer);
        }

        PlayerData          basePlayer = Players.Get(_userPlayer.player_id);
        PlayerTypeData		  playerType = PlayerTypes.Get( basePlayer.player_type_id );

        // Same scaled-stamina and remaining-percentage lookup as GetOneParamEquip; a zero
        // baseStamina throws here as well.
        int                 baseStamina = Mathf.CeilToInt(CalcParam(basePlayer.stamina, playerType.stamina, _userPlayer.level) * (float)ratio / 100.0f);
        TirednessData						tiredData = Tiredness.GetTirednessData(((baseStamina - _userPlayer.tiredness) * 100) / baseStamina);

        // ポジションとのつけ合わせ
        if (_searchPosId == (PositionId)basePlayer.position_id_main)
        {
            // メインポジションの場合
            positionBonus = GameConstants.Get("MAIN_POSITION_PARAM").intValue;
        }
        else
        {
            // Set only on a sub-position match or for PositionId.None; when it stays false the
            // OTHER constant applies.
            bool			findPosition = false;
            // Searches the four sub-position slots in order; the first hit decides.
            PositionId[]	subPositions =  basePlayer.GetSubpositionIdsArray();
            foreach (PositionId pid in subPositions)
            {
                // Only reached when the main position differed, so a player whose main and sub are
                // the same position gets the MAIN value.
                if (pid == _searchPosId)
                {
                    // サブポジションの場合
                    positionBonus = GameConstants.Get("SUB_POSITION_PARAM").intValue;
                    findPosition = true;
                    break;
                }
            }

            // If None had matched a sub slot above, SUB was already chosen; otherwise the 100
            // default survives because findPosition is forced true.
            if (_searchPosId == PositionId.None)
            {
                // ポジションなしは、問答無用でポジションボーナス適用
                findPosition = true;
            }

            // Any position the player has neither as main nor as sub, None excepted, gets the
            // OTHER constant.
            if (findPosition == false)
            {
                // ポジションボーナス未設定のため、その他の場合を適用
                positionBonus = GameConstants.Get("OTHER_POSITION_PARAM").intValue;
            }
        }

        switch (_type)
        {
        case ParamType.InsideShoot:
            param = CalcParam(basePlayer.inside_shoot, playerType.inside_shoot, _userPlayer.level);
            tiredValue = tiredData.inside_shoot;
            break;
        case ParamType.OutsideShoot:
            param = CalcParam(basePlayer.outside_shoot, playerType.outside_shoot, _userPlayer.level);
            tiredValue = tiredData.outside_shoot;
            break;
        case ParamType.Dribble:
            param = CalcParam(basePlayer.dribble, playerType.dribble, _userPlayer.level);
            tiredValue = tiredData.dribble;
            break;
        case ParamType.Pass:
            param = CalcParam(basePlayer.pass, playerType.pass, _userPlayer.level);
            tiredValue = tiredData.pass;
            break;
        case ParamType.Rebound:
            param = CalcParam(basePlayer.rebound, playerType.rebound, _userPlayer.level);
            tiredValue = tiredData.rebound;
            break;
        case ParamType.Block:
            param = CalcParam(basePlayer.block, playerType.block, _userPlayer.level);
            tiredValue = tiredData.block;
            break;
        case ParamType.Steal:
            param = CalcParam(basePlayer.steal, playerType.steal, _userPlayer.level);
            tiredValue = tiredData.steal;
            break;
        case ParamType.Passcut:
            param = CalcParam(basePlayer.passcut, playerType.passcut, _userPlayer.level);
            tiredValue = tiredData.passcut;
            break;
        case ParamType.Stamina:
            param = CalcParam(basePlayer.stamina, playerType.stamina, _userPlayer.level);
            tiredValue = tiredData.stamina;
            break;
        }

        //コンボBON
        int comboID = 0;
        // The user's combo map is checked first; an id present in both maps takes the user's
        // combo.
        if (TeamUtility.UserComboData.ContainsKey(_userPlayer.user_player_id)) {
            comboID = TeamUtility.UserComboData[_userPlayer.user_player_id];
        }
        else if (TeamUtility.OpponentComboData.ContainsKey(_userPlayer.user_player_id)) {
            comboID = TeamUtility.OpponentComboData[_userPlayer.user_player_id];
        }

        // A combo id of 0 (absent from both maps) skips the combo step entirely.
        if(comboID>0){
            // The combo row holds one percentage per stat; only the one for _type is used below.
            ComboTypeData comboStatus = ComboTypes.Get(comboID);

            switch(_type){
            case ParamType.InsideShoot:
                    // param * percentage is integer multiplication before the float divide, and
                    // the added amount is rounded up. Param 70 with 15% gives 1050 / 100 = 10.5,
                    // ceil 11, so 81.
                    param += Mathf.CeilToInt(param * comboStatus.inside_shoot / 100f);
                break;
            case ParamType.OutsideShoot:
                    param += Mathf.CeilToInt(param * comboStatus.outside_shoot / 100f);
                break;
            case ParamType.Dribble:
                    param += Mathf.CeilToInt(param * comboStatus.dribble / 100f);
                break;
            case ParamType.Pass:
                    param += Mathf.CeilToInt(param * comboStatus.pass / 100f);
                break;
            case ParamType.Rebound:
                    param += Mathf.CeilToInt(param * comboStatus.rebound / 100f);
                break;
            case ParamType.Block:
                    param += Mathf.CeilToInt(param * comboStatus.block / 100f);
                break;
            case ParamType.Steal:
                    param += Mathf.CeilToInt(param * comboStatus.steal / 100f);
                break;
            case ParamType.Passcut:
                    param += Mathf.CeilToInt(param * comboStatus.passcut / 100f);
                break;
            case ParamType.Stamina:
                    param += Mathf.CeilToInt(param * comboStatus.stamina / 100f);
                break;
            }
        }

        // Shoes always count in this overload. They are added after the combo, so the combo
        // percentage never scales the shoe bonus.
        if (_userPlayer.shoes_data != null)
        {
            if (((int)_type) == _userPlayer.shoes_data.rise_type1)
            {   // 数値上昇タイプ１
                param += _userPlayer.shoes_data.rise_value1 * RISE_SCALE;
            }

            if (((int)_type) == _userPlayer.shoes_data.rise_type2)
            {   // 数値上昇タイプ２
                param += _userPlayer.shoes_data.rise_value2 * RISE_SCALE;
            }
        }

        int originParam = param;	// - デバッグ用 -

        // キラーボーナス分
        param = Mathf.CeilToInt((float)param * (float)ratio / 100.0f);

        //疲労度%DOWN分
        if (_tired)
        {
            // The tired cut uses the stat-specific percentage from the row chosen by remaining
            // stamina, and it runs after the killer ratio has been applied.
            param = SubtractionParam(param, tiredValue);
        }
        int removeTiredParam = param;	// - デバッグ用 -

        //ポジションボーナス分
        param = Mathf.FloorToInt((float)param * (float)positionBonus / 100.0f);      // 基本パラメータ反映後は小数点切捨て

        // The position bonus is the last step and is floored rather than ceiled. For example, 81
        // at 90 gives 72.9, returned as 72.
        return param;
    }

    /// <summary>
    /// ポジションパラメータの割合取得
    /// </summary>
    /// <param name="_userPlayer"></param>
    /// <param name="_type"></param>
    /// <param name="_searchPosId"></param>
    /// <param name="_owner"></param>
    /// <param name="_tired"></param>
    /// <returns></returns>
    public static int GetOneParam(this UserPlayerData _userPlayer, ParamType _type, PositionId _searchPosId, OwnerType _owner, bool _tired = false)
    {
        // Same pipeline as the position overload, with a foul-count cut for steal and passcut
        // before the position bonus. Here PositionId.None gets no special case: unless it matches
        // the main position or a sub slot, it takes the OTHER constant.
        int tiredValue = 0;
        int param = 0;
        int positionBonus = 100;
        int ratio = 100;

        // キラーボーナス
        if (TeamUtility.IsKillerBonus)
        {
            ratio = GetKillerBonusRatio(_userPlayer);
        }

        PlayerData basePlayer = Players.Get(_userPlayer.player_id);
        PlayerTypeData playerType = PlayerTypes.Get(basePlayer.player_type_id);

        int baseStamina = Mathf.CeilToInt(CalcParam(basePlayer.stamina, playerType.stamina, _userPlayer.level) * (float)ratio / 100.0f);
        // Kept in a variable so the same percentage can be logged and used for the lookup. A
        // negative tiredness-over-ceiling value is not clamped here.
        int tiredLevel = ((baseStamina - _userPlayer.tiredness) * 100) / baseStamina;
        // Writes the stamina arithmetic to the match-logic debug window, together with the other
        // log lines in this method, so a computation can be traced step by step.
        DebugWindowMatchLogic.Log("残りスタミナ = (("+baseStamina+"-" +_userPlayer.tiredness + ") * 100) / " + baseStamina + " = " +tiredLevel + "%");
        TirednessData tiredData = Tiredness.GetTirednessData(tiredLevel);

        // ポジションとのつけ合わせ
        if (_searchPosId == (PositionId)basePlayer.position_id_main)
        {
            // メインポジションの場合
            positionBonus = GameConstants.Get("MAIN_POSITION_PARAM").intValue;
        }
        else
        {
            bool findPosition = false;
            PositionId[] subPositions = basePlayer.GetSubpositionIdsArray();
            foreach (PositionId pid in subPositions)
            {
                if (pid == _searchPosId)
                {
                    // サブポジションの場合
                    positionBonus = GameConstants.Get("SUB_POSITION_PARAM").intValue;
                    findPosition = true;
                    break;
                }
            }
        
            // With no None shortcut, findPosition is false for any position outside the main and
            // sub slots, so OTHER applies.
            if (findPosition == false)
            {
                // ポジションボーナス未設定のため、その他の場合を適用
                positionBonus = GameConstants.Get("OTHER_POSITION_PARAM").intValue;
            }
        }

        switch (_type)
        {
            case ParamType.InsideShoot:
                param = CalcParam(basePlayer.inside_shoot, playerType.inside_shoot, _userPlayer.level);
                tiredValue = tiredData.inside_shoot;
                break;
            case ParamType.OutsideShoot:
                param = CalcParam(basePlayer.outside_shoot, playerType.outside_shoot, _userPlayer.level);
                tiredValue = tiredData.outside_shoot;
                break;
            case ParamType.Dribble:
                param = CalcParam(basePlayer.dribble, playerType.dribble, _userPlayer.level);
                tiredValue = tiredData.dribble;
                break;
            case ParamType.Pass:
                param = CalcParam(basePlayer.pass, playerType.pass, _userPlayer.level);
                tiredValue = tiredData.pass;
                break;
            case ParamType.Rebound:
                param = CalcParam(basePlayer.rebound, playerType.rebound, _userPlayer.level);
                tiredValue = tiredData.rebound;
                break;
            case ParamType.Block:
                param = CalcParam(basePlayer.block, playerType.block, _userPlayer.level);
                tiredValue = tiredData.block;
                break;
            case ParamType.Steal:
                param = CalcParam(basePlayer.steal, playerType.steal, _userPlayer.level);
                tiredValue = tiredData.steal;
                break;
            case ParamType.Passcut:
                param = CalcParam(basePlayer.passcut, playerType.passcut, _userPlayer.level);
                tiredValue = tiredData.passcut;
                break;
            case ParamType.Stamina:
                param = CalcParam(basePlayer.stamina, playerType.stamina, _userPlayer.level);
                tiredValue = tiredData.stamina;
                break;
        }

        //コンボBON
        int comboID = 0;
        // Same precedence as the position overload: the user's combo map wins over the opponent's.
        if (TeamUtility.UserComboData.ContainsKey(_userPlayer.user_player_id))
        {
            comboID = TeamUtility.UserComboData[_userPlayer.user_player_id];
        }
        else if (TeamUtility.OpponentComboData.ContainsKey(_userPlayer.user_player_id))
        {
            comboID = TeamUtility.OpponentComboData[_userPlayer.user_player_id];
        }

        // The combo is applied before shoes and the killer ratio, as in the position overload.
        if (comboID > 0)
        {
            ComboTypeData comboStatus = ComboTypes.Get(comboID);

            switch (_type)
            {
                case ParamType.InsideShoot:
                    param += Mathf.CeilToInt(param * comboStatus.inside_shoot / 100f);
                    break;
                case ParamType.OutsideShoot:
                    param += Mathf.CeilToInt(param * comboStatus.outside_shoot / 100f);
                    break;
                case ParamType.Dribble:
                    param += Mathf.CeilToInt(param * comboStatus.dribble / 100f);
                    break;
                case ParamType.Pass:
                    param += Mathf.CeilToInt(param * comboStatus.pass / 100f);
                    break;
                case ParamType.Rebound:
                    param += Mathf.CeilToInt(param * comboStatus.rebound / 100f);
                    break;
                case ParamType.Block:
                    param += Mathf.CeilToInt(param * comboStatus.block / 100f);
                    break;
                case ParamType.Steal:
                    param += Mathf.CeilToInt(param * comboStatus.steal / 100f);
                    break;
                case ParamType.Passcut:
                    param += Mathf.CeilToInt(param * comboStatus.passcut / 100f);
                    break;
                case ParamType.Stamina:
                    param += Mathf.CeilToInt(param * comboStatus.stamina / 100f);
                    break;
            }
        }

        // Shoe rise values are added unscaled here and only later multiplied by the killer ratio.
        if (_userPlayer.shoes_data != null)
        {
            if (((int)_type) == _userPlayer.shoes_data.rise_type1)
            {   // 数値上昇タイプ１
                param += _userPlayer.shoes_data.rise_value1 * RISE_SCALE;
            }

            if (((int)_type) == _userPlayer.shoes_data.rise_type2)
            {   // 数値上昇タイプ２
                param += _userPlayer.shoes_data.rise_value2 * RISE_SCALE;
            }
        }
        // Logs the value after level, combo and shoe bonuses but before the killer ratio.
        DebugWindowMatchLogic.Log(" 基本値 : " + param);

        // キラーボーナス分
        param = Mathf.CeilToInt((float)param * (float)ratio / 100.0f);

        //疲労度%DOWN分
        if (_tired)
        {
            // The tired cut follows the ratio scaling, so a 10% cut on 90 gives 81.
            param = SubtractionParam(param, tiredValue);
        }
        DebugWindowMatchLogic.Log(" 疲労度反映後 : " + param);


        //ファウル数による確率低下
        if (_type == ParamType.Passcut || _type == ParamType.Steal)
        {
            // Looks up personal fouls for this player on the given side, so the same
            // user_player_id can be counted separately per OwnerType.
            int faulCount = StatsUtillity.GetStatsPfCount(_userPlayer.user_player_id, _owner);
            DebugWindowMatchLogic.Log("ファウル数 = " + faulCount);
            // Zero fouls skips the FoulTroubles lookup entirely, so that table needs rows only for
            // nonzero counts.
            if (faulCount != 0)
            {
                if (_type == ParamType.Passcut)
                {
                    // Same truncating percentage cut as tiredness. For example, 81 with an 20%
                    // foul-trouble cut gives trunc(81 - 16.2) = 64.
                    param = SubtractionParam(param, FoulTroubles.Get(faulCount).passcut);
                }
                else if (_type == ParamType.Steal)
                {
                    param = SubtractionParam(param, FoulTroubles.Get(faulCount).steal);
                }
                DebugWindowMatchLogic.Log(" ファウル反映後 : " + param);
            }

        }

        //ポジションボーナス分

        DebugWindowMatchLogic.Log("反映前"+param + " × ポジションボーナス" + positionBonus +"倍");
        // Applied after the foul cut; the product is floored.
        param = Mathf.FloorToInt((float)param * (float)positionBonus / 100.0f);      // 基本パラメータ反映後は小数点切捨て


        DebugWindowMatchLogic.Log(" ポジションボーナス反映後 : " + param);
        // Full trace: base 70, combo 15% gives 81, shoes +4 gives 85, ratio 100 leaves 85, a 10%
        // tired cut gives 76, a 20% foul cut on passcut gives 60, and a 90 position bonus gives
        // floor(54.0) = 54.
        return param;
    }


    /// <summary>
    /// パラメータ取得(計算式)
    /// </summary>
    /// <param name='_userPlayerId'>
    /// ユーザー選手ID
    /// </param>
    /// <param name='_type'>
    /// パラメータ種類
    /// </param>
    public static int GetOneParam(int _userPlayerId, ParamType _type, bool _tired = false)
    {
        // Id-based variant of GetOneParamEquip with shoes always on; it has no combo, foul or
        // position steps.
        int									tiredValue = 0;
        int									param = 0;
        // Resolves the id only against the user's own players. An unknown id yields null, and the
        // Players.Get call below then throws NullReferenceException.
        UserPlayerData						userPlayer = GetUserPlayerData(_userPlayerId);

        int									ratio = 100;

        // キラーボーナス
        if (TeamUtility.IsKillerBonus)
        {
            // GetKillerBonusRatio returns 100 for a null player, so the failure on an unknown id
            // happens at the master-data lookup, not here.
            ratio = GetKillerBonusRatio(userPlayer);
        }

        PlayerData							basePlayer = Players.Get(userPlayer.player_id);
        PlayerTypeData          playerType = PlayerTypes.Get( basePlayer.player_type_id );

        int                     baseStamina = Mathf.CeilToInt(CalcParam(basePlayer.stamina, playerType.stamina, userPlayer.level) * (float)ratio / 100.0f);
        // Same remaining-stamina percentage as the other overloads: (baseStamina - tiredness) *
        // 100 / baseStamina, using integer division.
        TirednessData						tiredData = Tiredness.GetTirednessData(((baseStamina - userPlayer.tiredness) * 100) / baseStamina);

        switch (_type)
        {
        case ParamType.InsideShoot:
            param = CalcParam(basePlayer.inside_shoot, playerType.inside_shoot, userPlayer.level);
            tiredValue = tiredData.inside_shoot;
            break;
        case ParamType.OutsideShoot:
            param = CalcParam(basePlayer.outside_shoot, playerType.outside_shoot, userPlayer.level);
            tiredValue = tiredData.outside_shoot;
            break;
        case ParamType.Dribble:
            param = CalcParam(basePlayer.dribble, playerType.dribble, userPlayer.level);
            tiredValue = tiredData.dribble;
            break;
        case ParamType.Pass:
            param = CalcParam(basePlayer.pass, playerType.pass, userPlayer.level);
            tiredValue = tiredData.pass;
            break;
        case ParamType.Rebound:
            param = CalcParam(basePlayer.rebound, playerType.rebound, userPlayer.level);
            tiredValue = tiredData.rebound;
            break;
        case ParamType.Block:
            param = CalcParam(basePlayer.block, playerType.block, userPlayer.level);
            tiredValue = tiredData.block;
            break;
        case ParamType.Steal:
            param = CalcParam(basePlayer.steal, playerType.steal, userPlayer.level);
            tiredValue = tiredData.steal;
            break;
        case ParamType.Passcut:
            param = CalcParam(basePlayer.passcut, playerType.passcut, userPlayer.level);
            tiredValue = tiredData.passcut;
            break;
        case ParamType.Stamina:
            param = CalcParam(basePlayer.stamina, playerType.stamina, userPlayer.level);
            tiredValue = tiredData.stamina;
            break;
        }

        // Shoes are added before the killer ratio, matching GetOneParamEquip.
        if (userPlayer.shoes_data != null)
        {
            if (((int)_type) == userPlayer.shoes_data.rise_type1)
            {   // 数値上昇タイプ１
                param += userPlayer.shoes_data.rise_value1 * RISE_SCALE;
            }

            if (((int)_type) == userPlayer.shoes_data.rise_type2)
            {   // 数値上昇タイプ２
                param += userPlayer.shoes_data.rise_value2 * RISE_SCALE;
            }
        }

        // キラーボーナス分
        param = Mathf.CeilToInt((float)param * (float)ratio / 100.0f);

        // Applies the truncating tired cut only when the caller asks for it.
        if (_tired)
        {
            param = SubtractionParam(param, tiredValue);
        }

        // Equals GetOneParamEquip(player, type, true, tired) for the same player.
        return param;
    }

    /// <summary>
    /// 全パラメータ取得(計算式)
    /// </summary>
    /// <param name='_userPlayer'>
    /// ユーザープレイヤーデータ
    /// </param>
    /// <param name='_tired'>
    /// 疲労度の考慮
    /// </param>
    public static UserPlayerData GetAllParam(UserPlayerData _userPlayer, bool _tired = false)
    {
        // Works on a clone so the caller's object keeps its original stat fields; every computed
        // stat is written onto the copy.
        UserPlayerData		userPlayer = _userPlayer.Clone() as UserPlayerData;

        // キラーボーナス
        int ratio = 100;
        if (TeamUtility.IsKillerBonus)
        {
            // The ratio is read from the original player, which the clone mirrors.
            ratio = GetKillerBonusRatio(_userPlayer);
        }

        PlayerData							basePlayer = Players.Get(_userPlayer.player_id);
        PlayerTypeData          playerType = PlayerTypes.Get( basePlayer.player_type_id );

        // Same scaled stamina as the stamina field written below; it drives the tiredness row.
        int                     baseStamina = Mathf.CeilToInt(CalcParam(basePlayer.stamina, playerType.stamina, _userPlayer.level) * (float)ratio / 100.0f);
        // One tiredness row serves all nine stats, so each stat takes its own column from the same
        // remaining-stamina percentage.
        TirednessData						tiredData = Tiredness.GetTirednessData(((baseStamina - _userPlayer.tiredness) * 100) / baseStamina);

        //最大値
        userPlayer.inside_shoot = Mathf.CeilToInt(CalcParam(basePlayer.inside_shoot, playerType.inside_shoot, _userPlayer.level) * (float)ratio / 100.0f);
        // Each stat is level-scaled and then ratio-scaled with ceiling rounding, independently of
        // the others.
        userPlayer.outside_shoot = Mathf.CeilToInt(CalcParam(basePlayer.outside_shoot, playerType.outside_shoot, _userPlayer.level) * (float)ratio / 100.0f);
        userPlayer.dribble = Mathf.CeilToInt(CalcParam(basePlayer.dribble, playerType.dribble, _userPlayer.level) * (float)ratio / 100.0f);
        userPlayer.pass = Mathf.CeilToInt(CalcParam(basePlayer.pass, playerType.pass, _userPlayer.level) * (float)ratio / 100.0f);
        userPlayer.rebound = Mathf.CeilToInt(CalcParam(basePlayer.rebound, playerType.rebound, _userPlayer.level) * (float)ratio / 100.0f);
        userPlayer.block = Mathf.CeilToInt(CalcParam(basePlayer.block, playerType.block, _userPlayer.level) * (float)ratio / 100.0f);
        userPlayer.steal = Mathf.CeilToInt(CalcParam(basePlayer.steal, playerType.steal, _userPlayer.level) * (float)ratio / 100.0f);
        userPlayer.passcut = Mathf.CeilToInt(CalcParam(basePlayer.passcut, playerType.passcut, _userPlayer.level) * (float)ratio / 100.0f);
        userPlayer.stamina = Mathf.CeilToInt(CalcParam(basePlayer.stamina, playerType.stamina, _userPlayer.level) * (float)ratio / 100.0f);

        // Unlike GetOneParamEquip, the shoe bonus is added here after the ratio scaling, so the
        // killer ratio does not scale it.
        if (_userPlayer.shoes_data != null)
        {
            // Pairs each rise type with its value so both slots go through one switch. A type cast
            // that matches no case adds nothing.
            List<KeyValuePair<ParamType, int>> list = new List<KeyValuePair<ParamType, int>>()
            {
                new KeyValuePair<ParamType, int> ((ParamType)_userPlayer.shoes_data.rise_type1, _userPlayer.shoes_data.rise_value1),
                new KeyValuePair<ParamType, int> ((ParamType)_userPlayer.shoes_data.rise_type2, _userPlayer.shoes_data.rise_value2)
            };
            // If both slots name the same stat, that stat receives both values in turn.
            foreach(var item in list)
            {
                switch (item.Key)
                {
                case ParamType.InsideShoot:
                    userPlayer.inside_shoot += item.Value * RISE_SCALE;
                    break;
                case ParamType.OutsideShoot:
                    userPlayer.outside_shoot += item.Value * RISE_SCALE;
                    break;
                case ParamType.Dribble:
                    userPlayer.dribble += item.Value * RISE_SCALE;
                    break;
                case ParamType.Pass:
                    userPlayer.pass += item.Value * RISE_SCALE;
                    break;
                case ParamType.Rebound:
                    userPlayer.rebound += item.Value * RISE_SCALE;
                    break;
                case ParamType.Block:
                    userPlayer.block += item.Value * RISE_SCALE;
                    break;
                case ParamType.Steal:
                    userPlayer.steal += item.Value * RISE_SCALE;
                    break;
                case ParamType.Passcut:
                    userPlayer.passcut += item.Value * RISE_SCALE;
                    break;
                case ParamType.Stamina:
                    userPlayer.stamina += item.Value * RISE_SCALE;
                    break;
                }
            }
        }

        // When tiredness is on, the tired cut is applied to the already ratio-scaled values. With
        // ratio 150, base 100 and 10% tiredness: 150, then 135.
        if (_tired)
        {
            //疲労ダウン
            userPlayer.inside_shoot = SubtractionParam(userPlayer.inside_shoot, tiredData.inside_shoot);
            userPlayer.outside_shoot = SubtractionParam(userPlayer.outside_shoot, tiredData.outside_shoot);
            userPlayer.dribble = SubtractionParam(userPlayer.dribble, tiredData.dribble);
            userPlayer.pass = SubtractionParam(userPlayer.pass, tiredData.pass);
            userPlayer.rebound = SubtractionParam(userPlayer.rebound, tiredData.rebound);
            userPlayer.block = SubtractionParam(userPlayer.block, tiredData.block);
            userPlayer.steal = SubtractionParam(userPlayer.steal, tiredData.steal);
            userPlayer.passcut = SubtractionParam(userPlayer.passcut, tiredData.passcut);
            userPlayer.stamina = SubtractionParam(userPlayer.stamina, tiredData.stamina);
        }

        // Returns the clone. Its stat fields hold computed totals, not master-data base values.
        return userPlayer;
    }

    /// <summary>
    /// パラメータを計算する
    /// 元の値とボーナス値の比率を元に計算
    /// </summary>
    /// <returns>設定後の値</returns>
    /// <param name="_base">基本値</param>
    /// <param name="_bonus">ボーナス値</param>
    /// <param name="_lv">Lv</param>
    private static int CalcParam(int _base, int _bonus, int _lv)
    {
        // Linear level growth. Base 50, bonus 2, level 10 gives 70; level 0 returns the base
        // unchanged.
        return _base + (_bonus * _lv);
    }

    /// <summary>
    /// 元の値と疲労率を元に計算をする
    /// </summary>
    /// <returns>The subtraction param.</returns>
    /// <param name="_base">Base.</param>
    /// <param name="_tiredValue">Tired value.</param>
    public static int SubtractionParam(int _base, int _tiredValue)
    {
        // Removes _tiredValue percent of _base and truncates toward zero. 81 with 15 gives 81 -
        // 12.15 = 68.85, so 68. A value of 100 gives 0, and a negative value increases the result.
        var value = (int)Math.Truncate(_base - (_base * (((float)_tiredValue / 100f))));

        return value;
    }

    /// <summary>
    /// 元の値の %ﾊﾞﾌｧ（forucsでかかる効果）+DOWNを元に
    /// </summary>
    /// <param name="_base">Base.</param>
    /// <param name="_value">現在の値.</param>
    public static int AddingParam(int _base, int _value)
    {
        // Mirror of SubtractionParam that adds the percentage. 80 with 25 gives 100, 81 with 10
        // gives trunc(89.1) = 89, and a negative _value lowers the result.
        var addValue = (int)Math.Truncate(_base + (_base * (((float)_value / 100f))));
        return addValue;
    }

    /// <summary>
    /// ポジションIDをPositionアイコン名に変更
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static string GetPositionIconName(int _id)
    {
        // Casts the raw id and reuses the enum overload, so an id outside the enum falls through
        // to the default icon.
        return GetPositionIconName((PositionId)_id);
    }

    public static string GetPositionIconName(this PositionId _id)
    {
        // Maps the five court positions to sprite names.
        switch (_id)
        {
        case PositionId.PointGuard:			return "position_PG";
        case PositionId.ShootingGuard:		return "position_SG";
        case PositionId.SmallForward:		return "position_SF";
        case PositionId.PowerForward:		return "position_PF";
        case PositionId.Center:				return "position_C";
        }

        // None and any unlisted value get the center icon, so every input yields a sprite name.
        return "position_C";
    }

    /// <summary>
    /// ポジションIDをPositionアイコン名に変更。ベンチプレイヤー向け。
    /// </summary>
    public static string GetPositionIconName2(int _id,bool _isBench)
    {
        // Int form of the bench-aware icon lookup.
        return GetPositionIconName2((PositionId)_id,_isBench);
    }

    public static string GetPositionIconName2(this PositionId _id,bool _isBench)
    {
        // Bench status takes priority: a benched player shows the sub icon whatever their
        // position.
        if(_isBench)return "icon_P_sub";

        switch (_id)
        {
            case PositionId.PointGuard:			return "icon_P_pg";
            case PositionId.ShootingGuard:		return "icon_P_sg";
            case PositionId.SmallForward:		return "icon_P_sf";
            case PositionId.PowerForward:		return "icon_P_pf";
            case PositionId.Center:				return "icon_P_c";
        }

        // Fallback for None and unlisted values, as in GetPositionIconName.
        return "icon_P_c";
    }

    /// <summary>
    /// 能力パラメータ名へ変更
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static string AbilityParameterName(int _id)
    {
        // Casts to ParamType, so an unknown number ends at the default branch.
        return AbilityParameterName((ParamType)_id);
    }

    public static string AbilityParameterName(this ParamType _id)
    {
        switch (_id)
        {
        // Non returns a fixed literal rather than localized text.
        case ParamType.Non:					return "None";
        case ParamType.InsideShoot:			return TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_PARAMETER_INSIDE_SHOT");
        case ParamType.OutsideShoot:		return TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_PARAMETER_OUTSIDE_SHOOT");
        case ParamType.Dribble:				return TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_PARAMETER_DRIBBLE");
        case ParamType.Pass:				return TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_PARAMETER_PASS");
        case ParamType.Rebound:				return TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_PARAMETER_REBOUND");
        case ParamType.Block:				return TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_PARAMETER_BLOCK");
        case ParamType.Steal:				return TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_PARAMETER_STEAL");
        case ParamType.Passcut:				return TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_PARAMETER_PASS_CUT");
        case ParamType.Stamina:				return TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_PARAMETER_STAMINA");
        }

        // Values outside the listed cases also return the literal.
        return "None";
    }

    /// <summary>
    /// 勝率算出
    /// </summary>
    /// <param name="_win"></param>
    /// <param name="_lose"></param>
    /// <returns></returns>
    public static float CalcWinningPercentage(int _win, int _lose)
    {
        // Fraction in 0..1, not a percentage. For example, 3 wins and 1 loss give 0.75.
        float rate = 0f;

        // With no games played, returns 0 instead of dividing 0 by 0.
        if (_win == 0 && _lose == 0)
            rate = 0f;
        else
            rate = (float)_win / ((float)_win + (float)_lose);

        return rate;
    }

    /// <summary>
    /// Desc：順位テキスト返します
    /// </summary>
    public static string GetRankingText(int _ranking, int _all)
    {
        // Rank, localized place suffix, slash, total: ranking 3 of 10 gives "3", the suffix, then
        // "/10".
        return _ranking + TextDataManagerBase<TextResources>.Change("COMMON_PLACE") + "/" + _all;
    }

    /// <summary>
    /// Desc：勝率テキスト返します
    /// </summary>
    public static string GetWinningPercentageText(int _win, int _lose)
    {
        // Formatted to two decimals, so 2 wins and 1 loss show 0.67. ToString with a format string
        // uses the current culture's decimal separator.
        return TextDataManagerBase<TextResources>.Change("COMMON_WINNING_PERCENTAGE") + CalcWinningPercentage(_win, _lose).ToString("0.00");
    }

    /// <summary>
    /// Desc：ゲーム記録テキストを返します
    /// </summary>
    public static string GetRecordText(int _win, int _lose)
    {
        // Concatenates label, win count, localized win word, loss count and localized loss word.
        return TextDataManagerBase<TextResources>.Change("COMMON_GAME_RECORD") + _win + TextDataManagerBase<TextResources>.Change("COMMON_WIN_JAPANESE") + _lose + TextDataManagerBase<TextResources>.Change("COMMON_LOSE_JAPANESE");
    }

    /// <summary>
    /// Desc：得失点差テキストを返します
    /// </summary>
    public static string GetPointDiffText(int _diff)
    {
        // A negative difference prints with its minus sign; a positive one gets no plus sign.
        return TextDataManagerBase<TextResources>.Change("COMMON_GOAL_DIFFERENCE") + _diff;
    }

    public static int[] ToParameterArray(this PlayerData player)
    {
        // Fixed order of nine stats. Callers that index this array rely on that order.
        return new [] {
            player.inside_shoot,
            player.outside_shoot,
            player.dribble,
            player.pass,
            player.rebound,
            player.block,
            player.steal,
            player.passcut,
            player.stamina
        };
    }

    public static PositionId[] GetAllPositionIdsArray(this PlayerData player)
    {
        // Main position first, then the four sub slots as stored. Empty slots are included, so the
        // length is always 5.
        return new PositionId[] {
            (PositionId)player.position_id_main,
            (PositionId)player.position_id_sub1,
            (PositionId)player.position_id_sub2,
            (PositionId)player.position_id_sub3,
            (PositionId)player.position_id_sub4
        };
    }

    public static PositionId[] GetSubpositionIdsArray(this PlayerData player)
    {
        // The four sub slots only. The position-bonus search in GetOneParam walks this array.
        return new PositionId[] {
            (PositionId)player.position_id_sub1,
            (PositionId)player.position_id_sub2,
            (PositionId)player.position_id_sub3,
            (PositionId)player.position_id_sub4
        };
    }

    public static int[] GetSkillIdsArray(this UserPlayerData userPlayer)
    {
        // Always three entries, including slots that hold no skill.
        return new [] {
            userPlayer.skill_id1,
            userPlayer.skill_id2,
            userPlayer.skill_id3
        };
    }

    public static int[] GetSkillIdsArray(this PlayerData player)
    {
        // Master-data counterpart of the user overload, with the same three-slot layout.
        return new [] {
            player.skill_id1,
            player.skill_id2,
            player.skill_id3
        };
    }

    /// <summary>
    /// ぷれいやーの情報をリストから更新！
    /// </summary>
    public static bool UpdateToList(this UserPlayerData newUserPlayer, IEnumerable<UserPlayerData> list)
    {
        // Captured in a local so the filter closure compares against a fixed id.
        int userPlayerId = newUserPlayer.user_player_id;
        UserPlayerData[] result = null;
        // ToArray enumerates once, so the count checks below see a snapshot of the list.
        result = list.ExtractPlayers(n => n.user_player_id == userPlayerId).ToArray();

        // No match: logs a warning and returns false, leaving the list untouched.
        if(result.Length <= 0)
        {
            Debug.LogWarning("<color=yellow>選手リストの更新: 選手が居ない (userPlayerId=" + userPlayerId + ")</color>");
            return false;
        }

        // Duplicate ids also return false without updating, so no entry is changed when the match
        // is ambiguous.
        if(1 < result.Length)
        {
            Debug.LogWarning("<color=yellow>選手リストの更新: 同じ選手がリストに2人以上居る (userPlayerId=" + userPlayerId + ")</color>");
            return false;
        }
        // Keeps the list entry's equipped shoes by writing them into the incoming object, which
        // mutates the caller's newUserPlayer before the copy. Incoming shoes survive only when the
        // existing entry has none.
        if(result[0].shoes_data!=null){
            newUserPlayer.shoes_data=result[0].shoes_data;
        }
        // Updates the existing entry object rather than replacing it in the list, so other holders
        // of that reference see the new data.
        result[0].CopyFrom(newUserPlayer);
        return true;
    }

    /// <summary>
    /// Keeps input order and duplicates; an empty sequence gives an empty array.
    /// </summary>
    public static int[] GetUserPlayerIds(this IEnumerable<UserPlayerData> userPlayers)
    {
        List<int> userPlayerIds = new List<int>();
        foreach (var n in userPlayers)
        {
            userPlayerIds.Add(n.user_player_id);
        }

        return userPlayerIds.ToArray();
    }

    /// <summary>
    /// 抽出条件に該当した選手のみを抽出
    /// </summary>
    //conditionがnullならArgumentNullException
    public static IEnumerable<UserPlayerData> ExtractPlayers(this IEnumerable<UserPlayerData> userPlayers, Func<UserPlayerData, bool> condition)
    {
        // These checks run at call time because the method returns Where directly rather than
        // yielding. The condition itself runs only when the result is enumerated.
        if (userPlayers == null) throw new ArgumentNullException("userPlayers");
        if (condition == null) throw new ArgumentNullException("condition");

        // Lazy result: each enumeration re-runs the filter against the source's current contents.
        return userPlayers.Where(n => condition(n));
    }

    /// <summary>
    /// ソートして取得
    /// sortOrderがSortOrder以外の値ならArgumentException
    /// </summary>
    public static IEnumerable<UserPlayerData> SortPlayers<TKey>(this IEnumerable<UserPlayerData> userPlayers, Func<UserPlayerData, TKey> sortKey, SortOrder order = SortOrder.Ascending)
    {
        // Arguments are validated eagerly; the sort itself runs when the result is enumerated.
        if (userPlayers == null) throw new ArgumentNullException("userPlayers");
        if (sortKey == null) throw new ArgumentNullException("sortKey");

        // LINQ OrderBy and OrderByDescending are stable, so players with equal keys keep their
        // input order.
        if (order == SortOrder.Descending)
        {
            return userPlayers.OrderByDescending(n => sortKey(n));
        }
        else if (order == SortOrder.Ascending)
        {
            return userPlayers.OrderBy(n => sortKey(n));
        }
        else
        {
            // Only reached for a SortOrder value that is neither Ascending nor Descending.
            throw new ArgumentException("SortOrder の値が不正です。", "order");
        }
    }

    /// <summary>
    /// ソート（指定がなければ、チームメンバー＞ID(降順)）
    /// </summary>
    public static IEnumerable<UserPlayerData> SortAsDefault(this IEnumerable<UserPlayerData> userPlayers, bool reserveMemberToTop = false)
    {
        // In the team scene the team being edited in TeamUtility is preferred; it falls back to
        // the first entry of UserTeams when unset. Other scenes always use the first team.
        var userTeam = (GameStateManager.Instance.Scene == GameScene.Team)
            ? TeamUtility._UserTeamData ?? GameStateManager.Instance.UserTeams.Value[0]	// まだ入っていないかもしれないので
            : GameStateManager.Instance.UserTeams.Value[0];

        // equippedPlayers collects team members in roster order; notEquippedPlayers becomes the
        // final result list.
        List<UserPlayerData> equippedPlayers = new List<UserPlayerData>();
        List<UserPlayerData> notEquippedPlayers = new List<UserPlayerData>(userPlayers.Count());
        List<UserPlayerData> tempUserPlayers = new List<UserPlayerData>(userPlayers);

        // チームメンバー格納
        var teamMembers = TeamUtility.GetTeamMemberArray(userTeam, UserTeamCategory.All);
        // Walks the roster order from GetTeamMemberArray, so team members keep roster order in the
        // output.
        foreach (var userPlayerId in teamMembers)
        {
            // Roster ids absent from userPlayers are skipped, which allows the input to be a
            // filtered subset.
            var player = userPlayers.GetUserPlayerData(userPlayerId);
            if (player == null)
                continue;

            equippedPlayers.Add(player);
            // Removes the member from the remainder so it is not listed twice.
            tempUserPlayers.Remove(player);
        }

        // 控えをリストのトップに持ってこない場合は、ここで格納
        if (reserveMemberToTop == false)
            notEquippedPlayers.AddRange(equippedPlayers);

        // 残り格納
        IEnumerable<UserPlayerData> rest = tempUserPlayers;
        // Non-members are ordered by user_player_id, highest first.
        rest = rest.SortPlayers(n => n.user_player_id, SortOrder.Descending);
        notEquippedPlayers.AddRange(rest);

        // 控えをトップにした場合は、ここで格納
        if (reserveMemberToTop == true)
            notEquippedPlayers.AddRange(equippedPlayers);

        // With roster [5, 2] and ids 1 to 6: false gives 5, 2, 6, 4, 3, 1; true gives 6, 4, 3, 1,
        // 5, 2.
        return notEquippedPlayers;
    }

    /// <summary>
    /// 最大レベルかどうか。UserPlayer用。
    /// </summary>
    public static bool IsLevelMax(this UserPlayerData userPlayer)
    {
        // Null throws rather than returning false.
        if (userPlayer == null)
            throw new ArgumentNullException("userPlayer");

        // The level cap comes from the rarity master row for the player's current rarity.
        var rarity = Rarities.Get(userPlayer.rarity_id);

        // Exact equality: a rarity row missing from master data gives false, and so does a level
        // above max_level.
        return (rarity != null)
            ? (userPlayer.level == rarity.max_level)
            : false;
    }

    /// <summary>
    /// 移籍できるなら true。UserPlayer用。
    /// </summary>
    public static bool CanTransfer(this UserPlayerData userPlayer)
    {
        // Defers to the master-data flag; the player_id must resolve in Players.
        return Players.Get(userPlayer.player_id).CanTransfer();
    }

    /// <summary>
    /// 移籍できるなら true。PlayerData用。
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    public static bool CanTransfer(this PlayerData player)
    {
        // Only a sell_flg of exactly 1 allows transfer; any other value blocks it.
        return (player.sell_flg == 1);
    }

    /// <summary>
    /// ポジション -> ポジションフラグ
    /// </summary>
    public static PositionFlags GetPositionFlag(this PositionId position)
    {
        // One-to-one map from position to its flag bit.
        switch (position)
        {
            case PositionId.PointGuard:		return PositionFlags.PointGuard;
            case PositionId.ShootingGuard:	return PositionFlags.ShootingGuard;
            case PositionId.SmallForward:	return PositionFlags.SmallForward;
            case PositionId.PowerForward:	return PositionFlags.PowerForward;
            case PositionId.Center:			return PositionFlags.Center;
        }

        // None and unlisted values map to PositionFlags.None.
        return PositionFlags.None;
    }

    /// <summary>
    /// ポジションは指定フラグに入っているか
    /// </summary>
    /// <param name="position"></param>
    /// <param name="flags"></param>
    /// <returns></returns>
    public static bool IsInFlag(this PositionId position, PositionFlags flags)
    {
        // Uses Enum.HasFlag on the mapped bit and logs every check to the Unity console.
        bool result = flags.HasFlag(position.GetPositionFlag());
        Debug.Log("position(" + position + ") is in flag(" + flags + "): " + result);
        return result;
    }

    /// <summary>
    /// 選手がチームメンバーならば、ポジションを取得
    /// </summary>
    public static PositionId GetTeamPosition(this UserPlayerData userPlayer, UserTeamData userTeam)
    {
        // Discards the bench flag for callers that need only the position.
        bool temp = false;
        return userPlayer.GetTeamPosition(userTeam, out temp);
    }

    /// <summary>
    /// 選手がチームメンバーならば、ポジションを取得
    /// </summary>
    public static PositionId GetTeamPosition(this UserPlayerData userPlayer, UserTeamData userTeam, out bool isBench)
    {
        // Assigned first so every return path leaves a defined value in the out parameter.
        isBench = false;

        if (userPlayer == null)
            return PositionId.None;

        // The roster order defines positions: starters occupy the first slots.
        var identities = TeamUtility.GetTeamMemberArray(userTeam, UserTeamCategory.All);
        // -1 when the player is not on this roster.
        var index = Array.IndexOf(identities, userPlayer.user_player_id);
        // Indexes 6 and above count as bench.
        isBench = (6 <= index);
        Debug.Log("index: " + index);
        // Both not-found and bench return None. isBench tells them apart: true means on the bench,
        // false means not on the team.
        if (index < 0 || isBench)
            return PositionId.None;

        // Index 0 gives 1, index 4 gives 5, and index 5 gives 6; the cast relies on PositionId
        // values following roster order from 1.
        return (PositionId)(index + 1); // 先発 1,2,3,4,5 / ベンチ 6
    }

    /// <summary>
    /// レアリティ -> レアフラグ
    /// </summary>
    public static RarityFlags GetRarityFlag(this RarityId rarity)
    {
        // One-to-one map from rarity grade to its flag bit.
        switch(rarity)
        {
        case RarityId.Grade1:		return RarityFlags.Grade1;
        case RarityId.Grade2:		return RarityFlags.Grade2;
        case RarityId.Grade3:		return RarityFlags.Grade3;
        case RarityId.Grade4:		return RarityFlags.Grade4;
        case RarityId.Grade5:		return RarityFlags.Grade5;
        case RarityId.Grade6:		return RarityFlags.Grade6;
        case RarityId.Grade7:		return RarityFlags.Grade7;
        case RarityId.Grade8:		return RarityFlags.Grade8;
        }

        // Unlisted rarities map to RarityFlags.None.
        return RarityFlags.None;
    }

    /// <summary>
    /// レアリティは指定フラグに入っているか
    /// </summary>
    /// <param name="rarity"></param>
    /// <param name="flags"></param>
    /// <returns></returns>
    public static bool IsInRarityFlag(this RarityId rarity, RarityFlags flags)
    {
        // Same HasFlag test and console log as IsInFlag, for rarities.
        bool result = flags.HasFlag(rarity.GetRarityFlag());
        Debug.Log("rarity(" + rarity + ") is in flag(" + flags + "): " + result);
        return result;
    }

    /// <summary>
    /// プレイ所持しているスキルの数
    /// </summary>
    public static int GetSkillCount(this UserPlayerData userPlayer)
    {
        // Counts the slots holding a positive skill id; 0 and negative ids count as empty.
        int count = 0;

        var skillIds = userPlayer.GetSkillIdsArray();
        if (skillIds.Length <= 0)
            return count;

        foreach (var id in skillIds)
        {
            // A player with skills in slots 1 and 3 only returns 2.
            if (0 < id)
                ++count;
        }

        return count;
    }

    /// <summary>
    /// 最大突破しているかどうか。UserPlayer用。
    /// 最大突破であるということは、最大レジェであるということ
    /// </summary>
    public static bool IsMaxBreakthrough(this UserPlayerData userPlayer)
    {
        // Null throws, matching IsLevelMax.
        if (userPlayer == null)
            throw new ArgumentNullException("userPlayer");

        var rarity = Rarities.Get(userPlayer.rarity_id);

        // A rarity with no next rarity (next_rarity_id 0) is the last breakthrough step; an
        // unknown rarity gives false.
        return (rarity != null)
            ? (rarity.next_rarity_id == 0)
            : false;
    }

    /// <summary>
    /// 最大レベルかどうか。スキル関連。
    /// </summary>
    public static bool IsMaxAllSkillLevels(this UserPlayerData userPlayer)
    {
        // Starts true, so the result is true unless some found skill is below max.
        bool isMaxLevel = true;

        var skillIds = userPlayer.GetSkillIdsArray();
        if (skillIds.Length <= 0)
        {
            isMaxLevel = false;
        }
        else
        {
            SkillData skillData = null;
            foreach (var id in skillIds)
            {
                // Empty slots and ids missing from Skills return null here and are skipped. A
                // player whose slots resolve to no skills therefore counts as all-max.
                skillData = Skills.Get(id);
                if (skillData == null)
                    continue;

                // AND-accumulates; one skill below its cap makes the result false.
                isMaxLevel &= skillData.IsLevelMax();

                skillData = null;
                // Stops at the first non-max skill, since the result can no longer become true.
                if (isMaxLevel == false)
                    break;
            }
        }

        return isMaxLevel;
    }

    /// <summary>
    /// スキルを所持していて、かつスキル最大レベルではない場合はtrue
    /// どちらかの条件を満たさない場合はfalse
    /// </summary>
    public static bool CanLevelUpSkills(this UserPlayerData userPlayer)
    {
        // Needs at least one positive skill id and at least one found skill not yet at max.
        var result = (0 < userPlayer.GetSkillCount()) && !userPlayer.IsMaxAllSkillLevels();

        return result;
    }

    /// <summary>
    /// 次の突破に進めるかどうか
    /// </summary>
    public static bool CanBreakthrough(this UserPlayerData userPlayer)
    {
        bool canBreakthough = false;

        //最大突破していないならば、突破できる
        if (!userPlayer.IsMaxBreakthrough())
        {
            // Any player below the last rarity step can still break through.
            canBreakthough = true;
        }
        else
        {
            //最大突破済みなら、スキルがレベルアップできるかどうか
            canBreakthough = userPlayer.CanLevelUpSkills();
        }

        // At the last rarity step, the answer falls back to whether skills can still be levelled.
        return canBreakthough;
    }

    /// <summary>
    /// 対象リストにいる、自分がベースとして突破するのに必要な素材
    /// 突破はレアの数値を次に進めたい選手のことで、ベースとなる選手は自分、素材は相棒になる
    /// </summary>
    public static IEnumerable<UserPlayerData> GetMaterialPlayersInList(this UserPlayerData baseUserPlayer, IEnumerable<UserPlayerData> list)
    {
        // Both arguments are checked eagerly before the lazy filter is built.
        if (baseUserPlayer == null)
            throw new ArgumentNullException("baseUserPlayer");

        if (list == null)
            throw new ArgumentNullException("list");

        // 自分自信は含まない。player_id が一致する物。ベースのレアリティを超えているのは含まれない。
        var materials = list.ExtractPlayers(
            n => ((n.user_player_id != baseUserPlayer.user_player_id) &&
                  (n.player_id == baseUserPlayer.player_id) &&
                  !(baseUserPlayer.rarity_id < n.rarity_id)));

        // Lazy: a material must be another copy of the same player (same player_id, different
        // user_player_id) whose rarity_id is not above the base's. Enumerating this re-reads the
        // list.
        return materials;
    }

    /// <summary>
    /// レベルによる移籍補正値
    /// </summary>
    private static int GetTransferCorrectionRate(int playerLevel)
    {
        //実際1-60の間で決められていたので、そのまま使用する
        int rate = 100;
        // Level brackets: 0 to 10 give 100, 11 to 20 give 110, 21 to 30 give 120, 31 to 40 give
        // 130, 41 to 50 give 150, and 51 to 60 give 170.
        if (0 <= playerLevel && playerLevel <= 10)
        {
            rate = 100;
        }
        else if (11 <= playerLevel && playerLevel <= 20)
        {
            rate = 110;
        }
        else if (21 <= playerLevel && playerLevel <= 30)
        {
            rate = 120;
        }
        else if (31 <= playerLevel && playerLevel <= 40)
        {
            rate = 130;
        }
        else if (41 <= playerLevel && playerLevel <= 50)
        {
            rate = 150;
        }
        else if (51 <= playerLevel && playerLevel <= 60)
        {
            rate = 170;
        }
        else
        {
            // Negative levels and levels above 60 both land here and get 200.
            rate = 200;
        }

        return rate;
    }

    /// <summary>
    /// Returns 0 when master data is not loaded or the player id is unknown, so callers can show a
    /// price before loading finishes.
    /// </summary>
    public static int CalculateTransferPrice(int playerId, int playerLevel)
    {
        // マスターデータ初期化がされていない場合の処理
        if (!Players.IsExistInstance)
            return 0;
        // A missing row also yields 0 rather than an exception.
        var playerData = Players.Get(playerId);
        if (playerData == null)
            return 0;

        int rate = GetTransferCorrectionRate(playerLevel);
        // Integer arithmetic truncates. sell_price 1000 at level 45 gives 1500; 333 at level 15
        // gives 36630 / 100 = 366.
        return (playerData.sell_price * rate) / 100;
    }
        
    /// <summary>
    /// Prices a user-owned player from its master id and current level.
    /// </summary>
    public static int CalculateTransferPrice(this UserPlayerData userPlayer)
    {
        return CalculateTransferPrice(userPlayer.player_id, userPlayer.level);
    }

    /// <summary>
    /// Same pricing for a player waiting in the delivery box.
    /// </summary>
    public static int CalculateTransferPrice(this DeliveryBoxPlayerData deliveryPlayer)
    {
        return CalculateTransferPrice(deliveryPlayer.player_id, deliveryPlayer.level);
    }

    /// <summary>
    /// どういう状態か取得する。無い状態を表すのに、 None を使った。vs NonExist などの対比として
    /// 選手のレベルが最大であるかどうか
    /// 選手の突破をさせることができるか
    /// 選手が突破の最大段階であるかどうか
    /// 選手がチームに編成されているかどうか
    /// 選手をレベルアップさせることができるかどうか
    /// </summary>
    public static UserPlayerStatus GetStatus(this UserPlayerData userPlayer)
    {
        // 突破などのための隊員リストを取得
        var list = GameStateManager.Instance.UserPlayers.Value;

        // チームに編成されているかどうか
        var userTeams = GameStateManager.Instance.UserTeams.Value;
        // The first team is treated as the user's own team; starter and bench flags come only from
        // it.
        var myTeam = userTeams[0];
        // All teams after the first. Membership in any of them sets only InTeam.
        var otherTeams = userTeams.GetRange(1, userTeams.Count - 1);

        // Flags accumulate with |=, so several can be set at once.
        var status = UserPlayerStatus.None;

        // レベルが最大であるか
        if (userPlayer.IsLevelMax())
            status |= UserPlayerStatus.NoMoreTraining;

        // 突破限界まで到達しているか
        if (!userPlayer.CanBreakthrough())
            status |= UserPlayerStatus.NoMoreBreakthrough;

        // 突破の最大段階に到達しているか
        if (userPlayer.IsMaxBreakthrough())
            status |= UserPlayerStatus.BreakthroughStepMax;

        // 各チーム情報から存在するかどうか
        if ((otherTeams != null) &&
            userPlayer.IsInTeam(otherTeams, UserTeamCategory.All))
            status |= UserPlayerStatus.InTeam;

        // スタメン編成されているかどうか
        if (userPlayer.IsInTeam(myTeam, UserTeamCategory.StartingMember))
        {
            status |= UserPlayerStatus.InTeam;
            status |= UserPlayerStatus.StarterMember;
        }

        // ベンチ編成されているかどうか
        if (userPlayer.IsInTeam(myTeam, UserTeamCategory.BenchMember))
        {
            status |= UserPlayerStatus.InTeam;
            status |= UserPlayerStatus.BenchMember;
        }

        // 指定選手の突破素材となる選手のリストを取得
        var materials = userPlayer.GetMaterialPlayersInList(list);
            //リストの中の選手の数が0だったら素材不足
        if (materials.Count()<=0)
            status |= UserPlayerStatus.NoPartner;		// 素材不足

        // Example: a max-level, max-rarity player with all skills at max and no spare copies gets
        // NoMoreTraining, NoMoreBreakthrough, BreakthroughStepMax and NoPartner, plus any team
        // flags.
        return status;
    }

    /// <summary>
    /// 総合力の色
    /// </summary>
    /// <param name="userPlayer"></param>
    /// <returns>The color of total power.</returns>
    public static Color GetColorOfTotalPower(this UserPlayerData userPlayer)
    {
        // Delegates to the int overload with the player's total power from TeamUtility.
        return GetColorOfTotalPower(TeamUtility.TotalPower(userPlayer));
    }

    public static Color GetColorOfTotalPower(int totalPower)
    {
        // Tiers: up to 999, up to 1499, up to 1999, then anything higher. Each bound is inclusive,
        // so exactly 1000 falls in the second tier.
        if (totalPower <= 999)
            return Color.white;

        if (totalPower <= 1499)
            return new Color32(255, 196, 0, 255);

        if (totalPower <= 1999)
            return new Color32(255, 102, 0, 255);
        else
            return Color.red;
    }

    /// <summary>
    /// 総合力カラーの文字列取得
    /// </summary>	
    /// <param name="totalPower"></param>
    /// <returns></returns>
    public static string GetColorOfTotalPowerString(int totalPower)
    {
        // Same tiers as GetColorOfTotalPower. Each tier reads its color from GameConstants and
        // falls back to a fixed hex string when the key is missing; the result is wrapped in
        // square brackets.
        if (totalPower <= 999)
            return DataBase.GameConstants.Get("TEXT_COLOR_WHITE") != null ? "[" + DataBase.GameConstants.Get("TEXT_COLOR_WHITE").stringValue + "]" : "[ffffff]";

        if (totalPower <= 1499)
            return DataBase.GameConstants.Get("TEXT_COLOR_YELLOW") != null ? "[" + DataBase.GameConstants.Get("TEXT_COLOR_YELLOW").stringValue + "]" : "[ffc400]";

        if (totalPower <= 1999)
            return DataBase.GameConstants.Get("TEXT_COLOR_ORANGE") != null ? "[" + DataBase.GameConstants.Get("TEXT_COLOR_ORANGE").stringValue + "]" : "[ff6600]";
        else
            return DataBase.GameConstants.Get("TEXT_COLOR_RED") != null ? "[" + DataBase.GameConstants.Get("TEXT_COLOR_RED").stringValue + "]" : "[ff0000]";
    }

    /// <summary>
    /// 色設定に使うGameConstantsを参照し、文字列配色
    /// </summary>
    /// <returns>The color string with game constants.</returns>
    /// <param name="in_colorKey">In color key.</param>
    public static string GetColorStringWithGameConstants(string in_colorKey)
    {
        // Any key works; a missing key gives the bracketed fallback instead of null.
        var result = DataBase.GameConstants.Get(in_colorKey) != null ? "[" + DataBase.GameConstants.Get(in_colorKey).stringValue + "]" : "[ffffff]";
        return result;
    }

    /// <summary>
    /// 最大スキルレベルかどうか。SkillData用。
    /// </summary>
    public static bool IsLevelMax(this SkillData skill)
    {
        // Null gives false; a skill counts as max when it has no next skill id.
        return ((skill != null) ? (skill.next_skill_id == 0) : false);
    }

    /// <summary>
    /// 選手のメインポジションで装備可能かどうか
    /// </summary>
    /// <param name="playerData"></param>
    /// <param name="inventoryData"></param>
    /// <returns></returns>
    public static bool CanPlayerDataEquip(PlayerData playerData, Inventory.InventoryData inventoryData)
    {
        // A null player can equip nothing, while a null inventory item does not restrict the
        // player.
        if (playerData == null)
            return false;
        else if (inventoryData == null)
            return true;

        // Only the main position decides; sub positions are ignored.
        switch ((PositionId)playerData.position_id_main)
        {
        case PositionId.PointGuard:
            return inventoryData.IsEquipPointGuard;
        case PositionId.ShootingGuard:
            return inventoryData.IsEquipShootingGuard;
        case PositionId.SmallForward:
            return inventoryData.IsEquipSmallForward;
        case PositionId.PowerForward:
            return inventoryData.IsEquipPowerForward;
            
        case PositionId.Center:
            return inventoryData.IsEquipCenter;
        }

        // A main position outside the five listed cases cannot equip anything.
        return false;
    }

    /// <summary>
    /// デバッグ用の文字列
    /// </summary>
    /// <param name="userPlayers"></param>
    /// <returns></returns>
    public static string ToDebugString(this IEnumerable<UserPlayerData> userPlayers)
    {
        // One line per player, each using the object's own ToString.
        StringBuilder sb = new StringBuilder();
        foreach (var u in userPlayers) {
            sb.AppendFormat("{0}\n", u);
        }
        return sb.ToString();
    }   

    /// <summary>
    /// _Blackロゴかどうか
    /// </summary>
    /// <param name="_sprite"></param>
    /// <param name="name"></param>
    /// <returns>The black logo name.</returns>
    public static string ChangeBlackLogoName(UISprite _sprite, string name)
    {
        // Chooses the "_B" variant when the sprite's atlas has it, otherwise the plain name;
        // _sprite and its atlas must be non-null.
        if (_sprite.atlas.GetSprite(name + "_B") == null)
        {
            return name;
        }
        else
        {
            return name + "_B";
        }
    }

    /// <summary>
    /// Variant of the owner overload that reads stats from the fields stored on _userPlayer instead
    /// of master data. It applies no combo and no shoe bonus, and it clamps the tiredness
    /// percentage at 0.
    /// </summary>
    public static int GetOneParamLogicTest(this UserPlayerData _userPlayer, ParamType _type, PositionId _searchPosId, OwnerType _owner, bool _tired = false)
    {
        int tiredValue = 0;
        int param = 0;
        int positionBonus = 100;
        int ratio = 100;

        // キラーボーナス
        if (TeamUtility.IsKillerBonus)
        {
            ratio = GetKillerBonusRatio(_userPlayer);
        }

        PlayerData basePlayer = Players.Get(_userPlayer.player_id);
        PlayerTypeData playerType = PlayerTypes.Get(basePlayer.player_type_id);
        // Stamina here is the player's stored stamina plus the level bonus, not ratio-scaled, so
        // the tiredness row can differ from the master-data overloads.
        int baseStamina = CalcParam(_userPlayer.stamina, playerType.stamina, _userPlayer.level);
        // Integer percentage of remaining stamina; it goes negative when tiredness exceeds
        // baseStamina.
        int tiredLevel = ((baseStamina - _userPlayer.tiredness) * 100) / baseStamina;

        // Clamps a negative percentage to 0, so the tiredness lookup never receives a value below
        // 0.
        if (tiredLevel < 0)
        {
            tiredLevel = 0;
        }

        DebugWindowMatchLogic.Log("残りスタミナ = (("+baseStamina+"-" +_userPlayer.tiredness + ") * 100) / " + baseStamina + " = " +tiredLevel + "%");
        TirednessData tiredData = Tiredness.GetTirednessData(tiredLevel);

        // ポジションとのつけ合わせ
        if (_searchPosId == (PositionId)basePlayer.position_id_main)
        {
            // メインポジションの場合
            positionBonus = GameConstants.Get("MAIN_POSITION_PARAM").intValue;
        }
        else
        {
            bool findPosition = false;
            PositionId[] subPositions = basePlayer.GetSubpositionIdsArray();
            foreach (PositionId pid in subPositions)
            {
                if (pid == _searchPosId)
                {
                    // サブポジションの場合
                    positionBonus = GameConstants.Get("SUB_POSITION_PARAM").intValue;
                    findPosition = true;
                    break;
                }
            }

            if (findPosition == false)
            {
                // ポジションボーナス未設定のため、その他の場合を適用
                positionBonus = GameConstants.Get("OTHER_POSITION_PARAM").intValue;
            }
        }

        // Each stat adds the type bonus per level on top of the value already stored in the
        // player's field.
        switch (_type)
        {
        case ParamType.InsideShoot:
            param = CalcParam(_userPlayer.inside_shoot, playerType.inside_shoot, _userPlayer.level);
            tiredValue = tiredData.inside_shoot;
            break;
        case ParamType.OutsideShoot:
            param = CalcParam(_userPlayer.outside_shoot, playerType.outside_shoot, _userPlayer.level);
            tiredValue = tiredData.outside_shoot;
            break;
        case ParamType.Dribble:
            param = CalcParam(_userPlayer.dribble, playerType.dribble, _userPlayer.level);
            tiredValue = tiredData.dribble;
            break;
        case ParamType.Pass:
            param = CalcParam(_userPlayer.pass, playerType.pass, _userPlayer.level);
            tiredValue = tiredData.pass;
            break;
        case ParamType.Rebound:
            param = CalcParam(_userPlayer.rebound, playerType.rebound, _userPlayer.level);
            tiredValue = tiredData.rebound;
            break;
        case ParamType.Block:
            param = CalcParam(_userPlayer.block, playerType.block, _userPlayer.level);
            tiredValue = tiredData.block;
            break;
        case ParamType.Steal:
            param = CalcParam(_userPlayer.steal, playerType.steal, _userPlayer.level);
            tiredValue = tiredData.steal;
            break;
        case ParamType.Passcut:
            param = CalcParam(_userPlayer.passcut, playerType.passcut, _userPlayer.level);
            tiredValue = tiredData.passcut;
            break;
        case ParamType.Stamina:
            param = CalcParam(_userPlayer.stamina, playerType.stamina, _userPlayer.level);
            tiredValue = tiredData.stamina;
            break;
        }

        // The ratio is applied right after the level step, since this variant has no combo or shoe
        // step.
        param = Mathf.CeilToInt((float)param * (float)ratio / 100.0f);

        DebugWindowMatchLogic.Log(" 基本値 : " + param);
        if (_tired)
        {
            //疲労度適用のパラメーター値
            param = SubtractionParam(param, tiredValue);
        }

        DebugWindowMatchLogic.Log(" 疲労度反映後 : " + param);
        //ファウル数による確率低下
        if (_type == ParamType.Passcut || _type == ParamType.Steal)
        {
            int faulCount = StatsUtillity.GetStatsPfCount(_userPlayer.user_player_id, _owner);
            DebugWindowMatchLogic.Log("ファウル数 = " + faulCount);
            if (faulCount != 0)
            {
                if (_type == ParamType.Passcut)
                {
                    param = SubtractionParam(param, FoulTroubles.Get(faulCount).passcut);
                }
                else if (_type == ParamType.Steal)
                {
                    param = SubtractionParam(param, FoulTroubles.Get(faulCount).steal);
                }
                DebugWindowMatchLogic.Log(" ファウル反映後 : " + param);
            }

        }

        DebugWindowMatchLogic.Log("反映前" + param + " × ポジションボーナス" + positionBonus +"倍");
        // Same floored position bonus as the other position overloads, applied after the foul cut.
        param = Mathf.FloorToInt((float)param * (float)positionBonus / 100.0f);      // 基本パラメータ反映後は小数点切捨て

        DebugWindowMatchLogic.Log(" ポジションボーナス反映後 : " + param);
        return param;
    }


    /// <summary>
    /// Stored field plus level bonus, scaled by the killer ratio and rounded up. It has no
    /// tiredness, position, combo or shoe step.
    /// </summary>
    public static int GetOneParamLogicTest(this UserPlayerData _userPlayer, ParamType _type)
    {
        int param = 0;
        int ratio = 100;


        // キラーボーナス
        if (TeamUtility.IsKillerBonus)
        {
            ratio = GetKillerBonusRatio(_userPlayer);
        }

        PlayerData basePlayer = Players.Get(_userPlayer.player_id);
        PlayerTypeData playerType = PlayerTypes.Get(basePlayer.player_type_id);

        // A type with no case leaves param at 0, which stays 0 after the ratio.
        switch (_type)
        {
        case ParamType.InsideShoot:
                param = CalcParam(_userPlayer.inside_shoot, playerType.inside_shoot, _userPlayer.level);
            break;
        case ParamType.OutsideShoot:
                param = CalcParam(_userPlayer.outside_shoot, playerType.outside_shoot, _userPlayer.level);
            break;
        case ParamType.Dribble:
                param = CalcParam(_userPlayer.dribble, playerType.dribble, _userPlayer.level);
            break;
        case ParamType.Pass:
                param = CalcParam(_userPlayer.pass, playerType.pass, _userPlayer.level);
            break;
        case ParamType.Rebound:
                param = CalcParam(_userPlayer.rebound, playerType.rebound, _userPlayer.level);
            break;
        case ParamType.Block:
                param = CalcParam(_userPlayer.block, playerType.block, _userPlayer.level);
            break;
        case ParamType.Steal:
                param = CalcParam(_userPlayer.steal, playerType.steal, _userPlayer.level);
            break;
        case ParamType.Passcut:
                param = CalcParam(_userPlayer.passcut, playerType.passcut, _userPlayer.level);
            break;
        case ParamType.Stamina:
                param = CalcParam(_userPlayer.stamina, playerType.stamina, _userPlayer.level);
            break;
        }

        // Ceiling rounding: 75 at ratio 110 gives ceil(82.5) = 83.
        param = Mathf.CeilToInt((float)param * (float)ratio / 100.0f);

        return param;
    }


    /// <summary>
    /// 試合表示で使う総合力を算出して帰します
    /// </summary>
    /// <param name="in_srcUserPlayer">Source user player.</param>
    public static int GetPlayerTotalPower(UserPlayerData in_srcUserPlayer) 
    {
        // Sums all nine stats through GetOneParam without tiredness, so shoes and the killer ratio
        // are included and each stat is rounded up on its own before summing.
        int total = 0;
        total += GetOneParam(in_srcUserPlayer, ParamType.InsideShoot, false);
        total += GetOneParam(in_srcUserPlayer, ParamType.OutsideShoot, false);
        total += GetOneParam(in_srcUserPlayer, ParamType.Dribble, false);
        total += GetOneParam(in_srcUserPlayer, ParamType.Pass, false);
        total += GetOneParam(in_srcUserPlayer, ParamType.Rebound, false);
        total += GetOneParam(in_srcUserPlayer, ParamType.Block, false);
        total += GetOneParam(in_srcUserPlayer, ParamType.Steal, false);
        total += GetOneParam(in_srcUserPlayer, ParamType.Passcut, false);
        total += GetOneParam(in_srcUserPlayer, ParamType.Stamina, false);
        return total;
    }

    public static Color GetPlayerRarityColor(int playerId)
    {
        // The color key is built from the player's rarity_type; the player id must exist in master
        // data.
        int rarity =  DataBase.Players.Get(playerId).rarity_type;
        string gameConstantKey = string.Format("RARITY_TYPE_COLOR_{0}",rarity);
        DataBase.GameConstantData constData = DataBase.GameConstants.Get (gameConstantKey);

        string colorStr = "ffffff";

        if (constData != null) {
            colorStr = DataBase.GameConstants.Get (gameConstantKey).stringValue;
        }
        // Parses three two-character hex pairs into 0..1 channels, for example "ff8000" gives (1,
        // 0.502, 0). The string needs at least six hex digits, otherwise Substring or Convert
        // throws.
        Color color = new Color(Convert.ToInt32(colorStr.Substring(0,2), 16) / 255f, Convert.ToInt32(colorStr.Substring(2,2), 16) / 255f, Convert.ToInt32(colorStr.Substring(4,2), 16) / 255f);
        return color;
    }

    public static string GetPlayerRarityColorString(int playerId)
    {
        // Same key and fallback as GetPlayerRarityColor, but returns the raw hex string.
        int rarity =  DataBase.Players.Get(playerId).rarity_type;
        string gameConstantKey = string.Format("RARITY_TYPE_COLOR_{0}",rarity);
        DataBase.GameConstantData constData = DataBase.GameConstants.Get (gameConstantKey);

        string colorStr = "ffffff";

        if (constData != null) {
            colorStr = DataBase.GameConstants.Get (gameConstantKey).stringValue;
        }
        // Bracket-wrapped like the other color-string helpers.
        return string.Format("[{0}]",colorStr);
    }

    /// <summary>
    /// Returns 100 (no change) unless it is a raid match with a positive group id and the player
    /// appears in the raid killer table.
    /// </summary>
    private static int GetRaidKillerBonusRatio(int userPlayerId)
    {
        int result = 100;

        // ﾚｲﾄﾞ以外なら、 100 とする
        var userPlayer = GetUserPlayerData(userPlayerId);
        // The player is resolved from the user's own list, so opponents always get 100 here.
        if (userPlayer == null)
            return result;

        if (TeamUtility.IsRaidMatch)
        {
            int raidGroupId = GameStateManager.Instance.RaidGroupId;
            if (raidGroupId <= 0)
            {
                return result;
            }

            // Killer rows are matched per raid group and player.
            var rts = DataBase.RaidKillerPlayers.GetKillerPlayerData(raidGroupId, userPlayer);
            if (rts.Any())
            {
                // With several matching rows, only the first row's effect_rate is used.
                result = rts.First().effect_rate;
            }
        }

        return result;
    }

    /// <summary>
    /// Arena counterpart of the raid ratio. It takes the player object directly, so opponents can
    /// match as well.
    /// </summary>
    private static int GetArenaKillerBonusRatio(UserPlayerData userPlayerData)
    {
        int result = 100;

        if (userPlayerData == null)
            return result;

        if (TeamUtility.IsArenaMatch)
        {
            int groupId = GameStateManager.Instance.ArenaGroupId;
            if (groupId <= 0)
            {
                return result;
            }

            // Only the first matching row's effect_rate counts.
            var rts = DataBase.ArenaKillerPlayers.GetKillerPlayerData(groupId, userPlayerData);
            if (rts.Any())
            {
                result = rts.First().effect_rate;
            }
        }

        return result;
    }

    /// <summary>
    /// Combines the raid and arena percentages into one; 100 means no bonus.
    /// </summary>
    public static int GetKillerBonusRatio(UserPlayerData userPlayer)
    {
        // 引数がnullばい
        if (userPlayer == null)
            return 100;
        
        //先日 IsKillerBonus は GetKillerBonusRatio() の終わりに設定を戻すと記載した。
        //そうすると、選手ごとに個別のチェックにならないから、問題が起きた。終わりに戻しちゃ駄目
        int result =  GetRaidKillerBonusRatio(userPlayer.user_player_id);

        // Both lookups run for every player, and each returns 100 outside its own match type.
        int result2 = GetArenaKillerBonusRatio(userPlayer);

        // Product divided by 100 and truncated. Raid 150 with arena 100 gives 150, 150 with 150
        // gives 225, and 110 with 110 gives 121.
        int returnResult = (int)((double)result * (double)result2 * 0.01);
       
        return returnResult;
    }



    /// <summary>
    /// Same table lookup as GetRaidKillerBonusRatio, but reports only whether a row exists.
    /// </summary>
    private static bool IsRaidKillerPlayer(int userPlayerId)
    {
        // Resolved from the user's own list, so opponents are never raid killers here.
        var userPlayer = GetUserPlayerData(userPlayerId);

        // 引数が nullばい
        if (userPlayer == null)
            return false;

        if (TeamUtility.IsRaidMatch)
        {
            int raidGroupId = GameStateManager.Instance.RaidGroupId;
            if (raidGroupId <= 0)
            {
                return false;
            }

            // A matching row counts regardless of its effect_rate value.
            var rts = DataBase.RaidKillerPlayers.GetKillerPlayerData(raidGroupId,userPlayer);
            if (rts.Any())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Presence check against the arena killer table for the given group.
    /// </summary>
    private static bool IsArenaKillerPlayer(UserPlayerData userPlayerData)
    {
        if (userPlayerData == null)
            return false;

        if (TeamUtility.IsArenaMatch)
        {
            int groupId = GameStateManager.Instance.ArenaGroupId;
            if (groupId <= 0)
            {
                return false;
            }

            var rts = DataBase.ArenaKillerPlayers.GetKillerPlayerData(groupId, userPlayerData);
            if (rts.Any())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 引数のプレイヤーがキラープレイヤーかどうか 
    /// </summary>
    /// <param name="userPlayerData"></param>
    /// <returns></returns>
    public static bool IsKillerPlayer(UserPlayerData userPlayerData)
    {
        // 引数が nullばい
        if (userPlayerData == null)
            return false;

        //レイド帯のキラープレイヤー
        if (IsRaidKillerPlayer(userPlayerData.user_player_id))
            return true;

        //コロシアム帯のキラープレイヤー
        if (IsArenaKillerPlayer(userPlayerData))
            return true;

        // True when either the raid or the arena table lists the player for the current group;
        // false otherwise or outside those matches.
        return false;
    }



    //ユーザー選手のシューズ情報からshoes_image_idを取得する
    public static int GetUserPlayerShoesFromShoesImageID(UserShoesData user_shoes)
    {
        // No shoes gives 0, the same value used for an unknown shoe id.
        if (user_shoes == null)
        {
            return 0;
        }

        // Looks up the shoe master row by the equipped shoe's id.
        ShoesData data = Shoes.Get(user_shoes.shoes_id);

        if (data == null)
        {
            return 0;
        }

        // The image id comes from master data, not from the user's shoe record.
        var image_id = data.image_id;

        return image_id;
    }

    //ユーザー選手情報からshoes_image_idを取得する
    public static int GetUserPlayerFromShoesImageID(UserPlayerData user_player)
    {
        // Null player gives 0 before the shoes are read.
        if (user_player == null)
        {
            return 0;
        }
        // A player without shoes also yields 0.
        if (user_player.shoes_data == null) {
            return 0;
        }
        var user_shoes = user_player.shoes_data;
        // Reuses the shoe-level lookup, so both entry points share the same fallbacks.
        return GetUserPlayerShoesFromShoesImageID(user_shoes);
    }
}
