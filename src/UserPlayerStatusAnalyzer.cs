/*
 * Works out a player's status flags, and adds InEntry for players who sit in championship entry
 * teams fetched from the server. CommunicateToGetEntryTeam raises Communicating and sends the
 * request. On reply it stores the server time and the entered player IDs, empties the cache and
 * raises Communicated. Analyze fills a cache keyed by user_player_id, and GetStatus reads that
 * cache first and otherwise computes on the spot. Until a reply arrives, the entry set is empty,
 * so no result includes InEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Network;

/// <summary>
/// 選手の状態を調べる。大会エントリー中かどうかはサーバーに問い合わせる（CommunicateToGetEntryTeam）。
/// </summary>
public class UserPlayerStatusAnalyzer
{
    public delegate void CommunicationEventHandler(UserPlayerStatusAnalyzer sender);

    /// <summary>通信開始</summary>
    public event CommunicationEventHandler Communicating;
    /// <summary>通信完了</summary>
    public event CommunicationEventHandler Communicated;

    /// <summary>エントリー情報を取得した時のサーバー時刻</summary>
    public DateTime CurrentTime { get; private set; }

    private HashSet<int> m_entryUserPlayerIds = new HashSet<int>();
    private Dictionary<int, UserPlayerStatus> m_statuses = new Dictionary<int, UserPlayerStatus>();

    public UserPlayerStatusAnalyzer()
    {
        // Local time until a server reply replaces it.
        CurrentTime = DateTime.Now;
    }

    /// <summary>
    /// 大会エントリー中のチームを取得する。完了後 Communicated を呼ぶ。
    /// </summary>
    public void CommunicateToGetEntryTeam()
    {
        if (Communicating != null)
        {
            Communicating(this);
        }
        var message = new MessageChampionshipGetEntryTeams((result) =>
        {
            var response = (MessageChampionshipGetEntryTeams)result;
            CurrentTime = response.ServerTime;
            m_entryUserPlayerIds = new HashSet<int>(response.EntryTeams
                .SelectMany(team => team.GetUserPlayerIds(UserTeamCategory.All)).Where(id => id > 0));
            // Cached statuses were built against the old entry list, so they are dropped.
            m_statuses.Clear();
            if (Communicated != null)
            {
                Communicated(this);
            }
            return true;
        });
        message.Send();
    }

    /// <summary>
    /// 選手の状態をまとめて調べておく
    /// </summary>
    public void Analyze(IEnumerable<UserPlayerData> userPlayers)
    {
        // Players left out of userPlayers lose any status cached for them earlier.
        m_statuses.Clear();
        foreach (var userPlayer in userPlayers)
        {
            m_statuses[userPlayer.user_player_id] = Analyze(userPlayer);
        }
    }

    /// <summary>
    /// 選手の状態。Analyze していない選手は所持選手から調べる。
    /// </summary>
    public UserPlayerStatus GetStatus(int userPlayerId)
    {
        UserPlayerStatus status;
        if (m_statuses.TryGetValue(userPlayerId, out status))
        {
            return status;
        }
        var userPlayer = PlayerDataUtility.GetUserPlayerData(userPlayerId);
        // An ID not found gives None, and a status computed here is not cached.
        return userPlayer == null ? UserPlayerStatus.None : Analyze(userPlayer);
    }

    private UserPlayerStatus Analyze(UserPlayerData userPlayer)
    {
        var status = userPlayer.GetStatus();
        if (m_entryUserPlayerIds.Contains(userPlayer.user_player_id))
        {
            status |= UserPlayerStatus.InEntry;
        }
        return status;
    }
}
