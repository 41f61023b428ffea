namespace DataBase
{
    /// <summary>
    /// 定数マスター。GameConstants.csv (key, value)
    /// </summary>
    public class GameConstants : ManagerBase<GameConstants, GameConstantData>
    {    }
}
