/*
 * Finds which killer rows of a raid group apply to a user's player by matching both the group and
 * the player id.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// レイドキラー選手マスター。RaidKillerPlayers.csv
    /// </summary>
    public class RaidKillerPlayers : ManagerBase<RaidKillerPlayers, RaidKillerPlayerData>
    {
        /// <summary>
        /// グループでその選手に当たるキラーの行
        /// </summary>
        public static List<RaidKillerPlayerData> GetKillerPlayerData(int raidGroupId, Network.UserPlayerData userPlayer)
        {
            // userPlayer is dereferenced for each row checked, so it must not be null when the
            // table has rows; every matching row is returned.
            return AllData.FindAll(n => n.raid_group_id == raidGroupId && n.player_id == userPlayer.player_id);
        }
    }
}
