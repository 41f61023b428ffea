namespace GameDecisions.MotionTypes
{
    /// <summary>
    /// シーケンスの MotionTypeId：そのステップでボールをどうするか
    /// </summary>
    public enum MotionType
    {
        NONE = 0,
        HOLD = 1,       // 手に持つ
        PASS = 2,       // 目標位置へ投げる
        SHOOT = 3,      // ゴールへ投げる
    }
}
