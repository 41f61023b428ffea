using System.Collections.Generic;
using System.Linq;
using DataBase;
using Network;
using UnityEngine;

/// <summary>
/// おすすめ編成。TeamUtility._UserPlayerDataArray の選手から、ポジション 1～5 ごとにそのポジションでの
/// 総合力が最も高い選手をスタメンに、残りの総合力の上位 5 人をベンチにして TeamUtility._UserTeamData に入れる。
/// </summary>
public class Recommendation
{
    private const int STARTING_NUM = 5;
    private const int BENCH_NUM = 5;

    /// <param name="in_isBeforeMatch">試合前か。試合中は残りスタミナの割合を総合力に掛ける</param>
    public void Recommend(bool in_isBeforeMatch)
    {
        var candidates = (TeamUtility._UserPlayerDataArray ?? new UserPlayerData[0])
            .Where(n => n != null && n.user_player_id > 0).ToList();
        var chosen = new List<UserPlayerData>();
        var starters = new int[STARTING_NUM];
        for (int i = 0; i < STARTING_NUM; i++)
        {
            var position = (PositionId)(i + 1);
            var best = candidates.Where(n => CanChoose(n, chosen))
                                 .OrderByDescending(n => GetPower(n, position, in_isBeforeMatch)).FirstOrDefault();
            if (best != null)
            {
                chosen.Add(best);
                starters[i] = best.user_player_id;
            }
        }
        var bench = new int[BENCH_NUM];
        for (int i = 0; i < BENCH_NUM; i++)
        {
            var best = candidates.Where(n => CanChoose(n, chosen))
                                 .OrderByDescending(n => GetPower(n, PositionId.None, in_isBeforeMatch)).FirstOrDefault();
            if (best != null)
            {
                chosen.Add(best);
                bench[i] = best.user_player_id;
            }
        }

        var team = TeamUtility._UserTeamData;
        for (int i = 0; i < STARTING_NUM; i++)
        {
            TeamUtility.ChangeTeamMember(i, starters[i], ref team);
        }
        for (int i = 0; i < BENCH_NUM; i++)
        {
            TeamUtility.ChangeTeamMember(STARTING_NUM + i, bench[i], ref team);
        }
    }

    /// <summary>
    /// まだ選んでいない選手か（同一選手チェックが有効なら同じ選手の別カードも除く）
    /// </summary>
    private bool CanChoose(UserPlayerData player, List<UserPlayerData> chosen)
    {
        if (chosen.Contains(player))
        {
            return false;
        }
        return !TeamUtility.IsUseSamePlayerCheck() || !chosen.Any(n => n.player_id == player.player_id);
    }

    private float GetPower(UserPlayerData player, PositionId position, bool isBeforeMatch)
    {
        float power = (position == PositionId.None) ? TeamUtility.TotalPower(player) : TeamUtility.TotalPower(position, player);
        if (!isBeforeMatch)
        {
            // 試合中の疲労度は所持選手の方にある
            var current = PlayerDataUtility.GetUserPlayerData(player.user_player_id);
            if (current != null)
            {
                int stamina = current.GetOneParam(ParamType.Stamina, false);
                if (stamina > 0)
                {
                    power *= Mathf.Clamp01((float)(stamina - current.tiredness) / stamina);
                }
            }
        }
        return power;
    }
}
