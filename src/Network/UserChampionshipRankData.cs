/*
 * Start and end of an official match period as Unix seconds; no DateTime fields are derived here.
 */
namespace Network
{
    /// <summary>
    /// 公式戦の開催期間（UNIX時刻）.
    /// </summary>
    [JsonSerializable]
    public class UserChampionshipRankData
    {
        public int start_at;
        public int end_at;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
