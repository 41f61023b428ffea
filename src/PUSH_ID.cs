/// <summary>
/// ローカル通知の ID（種類ごとに 1 件だけ予約される）
/// </summary>
public enum PUSH_ID
{
    /// <summary>マッチコスト回復</summary>
    MATCH_MATCHCOST = 1,
    /// <summary>トレーニングコスト回復</summary>
    TRAINING_PRACTICECOST = 2,
    /// <summary>しばらく起動していない時の呼びかけ</summary>
    COMMON_PLSCOMEBACK = 3,
}
