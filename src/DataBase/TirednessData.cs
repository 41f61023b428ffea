/*
 * One tiredness step: the stamina percentage at which it starts, and the percentage by which each
 * parameter drops once that step applies.
 */
namespace DataBase
{
    /// <summary>
    /// 疲労 1 段階：残りスタミナの下限（％）とパラメータごとの低下率（％）
    /// </summary>
    public class TirednessData
    {
        public int tiredness_id;
        public int stamina_rate;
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
