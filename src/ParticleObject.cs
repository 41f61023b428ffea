/*
 * Plays a set of particle systems by stepping them manually with real elapsed time, so they keep
 * moving even when Time.timeScale is slowed. Play restarts every system, while PlayForLoop and
 * StopForLoop only switch emission on and off. DeployParent attaches the effect to another object.
 */
using UnityEngine;

/// <summary>
/// パーティクルを再生するオブジェクトスクリプト
/// </summary>
public class ParticleObject : MonoBehaviour
{
	[SerializeField] private ParticleSystem[] mParticleSystems = null;

	/// <summary>
	/// Real-time stamp of the last step; Play and optionally the loop methods reset it, so the next
	/// step does not include time spent stopped.
	/// </summary>
	private double mLastTime = 0;
	private Transform mThisTransform = null;
	
	public ParticleSystem[] ParticleSystemAccess {
		get{ return mParticleSystems; }
	}

	private void Start()
	{
		mLastTime = Time.realtimeSinceStartup;
		mThisTransform = this.transform;
	}

	private void Update()
	{
		// Elapsed real seconds since the last step, independent of Time.timeScale.
		float time = Time.realtimeSinceStartup - (float)mLastTime;
		mLastTime = Time.realtimeSinceStartup;
		for (int i = 0; i < mParticleSystems.Length; ++i)
		{
			// Advances each system and its children by that delta without restarting it.
			mParticleSystems[i].Simulate(time, true, false);
		}
	}

	public void Play()
	{
		this.gameObject.SetActive(true);
		mLastTime = Time.realtimeSinceStartup;
		for (int i = 0; i < mParticleSystems.Length; ++i)
		{
			mParticleSystems[i].time = 0;
			mParticleSystems[i].Play();
		}
	}

    /// <summary>
    /// パーティクルを停止する
    /// </summary>
    public void Stop() {
        for ( int i = 0; i < mParticleSystems.Length; ++i ) {
            mParticleSystems[i].Stop();
        }
    }

	/// <summary>
	/// ループパーティクルを再生する（個別停止制御用）
	/// </summary>
	public void PlayForLoop( bool in_isTimeReset=false )
	{
		this.gameObject.SetActive(true);
        if ( in_isTimeReset )
        {
            mLastTime = Time.realtimeSinceStartup;
        }
		for (int i = 0; i < mParticleSystems.Length; ++i)
		{
			mParticleSystems[i].Play();
			// Re-enables emission that StopForLoop turned off.
			mParticleSystems[i].enableEmission = true;
		}
	}

	/// <summary>
	/// ループパーティクルを止める（目標：放出エフェクトだけを止める）
	/// </summary>
	public void StopForLoop( bool in_isActiveControl=true, bool in_isTimeReset=false )
	{
        if ( in_isActiveControl )
        {
            // By default the object is deactivated, which also stops Update from stepping the
            // systems.
            this.gameObject.SetActive( false );
        }
        if ( in_isTimeReset )
        {
            mLastTime = Time.realtimeSinceStartup;
        }
		for (int i = 0; i < mParticleSystems.Length; ++i)
		{
			mParticleSystems[i].enableEmission = false;
		}
	}

	/// <summary>
	/// 指定された親に配置する
	/// </summary>
	public void DeployParent(GameObject parent)
	{
		if (mThisTransform == null)
		{
			mThisTransform = this.transform;
		}

		// Re-parents and zeroes the local transform so the effect sits exactly at the parent's
		// origin.
		mThisTransform.parent = parent.transform;
		mThisTransform.localPosition = Vector3.zero;
		mThisTransform.localRotation = Quaternion.identity;
		mThisTransform.localScale = Vector3.one;
	}
}
