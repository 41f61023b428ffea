/*
 * Base component for one pooled list row. On Start it caches its BoxCollider and takes the row
 * height from the collider's y size. Each frame, while the creator's scroll view still has
 * vertical momentum or the scroll bar is held, it tests whether its label lies inside the panel's
 * visible area. When that visibility flips, the collider is switched to match. A row that leaves
 * view reports its item number to the list creator, and a row that comes back raises
 * CheckListIndexEvent with its data index. Subclasses fill in row contents through setUpListData.
 */
using UnityEngine;


/*! 
 *  @brief CListのベースオブジェクト
 *  
 */
public class CListBaseObj : MonoBehaviour {

	
	// Delegates
	public delegate void CheckListIndex (int in_listIndex);

	// Events
	public event CheckListIndex CheckListIndexEvent;
	
	public UILabel BaseLabel{
		get{return m_baseLabel;}
	}
	
	public int ItemNumber{
		get{return itemNumber;}
		set{itemNumber=value;}
	}
	
	public UIPanel BasePanel{
		get{return m_basePanel;}
		set{m_basePanel=value;}
	}
	
	public CListPoolCreator ListCreator{
		get{return m_listCreator;}
		set{m_listCreator=value;}
	}
	
	public int ItemDataIndex{
		get{return itemDataIndex;}
		set{itemDataIndex=value;}
	}
	
	public float CellHeight{
		get{return m_cellHeight;}
	}
	
	[SerializeField]
	protected UILabel	m_baseLabel=null;
	[SerializeField]
	protected UIPanel 	m_basePanel=null;
	[SerializeField]
	protected CListPoolCreator m_listCreator=null;

	/// <summary>
	/// Stays -1 until init or SetHeight copies the collider's y size into it.
	/// </summary>
	[SerializeField]
	protected float m_cellHeight = -1;
	
	[SerializeField]
	protected int itemNumber;

	[SerializeField]
	protected int itemDataIndex = 0;

	
	/// <summary>
	/// Starting at true means the first check that finds the label hidden counts as a change and
	/// reports it to the creator.
	/// </summary>
	protected bool isVisible = true;
	protected  BoxCollider m_collider;
	protected bool m_isScrollBarTouch = false;



	/*! 
	 * @brief 初期化を行うメソッド
	 */
	protected virtual void init() {
		m_collider = GetComponent<BoxCollider>();
		transform.localScale = new Vector3(1f,1f,1f);
		m_cellHeight = m_collider.size.y;
	}

	/*! 
	 * @brief ゲームオブジェクトがアクティブになったときに呼ばれる初期化メソッド
	 */
	private void Start()
	{
		init();
	}

	protected virtual void kill() {
		m_baseLabel=null;
		m_basePanel=null;
		m_listCreator=null;
		m_collider=null;
	}

	/*! 
	 * @brief　オブジェクトが破棄されるときに呼ばれ、参照を解放する。
	 */
	private void OnDestroy(){
		kill();
	}
	
	/*! 
	 * @brief moveCheckにてリストの移動量が０よりも大きいか
	 * ドラッグ中なら表示更新ルーチンを動かすというものが実装されているか。
	 * 
	 */
	protected  virtual bool moveCheck(){
		// Momentum in either direction counts as movement. m_listCreator must be assigned before
		// the first Update reaches this.
		if( Mathf.Abs(m_listCreator.ScrollView.currentMomentum.y)>0f || m_isScrollBarTouch )
			return true;
		return false;
	}
	
	/*! 
	 * @brief 参照のあるラベルがパネルの表示領域内にいるか。
	 * 
	 */
	public virtual bool verifyVisibility(){
		if(m_baseLabel!=null)
			return m_basePanel.IsVisible(m_baseLabel);
		return false;
	}

	/*! 
	 * @brief 移動しているかどうかをチェック
	 */
	void Update () {
		if(moveCheck()){
			checkVisibilty();
		}
	}
	protected virtual void checkVisibilty(){
		bool t_visible = m_basePanel.IsVisible(m_baseLabel);
		
		// Acting only on a change means the creator and the listeners hear of each transition
		// once, not on every frame of movement.
		if(t_visible != isVisible){
			isVisible = t_visible;
			m_collider.enabled = isVisible;
			if(!isVisible){
				m_listCreator.itemIsInvisible(itemNumber);
				
			}else if (CheckListIndexEvent != null){
				CheckListIndexEvent (itemDataIndex);
			}
		}
	}
	/*! 
	 * @brief 更新中断オブジェクトのboxColider有効、無効の設定
	 * 
	 */
	public void setBoxColliderEnable(bool in_isEnable){
		// Fetched here as well, because this may be called before Start has run init.
		if(m_collider==null){
			m_collider = GetComponent<BoxCollider>();
		}
		m_collider.enabled = in_isEnable;
	}
	
	/*! 
	 * @brief CListを作ったときに継承したものにわたすメソッド
	 * @param object in_listOneData リストの情報
	 */
	public virtual void setUpListData(object in_listOneData){
		Debug.Log("CListBaseObj" + this.GetType().ToString());
		
	}

	public virtual void SetHeight()
	{
		if (null != m_collider)
		{
			m_cellHeight = m_collider.size.y;
		}
	}
	/*!
	 * @brief スクロールバーに触れているかどうかの更新
	 * 
	 */
	public virtual void SetScrollBarTouch(bool in_isTouch)
	{
		m_isScrollBarTouch = in_isTouch;
	}
}
