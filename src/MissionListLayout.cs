/*
 * Shows and hides the mission list screen. Show snaps the navi and list objects to their tweens'
 * starting positions and restarts the navi's position and alpha tweens and the list's position
 * tween. Hide plays those same tweens in reverse. Unlike the popup layout, it keeps no shown flag.
 */
using UnityEngine;

public class MissionListLayout : MonoBehaviour
{
	///// ----------------------------------------
	///// インスペクタで設定
	///// ----------------------------------------
	
	// ナビ
	[SerializeField]
	GameObject		navi;
	
	[SerializeField]
	GameObject		missionList;
	
	///// ----------------------------------------
	///// 継承メソッド
	///// ----------------------------------------
	
	/** 初期化 */
	void Start()
	{
	}
	
	/** 毎フレーム毎の更新処理 */
	void Update()
	{
	}

	public void Show()
	{
		TweenPosition tp;
		TweenAlpha ta;
		
		tp = navi.GetComponent<TweenPosition>();
		ta = navi.GetComponent<TweenAlpha>();
		
		navi.transform.position = tp.from;
		tp.ResetToBeginning();
		ta.ResetToBeginning();
		tp.PlayForward();
		ta.PlayForward();
		
		tp = missionList.GetComponent<TweenPosition>();
		missionList.transform.position = tp.from;
		tp.ResetToBeginning();
		tp.PlayForward();
		
	}
	
	public void Hide()
	{
		TweenPosition tp;
		TweenAlpha ta;
		
		tp = navi.GetComponent<TweenPosition>();
		ta = navi.GetComponent<TweenAlpha>();
		tp.PlayReverse();
		ta.PlayReverse();
		
		tp = missionList.GetComponent<TweenPosition>();
		tp.PlayReverse();		
	}
}
