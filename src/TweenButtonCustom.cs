/*
 * Plays a press effect on a button child: the object grows from scale 1 to ScaleSize while its
 * alpha fades to 0 over Duration, then snaps back and fires onFinish and an optional one-shot
 * callback. The static IsPush flag is shared by every instance, so while one press animation runs,
 * OnClick on every instance returns early. Finishing or resetting sets IsCheck, and the next
 * Update of any instance clears both flags, which releases the lock a frame later.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenButtonCustom : MonoBehaviour
{
	//-------------------------------------
	// Public Member Variables
	//-------------------------------------   
	#region 終了時のサイズ
	[Header("---アニメーション終了サイズ")]
	#endregion
	[SerializeField]
	public Vector3 ScaleSize = new Vector3(2f, 2f, 2f);
	
	#region 速度
	[SerializeField]
	[Header("---アニメーション速度")]
	#endregion
	public float Duration = 0.5f;
	#region コールバック引数
	public List<EventDelegate> onFinish = new List<EventDelegate>();
	#endregion

	//-------------------------------------
	// Delegate
	//-------------------------------------   
	public delegate void CallBackTweenEnd();

	//-------------------------------------
	// Private Member Variables
	//-------------------------------------  
	CallBackTweenEnd m_callBack;

	// Scale用カーブ
	[SerializeField]
	public AnimationCurve DefaultScaleCurve;
		
	// Alpha用カーブ
	[SerializeField]
	public AnimationCurve DefaultAlphaCurve;
	                        
	// 大きくする演出
	private TweenScale m_twScale;
	// Alpha演出
	private TweenAlpha m_twAlpha;

	/// <summary>
	/// 多分処理が終わるまで動かさない仕様か
	/// </summary>
	/// <value><c>true</c> if this instance is was move; otherwise, <c>false</c>.</value>
	public static bool IsPush { get; private set; }

	static bool IsCheck { get; set; }

	//-------------------------------------
	// Unity MonoBehaviour Override Funcs
	//-------------------------------------   
	void Start()
	{
		//  Scaleを行うTween取得
		m_twScale = GetComponent<TweenScale>();
		// Alpha 演出取得
		m_twAlpha = GetComponent<TweenAlpha>();

		// Both flags are static, so any newly started instance also clears a lock that another
		// instance holds.
		IsPush = false;
		IsCheck = false;
	}

	public void setCallback(CallBackTweenEnd in_cakkBack)
	{
		// The callback is kept until TweenScaleEnd runs it; if the lock is held, OnClick returns
		// early and the callback waits for a later finish.
		m_callBack = in_cakkBack;
		OnClick ();
	}

	void Update ()
	{
		if (IsCheck) {
			IsCheck = false;
			IsPush = false;
		}
	}

	void OnDisable()
	{
		IsCheck = false;
		IsPush = false;
		Reset ();
	}

	//-------------------------------------
	// Public Member Funcs
	//-------------------------------------
	// ボタン押下時のアニメーション処理
	public void OnClick()
	{
		// 多分処理が終わるまで何もしない

		if ( IsPush ) {
			return;
		}
		IsPush = true;
		IsCheck = false;

		// 大きい
		m_twScale.enabled = true;
		m_twScale.transform.localScale = new Vector3 (1, 1, 1);
		// The handler is added as one-shot, so it runs once per press; Reset removes it if the
		// press is cut short.
		EventDelegate.Add(m_twScale.onFinished, TweenScaleEnd, true);
		TweenScale tw_Scale = TweenScale.Begin ( m_twScale.gameObject, Duration, ScaleSize );
		tw_Scale.animationCurve = DefaultScaleCurve;
		// Alpha
		TweenAlpha tw_Alpha = TweenAlpha.Begin(m_twAlpha.gameObject, Duration, 0f);
		tw_Alpha.animationCurve = DefaultAlphaCurve;
	}

	public void Reset()
	{
		// Scale
		if (m_twScale != null) {
			EventDelegate.Remove (m_twScale.onFinished, TweenScaleEnd);
			m_twScale.gameObject.transform.localScale =new Vector3 (0, 0, 0);
			// A zero-duration tween snaps scale back to 1 in place of the running grow, and the
			// alpha tween below returns alpha to 1.
			TweenScale tw_Scale = TweenScale.Begin (m_twScale.gameObject, 0, new Vector3 (1, 1, 1));
	
			if (m_twAlpha != null) {
				TweenAlpha.Begin (m_twAlpha.gameObject, 0, 1f);
			}
		}
		IsCheck = true;
	}

	public void TweenScaleEnd()
	{
		// The parent's UIButton is exposed as the current button while the onFinish handlers run,
		// so this object needs a parent transform.
		UIButton.current = gameObject.transform.parent.GetComponent<UIButton>();
		EventDelegate.Execute(onFinish);
		UIButton.current = null;

		if (m_twScale == null)
		{
			return;
		}
		m_twScale.gameObject.transform.localScale =new Vector3 (0, 0, 0);
		TweenScale.Begin (m_twScale.gameObject, 0, new Vector3 (1, 1, 1));
		TweenAlpha.Begin(m_twAlpha.gameObject,   0, 1f);

		IsCheck = true;

		if (m_callBack != null) {
			m_callBack ();
			m_callBack = null;
		}
	}

}//end class
