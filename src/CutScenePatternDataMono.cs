/*
 * Serialized settings for one cut scene pattern: its IDs and camera type, optional use of a
 * controlled-scene camera, and two deploy-position switches.
 */
using UnityEngine;

/// <summary>
/// CutScenePatternData の編集用コンポーネント（パターンデータ作成シーンのカットシーンに付ける）
/// </summary>
public class CutScenePatternDataMono : MonoBehaviour
{
    public int Id;
    public int SubId;
    public int IdType;                      // カメラの種類

    public bool IsControllCutScene;         // 操作シーンのカメラを使う
    public int ControllCutSceneId;
    public int ControllCutSceneSubId;
    public int ControllCutSceneType;

    public bool IsInputDeployPosition;      // 再生中の選手位置を設置位置として記録する
    public bool IsPlayDeployMode;           // 再生時に選手を設置位置へ移す
}
