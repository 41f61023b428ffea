/// <summary>
/// カットシーンの定数
/// </summary>
public static class CutSceneDefine
{
    /// <summary>
    /// 操作シーンのカメラ種類（ControllCutSceneType）ごとのフォルダ名。0 は種類なし（パターン直下）。
    /// </summary>
    public static readonly string[] ControllCutSceneTypeName = { "", "Type1", "Type2", "Type3" };

    /// <summary>
    /// 再生を始めてよいフレームレート（これ以上で安定とみなす）
    /// </summary>
    private const float STABLE_FRAME = 20.0f;

    public static float GetStableFrame()
    {
        return STABLE_FRAME;
    }
}
