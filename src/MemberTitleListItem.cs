/// <summary>
/// タイトル用リスト
/// </summary>
using UnityEngine;

/// <summary>
/// Header row of the player list. setUpListData receives a boxed int instead of a player and uses
/// it to choose the section title and background colour.
/// </summary>
public class MemberTitleListItem : CListBaseObj {

    #region member variable  ( I )
	#endregion
	#region Edit parametor
    /// <summary>
    /// Tinted per section in setUpListData.
    /// </summary>
    [SerializeField]
    private UISprite background = null;
	#endregion

    #region member variable  ( II )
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
	/// <summary>
	/// Routing destruction through kill runs the base class cleanup.
	/// </summary>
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
	#endregion
	#region unity func
    // Use this for initialization
    void Start()
    {
        init();
    }

    // Update is called once per frame
    void Update()
    {
        
	}
	#endregion

    /// <summary>
    /// 要素の設定を行う
    /// </summary>
    /// <param name="in_listOneData">要素用データ</param>
    public override void setUpListData(object in_listOneData)
	{
		// The list data must be a boxed int. Any other type throws an InvalidCastException on this
		// unboxing.
		int i_titleType = (int)in_listOneData;

		// Values other than 0, 1 and 2 match no case and leave the label and colour unchanged.
		switch(i_titleType)
		{
			case 0:
		{
			m_baseLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_PLAYER_LIST_STARTINGMEMBER");
			background.color = Color.blue;
			
				break;
			}
			case 1:
			{
				// Section 1 is titled as bench when the team has any bench members. Otherwise it
				// gets the same black reserve header as section 2, e.g. 0 bench members gives the
				// reserve title.
				int benchCount = TeamUtility.GetTeamMemberArray(UserTeamCategory.BenchMember).Length;
				if(benchCount != 0)
				{
					m_baseLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_PLAYER_LIST_BENCHMEMBER");
					background.color = Color.gray;
				}
				else
				{
					m_baseLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_PLAYER_LIST_RESERVEMEMBER");
					background.color = Color.black;
				}
				
				break;
			}
			case 2:
			{
				m_baseLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_PLAYER_LIST_RESERVEMEMBER");
				background.color = Color.black;
				
				break;
			}
		}
	}
}
