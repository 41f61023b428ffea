/*
 * Static helpers that drive Unity Animators found on or under game objects. One group works on a
 * GameObject, finding its first child Animator and then playing a state, changing speed, root
 * motion or enabled state, or loading a controller; the *All variants repeat this for each object
 * in an array. A second group takes an Animator directly and skips any that is null or whose
 * object is inactive. It fires parameter-based transitions: character categories map through
 * mTriggerList, ball categories through mBallTriggerList, and each sets the "Motion_Number"
 * integer that picks the clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationControll
{
	/// <summary>
	/// Character category numbers 1 to 13 mapped to Animator trigger names; category 0 has no entry
	/// and is used by ChangeAnimation as a silent no-op.
	/// </summary>
	private static Dictionary<int, string> mTriggerList = new Dictionary<int, string>() 
	{
		{6, "dribble"}, {7, "shoot"},	{1, "idle"},{3, "run"},	
		{4, "pass"}, {5, "receive"},{2, "walk"}, {8, "defense"},
		{9, "pose"}, {10, "rebound"},{11, "block"}, {12, "steal"},
		{13, "skill"}
	};

	/// <summary>
	/// ボールアニメーショントリガーリスト.
	/// </summary>
	private static Dictionary<int, string> mBallTriggerList = new Dictionary<int, string>()
	{
		{1, "idle" },
		{6, "dribble"},
		{7, "shoot"},
	};

	public static void SetAnimationController(GameObject _obj, string _path)
	{
		Animator anim = _obj.GetComponentInChildren<Animator>();
		
		// Resources.Load returns null when nothing is found at the path, and the "as" cast also
		// gives null for a non-controller asset, so in either case the Animator is left with no
		// controller.
		anim.runtimeAnimatorController = Resources.Load(_path) as RuntimeAnimatorController;	
	}

	public static void ChangeAnimAll(GameObject[] _obj, string _name, float _time = float.NegativeInfinity, int _layer = -1, ANI_PLAY_MODE _mode = ANI_PLAY_MODE.PLAY)
	{
		for(int i = 0; i < _obj.Length; ++i)
		{
			ChangeAnim(_obj[i], _name, _time, _layer, _mode);
		}
	}

	public static void ChangeAnim(GameObject _obj, string _name, float _time = float.NegativeInfinity, int _layer = -1, ANI_PLAY_MODE _mode = ANI_PLAY_MODE.PLAY)
	{
		Animator anim = _obj.GetComponentInChildren<Animator>();

		// PLAY passes _layer and _time to Animator.Play, where -1 and NegativeInfinity are Unity's
		// own defaults. CROSSFADE uses only _name, with a fixed normalized transition of 1.0.
		switch(_mode)
		{
			case ANI_PLAY_MODE.PLAY:
				anim.Play(_name, _layer, _time);
				break;
			case ANI_PLAY_MODE.CROSSFADE:
				anim.CrossFade(_name, 1.0f);
				break;
		}
	}

	public static void StopAnimAll(GameObject[] _obj)
	{
		for(int i = 0; i < _obj.Length; ++i)
		{
			StopAnim(_obj[i]);
		}
	}

	/// <summary>アニメーションの停止処理</summary>
	/// <param name="_obj">対象のオブジェクト</param>
	public static void StopAnim(GameObject _obj)
	{
		Animator anim = _obj.GetComponentInChildren<Animator>();
		// Unlike the other GameObject helpers, this one tolerates an object with no Animator.
		if(null == anim)
		{
			return;
		}

		// Speed 0 freezes the current pose; ChangeAnimSpeed with a non-zero value resumes it.
		anim.speed = 0;
	}

	public static void ChangeAnimSpeedAll(GameObject[] _obj, float _speed)
	{
		for(int i = 0; i < _obj.Length; ++i)
		{
			ChangeAnimSpeed(_obj[i], _speed);
		}
	}

	public static void ChangeAnimSpeed(GameObject _obj, float _speed)
	{
		Animator anim = _obj.GetComponentInChildren<Animator>();

		anim.speed = _speed;
	}

	public static void SetRootMotion(GameObject _obj, bool _flg)
	{
		Animator anim = _obj.GetComponentInChildren<Animator>();

		anim.applyRootMotion = _flg;
	}

	public static void SetEnabled(GameObject _obj, bool _flg)
	{
		Animator anim = _obj.GetComponentInChildren<Animator>();
		
		anim.enabled = _flg;
	}

	/// <summary>
	/// アニメーションの変更.
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="i_iCategoryNum">I i category number.</param>
	/// <param name="i_iAnimationNum">I i animation number.</param>
	public static void ChangeAnimation(Animator animator, int i_iCategoryNum, int i_iAnimationNum)
	{
		if(animator == null){
			return;
		}

		if (!animator.gameObject.activeSelf) {
			return;
		}

		// Clears stale category flags and sets Motion_Number back to 0 before the new trigger is
		// set, so only the requested category can fire. Example: category 7 and animation 3 sets
		// the "shoot" trigger with Motion_Number 3.
		ResetCharacterAnimation(animator);

		if (mTriggerList.ContainsKey(i_iCategoryNum))
		{
			animator.SetTrigger(mTriggerList[i_iCategoryNum]);
			animator.SetInteger("Motion_Number", i_iAnimationNum);
		}
		else if(0 != i_iCategoryNum)
		{
			Debug.LogWarning("Not Exist TriggerList CategoryNum : " + i_iCategoryNum);
		}
	}

	/// <summary>
	/// スタジアムのゴールアニメーションの変更.
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="i_iAnimationNum">I i animation number.</param>
	public static void ChangeStadiumGoalAnimation(Animator animator, int i_iAnimationNum){

		if(animator == null){
			return;
		}
		
		if (!animator.gameObject.activeSelf) {
			return;
		}
		
		// トリガー初期化
		animator.SetTrigger("play");
		// The stadium goal Animator uses its own "play" trigger and "playNum" integer, not the
		// character parameter names.
		animator.SetInteger("playNum", i_iAnimationNum);
	}

	/// <summary>
	/// アニメーションのリセット.
	/// </summary>
	/// <param name="animator">Animator.</param>
	public static void ResetAnimation(Animator animator)
	{
		if(animator == null){
			return;
		}
		
		if (!animator.gameObject.activeSelf) {
			return;
		}

		// Character flags are cleared first, then the "reset" trigger fires.
		ResetCharacterAnimation(animator);

		// リセット
		animator.SetTrigger("reset");
	}

	/// <summary>
	/// ボールのアニメーションのリセット.
	/// </summary>
	/// <param name="animator">Animator.</param>
	public static void ResetBallAnimation(Animator animator){

		if(animator == null){
			return;
		}
		
		if (!animator.gameObject.activeSelf) {
			return;
		}
		
		// リセット
		animator.SetTrigger("reset");
	}

	/// <summary>
	/// アニメーションの変更.
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="i_iCategoryNum">I i category number.</param>
	/// <param name="i_iAnimationNum">I i animation number.</param>
	public static bool ChangeBallAnimation(Animator animator, int i_iCategoryNum, int i_iAnimationNum)
	{
		if(animator == null){
			return false;
		}
		
		if (!animator.gameObject.activeSelf) {
			return false;
		}

		// Only ball categories 1, 6 and 7 are accepted. The Animator is re-enabled before
		// triggering, and the return value tells the caller whether a trigger was set.
		if (mBallTriggerList.ContainsKey(i_iCategoryNum))
		{
			animator.enabled = true;
			animator.SetTrigger(mBallTriggerList[i_iCategoryNum]);
			animator.SetInteger("Motion_Number", i_iAnimationNum);
			return true;
		}
		return false;
	}

	/// <summary>
	/// アニメーションのリセット.
	/// </summary>
	/// <param name="animator">Animator.</param>
	private static void ResetCharacterAnimation(Animator animator)
	{
		// Scans keys 0 to 19, which covers every key in mTriggerList (1 to 13). Each listed
		// parameter that reads true is set to false.
		for (int i = 0; i < 20; ++i)
		{
			// トリガー初期化
			if (mTriggerList.ContainsKey(i)
				&& animator.GetBool(mTriggerList[i]))
			{
				animator.SetBool(mTriggerList[i], false);
			}
		}
		// アイドリング
		animator.SetInteger("Motion_Number", 0);
	}
}
