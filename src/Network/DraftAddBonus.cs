/*
 * Carries a draft bonus as player_id, item_id and cnt, which JsonHelper reads from keys of the
 * same names.
 */
namespace Network
{
    /// <summary>
    /// ドラフトのおまけ（選手またはアイテム）.
    /// </summary>
    [JsonSerializable]
    public class DraftAddBonus
    {
        public int player_id;
        public int item_id;
        public int cnt;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
