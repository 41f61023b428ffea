namespace Network
{
    /// <summary>
    /// 所持アイテム（アイテムスタック）.
    /// The server sends item_id, cnt and expires_at; the master fields (name, icon, effect) are
    /// filled in from DataBase.Items by SetItemData.
    /// </summary>
    [JsonSerializable]
    public class ItemData : DataBase.ItemData
    {
        /// <summary>
        /// 所持数.
        /// </summary>
        public int cnt;

        /// <summary>
        /// 有効期限 UNIX時刻. 0 means the stack never expires.
        /// </summary>
        public int expires_at;

        /// <summary>
        /// 値をコピー.
        /// </summary>
        public void CopyFrom(ItemData src)
        {
            this.item_id = src.item_id;
            this.name = src.name;
            this.icon = src.icon;
            this.effect_id = src.effect_id;
            this.effect_value = src.effect_value;
            this.category_id = src.category_id;
            this.cnt = src.cnt;
            this.expires_at = src.expires_at;
        }

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
