/*
 * Plain data holders describing a cut-scene pattern and the steps each player performs within it.
 * They have public fields and no behaviour, and other code fills and reads them.
 */
using System.Collections.Generic;
using GameDecisions.MotionTypes;

/// <summary>
/// Describes one cut-scene pattern: its ids, timing values, control cut-scene ids and type, the
/// position ids for four own and four opponent slots, and the list of player sequence steps.
/// </summary>
public class CutScenePatternData
{
    public int Id;
    public int SubId;
    public float TimeUntilAction;
    public int ControllCutSceneId;
    public int ControllCutSceneSubId;
    public int ControllCutSceneType;
    public float LeftTimeForClutch;

    public int SetOwnPositionId_1;
    public int SetOwnPositionId_2;
    public int SetOwnPositionId_3;
    public int SetOwnPositionId_4;
    public int SetOpponentPositionId_1;
    public int SetOpponentPositionId_2;
    public int SetOpponentPositionId_3;
    public int SetOpponentPositionId_4;

    /// <summary>
    /// Not created here; it stays null until some other code assigns it.
    /// </summary>
    public List<CutSceneSequenceData> PlayerSequenceDatas;

}

public partial class CutSceneSequenceData
{
    /// <summary>
    /// Leaves every field at its default (0 or 0f) so the fields can be filled one by one.
    /// </summary>
    public CutSceneSequenceData()
    {
    }

    /// <summary>
    /// The deploy coordinates come first in the parameter list but are assigned last; callers must
    /// match this order, since most arguments share the same types and a swap would not be caught
    /// by the compiler.
    /// </summary>
    public CutSceneSequenceData(float deployPosX, float deployPosY, float deployPosZ, int positionId, int motionHandTypeId,
                                int motionCategoryId, int motionId, int motionTypeId, float posX, float posY, float posZ,
                                float angle, float duration, float ballMoveSpeed, float ballMoveHeight, float ballGravitySpeed,
                                int gestureCategoryId, int gestureId, int gestureTargetPlayerPositionId,
                                float gestureAngleX, float gestureAngleY, float gestureAngleZ)
    {
        PositionId = positionId;
        MotionHandTypeId = motionHandTypeId;
        MotionCategoryId = motionCategoryId;
        MotionId = motionId;
        MotionTypeId = motionTypeId;
        PosX = posX;
        PosY = posY;
        PosZ = posZ;
        Angle = angle;
        Duration = duration;
        BallMoveSpeed = ballMoveSpeed;
        BallMoveHeight = ballMoveHeight;
        BallGravitySpeed = ballGravitySpeed;
        GestureCategoryId = gestureCategoryId;
        GestureId = gestureId;
        GestureTargetPlayerPositionId = gestureTargetPlayerPositionId;
        GestureAngleX = gestureAngleX;
        GestureAngleY = gestureAngleY;
        GestureAngleZ = gestureAngleZ;
        DeployPosX = deployPosX;
        DeployPosY = deployPosY;
        DeployPosZ = deployPosZ;
    }

    /// <summary>
    /// Copies every value field-by-field from the MonoBehaviour-side data into this object.
    /// </summary>
    public CutSceneSequenceData(CutSceneSequenceDataMono monoData)
    {
        PositionId = monoData.PositionId;
        MotionHandTypeId = monoData.MotionHandTypeId;
        MotionCategoryId = monoData.MotionCategoryId;
        MotionId = monoData.MotionId;
        MotionTypeId = monoData.MotionTypeId;
        PosX = monoData.PosX;
        PosY = monoData.PosY;
        PosZ = monoData.PosZ;
        Angle = monoData.Angle;
        Duration = monoData.Duration;
        BallMoveSpeed = monoData.BallMoveSpeed;
        BallMoveHeight = monoData.BallMoveHeight;
        BallGravitySpeed = monoData.BallGravitySpeed;
        GestureCategoryId = monoData.GestureCategoryId;
        GestureId = monoData.GestureId;
        GestureTargetPlayerPositionId = monoData.GestureTargetPlayerPositionId;
        GestureAngleX = monoData.GestureAngleX;
        GestureAngleY = monoData.GestureAngleY;
        GestureAngleZ = monoData.GestureAngleZ;
        DeployPosX = monoData.DeployPosX;
        DeployPosY = monoData.DeployPosY;
        DeployPosZ = monoData.DeployPosZ;
    }

    public int PositionId;
    public int MotionHandTypeId;
    public int MotionCategoryId;
    public int MotionId;
    public int MotionTypeId;
    /// <summary>
    /// Neither constructor sets this field, so it stays 0 unless assigned afterwards.
    /// </summary>
    public int TargetPlayerPositionId;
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
