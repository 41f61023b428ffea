/// <summary>
/// プレイヤーのリスト表示用
/// </summary>
using UnityEngine;

/// <summary>
/// One row of a scrolling player list. setUpListData fills it from a Network.UserPlayerData.
/// Clicks, drags and the push button are passed to m_listCreator with this row's ItemDataIndex, and
/// most of these only act once the tutorial is finished.
/// </summary>
public class MemberListItem : CListBaseObj
{
	#region Edit parametor
	/// <summary>
	/// setUpListData only refreshes this icon when its GameObject is already active. setUpSBIcon
	/// switches the sprite component on or off, not the GameObject.
	/// </summary>
	[SerializeField]
	private UISprite SB_IconSprite = null;
	[SerializeField]
	private UISprite PositionIconSprite = null;
	[SerializeField]
	private UISprite RaritySprite = null;
	[SerializeField]
	private UILabel LevelLabel = null;
	[SerializeField]
	private UISprite GaugeSprite = null;
	[SerializeField]
	private UISprite BackgroundSprite = null;
	[SerializeField]
	private UILabel PowerLabel = null;
	[SerializeField]
	private UISprite SelectBackLight = null;
	[SerializeField]
	private UIButton PushButton=null;
	[SerializeField]
    private UIToggle[] BreakthroughToggle = null;
	[SerializeField]
	private UISprite KillerSprite=null;
	#endregion
	#region member variable
	/// <summary>
	/// Set from the data last passed to setUpListData. It stays 0 until then and keeps its old
	/// value when null data arrives.
	/// </summary>
	private int m_userPlayerId = 0;
	private bool m_isStatusPosition = true;
	#endregion

	#region accessor
	public int UserPlayerID
	{
		get { return m_userPlayerId; }
	}
	#endregion

