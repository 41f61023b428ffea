/*
 * Shows and hides the draft result screen and, before the result step, may open an SNS share
 * prompt for a drawn player of high rarity. StepChange turns the result root, the tap collider and
 * the accent sprite on for the two result states and off for every other state, where it also
 * clears the share flags. CheckSNS stores the next-step callback in BackStepAction, picks at most
 * one drawn player and hands it to SetSNSData, which either opens the share dialog with that
 * callback or calls the callback at once. UIRootInit sets up the root scale a single time.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using DataBase;

public class DraftResultGroup : MonoBehaviour
{

	[Header("---アクティブ制御用")]
	[SerializeField]
	private GameObject	ResultUIRootObj;

	[Header("---UIRootの再セットアップ")]
	[SerializeField]
	private UIRootScale	ResultUIRootScale;

	[SerializeField]
	[Header("リザルト時のポップアップ")]
	private DraftDialog ResultDraftDialog;


	[Header("当たり判定用コライダー")]
	[SerializeField]
	private BoxCollider	ResultCollider;

	[SerializeField]
	[Header("画面左下にある光")]
	private UISprite	AccentSprite;

	[Header("画面タップ用のイベント")]
	[SerializeField]
	private UIEventTrigger	EventTrigger;


	//１度だけ実行するためのフラグ
	private bool		m_isOneRun	= false;


	//シェア済みか？
	private bool		m_isSNSDraw	= false;
	//シェアを閉じたか
	private bool		m_isSNSClose	= false;


	//-------------------------------------------------------
	// プロパティ
	//-------------------------------------------------------

	// 演出用
	public Transform TsResultFront
	{
		get{ return ResultUIRootObj.transform; }
	}

	// ダイアログが表示中かどうか
	public bool	IsActive
	{
		get{ return ResultDraftDialog.Active; }
	}

	// 特定ステップでは当たり判定をオフにする
	public bool	IsBoxEnable
	{
		set{ ResultCollider.enabled = value; }
	}

	public UISprite	_AccentSprite
	{
		get{ return AccentSprite; }
	}

	// EventTrigger
	public List<EventDelegate>	EventOnClick
	{
		get{ return EventTrigger.onClick;	}
	}

	public bool	IsSNS
	{
		get{ return m_isSNSDraw;	}
	}

	//シェアを閉じたか
	public bool	IsSNSClose
	{
		get{ return m_isSNSClose;	}
	}

	// SNS CALLBACK
	public System.Action	BackStepAction{ get; set; }



	// Use this for initialization
	void Start ()
	{
		var panel = this.transform.GetComponentInParent<UIPanel>();
		if(panel != null)
		{
			// The collider takes the panel's view width and height with a depth of 1, so a tap
			// anywhere in the visible area hits it.
			ResultCollider.size = new Vector3(panel.GetViewSize().x, panel.GetViewSize().y, 1);
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}


	public void	UIRootInit()
	{
		// The flag is never cleared in this class, so Setup runs on the first call only.
		if(!m_isOneRun)
		{
			m_isOneRun = true;
			ResultUIRootScale.Setup();
		}
	}



	/// <summary>
	/// リザルト用
	/// </summary>
	public void	StepChange(DraftScene.eDraftState in_eDraftState)
	{
		switch(in_eDraftState)
		{
		case DraftScene.eDraftState.DRAFT_Result:
		case DraftScene.eDraftState.DRAFT_Multy_Result:
			{
				// Only the single result hides the accent light; the multi result leaves it in
				// whatever state it already has.
				if(in_eDraftState == DraftScene.eDraftState.DRAFT_Result)
				{
					this._AccentSprite.gameObject.SetActive(false);
				}

				this.IsBoxEnable = true;

				this.gameObject.SetActive(true);
				ResultUIRootObj.SetActive(true);
			}
			break;
		default:
			{

				this._AccentSprite.gameObject.SetActive(true);

				this.IsBoxEnable = false;

				this.gameObject.SetActive(false);
				ResultUIRootObj.SetActive(false);

				//初期化
				//シェア済みか？
				m_isSNSDraw	= false;
				//シェアを閉じたか
				m_isSNSClose	= false;

			}break;
		}
	}



	//-----------------------------------------------------
	// ダイアログ関連
	//-----------------------------------------------------
	
	public void	CallDraftDialog(System.Action in_callback = null)
	{
		ResultDraftDialog.Open(in_callback);
	}

	public void CallCloseDialog(System.Action in_callback = null)
	{
		// Closing always reports the right-hand button.
		ResultDraftDialog.Close(DraftDialog.DraftDialogButton.Right, in_callback);
	}

	//-----------------------------------------------------
	// SNSダイアログ
	//-----------------------------------------------------
	private void SetSNSData(PlayerData in_playerData, System.Action in_nextCallback)
	{
		if(in_playerData != null)
		{

			RarityData rarity = ManagerBase<Rarities, RarityData>.Get(in_playerData.rarity_id);
			// The prompt needs rarity 6 or more and neither flag set; once it is shown,
			// m_isSNSDraw blocks further prompts until StepChange leaves the result states.
			if(rarity.rarity >= 6 && m_isSNSDraw == false && m_isSNSClose == false)
			{

				m_isSNSDraw = true;
				m_isSNSClose = false;

				//レアリティレアなら
				string strRarity	= TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_RARITY_LV"+ManagerBase<Rarities, RarityData>.Get(in_playerData.rarity_id).rarity);
				string strDispAlias	= PlayerNames.ChangeFromSamePlayerId(in_playerData.same_player_id);
				string title		= string.Format(TextDataManagerBase<TextResources>.Change("SNS_DRAFT_REALITY6_POP"),strRarity,strDispAlias);
				string description	= string.Format(TextDataManagerBase<TextResources>.Change("SNS_DRAFT_REALITY6_FEED"),GameStateManager.Instance.User.Value.nickname,strRarity,strDispAlias);
				// The next-step callback is passed on here instead of being called, so the result
				// step continues only through the share dialog.
				SNSLinkManager.Instance.Open(title, description, NetworkDefine.UrlOfficial, in_nextCallback);
				
			}
			else
			{
				//演出へ
				in_nextCallback();
			}
		}
		else
		{
			//演出へ
			in_nextCallback();
		}
	}

	//リザルトステップに入る前に通るCALLBACK
	public void	CheckSNS(List<LeveledPlayerData> in_getPlayerIndexList, System.Action in_nextCallback)
	{
		//SNSCallbackの設置
		this.BackStepAction = in_nextCallback;

		// A single winner goes straight to SetSNSData and its rarity >= 6 check. With several
		// winners, only rarities of exactly 6 or 7 are collected. An empty list skips the loop,
		// leaves both lists empty and ends in SetSNSData(null), which calls the callback.
		if(in_getPlayerIndexList.Count == 1)
		{
			//当選者が１名
			PlayerData playerData = ManagerBase<Players, PlayerData>.Get(in_getPlayerIndexList[0].player_id);
			SetSNSData(playerData, in_nextCallback);
		}
		else
		{
			List<PlayerData> rarity6List = new List<PlayerData>();
			List<PlayerData> rarity7List = new List<PlayerData>();

			//複数以上当選した場合
			for(int i = 0; i < in_getPlayerIndexList.Count; i++)
			{
				PlayerData playerData = ManagerBase<Players, PlayerData>.Get(in_getPlayerIndexList[i].player_id);

				RarityData rarity = ManagerBase<Rarities, RarityData>.Get(playerData.rarity_id);

				if(rarity.rarity == 6)
				{
					rarity6List.Add(playerData);
				}
				else if(rarity.rarity == 7)
				{
					rarity7List.Add(playerData);
				}
			}


			// Rarity 7 wins over rarity 6: for drawn rarities 5, 6, 7, 7 the rarity 7 list holds
			// two players and one of them is picked.
			if(rarity7List.Count > 0)
			{

				if(rarity7List.Count >1)
				{
					// The integer Random.Range excludes its upper bound, so with two entries the
					// index is 0 or 1.
					int randomIndex = Random.Range(0, rarity7List.Count);
					SetSNSData(rarity7List[randomIndex], in_nextCallback);
				}
				else
				{
					SetSNSData(rarity7List[0], in_nextCallback);
				}
			}
			else if(rarity6List.Count > 0)
			{
				if( rarity6List.Count > 1)
				{
					int randomIndex = Random.Range(0, rarity6List.Count);
					SetSNSData(rarity6List[randomIndex], in_nextCallback);
				}
				else
				{
					SetSNSData(rarity6List[0], in_nextCallback);
				}
			}
			else
			{
				//演出へ
				SetSNSData(null, in_nextCallback);
			}

		}

	}
}
