namespace Network
{
    /// <summary>
    /// 所持メダル. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class InventoryMedalData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
