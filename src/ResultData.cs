/// <summary>
/// 試合結果画面の表示データ
/// </summary>
public class ResultData
{
    public string owner_nickname;
    /// <summary>
    /// Team shown for the owner side; opponent_team_data is its counterpart.
    /// </summary>
    public DataBase.OriginalTeamData owner_team_data;
    public int[] owner_scores;              // クォーターごとの得点
    public string opponent_nickname;
    public DataBase.OriginalTeamData opponent_team_data;
    /// <summary>
    /// Opponent counterpart of owner_scores, with one entry per quarter.
    /// </summary>
    public int[] opponent_scores;
    public string match_name;
    public int max_games;                   // 最大試合数
    public int phase_number;                // 何回戦か
    public int game_num;                    // 何試合目か
    public int category_num;                // 何番目の試合か
    /// <summary>
    /// Per-player rows listed on the result screen.
    /// </summary>
    public PlayerResultData[] player_item_datas;
}
