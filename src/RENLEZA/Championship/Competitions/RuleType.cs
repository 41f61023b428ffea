namespace RENLEZA.Championship.Competitions {

    /// <summary>
    /// 大会ルールの種類。
    /// </summary>
    public enum RuleType {
        RarityLimit,
    }
}
