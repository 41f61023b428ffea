/// <summary>
/// スコアボード表示の対象（Aチーム・Bチームの得点、タイマー）。
/// </summary>
public enum ESCORETIME_TYPE
{
    AGROUP,
    BGROUP,
    TIMER,
}
