namespace DataBase
{
    /// <summary>
    /// 大会名 (text table ChampionshipNames.csv)
    /// </summary>
    public class ChampionshipNames : TextDataManagerBase<ChampionshipNames>
    {
    }
}
