/// <summary>
/// 試合で再生したシーンの記録。GameStateManager.SceneIds が持ち、GameDecision が試合ごとに空にする
/// </summary>
public class SceneIdData
{
}
