/// <summary>
/// 試合結果画面の選手 1 人分
/// </summary>
public class PlayerResultData
{
    public string name;
    public int position;
    public int time;
    public int point;
    public int assist;
    public int block;
    public int rebound;
    public int steel;
    public int level;
    /// <summary>
    /// Plain public fields with no logic; the _prev values are stored beside level and exp and
    /// nothing here derives one from the other.
    /// </summary>
    public int level_prev;
    public int rarity_id;
    public int exp;
    public int exp_prev;
}
