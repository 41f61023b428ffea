/*
 * Controls the cut scene camera. Initial stores the finish and skill callbacks and caches the
 * Camera and Animation components. The private handlers, which nothing in this class calls, are
 * reached by name from events. They start or end slow motion through Time.timeScale and fire the
 * callbacks. AnimationLatchStart snapshots the camera's local pose and field of view, and
 * LateUpdate keeps applying that snapshot until AnimationLatchFinish.
 */
using UnityEngine;

/// <summary>
/// カットシーン用のカメラのスクリプト
/// </summary>
public class CutSceneCameraObject : MonoBehaviour
{
	private System.Action mFinishPlayCallback = null;									//再生終了時コールバック
	private System.Action mStartSkillCallback = null;									//スキル発動時のスロー開始時コールバック

	public bool IsFinishSkill { get; set; }												// スキル発動スローが終了しているか

	private bool mIsStartControllCutScene = false;										// カットシーンデータを利用しているシーンをプレイ中であるか

	private bool mIsStartAnimationLatch = false;
	private Quaternion mLatchRotation;
	private Vector3 mLatchPosition;
	private float mLatchFieldOfView;

	private Camera mCamera = null;
	private Animation mCameraAnimation = null;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initial(System.Action finishPlayCallback, System.Action startSkillCallback)
	{
		mFinishPlayCallback = finishPlayCallback;
		mStartSkillCallback = startSkillCallback;
		// Requires AnimationLatch and Camera components on the same object; Initial must run
		// before the latch or the getters are used.
		gameObject.GetComponent<AnimationLatch>().enabled = false;
		mCamera = gameObject.GetComponent<Camera>();
		mCameraAnimation = mCamera.GetComponent<Animation>();
	}

	/// <summary>
	/// カメラを取得
	/// </summary>
	public Camera GetCamera()
	{
		return mCamera;
	}

	/// <summary>
	/// カメラのアニメーションを取得
	/// </summary>
	public Animation GetAnimation()
	{
		return mCameraAnimation;
	}

	/// <summary>
	/// LateUpdate runs after animation is applied, so the latched pose overrides whatever the
	/// animation set for that frame.
	/// </summary>
	private void LateUpdate()
	{
		if (!mIsStartAnimationLatch)
		{
			return;
		}

		transform.localRotation = mLatchRotation;
		transform.localPosition = mLatchPosition;
		mCamera.fieldOfView = mLatchFieldOfView;
	}

    /// <summary>
    /// アニメーションの初期値を固定
    /// </summary>
    public void AnimationLatchStart()
	{
		// Latching is skipped if Initial has not cached the camera.
		if (mCamera != null)
		{
			mIsStartAnimationLatch = true;
			mLatchRotation = transform.localRotation;
			mLatchPosition = transform.localPosition;
			mLatchFieldOfView = mCamera.fieldOfView;
		}
	}
	public void AnimationLatchFinish()
	{
		mIsStartAnimationLatch = false;
	}

    /// <summary>
    /// イベントから呼ばれる（スロー発動）
    /// </summary>
	private void CameraSlowMotionStart()
	{
		// 通常であれば、スキル発動中、ブレイクスルースローを両方発動
		if (PvScene.IsPvScene)
		{
			// In a PV scene the skill callback fires only when skill effects are enabled; in a
			// match it is skipped while skipping.
			if (PvScene.IsUseSkillEffect && mStartSkillCallback != null)
			{
				mStartSkillCallback();
			}
		}
		else
		{
			if (MatchScene.IsSkip)
			{
				return;
			}
			if (mStartSkillCallback != null)
			{
				mStartSkillCallback();
			}
		}
	}

    /// <summary>
    /// イベントから呼ばれる（スロー終了）
    /// </summary>
	private void CameraSlowMotionFinish()
	{
		IsFinishSkill = true;
		// Normal speed is restored here only in the Breakthrough scene; elsewhere the slow time
		// scale stays until other code resets it.
		if (Singleton<GameStateManager>.Instance.Scene == GameScene.Breakthrough)
		{
			Time.timeScale = 1.0f;
		}
	}

    /// <summary>
    /// イベントから呼ばれる（スロー発動）
    /// </summary>
	private void CameraSlowMotionStartForControllCutScene()
	{
		mIsStartControllCutScene = true;
		// 0.01 runs game time at one hundredth speed; the flag stays true once set and is read by
		// IsStartControllScene.
		Time.timeScale = 0.01f;
	}

    /// <summary>
    /// スロー発動
    /// </summary>
	private void CameraSlowMotionStartForBreak()
	{
		Time.timeScale = 0.01f;
	}

    /// <summary>
    /// イベントから呼ばれる（カメラ再生終了）
    /// </summary>
	private void CameraPlayFinish()
	{
		if (mFinishPlayCallback != null)
		{
			mFinishPlayCallback();
		}
	}
	
	/// <summary>
	/// カットシーンデータを再生しているシーンであるか
	/// </summary>
	public bool IsStartControllScene()
	{
		return mIsStartControllCutScene;
	}
}
