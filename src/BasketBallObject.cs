/*
 * Moves a cutscene ball. Initial records the goal animator, the cutscene and the ball's first
 * parent. Throw reparents the ball and stores a flight, and the caller's FixedUpdateMotion then
 * moves it along a straight lerp plus a height arc until it lands. UpdateMotion only spins it
 * while it flies. Initial should run before Throw, because Throw falls back to the parent captured
 * there.
 */
using UnityEngine;

/// <summary>
/// カットシーンのボール。選手の手に持たれているか（親が手）、放物線を描いて飛ぶ（Throw）。
/// </summary>
public class BasketBallObject : MonoBehaviour
{
    private Animator mGoalAnimator = null;
    private CutScene mCutScene = null;
    private Animator mAnimator = null;
    private Transform mCourtParent = null;          // 手から離れた時の親（最初に置かれた場所）

    private bool mIsFlying = false;
    private Vector3 mStartPosition;
    private Vector3 mTargetPosition;
    private float mFlightTime;
    private float mElapsedTime;
    private float mHeight;
    private float mGravity;

    /// <summary>
    /// 初期化（ゴールのアニメーターと、あればカットシーン）
    /// </summary>
    public void Initial(Animator goalAnimator, CutScene cutScene)
    {
        mGoalAnimator = goalAnimator;
        mCutScene = cutScene;
        mIsFlying = false;
        // Only the first Initial captures the parent, so later calls keep the original court
        // parent even after Throw has reparented the ball.
        if (mCourtParent == null)
        {
            mCourtParent = transform.parent;
        }
        if (mAnimator == null)
        {
            mAnimator = gameObject.GetComponentInChildren<Animator>();
        }
    }

    /// <summary>
    /// 今の位置から target（ワールド座標）へ投げる。speed は 1 秒の移動量、height は弧の高さ、
    /// gravity は落下を早める係数（0 で左右対称の弧）。
    /// </summary>
    public void Throw(Vector3 target, float speed, float height, float gravity)
    {
        transform.parent = (mCutScene != null) ? mCutScene.transform : mCourtParent;
        mStartPosition = transform.position;
        mTargetPosition = target;
        // Flight time is distance over speed, so 10 units at 5 per second takes 2 seconds. A speed
        // of zero or less gives 0, which places the ball on the target at the next step.
        mFlightTime = (speed > 0.0f) ? Vector3.Distance(mStartPosition, mTargetPosition) / speed : 0.0f;
        mHeight = height;
        mGravity = gravity;
        mElapsedTime = 0.0f;
        mIsFlying = true;
    }

    /// <summary>
    /// ゴールの位置（ゴールが無ければ今の位置）
    /// </summary>
    public Vector3 GetGoalPosition()
    {
        return (mGoalAnimator != null) ? mGoalAnimator.transform.position : transform.position;
    }

    /// <summary>
    /// 飛行の毎フレーム処理
    /// </summary>
    public void FixedUpdateMotion(float time)
    {
        if (!mIsFlying)
        {
            return;
        }
        mElapsedTime += time;
        float t = (mFlightTime > 0.0f) ? Mathf.Clamp01(mElapsedTime / mFlightTime) : 1.0f;
        // 重力で後半ほど速く落ちる
        float fall = Mathf.Pow(t, 1.0f + mGravity);
        Vector3 position = Vector3.Lerp(mStartPosition, mTargetPosition, t);
        position.y += mHeight * 4.0f * fall * (1.0f - fall);
        transform.position = position;
        if (t >= 1.0f)
        {
            mIsFlying = false;
        }
    }

    /// <summary>
    /// 見た目の毎フレーム処理（飛んでいる間は回転させる）
    /// </summary>
    public void UpdateMotion(float time)
    {
        if (mIsFlying)
        {
            // One full turn per second of the given time.
            transform.Rotate(Vector3.right, 360.0f * time);
        }
    }

    public void ResetAnimation()
    {
        AnimationControll.ResetAnimation(mAnimator);
        if (mGoalAnimator != null)
        {
            AnimationControll.ResetAnimation(mGoalAnimator);
        }
    }

    /// <summary>
    /// 破棄前の後始末
    /// </summary>
    public void Destroy()
    {
        mIsFlying = false;
        mGoalAnimator = null;
        mCutScene = null;
    }
}
