/*
 * Holds one team master row: its conference and sequence, its name, and the ids and folder used
 * for its logos and court.
 */
namespace DataBase
{
    /// <summary>
    /// チームマスター (OriginalTeams)
    /// </summary>
    public class OriginalTeamData
    {
        public int original_team_id;
        public int conference_id;
        public int sequence;
        public string name;
        public string team_logo_id;
        public string logo_id;
        public string court_id;
        public string court_folder;
    }
}
