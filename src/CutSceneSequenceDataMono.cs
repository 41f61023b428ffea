/*
 * Serialized data for one player's step in a cut scene: position ID, motion IDs, target position,
 * angle and duration, ball flight values, a gesture with its target and angles, and a separate
 * deploy position.
 */
using UnityEngine;

/// <summary>
/// CutSceneSequenceData の編集用コンポーネント（パターンデータ作成シーンで選手に付ける）
/// </summary>
public class CutSceneSequenceDataMono : MonoBehaviour
{
    public int PositionId;
    public int MotionHandTypeId;
    public int MotionCategoryId;
    public int MotionId;
    public int MotionTypeId;
    public float PosX;
    public float PosY;
    public float PosZ;
    public float Angle;
    public float Duration;
    public float BallMoveSpeed;
    public float BallMoveHeight;
    public float BallGravitySpeed;
    public int GestureCategoryId;
    public int GestureId;
    public int GestureTargetPlayerPositionId;
    public float GestureAngleX;
    public float GestureAngleY;
    public float GestureAngleZ;

    public float DeployPosX;
    public float DeployPosY;
    public float DeployPosZ;
}
