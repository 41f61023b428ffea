namespace Constant
{
    /// <summary>
    /// アイテムの定義
    /// </summary>
    public static class ItemDefine
    {
        /// <summary>effect_id の値（GachaProductionView の同じ表示では 2 で件数を付ける）</summary>
        public enum EffectType
        {
            CALL = 2,
        }
    }
}
