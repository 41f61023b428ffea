/*
 * One item given for entering an official championship, with item_id and its count cnt.
 */
namespace Network
{
    /// <summary>
    /// 公式戦エントリー報酬のアイテム.
    /// </summary>
    [JsonSerializable]
    public class ChampionshipEntryAwardItem
    {
        public int item_id;
        public int cnt;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
