namespace Network
{
    /// <summary>
    /// ビギナードラフトの状態. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class BeginnerDraftData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
