/*
 * Drives a reward popup. Show fills the title and up to three copies of one item icon, then snaps
 * the navi and popup to their tweens' starting positions and replays their slide and fade tweens
 * forward. Hide plays the same tweens backwards. The public isShowed flag records which of the two
 * ran last, so a caller can poll it to wait until the popup is dismissed.
 */
using UnityEngine;

public class MissionItemLayout : MonoBehaviour
{
	///// ----------------------------------------
	///// インスペクタで設定
	///// ----------------------------------------
	
	// ナビ
	[SerializeField]
	GameObject		navi;
	// ポップアップ
	[SerializeField]
	GameObject		popup;
	
	[SerializeField]
	UILabel			missionLabel;
	
	[SerializeField]
	UITexture		itemSprite0;
	[SerializeField]
	UITexture		itemSprite1;
	[SerializeField]
	UITexture		itemSprite2;
		
	[SerializeField]
	UIGrid			itemGrid;
	
	public bool		isShowed;
	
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
	
	public void Show( string title, string icon, int cnt )
	{
		missionLabel.text = title;
		
		ItemUtility.UpdateItemIcon( itemSprite0, icon );
		ItemUtility.UpdateItemIcon( itemSprite1, icon );
		ItemUtility.UpdateItemIcon( itemSprite2, icon );
		
		// The item count decides how many icons stay visible, capped at three: cnt 2 shows the
		// first two and hides the third, cnt 0 hides all, and cnt 5 shows all three.
		itemSprite0.gameObject.SetActive( cnt >= 1 );
		itemSprite1.gameObject.SetActive( cnt >= 2 );
		itemSprite2.gameObject.SetActive( cnt >= 3 );
		
		// Repositioning after the visibility change lets the grid lay out only the icons that are
		// now active.
		itemGrid.Reposition();
		
		TweenPosition tp;
		TweenAlpha ta;
		
		tp = navi.GetComponent<TweenPosition>();
		ta = navi.GetComponent<TweenAlpha>();
		
		navi.transform.position = tp.from;
		tp.ResetToBeginning();
		ta.ResetToBeginning();
		tp.PlayForward();
		ta.PlayForward();
		
		tp = popup.GetComponent<TweenPosition>();
		popup.transform.position = tp.from;
		tp.ResetToBeginning();
		tp.PlayForward();
		
		isShowed = true;
	}
	
	public void Hide()
	{
		TweenPosition tp;
		TweenAlpha ta;
		
		tp = navi.GetComponent<TweenPosition>();
		ta = navi.GetComponent<TweenAlpha>();
		tp.PlayReverse();
		ta.PlayReverse();
		
		tp = popup.GetComponent<TweenPosition>();
		tp.PlayReverse();
		
		isShowed = false;
	}
}
