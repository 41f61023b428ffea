namespace DataBase
{
    /// <summary>
    /// 戦術マスター (Tactics): parameter bonus of a tactics
    /// </summary>
    public class TacticData
    {
        public int tactics_id;
        public int inside_shoot;
        public int outside_shoot;
        public int dribble;
        public int pass;
        public int rebound;
        public int block;
        public int steal;
        public int passcut;
        public int stamina;
    }
}
