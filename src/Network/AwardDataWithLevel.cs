namespace Network
{
    /// <summary>
    /// 報酬 1 件分に選手レベルを添えたもの（通常マッチの報酬表示用）.
    /// </summary>
    public class AwardDataWithLevel : AwardData
    {
        public int level;
    }
}
