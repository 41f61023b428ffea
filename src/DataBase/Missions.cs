namespace DataBase
{
    /// <summary>
    /// ミッションマスター。Missions.csv
    /// </summary>
    public class Missions : ManagerBase<Missions, MissionData>
    {    }
}
