namespace DataBase
{
    /// <summary>
    /// ファウルトラブル 1 行
    /// </summary>
    public class FoulTroubleData
    {
        public int foul_count;
        public int steal;
        public int passcut;
    }
}
