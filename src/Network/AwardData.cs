namespace Network
{
    /// <summary>
    /// 報酬 1 件分（選手・アイテム・装備品のいずれか）.
    /// Only one of player_id, item_id and inventory_id is non-zero.
    /// </summary>
    [JsonSerializable]
    public class AwardData
    {
        public int player_id;
        public int item_id;
        public int cnt;
        public int inventory_type;
        public int inventory_id;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