	#region public  method
	/// <summary>
	/// 初期処理
	/// </summary>
	protected override void init()
	{
		base.init();
	}
	private void OnEnable()
	{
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
	private void OnDestroy()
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
	/// <summary>
	/// クリック検知用
	/// </summary>
	private void OnClick()
	{
		// Clicks are ignored until the tutorial is finished. After that, the list creator gets
		// this row's data index.
		if (Singleton<GameStateManager>.Instance.IsFinishTutorial)
		{
			m_listCreator.itemClicked(ItemDataIndex);
		}

	}
	/// <summary>
	/// ドラッグ中処理
	/// </summary>
	void OnDrag(Vector2 in_delta)
	{
	}

	/// <summary>
	/// 描画前に呼び出される関数
	/// </summary>
	void Update()
	{
		// Visibility is re-checked only on frames where moveCheck reports movement, so idle frames
		// skip the check.
		if (moveCheck())
		{
			checkVisibilty();
		}
	}

	/// <summary>
	/// ドラッグを開始したときに呼び出す
	/// </summary>
	void OnDragStart()
	{
		// totalDelta is the whole movement since the touch began, so the direction test uses the
		// full drag rather than only the last frame.
		Vector2 angle = UICamera.currentTouch.totalDelta;//現在触ってるものの変化量
														 //オブジェクトに対して縦方向にドラック移動していたら	縦の移動量のほうが横の移動量より大きい場合
		if (Mathf.Abs(angle.x) < Mathf.Abs(angle.y))
			return;
		// A mostly vertical drag returns above and leaves scrolling to the scroll view. A drag
		// with |x| >= |y|, e.g. (30, 10) or a tie like (10, 10), disables scrolling and hands the
		// drag to the list creator.
		m_listCreator.ScrollView.enabled = false;
		m_listCreator.itemIsDrag(ItemDataIndex, angle);
	}

	/// <summary>
	/// ドラックのやめたときに呼び出す　
	/// </summary>
	void OnDragEnd()
	{
		// After the tutorial this re-enables scrolling and passes index -1 with a zero delta
		// instead of this row's index.
		if (Singleton<GameStateManager>.Instance.IsFinishTutorial)
		{
			m_listCreator.ScrollView.enabled = true;
			m_listCreator.itemIsDrag(-1, Vector3.zero);
		}
	}
	#endregion

	/// <summary>
	/// 選手が選ばれているときに背景発光
	/// </summary>
	/// <param name="in_isActive"></param>
	public void changeBackLightActive(bool in_isActive)
	{
		SelectBackLight.gameObject.SetActive(in_isActive);
	}

	// ポジション表示状態を更新
	public void setStatusChangeFlg(bool in_isPositionDraw)
	{
		// Shows either the position icon or the stamina gauge, never both. setUpListData turns
		// both on again, so call this after it to keep the chosen mode.
		m_isStatusPosition = in_isPositionDraw;
		if (m_isStatusPosition)
		{
			PositionIconSprite.gameObject.SetActive(true);
			GaugeSprite.gameObject.SetActive(false);
		}
		else
		{
			PositionIconSprite.gameObject.SetActive(false);
			GaugeSprite.gameObject.SetActive(true);
		}
	}
	// ボタン押下API
	public void OnPush()
	{
		// The push button only reaches the list creator once the tutorial is finished.
		if (Singleton<GameStateManager>.Instance.IsFinishTutorial)
		{
			m_listCreator.itemIsPushButton();
		}
	}
	/// <summary>
	/// ステータスの表示更新を行う
	/// 主にスタミナ
	/// </summary>
	public void StaminaUpdate()
	{
		// The helper takes only the sprite, so the value shown comes from TeamUtility's current
		// state and not from m_userPlayerId.
		TeamUtility.SetSatminaComparatively(this.GaugeSprite);
	}

	/// <summary>
	/// 要素の設定を行う
	/// </summary>
	/// <param name="in_listOneData">要素用データ</param>
	public override void setUpListData(object in_listOneData)
	{
		// A null argument and a wrong type both give null here. In that case the method only logs,
		// and the row keeps its previous contents.
		Network.UserPlayerData playerData = in_listOneData as Network.UserPlayerData;

		if (null == playerData)
		{
			Debug.LogError("Null Data memberListItem + " + itemDataIndex);
		}
		else
		{
			// The button is named after the owned player id, e.g. id 1234 gives button_1234.
			PushButton.gameObject.name = "button_" + playerData.user_player_id;

			m_userPlayerId = playerData.user_player_id;

			// Rows where the icon is hidden skip the team lookup in setUpSBIcon.
			if (SB_IconSprite.gameObject.activeSelf)
			{
				setUpSBIcon(playerData);
			}

			int iPlayerId = playerData.player_id;
			// These two calls come before every read of TeamUtility._PlayerData and before the
			// level, power and stamina helpers below. Those helpers take no player argument, so
			// they work from TeamUtility's current state.
			TeamUtility.GetPlayerData(iPlayerId);
			TeamUtility.SetUserPlayerData(playerData);

			PositionIconSprite.spriteName = PlayerDataUtility.GetPositionIconName(TeamUtility._PlayerData.position_id_main);

			// The rarity row is looked up by the owned player's rarity_id. When that lookup
			// returns null, the master player's rarity_id is used instead.
			DataBase.RarityData rarityData = DataBase.Rarities.Get(playerData.rarity_id);

			if (null == rarityData)
				rarityData = DataBase.Rarities.Get(TeamUtility._PlayerData.rarity_id);

			// アイコン1個あたり21ピクセル
			RaritySprite.SetDimensions(21 * rarityData.rarity, 21);
			// The strip from the line above is 21 px wide per rarity step, e.g. rarity 3 gives 63
			// by 21, and it is tinted by the master player's rarity colour.
			RaritySprite.color = PlayerDataUtility.GetPlayerRarityColor(TeamUtility._PlayerData.player_id);
			// The name comes from same_player_id rather than player_id.
			m_baseLabel.text = DataBase.PlayerNames.ChangeFromSamePlayerId(
				TeamUtility._PlayerData.same_player_id);

			int playerRarity = playerData.rarity_id;
			int playerLevel = TeamUtility.GetNowPlayerLevel();
			// The max level uses the owned rarity_id unless it is 0, in which case the master
			// rarity_id is used. This fallback is tested on the id, while the one above is tested
			// on the lookup result. The null test is always true in this branch.
			int playerMaxLevel = (null != playerData) ? (DataBase.Rarities.Get((playerRarity == 0) ? TeamUtility._PlayerData.rarity_id : playerRarity)).max_level : (DataBase.Rarities.Get(TeamUtility._PlayerData.rarity_id)).max_level;
			// On the user's own team the pips follow the rarity row's breakthrough_step, e.g. step
			// 2 with 4 toggles lights the first two.
			if (TeamUtility.IsUserTeam)
			{
				int currentStep = rarityData.breakthrough_step;
				for (int i = 0; i < this.BreakthroughToggle.Length; i++)
				{
					this.BreakthroughToggle[i].value = (i < currentStep ? true : false);
				}
			}
			else if (TeamUtility.IsOpponentNPC())
			{
				// For NPC opponents the step is derived from how far the level exceeds the cap, in
				// blocks of 5. Level 60 with cap 50 gives 2, level 54 gives 0 by integer division,
				// and a level below the cap is clamped to 0.
				int i_barHor = (playerLevel - playerMaxLevel) / 5;
				if (i_barHor <= 0)
				{
					i_barHor = 0;
				}
				for (int i = 0; i < BreakthroughToggle.Length; i++)
				{
					BreakthroughToggle[i].value = i < i_barHor ? true : false;
				}
				// The displayed cap rises by 5 per derived step, e.g. cap 50 with 2 steps shows
				// 60.
				playerMaxLevel = playerMaxLevel + 5 * i_barHor;
			}
			else
			{
				// Every other team uses the stored breakthrough_step, as the user's own team does.
				int currentStep = rarityData.breakthrough_step;
				for (int i = 0; i < this.BreakthroughToggle.Length; i++)
				{
					this.BreakthroughToggle[i].value = (i < currentStep ? true : false);
				}
			}
			// The label reads as the localized level prefix, then current / max, e.g. level 45
			// with cap 60 gives the prefix plus 45 / 60.
			LevelLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_LV") + playerLevel.ToString() + " / " + playerMaxLevel.ToString();

			// Both the icon and the gauge end up active here, overriding any earlier
			// setStatusChangeFlg choice, and the back light is reset to off.
			PositionIconSprite.gameObject.SetActive(true);
			GaugeSprite.gameObject.SetActive(true);
			BackgroundSprite.gameObject.SetActive(true);
			SelectBackLight.gameObject.SetActive(false);
			TeamUtility.SetSatminaComparatively(GaugeSprite);

			// 総合力の値の更新
			int iTotalPower = TeamUtility.TotalPower();
			// [-] closes the NGUI colour tag that GetColorOfTotalPowerString opens.
			PowerLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_TOTAL_POWER")+
				PlayerDataUtility.GetColorOfTotalPowerString(iTotalPower) + iTotalPower + "[-]";

			// Colour and alpha are reset on every call because the killer styling below changes
			// them; otherwise that styling would carry over to the next data set up in this row.
			BackgroundSprite.color = Color.white;
			BackgroundSprite.alpha = 1f;

			// 背景色の更新
			if (0 == itemDataIndex % 2)
			{
				// Even indices get the first background and odd indices the second, e.g. 0 and 2
				// match, so neighbouring rows alternate.
				BackgroundSprite.spriteName = "Table_bg01";
			}
			else
			{
				BackgroundSprite.spriteName = "Table_bg02";
			}

			// KillerSprite may be left unassigned, so each use is null-checked. It is hidden
			// first, so only a matching player shows it.
			if (KillerSprite != null)
			{	// デフォルトはfalse
				KillerSprite.gameObject.SetActive(false);
			}
			// Only when the bonus applies and this player qualifies is the background swapped for
			// a plain sprite. That sprite is tinted dark red at about 64% alpha (164/255).
			if (TeamUtility.IsKillerBonus)
			{
				if(PlayerDataUtility.IsKillerPlayer(playerData))
				{
					BackgroundSprite.spriteName = "white_bg";
					BackgroundSprite.color = new Color(103f / 255f, 0f / 255f, 0f / 255f);
					BackgroundSprite.alpha = 164f / 255f;
					if (KillerSprite != null)
					{
						KillerSprite.gameObject.SetActive(true);
						KillerSprite.color = new Color(247f / 255f, 40f / 255f, 64f / 255f);
					}
				}
			}
		}
	}

	/// <summary>
	/// SBアイコンのセットアップ
	/// </summary>
	/// <param name="in_userPlayerData"></param>
	private void setUpSBIcon(Network.UserPlayerData in_userPlayerData)
	{
		// Works on a copy of the user's team data or the partner's, chosen by
		// TeamUtility.IsUserTeam.
		Network.UserTeamData teamData = new Network.UserTeamData();
		if (TeamUtility.IsUserTeam)
		{
			teamData.CopyFrom(TeamUtility._UserTeamData);
		}
		else
		{
			teamData.CopyFrom(TeamUtility._PartnerTeamData);
		}
		// Starting slots 1 to 5 and bench slots 1 to 5 are put into arrays so membership can be
		// tested in a loop.
		int[] teamMemberData =
		{	teamData.user_player_id1, teamData.user_player_id2 ,teamData.user_player_id3 ,teamData.user_player_id4 ,teamData.user_player_id5
		};
		int[] benchMemberData =
		{	teamData.user_player_id_bench1, teamData.user_player_id_bench2, teamData.user_player_id_bench3, teamData.user_player_id_bench4, teamData.user_player_id_bench5
		};
		bool memberFlg = false;
		int memberNum = 0;
		// memberNum is the 1-based slot, e.g. a match on user_player_id3 gives 3. If the id
		// appears more than once, the last slot wins.
		for (int i = 0; i < teamMemberData.Length; i++)
		{
			if (in_userPlayerData.user_player_id == teamMemberData[i])
			{
				memberFlg = true;
				memberNum = i + 1;
			}
		}
		bool benchFlg = false;
		// The bench is checked separately. A starter match takes precedence below, even if the id
		// is also on the bench.
		for (int i = 0; i < benchMemberData.Length; i++)
		{
			if (in_userPlayerData.user_player_id == benchMemberData[i])
			{
				benchFlg = true;
			}
		}

		//選出選手か補欠選手の場合SBIconを表示
		if (memberFlg)
		{
			// Starters get the icon for their slot number. Bench players get one shared icon (slot
			// 0, bench flag true). Everyone else has the sprite disabled.
			SB_IconSprite.enabled = true;
			SB_IconSprite.spriteName = PlayerDataUtility.GetPositionIconName2(memberNum, false);
		}
		else if(benchFlg)
		{
			SB_IconSprite.enabled = true;
			SB_IconSprite.spriteName = PlayerDataUtility.GetPositionIconName2(0, true);
		}
		else
		{ 
			SB_IconSprite.enabled = false;
		}
	}
}
