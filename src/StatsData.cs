/// <summary>
/// 試合中の選手 1 人分のスタッツ（StatsUtillity が集計する）
/// </summary>
public class StatsData
{
    public int userPlayerId;
    public int time;                // 出場時間（分）
    public int pts;                 // 得点
    public int reb;                 // リバウンド
    public int ast;                 // アシスト
    public int stl;                 // スティール
    public int blk;                 // ブロック
    public int fgSuccess;           // フィールドゴール成功（3P を含む）
    public int fgTry;               // フィールドゴール試投
    public int threePointSuccess;   // 3P 成功
    public int threePointTry;       // 3P 試投
    public int freeThrowSuccess;    // フリースロー成功
    public int freeThrowTry;        // フリースロー試投
    public int pf;                  // ファウル
    public int to;                  // ターンオーバー
    public int skillCnt;            // スキル発動数
    public int scoreDifference;     // 出場中の得失点差
}
