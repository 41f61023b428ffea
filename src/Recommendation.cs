/*
 * Picks a recommended lineup by writing player ids straight into the shared team data. Recommend
 * empties all ten slots and scores every candidate at positions 1 to 5. SearchStarters then runs a
 * depth-first branch-and-bound over slots 0 to 4, using TryPut so each trial placement is checked
 * against the rarity rules while it sits in the team. The best lineup is written back, and the
 * five bench slots are filled greedily by general power.
 */
using System.Collections.Generic;
using System.Linq;
using DataBase;
using Network;
using UnityEngine;

/// <summary>
/// おすすめ編成。TeamUtility._UserPlayerDataArray の選手から、チーム画面の開始・保存と同じレアリティのチェック
/// （TeamUtility.CheckRarity / CheckRaritySinglePlayer）を通るうちで、ポジション 1～5 での総合力の合計が最も高い
/// 5 人をスタメンに、残りの総合力の上位 5 人をベンチにして TeamUtility._UserTeamData に入れる。
/// </summary>
public class Recommendation
{
    private const int STARTING_NUM = 5;
    private const int BENCH_NUM = 5;

    /// <summary>ポジション 1～5 ごとの、候補それぞれの総合力</summary>
    private Dictionary<UserPlayerData, float>[] m_powers;
    /// <summary>
    /// Starting-member ids of the best lineup so far, copied from the team when a search reaches
    /// slot 5; a 0 marks an empty slot.
    /// </summary>
    private int[] m_bestStarters;
    /// <summary>
    /// Starts at -1, so a complete lineup totalling 0 still beats it.
    /// </summary>
    private float m_bestPower;

    /// <param name="in_isBeforeMatch">試合前か。試合中は残りスタミナの割合を総合力に掛ける</param>
    public void Recommend(bool in_isBeforeMatch)
    {
        // Null entries and ids of 0 or less are dropped. Distinct removes repeated entries, so
        // ToDictionary below never meets a duplicate key.
        var candidates = (TeamUtility._UserPlayerDataArray ?? new UserPlayerData[0])
            .Where(n => n != null && n.user_player_id > 0).Distinct().ToList();
        var team = TeamUtility._UserTeamData;
        // All ten slots are emptied first, so TryPut's rarity checks judge each trial placement
        // against an empty team, not the previous lineup.
        for (int i = 0; i < STARTING_NUM + BENCH_NUM; i++)
        {
            TeamUtility.ChangeTeamMember(i, 0, ref team);
        }
        // m_powers[0] holds position 1 and m_powers[4] holds position 5, so search index i uses
        // position i + 1.
        m_powers = Enumerable.Range(1, STARTING_NUM)
            .Select(i => candidates.ToDictionary(n => n, n => GetPower(n, (PositionId)i, in_isBeforeMatch))).ToArray();
        m_bestStarters = new int[STARTING_NUM];
        m_bestPower = -1f;
        SearchStarters(0, 0f, new List<UserPlayerData>());

        for (int i = 0; i < STARTING_NUM; i++)
        {
            TeamUtility.ChangeTeamMember(i, m_bestStarters[i], ref team);
        }
        // Starters are turned back into player objects so CanChoose keeps them, and their other
        // cards when the same-player check is on, off the bench.
        var chosen = candidates.Where(n => m_bestStarters.Contains(n.user_player_id)).ToList();
        var bench = candidates.OrderByDescending(n => GetPower(n, PositionId.None, in_isBeforeMatch)).ToList();
        for (int i = 0; i < BENCH_NUM; i++)
        {
            // CanChoose is tested first, so TryPut only runs for eligible players. A failed TryPut
            // empties the slot again, so the first player that passes stays there; if nobody
            // passes, the slot stays empty.
            var best = bench.FirstOrDefault(n => CanChoose(n, chosen) && TryPut(STARTING_NUM + i, n));
            if (best != null)
            {
                chosen.Add(best);
            }
        }
    }

    /// <summary>
    /// スタメンの index 番目から後ろを決める。残りに最も強い選手が入っても今までの最良に届かなければ打ち切る
    /// </summary>
    private void SearchStarters(int index, float power, List<UserPlayerData> chosen)
    {
        // Upper bound: the current total plus, for each unfilled position, the highest power any
        // candidate has there, ignoring who is already chosen. For example, 150 at index 3 with
        // best remaining values 40 and 35 gives 225, and a best so far of 225 or more cuts this
        // branch. DefaultIfEmpty keeps Max from throwing when there are no candidates.
        float bound = power + m_powers.Skip(index).Sum(n => n.Values.DefaultIfEmpty(0f).Max());
        // Equal totals are cut as well, so the first lineup to reach a given total is the one
        // kept.
        if (bound <= m_bestPower)
        {
            return;
        }
        if (index == STARTING_NUM)
        {
            m_bestPower = power;
            // The lineup is read from the team itself, where TryPut left the chosen players; empty
            // slots come back as 0.
            m_bestStarters = TeamUtility.GetTeamMemberArray(UserTeamCategory.StartingMember);
            return;
        }
        bool isPut = false;
        var powers = m_powers[index];
        // Candidates are tried in descending power for this position, so strong lineups are found
        // early and the bound prunes more. ToList fixes the order before chosen changes inside the
        // loop.
        foreach (var player in powers.Keys.Where(n => CanChoose(n, chosen)).OrderByDescending(n => powers[n]).ToList())
        {
            if (TryPut(index, player))
            {
                isPut = true;
                chosen.Add(player);
                SearchStarters(index + 1, power + powers[player], chosen);
                // Undo before the next candidate: remove the player from chosen and empty the
                // slot, so each trial starts from the same state.
                chosen.Remove(player);
                var team = TeamUtility._UserTeamData;
                TeamUtility.ChangeTeamMember(index, 0, ref team);
            }
        }
        if (!isPut)
        {
            // 置ける選手がいなければ空きのまま
            SearchStarters(index + 1, power, chosen);
        }
    }

    /// <summary>
    /// 編成の index 番目に置く。チーム画面と同じレアリティのチェックを通らなければ空きに戻して false
    /// </summary>
    private bool TryPut(int index, UserPlayerData player)
    {
        var team = TeamUtility._UserTeamData;
        TeamUtility.ChangeTeamMember(index, player.user_player_id, ref team);
        // Both checks run with the player already in the slot, so they judge the team as it would
        // actually be.
        if (TeamUtility.CheckRarity() && TeamUtility.CheckRaritySinglePlayer())
        {
            return true;
        }
        TeamUtility.ChangeTeamMember(index, 0, ref team);
        return false;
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
        // With the same-player check on, another card with the same player_id also blocks the
        // player; with it off, only the same entry does.
        return !TeamUtility.IsUseSamePlayerCheck() || !chosen.Any(n => n.player_id == player.player_id);
    }

    private float GetPower(UserPlayerData player, PositionId position, bool isBeforeMatch)
    {
        // PositionId.None selects the position-free total power, which the bench ordering uses.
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
                    // Power is scaled by the share of stamina left, clamped to 0 to 1. For
                    // example, stamina 80 with tiredness 20 gives 60/80 = 0.75, so 100 becomes 75;
                    // tiredness above stamina gives 0. Stamina 0 skips scaling.
                    power *= Mathf.Clamp01((float)(stamina - current.tiredness) / stamina);
                }
            }
        }
        return power;
    }
}
