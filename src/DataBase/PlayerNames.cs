namespace DataBase
{
    /// <summary>
    /// 選手名マスター。PlayerNames.csv (same_player_id and the name in each region's column)
    /// </summary>
    public class PlayerNames : ManagerBase<PlayerNames, PlayerNameData>
    {
        /// <summary>
        /// 表示地域 (MasterDataManager.Region) の選手名
        /// </summary>
        public static string ChangeFromSamePlayerId(int samePlayerId)
        {
            return ChangeFromSamePlayerId(samePlayerId, MasterDataManager.Region);
        }

        /// <summary>
        /// 地域の選手名。Without a row, the id as text.
        /// </summary>
        public static string ChangeFromSamePlayerId(int samePlayerId, Region region)
        {
            PlayerNameData data = Get(samePlayerId);
            if (data == null)
            {
                return samePlayerId.ToString();
            }
            return (region == Region.zh_HK_en ? data.zh_HK_en : data.zh_HK) ?? string.Empty;
        }

        public static string ChangeFromPlayerId(int playerId)
        {
            PlayerData player = Players.Get(playerId);
            return player != null ? ChangeFromSamePlayerId(player.same_player_id) : playerId.ToString();
        }
    }
}
