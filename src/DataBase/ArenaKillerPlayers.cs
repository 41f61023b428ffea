/*
 * Killer player table, filtered by arena group and player.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// アリーナキラー選手マスター。ArenaKillerPlayers.csv
    /// </summary>
    public class ArenaKillerPlayers : ManagerBase<ArenaKillerPlayers, ArenaKillerPlayerData>
    {
        /// <summary>
        /// グループでその選手に当たるキラーの行
        /// </summary>
        public static List<ArenaKillerPlayerData> GetKillerPlayerData(int arenaGroupId, Network.UserPlayerData userPlayer)
        {
            // Compares the group first, then only userPlayer.player_id. Several rows can match,
            // and all of them are returned.
            return AllData.FindAll(n => n.arena_group_id == arenaGroupId && n.player_id == userPlayer.player_id);
        }
    }
}
