/*
 * Drives one cut-scene player through sequence steps. InitialMotion binds the player and ball and
 * clears any current step. Each ChangeMotion takes the current local pose as the start, sets the
 * target pose, switches the animation and acts on the ball once. UpdateMotion is then called with
 * elapsed time to move toward the target, and it returns false once the step's Duration has
 * passed, or at once if no step was given.
 */
using GameDecisions.MotionTypes;
using UnityEngine;

/// <summary>
/// カットシーンの選手 1 人の動き。シーケンスの 1 ステップ（ChangeMotion）ごとに、Duration 秒かけて
/// PosX/PosZ・Angle へ移動し、MotionTypeId に従ってボールを持つ・投げる。
/// パス・シュートのステップでは選手は動かず、パスは PosX/PosY/PosZ へ、シュートはゴールへボールが飛ぶ。
/// </summary>
public class MotionBasketPlayer : MonoBehaviour
{
    private BasketPlayerObject mPlayer = null;
    private BasketBallObject mBall = null;

    private CutSceneSequenceData mData = null;
    private float mTime = 0.0f;
    private Vector3 mStartPosition;
    private Vector3 mTargetPosition;
    private Quaternion mStartRotation;
    private Quaternion mTargetRotation;

    public void InitialMotion(BasketPlayerObject player, BasketBallObject ball, CutScene cutScene)
    {
        mPlayer = player;
        mBall = ball;
        mData = null;
        mTime = 0.0f;
    }

    /// <summary>
    /// 次のステップを始める
    /// </summary>
    public void ChangeMotion(CutSceneSequenceData data)
    {
        mData = data;
        mTime = 0.0f;
        // The start pose is wherever the previous step left the transform, so steps chain without
        // snapping.
        mStartPosition = transform.localPosition;
        mStartRotation = transform.localRotation;
        mTargetRotation = Quaternion.AngleAxis(data.Angle, Vector3.up);

        var motionType = (MotionType)data.MotionTypeId;
        bool isThrow = (motionType == MotionType.PASS || motionType == MotionType.SHOOT);
        // For pass and shoot the target equals the start, so the player stays put; on moves Y is
        // fixed at 0.
        mTargetPosition = isThrow ? mStartPosition : new Vector3(data.PosX, 0.0f, data.PosZ);

        Animator animator = mPlayer.GetAnimator();
        // The animation change is skipped when there is no controller; the ball handling below
        // still runs.
        if (animator != null && animator.runtimeAnimatorController != null)
        {
            AnimationControll.ChangeAnim(gameObject, string.Format("motion_{0}_{1}", data.MotionCategoryId, data.MotionId));
        }

        if (mBall == null)
        {
            return;
        }
        switch (motionType)
        {
        case MotionType.HOLD:
            mPlayer.AttackTheBall(mBall.gameObject, mPlayer.IsRightHand(), Quaternion.identity);
            break;
        case MotionType.PASS:
            Vector3 target = new Vector3(data.PosX, data.PosY, data.PosZ);
            if (transform.parent != null)
            {
                // Pass targets are in the parent's local space and are turned into world space for
                // Throw; with no parent they are used as given.
                target = transform.parent.TransformPoint(target);
            }
            mBall.Throw(target, data.BallMoveSpeed, data.BallMoveHeight, data.BallGravitySpeed);
            break;
        case MotionType.SHOOT:
            mBall.Throw(mBall.GetGoalPosition(), data.BallMoveSpeed, data.BallMoveHeight, data.BallGravitySpeed);
            break;
        }
    }

    /// <summary>
    /// ステップを進める。ステップが終わったら false
    /// </summary>
    public bool UpdateMotion(float time)
    {
        if (mData == null)
        {
            return false;
        }
        mTime += time;
        // A Duration of zero or less jumps straight to t = 1. With Duration 2 and mTime 0.5, t is
        // 0.25, a quarter of the way.
        float t = (mData.Duration > 0.0f) ? Mathf.Clamp01(mTime / mData.Duration) : 1.0f;
        transform.localPosition = Vector3.Lerp(mStartPosition, mTargetPosition, t);
        transform.localRotation = Quaternion.Slerp(mStartRotation, mTargetRotation, t);
        // Returns false on the frame that reaches Duration, after the pose has already been set to
        // the target.
        return mTime < mData.Duration;
    }
}
