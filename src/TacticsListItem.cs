/// <summary>
/// 戦術の要素
/// </summary>
using UnityEngine;

/// <summary>
/// One row of the tactics list. setUpListData stores the row's tactics id and fills in the name and
/// description. checkTacticesId lights the row whose id matches, and clicks go to m_listCreator
/// with no tutorial check.
/// </summary>
public class TacticsListItem : CListBaseObj {
	#region member variable  ( I )
	#endregion
	#region Edit parametor

	[Header("戦術の説明")]
	[SerializeField]
	private UILabel TacticsExplanation = null;
	[SerializeField]
	[Header("リストの背景")]
	private UISprite BackgroundSprite = null;
	[SerializeField]
	[Header("選択のハイライト用画像")]
	private UISprite SelectBackLight = null;
	#endregion

	#region member variable  ( II )
	/// <summary>
	/// 0 marks a row without a title, and such rows hide both labels.
	/// </summary>
	int m_tacticsId = 0;
	#endregion

	#region public  method
	/// <summary>
	/// 初期処理
	/// </summary>
	protected override void init()
	{
		base.init();
	}
	/// <summary>
	/// 削除処理
	/// </summary>
	protected override void kill()
	{
		base.kill();
	}
	void OnDestroy()
	{
		kill();
	}
	/// <summary>
	/// 動いているかどうかの確認
	/// </summary>
	protected override bool moveCheck()
	{
		return base.moveCheck();
	}
	/// <summary>
	/// 視界範囲にいるかどうかの処理
	/// </summary>
	protected override void checkVisibilty()
	{
		base.checkVisibilty();
	}

	public override bool verifyVisibility()
	{
		return base.verifyVisibility();
	}

	public void checkTacticesId(int in_tacticsId)
	{
		// Only an exact id match lights the row. Passing 0 therefore lights the untitled rows.
		if (m_tacticsId == in_tacticsId)
		{
			changeBackLightActive(true);
		}
		else
		{
			changeBackLightActive(false);
		}
	}
	#endregion

	#region unity func
	// Use this for initialization
	void Start()
	{
		init();
	}
	/// <summary>
	/// クリック検知用
	/// </summary>
	private void OnClick()
	{
		// Unlike MemberListItem, clicks are passed on even before the tutorial ends.
		m_listCreator.itemClicked(ItemDataIndex);
	}
	// Update is called once per frame
	void Update()
	{

		if (moveCheck())
		{
			checkVisibilty();
		}
	}

	#endregion

	/// <summary>
	/// （戦術選択が選ばれているとき）戦術のリストの背景発光
	/// </summary>
	/// <param name="in_isActive"></param>
	public void changeBackLightActive(bool in_isActive)
	{
		SelectBackLight.gameObject.SetActive(in_isActive);
	}
	/// <summary>
	/// 戦術のIDを取得する
	/// </summary>
	public int getTacticsId()
	{
		return m_tacticsId;
	}

	/// <summary>
	/// 要素の設定を行う
	/// </summary>
	/// <param name="in_listOneData">要素用データ</param>
	public override void setUpListData(object in_listOneData)
	{
        // The data must be a non-null DataBase.TacticData. The as cast turns anything else into
        // null, which the next line dereferences.
        DataBase.TacticData tacticsData = in_listOneData as DataBase.TacticData;
        m_tacticsId = tacticsData.tactics_id;

		if (0 == itemDataIndex % 2)
		{
			// Even indices get the first background and odd indices the second, so neighbouring
			// rows alternate.
			BackgroundSprite.spriteName = "Table_bg01";
		}
		else
		{
			BackgroundSprite.spriteName = "Table_bg02";
		}

		// タイトルなし
		if (m_tacticsId != 0)
		{
            // The labels are turned on explicitly because an earlier setup of this row with id 0
            // may have hidden them.
            m_baseLabel.gameObject.SetActive(true);
            TacticsExplanation.gameObject.SetActive(true);
            // The name and the description are both looked up by tactics_id in their own text
            // tables.
            m_baseLabel.text = DataBase.TextDataManagerBase<DataBase.TacticsNames>.Change(tacticsData.tactics_id);
            TacticsExplanation.text = DataBase.TextDataManagerBase<DataBase.TacticsDescriptions>.Change(tacticsData.tactics_id);
		}
		else
		{
			m_baseLabel.gameObject.SetActive(false);
			TacticsExplanation.gameObject.SetActive(false);
		}
	}
}
