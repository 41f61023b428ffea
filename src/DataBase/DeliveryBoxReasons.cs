namespace DataBase
{
    /// <summary>
    /// プレゼントボックスの受け取り理由 (text table DeliveryBoxReasons.csv)
    /// </summary>
    public class DeliveryBoxReasons : TextDataManagerBase<DeliveryBoxReasons>
    {
    }
}
