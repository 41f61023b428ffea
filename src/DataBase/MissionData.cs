namespace DataBase
{
    /// <summary>
    /// ミッション (Missions): category_id is a MissionCategory
    /// </summary>
    public class MissionData
    {
        public int mission_id;
        public int category_id;
        public int subject_id;
        public int cnt;
        public int item_id;
        public int item_cnt;
        public string url;
    }
}
