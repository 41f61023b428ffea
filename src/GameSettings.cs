/// <summary>
/// ゲーム全体の設定値
/// </summary>
public static class GameSettings
{
    /// <summary>引き継ぎ元のプラットフォーム（サーバへ platform_id として送る）</summary>
    public enum PlayerMigrationPlatform
    {
        HK = 1,
    }
}
