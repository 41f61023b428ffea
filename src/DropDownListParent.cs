/*
 * Drives a drop-down list. Setup stores the texts and callback, sizes the background touch
 * collider to the panel and builds a pooled list whose rows call both the caller's callback and
 * OnClickItem. ActiveChange shows or hides the list: hiding kills the pool, and showing again
 * rebuilds it from the stored texts. Picking an item toggles the list and puts the item's text in
 * the title.
 */
using UnityEngine;
using System.Collections;

public class DropDownListParent : MonoBehaviour
{
	[SerializeField]
	private CListPoolCreator m_listPool;

	[SerializeField][Header("---スクロールリスト背景")]
	private GameObject Backgrounds;

	[SerializeField][Header("---タイトルラベル")]
	private UILabel titleLabel;

	[SerializeField][Header("---スクロールリスト")]
	private	UIScrollView scrollView;

	[Header("---スクロールバー")]
	[SerializeField]
	private UIScrollBar scrollBar;
	
	[SerializeField][Header("---リストのオブジェクト群ー")]
	private GameObject ListObjects;

	[Header("---背景タッチ判定用")]
	[SerializeField]
    private UISprite touchDicision;

	[SerializeField]
	private UIPanel panel;

	// リストの開閉判定用フラグ
	private bool dropdownActive;

	public bool DropDownActive{
		get{
			return dropdownActive;
		}
	}

	public void Setup(int titleNumber, string[] texts, int[] ids,DropDownItems.ButtonCallBack callback){

		// titleNumber must be a valid index into texts; for example, 0 shows texts[0] until an
		// item is picked.
		if( titleLabel != null ) titleLabel.text = texts[titleNumber];

		if( touchDicision != null && panel != null){
			// Width and height copy the panel's view size and depth is zero, so the collider
			// covers the panel's visible area.
			touchDicision.GetComponent<BoxCollider>().size = new Vector3(panel.GetViewSize().x ,panel.GetViewSize().y, 0);
			touchDicision.gameObject.SetActive(false);
		}

		m_texts = texts;
		m_callback = callback;
		BuildList();
	}

	private string[] m_texts;
	private DropDownItems.ButtonCallBack m_callback;
	private bool m_listKilled;

	private void BuildList(){
		// Items come from the pool, so the callback has to be wired after creation; the list is
		// built on Setup and rebuilt when reopened after a close.
		m_listPool.initTableView(new System.Collections.ArrayList(m_texts), null, 0);
		m_listKilled = false;

		foreach(Transform _list in m_listPool.ItemPool)
		{
			if( _list != null ){
				DropDownItems tmpItem = _list.GetComponent<DropDownItems>();
				if( tmpItem != null ){
					tmpItem.callBack = m_callback;
					// Because OnClickItem is added after the caller's callback, the caller sees
					// the click first and the list toggles afterwards.
					tmpItem.callBack += OnClickItem;
				}
			}
		}
	}

	public void ActiveChange(bool active){
		ListObjects.SetActive(active);
		Backgrounds.SetActive(active);

		dropdownActive = active;

		// activeSelf is read after SetActive, so hiding kills the pooled rows and marks the list
		// for a rebuild on the next show.
		if( !ListObjects.activeSelf ){ m_listPool.kill(true); m_listKilled = true; }
		else if( m_listKilled && m_texts != null ) BuildList();

		if( touchDicision != null)
			touchDicision.gameObject.SetActive(active);
	}

	public void OnClickButton(){
		ActiveChange(!ListObjects.activeSelf);
	}

	public void OnClickItem(int id, string _text){
		ActiveChange(!ListObjects.activeSelf);

		if( titleLabel != null )
			titleLabel.text = _text;
	}
}
