/*
 * Drives the screen for one selected match group, which is either a special match group or a raid
 * group. Setup finds the group's two gachas, fills the area for the group's type and then the
 * gacha area, places the banner, waits for the match grid to lay out, and sends the player back to
 * the quest scene when the group is closed or a raid boss has expired. Starting a match always
 * passes through CostCheck, which runs the start action, refuses a cost above the player's
 * maximum, or offers recovery items or the shop; a successful item use retries the start. Opponent
 * user, players and team are written into GameStateManager, and the players must be written before
 * the team, because the team is built from them.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility = Network.Utility;

/// <summary>
/// 特殊マッチ画面本体
/// 初期化：201
/// 
/// 2018/10/22
/// </summary>
public class MatchDetailView : MatchViewBase
{
    /// <summary>
    //  アイテム選択ダイアログ
    /// </summary>
    [SerializeField]
    private Popups.SelectItemToUse.Popup selectItemPopUp;

    #region Gacha

    /// <summary>
    /// Labels and buttons for the group's gachas; they are filled by SetupGacha from gacha1 and
    /// gacha2.
    /// </summary>
    [Header("--Gacha")]
    [SerializeField]
    private UILabel gachaName;

    [SerializeField]
    private UILabel gachaLimit;

    [SerializeField]
    private UILabel haveTicket;

    [SerializeField]
    private UIGrid buttonGrid;

    [SerializeField]
    private GameObject gachaButton;

    [SerializeField]
    private GameObject spGachaButton;

    [SerializeField]
    private UILabel gachaButtonName;

    [SerializeField]
    private UILabel spGachaButtonName;

    [SerializeField]
    private UILabel gachaCaution;

    /// <summary>
    /// History panel opened by OnHistories; while it is active, Back closes it before doing
    /// anything else.
    /// </summary>
    [SerializeField]
    private DraftHistoryGroup histories;

    [SerializeField]
    private UIPanel historyPanel;

    #endregion

    #region SpecialMatch

    /// <summary>
    /// Root of the special match list; Setup turns it on for special match groups and off for raid
    /// groups.
    /// </summary>
    [Header("--SpecialMatch")]
    [SerializeField]
    private GameObject specialMatchArea;

    /// <summary>
    /// Prefab cloned into grid whenever the reused matchItems pool has fewer entries than the
    /// matches to show.
    /// </summary>
    [SerializeField]
    private GameObject matchItemPrefab;

    [SerializeField]
    private UILabel groupName;

    [SerializeField]
    private UILabel groupLimit;

    [SerializeField]
    private UITexture groupBanner;

    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    private UIGrid grid;
    /// <summary>
    /// Overlay shown through MatchDisabled together with raidDisable and matchDisableLabel.
    /// </summary>
    [SerializeField]
    UISprite matchDisable;
    [SerializeField]
    UILabel matchDisableLabel;

    [SerializeField]
    UISprite lightSprite;

    [SerializeField]
    UISprite TimeArea;

    /// <summary>
    /// Write-only: blanks the groupName label and writes the value into the raidName label, so both
    /// group types show their name in raidName.
    /// </summary>
    protected string GroupName
    {
        set
        {
            if (groupName) groupName.text = string.Empty;
            if (raidName) raidName.text = value;
        }
    }

    /// <summary>
    /// Shows or hides all three disable overlays together; any of them that is not assigned is
    /// skipped.
    /// </summary>
    protected bool MatchDisabled
    {
        set
        {
            if (matchDisable)
                matchDisable.gameObject.SetActive(value);
            if (raidDisable)
                raidDisable.gameObject.SetActive(value);
            if (matchDisableLabel)
                matchDisableLabel.gameObject.SetActive(value);
        }
    }

    #endregion
    #region RankButton

    /// <summary>
    /// Ranking row shown only for special match groups; SetupSpecialMatch fills the ticket and rank
    /// labels.
    /// </summary>
    [SerializeField]
    UISprite RankingButton;
    [SerializeField]
    UILabel RankingLabel;
    [SerializeField]
    UILabel SheetsLabel;
    #endregion

    #region Raid

    [Header("--Raid")]
    [SerializeField]
    private GameObject raidArea;

    [SerializeField]
    private UISprite raidDisable;

    [SerializeField]
    private UILabel raidName;

    [SerializeField]
    private UILabel raidLimit;

    /// <summary>
    /// Raid result labels filled by SetupRaid from the player's result for the selected raid group.
    /// </summary>
    [SerializeField]
    private UILabel raidPoint;

    [SerializeField]
    private UILabel raidRank;
    [SerializeField]
    private UILabel raidHp;
    [SerializeField]
    private UILabel raidLevel;
    /// <summary>
    /// HP gauge; its fill is the boss's begin_match_hp divided by max_hp.
    /// </summary>
    [SerializeField]
    private UISprite frontBar;

    /// <summary>
    /// Boost attack button; SetupRaid enables it only while the player holds an item with the
    /// RaidTeamPowerUp effect.
    /// </summary>
    [SerializeField]
    [Header("-レイド開始ボタン")]
    UIButton raidBattleLeftButton;
    [SerializeField]
    UILabel raidBattleLeftButtonLabel;
    [SerializeField]
    UILabel raidBattleRightButtonLabel;

    /// <summary>
    /// Cost labels on both attack buttons; CalcRaidCost writes the same text to both, and they are
    /// hidden once the raid has ended or the boss has escaped.
    /// </summary>
    [SerializeField]
    UILabel raidCostLeft;
    [SerializeField]
    UILabel raidCostRight;

    /// <summary>
    /// The player's boss for the selected raid group, found in SetupRaid; null when the player has
    /// none. The raid start handlers read its team id and boss id without a null check.
    /// </summary>
    Network.UserRaidBossData UserRaidBoss
    {
        get;
        set;
    }

    #endregion

    //////////////////////////////////////////////////////

    /// <summary>
    /// マッチアイテムリスト
    /// </summary>
    private List<MatchItem> matchItems;

    /// <summary>
    /// Gachas whose group ids match the selected group's gacha_group_id1 and gacha_group_id2;
    /// either can be null. gacha1 backs the normal gacha button and gacha2 the special one.
    /// </summary>
    private Network.GachaData gacha1;
    private Network.GachaData gacha2;

    /// <summary>
    /// Match whose start went through CostCheck; SendRecoverCallBack uses it to retry the start
    /// after a recovery item is used.
    /// </summary>
    private DataBase.SpecialMatchData selectedMatchData;
    /// <summary>
    /// The selected group id as text, set in SetupSpecialMatch and used to build the ranking page
    /// file name.
    /// </summary>
    private string Ranking_URL;

    /// <summary>
    /// Coroutine that builds the whole screen. It stops early, with no further setup, when a raid
    /// boss of the player has expired while the group is still open.
    /// </summary>
    public override IEnumerator Setup()
    {
        // Both lookups take the first gacha whose group id matches; when none matches, the field
        // stays null.
        Network.MatchGroupData group = scene.SelectGroup;
        var gachas = scene.Gachas;

        gacha1 = gachas.FirstOrDefault(n => n.gacha_group_id == group.gacha_group_id1);
        gacha2 = gachas.FirstOrDefault(n => n.gacha_group_id == group.gacha_group_id2);

        var now = System.DateTime.Now;

        // The group counts as closed only when neither gacha is open. Example: gacha1 ended an
        // hour ago and gacha2 is null, so it is closed; if gacha2 still runs, it is open. The
        // group's own end time plays no part here.
        var isGroupClosed = (gacha1 == null || gacha1.end_at_time < now)
           && (gacha2 == null || gacha2.end_at_time < now);

        if (group is Network.SpecialMatchGroupData)
        {
            this.specialMatchArea.SetActive(true);
            // Matches are disabled outside the group's start to end window, even when the gacha
            // check keeps the group open.
            MatchDisabled = System.DateTime.Now > group.end_at_time || System.DateTime.Now < group.start_at_time;
            this.raidArea.SetActive(false);

            this.lightSprite.enabled = false;
			this.TimeArea.enabled = true;
            this.RankingButton.gameObject.SetActive(true);
            this.SetupSpecialMatch();

        }
        if (group is Network.RaidGroupData)
        {
             if (!isGroupClosed)
            {
                // Any of the player's raid bosses with a non-zero expires whose expires_at has
                // passed sends the player back to the quest scene. Example: expires 1 with
                // expires_at one minute ago matches.
                var isRaidDateOver = scene.UserRaidBosses.Any(n => n.expires > 0 && n.expires_at <= System.DateTime.Now);

                if (isRaidDateOver)
                {
                    bool isFade = true;
                    Singleton<FadeManager>.Instance.FadeOut(0.3f, () =>
                    {
                        isFade = false;
                        Singleton<GameStateManager>.Instance.GotoScene(GameScene.Quest, true);
                    }, false, true);
                    while (isFade) yield return 0;
                    yield break;
                }
            }

            this.raidArea.SetActive(true);
            this.specialMatchArea.SetActive(false);

            this.lightSprite.enabled = true;
            this.TimeArea.enabled = false;
            this.RankingButton.gameObject.SetActive(false);
            this.SetupRaid();
        }

        this.SetupGacha();

        // The raid effect is on when at least one raid group is running now and the player has a
        // boss for that group whose expires_at is still in the future.
        scene.ShowRaidEffect = scene.Groups.Where(n => n as Network.RaidGroupData != null)
            .Where(n => n.start_at_time <= now && n.end_at_time >= now)
            .Where(n => scene.UserRaidBosses.Any(m => m.raid_group_id == n.group_id && m.expires_at > now)).Any();

        // The banner is loaded before it is moved, and its height differs by group type.
        yield return StartCoroutine(scene.SetupBossBanner(this.groupBanner));

        if (group is Network.SpecialMatchGroupData)
        {
            this.groupBanner.gameObject.transform.localPosition = new Vector2(-188f, 15f);
        }
        if (group is Network.RaidGroupData)
        {
            this.groupBanner.gameObject.transform.localPosition = new Vector2(-188f, -17f);
        }

        var repositioned = false;

        // The flag is set only from the grid's reposition callback, which also resets the scroll
        // view to the top of the newly laid out list.
        this.grid.onReposition = () =>
        {
            this.scrollView.ResetPosition();
            repositioned = true;
        };
        this.grid.Reposition();

        while (!repositioned) yield return 0;

        // The closed notice comes only after the screen is built; confirming it closes the dialog
        // and returns to the quest scene.
        if (isGroupClosed)
        {
            var msg = group is Network.RaidGroupData ? DataBase.TextDataManagerBase<DataBase.TextResources>.Change("RAID_MESSAGE_OUT_OF_SPAN")
                : DataBase.TextDataManagerBase<DataBase.TextResources>.Change("SPECIAL_MATCH_ERROR_NOMATCH_MESSAGE");

            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, msg, () =>
            {
                SimpleDialogManager.Instance.Exit(() =>
                {
                    Singleton<GameStateManager>.Instance.GotoScene(GameScene.Quest, true);
                });
            });
        }

        yield return true;
    }

    /// <summary>
    /// Fills the match list for a special match group, reusing matchItems and adding items only as
    /// needed, then fills the ticket and rank labels.
    /// </summary>
    protected void SetupSpecialMatch()
    {
        GroupName = DataBase.SpecialMatchGroupNames.Change(scene.SelectGroup.group_id);

        if (matchItems == null)
        {
            matchItems = new List<MatchItem>();
        }

        var select = scene.SelectGroup;
        var selectMatches = scene.UserGroups;

        Ranking_URL = string.Format("{0}", select.group_id);

        // A match is listed when it belongs to the group and either needs no unlock (unlock_id 0)
        // or the player has a cleared record for the match named by unlock_id. The highest
        // sequence comes first.
        var matches = DataBase.SpecialMatches.AllData
            .Where(n => n.special_match_group_id == scene.SelectGroup.group_id
                && (n.unlock_id == 0
                || scene.UserMatches.Any(user => user.special_match_id == n.unlock_id && user.complete_flg == (int)Network.UserSpecialMacthComplete.CLEAR)))
                .OrderByDescending(n => n.sequence)
                .ToArray();

        // Walks the longer of the match list and the item pool. Example: 3 matches and 5 pooled
        // items, so items 0 to 2 are set up and items 3 and 4 are hidden.
        for (int i = 0; i < matches.Length || i < matchItems.Count; i++)
        {
            // Rows alternate, starting with a grey row at index 0.
            bool isGrey = i % 2 == 0;
            if (i >= matches.Length)
            {
                if (i < matchItems.Count)
                {
                    matchItems[i].gameObject.SetActive(false);
                }
            }
            else
            {
                // The pool grows by one clone each time the index passes its end, so it never
                // shrinks and later calls reuse it.
                if (i >= matchItems.Count)
                {
                    GameObject obj = Instantiate(matchItemPrefab) as GameObject;
                    Utility.SetParent(obj, grid);
                    MatchItem item = obj.GetComponent<MatchItem>();

                    matchItems.Add(item);
                }

                matchItems[i].name = i.ToString();
                matchItems[i].gameObject.SetActive(true);
                matchItems[i].Setup(this, matches[i], isGrey);
            }
        }

		var Tickets = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_TICKETS");
		var placecs = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_PLACE");
		var rankEx = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("CHAMPIONSHIP_RANK_ORDER_RANK_OUTSIDE");
        // The first user group record for this group supplies the ticket total and rank; when
        // there is none, the labels fall back to 0 tickets and the out-of-rank text.
        for (int i = 0; i < selectMatches.Count; i++)
        {
            if (selectMatches[i].special_match_group_id == select.group_id)
            {
                SheetsLabel.text = selectMatches[i].total_ticket.ToString() + Tickets;
                RankingLabel.text = selectMatches[i].rank.ToString() + placecs;
                return;
            }

        }
		this.SheetsLabel.text = "0" + Tickets;
		this.RankingLabel.text = rankEx;
    }

    /// <summary>
    /// Fills the raid area from the player's group result and boss, decides whether attacking is
    /// disabled, and then computes the attack cost.
    /// </summary>
    protected void SetupRaid()
    {
        GroupName = DataBase.RaidGroupNames.Change(scene.SelectGroup.group_id);
        var value = scene.UserRaidGroupResults.FirstOrDefault(n => n.raid_group_id == scene.SelectGroup.group_id);
        var placecs = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_PLACE");
        var common_lv = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_LV");
        var rankEx = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("CHAMPIONSHIP_RANK_ORDER_RANK_OUTSIDE");
        var common_end = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_END");
        var raid_enemy_time_at_escape = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("RAID_ENEMY_TIME_AT_ESCAPE");
        // Points use thousands separators, so 1234567 shows as 1,234,567. With no result the
        // labels show 0 points, level 1 and the out-of-rank text.
        raidPoint.text = string.Format("{0:#,##0}", value != null ? value.total_raid_point : 0L);
        raidLevel.text = common_lv + (value != null ? value.raid_level : 1 );
        // Only a positive rank is shown as a place; a rank of 0 falls back to the out-of-rank
        // text.
        raidRank.text = value!=null && value.rank > 0 ? value.rank + placecs : rankEx;

        System.DateTime nowTime = System.DateTime.Now;
        UserRaidBoss = scene.UserRaidBosses.FirstOrDefault(n => n.raid_group_id == scene.SelectGroup.group_id);
        var isTimeOver = scene.SelectGroup.end_at_time < nowTime;
        // The boss counts as escaped when the player has none, when its expires equals NG, or when
        // its expires_at has passed.
        var isEscaoed = UserRaidBoss == null || UserRaidBoss.expires == (int)Network.UserRaidBossExpires.NG
              || UserRaidBoss.expires_at < nowTime;
        MatchDisabled = isTimeOver || isEscaoed;
        // When the time is over or the boss has escaped, the label shows the end text. Otherwise
        // UserRaidBoss is non-null, because escaped covers null, and the remaining time until
        // expires_at is shown.
        raidLimit.text = isTimeOver || isEscaoed ? common_end : raid_enemy_time_at_escape + MatchUtility.GetTimeCount(UserRaidBoss.expires_at - System.DateTime.Now);
        raidHp.text = UserRaidBoss == null ? string.Empty : string.Format("{0}/{1}", UserRaidBoss.begin_match_hp, UserRaidBoss.max_hp);

        // A max_hp of 0 gives an empty bar rather than a division by zero. Example: 300 of 1200 HP
        // gives 0.25.
        var amount = UserRaidBoss == null || UserRaidBoss.max_hp == 0 ? 0 : (float)UserRaidBoss.begin_match_hp / (float)UserRaidBoss.max_hp;
        frontBar.fillAmount = amount;

        //レイド開始ボタンの表記を更新
        raidBattleLeftButtonLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("RAID_ATTACK_BUTTON_NAME_BOOST");
        raidBattleRightButtonLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("RAID_ATTACK_BUTTON_NAME_NORMAL");

        //レイドブーストアイテム判定
        var boostITem = Singleton<GameStateManager>.Instance.UserItemStacks.Value.Any(n => n.effect_id == (int)ItemEffectId.RaidTeamPowerUp);
        //左ボタンの有効化
        raidBattleLeftButton.isEnabled = boostITem;



        // An ended raid takes priority over an escaped boss for the disable message; when neither
        // applies, the message stays empty.
        var ButtonStr = string.Empty;
        if (isTimeOver) {
			ButtonStr = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("RAID_BATTLEBUTTON_OUT_OF_CHALLENGE_TIME");
        }
        else if (isEscaoed) {
			ButtonStr = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("RAID_BATTLEBUTTON_ESCAPED_MESSAGE");
             
        }
        matchDisableLabel.text = ButtonStr;
        raidCostLeft.gameObject.SetActive(!isTimeOver && !isEscaoed);
        raidCostRight.gameObject.SetActive(!isTimeOver && !isEscaoed);
		// The returned cost is not used here; the call stores the cost in GameStateManager, where
		// OnClickRaidStart reads it.
		CalcRaidCost ();
    }


    /// <summary>
    /// レイドマッチコスト算出
    /// </summary>
    /// <returns>The raid cost.</returns>
    int CalcRaidCost()
    {
        // Loads the first user team into TeamUtility before the spend point is taken from
        // TeamUtility.
        var team = Singleton<GameStateManager>.Instance.UserTeams.Value[0];
        TeamUtility.SetUserTeamData(team);
        //初参加は消費０
		Singleton<GameStateManager>.Instance.RaidCost = UserRaidBoss != null && UserRaidBoss.raid_status == (int)Network.RaidChallengeStatus.接続可能 ? 0 :  TeamUtility.GetRaidSpendPoint();

		// Both cost labels get the same text: the first-play text when the boss status is 接続可能,
		// otherwise the cost formatted into the cost display text.
		raidCostRight.text = raidCostLeft.text = UserRaidBoss != null && UserRaidBoss.raid_status == (int)Network.RaidChallengeStatus.接続可能 ? DataBase.TextDataManagerBase<DataBase.TextResources>.Change("RAID_ATTACK_BUTTON_COST_FIRST_SERVICE") : string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("RAID_ATTACK_BUTTON_COST_DISPLAY"), Singleton<GameStateManager>.Instance.RaidCost);

		return Singleton<GameStateManager>.Instance.RaidCost;
    }
    /// <summary>
    /// ガチャエリアセットアップ
    /// </summary>
    protected void SetupGacha()
    {
        var group = scene.SelectGroup;

        this.groupLimit.text = MatchUtility.GetTimeCount(group.end_at_time - System.DateTime.Now);

        Network.GachaData gacha = this.gacha1 ?? this.gacha2;

        if (gacha != null)
        {
            this.gachaName.text = DataBase.GachaNames.Change(gacha.name_key);
            this.gachaLimit.text = MatchUtility.GetTimeCount(gacha.end_at_time - System.DateTime.Now);

            // Tickets held are the player's stack of the gacha's payment item, shown as 0 when the
            // player holds none.
            var item = scene.ItemStack.FirstOrDefault(n => n.item_id == gacha.payment_item_id);

            this.haveTicket.text = (item != null ? item.cnt : 0) + DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_TICKETS");
        }
        else
        {
            // The ticket label is not changed when there is no gacha.
            this.gachaName.text = string.Empty;
            this.gachaLimit.text = string.Empty;
        }

        // Each button shows only when its gacha exists; repositioning the button grid lays out the
        // buttons that remain visible.
        gachaButton.SetActive(this.gacha1 != null);
        spGachaButton.SetActive(this.gacha2 != null);
        this.buttonGrid.Reposition();

        if (scene.SelectGroup as Network.RaidGroupData != null)
        {
			gachaButtonName.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("RAID_GACHA_NAME");
			spGachaButtonName.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("RAID_SP_GACHA_NAME");
            gachaCaution.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("RAID_GACHA_MESSAGE");
        }
        else
        {
			gachaButtonName.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("SPECIAL_MATCH_GACHA_NAME");
			spGachaButtonName.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("SPECIAL_MATCH_SP_GACHA_NAME");
            gachaCaution.text =DataBase.TextDataManagerBase<DataBase.TextResources>.Change("SPECIAL_MATCH_GACHA_MESSAGE");
        }
    }

    /// <summary>
    /// Hands gacha1 to the scene's Gacha1 slot before the gacha view opens.
    /// </summary>
    public void OnGachaButton()
    {
        scene.Gacha1 = this.gacha1;
        scene.NextView<GachaView>();
    }

    /// <summary>
    /// Hands gacha2 to the scene's Gacha2 slot before the gacha view opens.
    /// </summary>
    public void OnSpecialGachaButton()
    {
        scene.Gacha2 = this.gacha2;
        scene.NextView<GachaView>();
    }

    /// <summary>
    /// Back closes layers in order: first the history panel, which is deactivated once Kill reports
    /// completion, then the item popup, and only then returns to the group list.
    /// </summary>
    public override void Back()
    {
        if (histories.gameObject.activeSelf)
        {
            histories.Kill(() => {
                histories.gameObject.SetActive(false );
            });
        }
        else if(selectItemPopUp.IsOpened)
        {
            selectItemPopUp.Close();
        }
        else
        {
            scene.PrevView<MatchGroupView>();
        }
    }
    /// <summary>
    /// Opens the gacha history for the type of the selected group; the alpha is set to 1 before
    /// SetupHistory runs.
    /// </summary>
    public void OnHistories()
    {
        this.histories.isGacha = true;
        if (scene.SelectGroup as Network.RaidGroupData != null)
        {
            this.histories.SelectGachaType = DraftHistoryGroup.GachaType.Raid;
        }
        else
        {
            this.histories.SelectGachaType = DraftHistoryGroup.GachaType.SpecialMatch;
        }
        histories.gameObject.SetActive(true);
        this.historyPanel.alpha = 1f;
        histories.SetupHistory();
    }

    /// <summary>
    /// レイドランキングボタン
    /// </summary>
    public void OnRanking()
    {

       scene.NextView<RaidRankingView>();
    }


    /// <summary>
    /// マッチコスト超過判定＆アイテム使用ダイアログ表示
    /// </summary>
    /// <param name="_cost">Cost.</param>
    /// <param name="_successCallback">Callback.</param>
    private void CostCheck(int _cost ,System.Action _successCallback)
    {
        //所有ポイントが利用コスト以上
        var everyUserCheck = false;
        //利用コストが所持上限より多い
        var ownCostCheck = false;
        everyUserCheck = UserCostCheck(_cost);
        // True when the cost is higher than the most match points the player can hold.
        ownCostCheck = !UserMaxCostCheck(_cost);

        if (everyUserCheck)
        {
            if (_successCallback != null)
            {
                _successCallback();
            }
            return;
        }

        if (ownCostCheck)
        {
             SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE,DataBase.TextDataManagerBase<DataBase.TextResources>.Change("CHAMPIONSHIP_MAX_MATCHCOST_LACK_MESSAGE"), () =>
            {
                SimpleDialogManager.Instance.Exit();
            });
            return;
        }
        //アイテムのストック確認
        ShortageCostItemUse();
    }

    /// <summary>
    /// 特殊マッチマッチ開始ボタン
    /// </summary>
    /// <param name="_data">Data.</param>
    public void OnSelectMatch(DataBase.SpecialMatchData _data)
    {
        selectedMatchData = _data;

        CostCheck(_data.match_point_cost, () =>
        {
            GameDecisions.GameDecision.Clear();
            // Players are written before the team because SetOpponentTeam reads
            // GameStateManager.OpponentPlayers.
            SetOppUserData(_data);
			SetOppUserPlayers (_data);
            SetOpponentTeam(DataBase.SpecialMatchTeams.Get(_data.special_match_team_id).tactics_id);

            Singleton<GameStateManager>.Instance.SpecialMatchId = _data.special_match_id;
            TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.SpecialMatch;
            GameDecisions.GamePlayerUtillity.ClearPlayersTiredness();

			Singleton<FadeManager>.Instance.FadeOut(0.5f, () =>
			{
				Singleton<GameStateManager>.Instance.GotoScene (GameScene.Team,false);
			},false,true);
        });
    }


    /// <summary>
    /// レイドマッチ開始ボタン
    /// </summary>
    public  void SetUseRaidItem()
    {
        // Returns without doing anything while a tween button is being pressed.
        if(TweenButtonCustom.IsPush)
        {
            return;
        }
        //レイドブーストアイテム取得
		var boostITem = Singleton<GameStateManager>.Instance.UserItemStacks.Value.FirstOrDefault(n => n.effect_id == (int)ItemEffectId.RaidTeamPowerUp);
        Debug.LogWarning("SetRaidItem");
        if (boostITem != null)
        {
            Debug.LogWarning(boostITem.item_id);
            Singleton<GameStateManager>.Instance.RaidUseItem = boostITem.item_id;
        }
    }

    /// <summary>
    /// レイドマッチ開始ボタン
    /// </summary>
    public void OnRaidTeamScene()
    {
        GameDecisions.GameDecision.Clear();
       
		var raidTeam = DataBase.RaidTeams.Get(UserRaidBoss.raid_team_id);
        Debug.LogWarning("raid_team_id = " + UserRaidBoss.raid_team_id);
		SetOppUserData(raidTeam);
		SetOppUserPlayers (raidTeam);
		SetOpponentTeam (raidTeam.tactics_id);

		Singleton<GameStateManager>.Instance.SpecialMatchId = UserRaidBoss.user_raid_boss_id;
        TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.Raid;
        GameDecisions.GamePlayerUtillity.ClearPlayersTiredness();
        Singleton<GameStateManager>.Instance.RaidGroupId = scene.SelectGroup.group_id;
        Singleton<FadeManager>.Instance.FadeOut(0.5f, () =>
        {
            Singleton<GameStateManager>.Instance.GotoScene (GameScene.Team,false);
        },false,true);
    }

    /// <summary>
    /// レイドマッチ開始ボタン
    /// </summary>
    public void OnClickRaidStart()
    {
        TeamUtility.SetUserTeamData(Singleton<GameStateManager>.Instance.UserTeams.Value[0]);

        //資金が消費コスト以上
        CostCheck(Singleton<GameStateManager>.Instance.RaidCost,   () =>
        {
            // Refuses to start when the user team has the same player more than once, and shows a
            // notice instead.
            if (TeamUtility.IsExistSamePlayer())
            {
                SimpleDialogManager.Instance.PopUpExistSamePlayer(() => {
                    SimpleDialogManager.Instance.Exit();
                });
                return;
            }

            TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.Raid;
            GameDecisions.GameDecision.Clear();


           var raidTeam = DataBase.RaidTeams.Get(UserRaidBoss.raid_team_id);
            Debug.LogWarning("raid_team_id = " + UserRaidBoss.raid_team_id);
            SetOppUserData(raidTeam);
            SetOppUserPlayers(raidTeam);
            SetOpponentTeam(raidTeam.tactics_id);

            Singleton<GameStateManager>.Instance.SpecialMatchId = UserRaidBoss.user_raid_boss_id;
            Singleton<GameStateManager>.Instance.RaidGroupId = scene.SelectGroup.group_id;
            GameDecisions.GamePlayerUtillity.ClearPlayersTiredness();


            // Sets the game state flags for an in-match state before the team data is rebuilt for
            // the match.
            Singleton<GameStateManager>.Instance.NeedMasterDataUpdate = false;
            Singleton<GameStateManager>.Instance.NeedOperationDataUpdate = false;
            Singleton<GameStateManager>.Instance.IsStartUpdateOrganization = true;
            Singleton<GameStateManager>.Instance.IsInMatch = true;
            TeamUtility.SetPartnerTeamData(Singleton<GameStateManager>.Instance.OpponentTeam);
            GameDecisions.GamePlayerUtillity.ClearPlayersTiredness();
            TeamUtility.TeamDataListClear();
            TeamUtility.PrevQuarterType = (GameDecisions.StateTypes.QuarterType)Singleton<GameStateManager>.Instance.CurrentQuaterNumber;
            TeamUtility.SetAllUserPlayerData(Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray());

            TeamUtility.SetAllOpponentPlayerData(Singleton<GameStateManager>.Instance.OpponentPlayers.ToArray());
            // The rebuilt team data keeps the first team's id, is set to team number 1, and is
            // copied back into that first team.
            TeamUtility._UserTeamData.user_team_id = Singleton<GameStateManager>.Instance.UserTeams.Value[0].user_team_id;
            TeamUtility._UserTeamData.team_no = 1;
            Singleton<GameStateManager>.Instance.UserTeams.Value[0].CopyFrom(TeamUtility._UserTeamData);
            TeamUtility.SetAllTeamData((GameDecisions.StateTypes.QuarterType)Singleton<GameStateManager>.Instance.CurrentQuaterNumber, Singleton<GameStateManager>.Instance.UserTeams.Value[0], Singleton<GameStateManager>.Instance.OpponentTeam);

            // The base total power is computed while the match type is NotMatch, then the type is
            // set back to Raid so that MatchStart receives Raid.
            TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.NotMatch;
            Singleton<GameStateManager>.Instance.RaidBaseTotalPower = TeamUtility.GetTeamTotalPower(Singleton<GameStateManager>.Instance.UserTeams.Value[0], true, false);
            TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.Raid;
            Singleton<FadeManager>.Instance.FadeOut(0.7f, () =>
            {
                MatchGame.Instance.MatchStart(TeamUtility._MatchType);
            }, false, true);
        });

    }

    /// <summary>
    /// チームスロット作成ボタン
    /// </summary>
    public void OnClickTeamSlotButton()
    {
        Singleton<GameStateManager>.Instance.RaidGroupId = scene.SelectGroup.group_id;
        TeamUtility.SetUserTeamData(Singleton<GameStateManager>.Instance.UserTeams.Value[0]);
        TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.Raid;
        scene.NextView<TeamSlotListView>();
        //画面生成
    }

    /// <summary>
    /// Writes a fixed opponent profile for a special match: user id 1, level 1, no wins or losses,
    /// with the nickname taken from the team's original team id.
    /// </summary>
    private void SetOppUserData(DataBase.SpecialMatchData _data)
    {
        DataBase.SpecialMatchTeamsData teamData = DataBase.SpecialMatchTeams.Get(_data.special_match_team_id);

        Network.OpponentUserData user = new Network.OpponentUserData();

        user.user_id = 1;
        user.nickname = DataBase.OriginalTeamNames.Change(teamData.original_team_id);
        user.level = 1;
        user.win = 0;
        user.lose = 0;
        user.goal_diff = 0;
        user.rank = 0;
        user.original_team_id = teamData.original_team_id;

        Singleton<GameStateManager>.Instance.OpponentUser = user;
    }

    /// <summary>
    /// Same fixed opponent profile as for a special match, built from the raid team.
    /// </summary>
    private void SetOppUserData (DataBase.RaidTeamData _data)
    {
        Network.OpponentUserData user = new Network.OpponentUserData ();

        user.user_id = 1;
        user.nickname = DataBase.OriginalTeamNames.Change (_data.original_team_id);
        user.level = 1;
        user.win = 0;
        user.lose = 0;
        user.goal_diff = 0;
        user.rank = 0;
        user.original_team_id = _data.original_team_id;

        Singleton<GameStateManager>.Instance.OpponentUser = user;
    }

    // チーム登録
    private void SetOpponentTeam(int _tacticsId = 1)
    {
        Network.OpponentTeamData team = new Network.OpponentTeamData();
        team.tactics_id = _tacticsId;

        var idx = 1;
        foreach (var p in Singleton<GameStateManager>.Instance.OpponentPlayers)
        {
            switch (idx)
            {
                case 1:
                    team.user_player_id1 = p.user_player_id;
                    break;
                case 2:
                    team.user_player_id2 = p.user_player_id;
                    break;
                case 3:
                    team.user_player_id3 = p.user_player_id;
                    break;
                case 4:
                    team.user_player_id4 = p.user_player_id;
                    break;
                case 5:
                    team.user_player_id5 = p.user_player_id;
                    break;
                case 6:
                    team.user_player_id_bench1 = p.user_player_id;
                    break;
                case 7:
                    team.user_player_id_bench2 = p.user_player_id;
                    break;
                case 8:
                    team.user_player_id_bench3 = p.user_player_id;
                    break;
                case 9:
                    team.user_player_id_bench4 = p.user_player_id;
                    break;
                case 10:
                    team.user_player_id_bench5 = p.user_player_id;
                    break;
            }
            idx++;
        }

        Singleton<GameStateManager>.Instance.OpponentTeam = team;
    }

    /// <summary>
    /// Builds the special match opponent players. The five starters are always added, with ids 1 to
    /// 5; a bench player is added only when its player id is non-zero, and it keeps its slot's
    /// fixed id from 6 to 10.
    /// </summary>
    public void SetOppUserPlayers(DataBase.SpecialMatchData _data)
    {
        DataBase.SpecialMatchTeamsData teamData = DataBase.SpecialMatchTeams.Get(_data.special_match_team_id);

        List<Network.UserPlayerData> players = new List<Network.UserPlayerData>();
        Network.UserPlayerData p = new Network.UserPlayerData();

        p.user_player_id = 1;
        p.player_id = teamData.player_id1;
        p.level = teamData.player_id1_level;
        players.Add(p);

        p = new Network.UserPlayerData();
        p.user_player_id = 2;
        p.player_id = teamData.player_id2;
        p.level = teamData.player_id2_level;
        players.Add(p);

        p = new Network.UserPlayerData();
        p.user_player_id = 3;
        p.player_id = teamData.player_id3;
        p.level = teamData.player_id3_level;
        players.Add(p);

        p = new Network.UserPlayerData();
        p.user_player_id = 4;
        p.player_id = teamData.player_id4;
        p.level = teamData.player_id4_level;
        players.Add(p);

        p = new Network.UserPlayerData();
        p.user_player_id = 5;
        p.player_id = teamData.player_id5;
        p.level = teamData.player_id5_level;
        players.Add(p);

        // Skipped bench slots shift later players forward in the list. Example: with bench1 set to
        // 0 and bench2 set, the player with id 7 sits at list index 5, and SetOpponentTeam puts it
        // in bench slot 1.
        if (teamData.player_id_bench1 != 0)
        {
            p = new Network.UserPlayerData();
            p.user_player_id = 6;
            p.player_id = teamData.player_id_bench1;
            p.level = teamData.player_id_bench1_level;
            players.Add(p);
        }

        if (teamData.player_id_bench2 != 0)
        {
            p = new Network.UserPlayerData();
            p.user_player_id = 7;
            p.player_id = teamData.player_id_bench2;
            p.level = teamData.player_id_bench2_level;
            players.Add(p);
        }

        if (teamData.player_id_bench3 != 0)
        {
            p = new Network.UserPlayerData();
            p.user_player_id = 8;
            p.player_id = teamData.player_id_bench3;
            p.level = teamData.player_id_bench3_level;
            players.Add(p);
        }

        if (teamData.player_id_bench4 != 0)
        {
            p = new Network.UserPlayerData();
            p.user_player_id = 9;
            p.player_id = teamData.player_id_bench4;
            p.level = teamData.player_id_bench4_level;
            players.Add(p);
        }

        if (teamData.player_id_bench5 != 0)
        {
            p = new Network.UserPlayerData();
            p.user_player_id = 10;
            p.player_id = teamData.player_id_bench5;
            p.level = teamData.player_id_bench5_level;
            players.Add(p);
        }

        // When skill_flg equals スキルなし, each player's three skill ids are copied from the player
        // master data; otherwise they stay at their defaults.
        if (_data.skill_flg == (int)Network.UserSpecialMatchSkillFlag.スキルなし)
        {
            foreach (var player in players)
            {
                SetOpponentSkills(player);
            }
        }

        Singleton<GameStateManager>.Instance.OpponentPlayers = players;
    }

    /// <summary>
    /// Builds raid opponent players for slots 1 to 10. A slot whose raid player is not found is
    /// skipped, and the ids of the remaining players still match their slot numbers.
    /// </summary>
    public void SetOppUserPlayers (DataBase.RaidTeamData _data)
    {
        List<Network.UserPlayerData> players = new List<Network.UserPlayerData> ();


        for (int i = 1; i <= 10; i++)
        {
            Network.UserPlayerData p = new Network.UserPlayerData ();
            p.user_player_id = i;
            DataBase.RaidPlayerData rp = null;
            switch (i)
            {
                case 1 :
                    rp = DataBase.RaidPlayers.Get (_data.raid_player_id1);
                    break;
                case 2:
                    rp = DataBase.RaidPlayers.Get(_data.raid_player_id2);
                    break;
                case 3 :
                    rp = DataBase.RaidPlayers.Get (_data.raid_player_id3);
                    break;
                case 4 :
                    rp = DataBase.RaidPlayers.Get (_data.raid_player_id4);
                    break;
                case 5 :
                    rp = DataBase.RaidPlayers.Get (_data.raid_player_id5);
                    break;
                case 6 :
                    rp = DataBase.RaidPlayers.Get (_data.raid_player_id_bench1);
                    break;
                case 7:
                    rp = DataBase.RaidPlayers.Get(_data.raid_player_id_bench2);
                    break;
                case 8:
                    rp = DataBase.RaidPlayers.Get(_data.raid_player_id_bench3);
                    break;
                case 9:
                    rp = DataBase.RaidPlayers.Get(_data.raid_player_id_bench4);
                    break;
                case 10:
                    rp = DataBase.RaidPlayers.Get(_data.raid_player_id_bench5);
                    break;
            }
            if(rp == null)
            {
                continue;
            }
            p.player_id = rp.player_id;
            p.rarity_id =rp.rarity_id;
            p.level = rp.level;
            p.skill_id1 = rp.skill_id1;
            p.skill_id2 = rp.skill_id2;
            p.skill_id3 = rp.skill_id3;
            players.Add (p);
        }

        Singleton<GameStateManager>.Instance.OpponentPlayers = players;
    }

    /// <summary>
    /// Overwrites the player's three skill ids with those from the player master entry for its
    /// player_id.
    /// </summary>
    private void SetOpponentSkills(Network.UserPlayerData _data)
    {
        DataBase.PlayerData playerData = DataBase.Players.Get(_data.player_id);
        _data.skill_id1 = playerData.skill_id1;
        _data.skill_id2 = playerData.skill_id2;
        _data.skill_id3 = playerData.skill_id3;
    }
    /// <summary>
    /// アイテム使用ダイアログからのアイテム使用処理
    /// </summary>
    public void ShortageCostItemUse()
    {
        var items = Singleton<GameStateManager>.Instance.UserItemStacks.Value;
        //マッチコスト回復アイテム所持判定
        var matchCostItems = ItemUtility.SortByDefault(ItemUtility.ExtractByEffectId(items, ItemEffectId.IncreaseMatchPoint), SortOrder.Ascending);

        //所持アイテム判定１＋
        if (0 < matchCostItems.Length)
        {
           
            selectItemPopUp.SetupItems(matchCostItems);
            selectItemPopUp.Open();
           

            selectItemPopUp.MessageText = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("CHAMPIONSHIP_MATCHCOST_LACK_MESSAGE_USE_ITEM");
            // The handler removes itself when the popup closes, so each opening adds exactly one
            // subscription.
            selectItemPopUp.OnClose += OnCloseSelectItemPopup;
        }
        else
        {
            SwrveComponent.Instance.SDK.NamedEvent("quest.match_start.insufficient");
            var str = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("CHAMPIONSHIP_MATCHCOST_LACK_MESSAGE_GO_SHOP");
            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO, str, CostDialogYesCallback, () =>
            {
                SimpleDialogManager.Instance.Exit();
            });
        }
    }
    /// <summary>
    /// True when the cost fits within the player's maximum match points.
    /// </summary>
    public bool UserMaxCostCheck(int _cost)
    {
       var user = Singleton<GameStateManager>.Instance.User.Value;
        return user.max_match_point >= _cost;
    }

    /// <summary>
    /// True when the player's current match points cover the cost.
    /// </summary>
    public bool UserCostCheck(int _cost)
    {
       var user = Singleton<GameStateManager>.Instance.User.Value;
        return user.match_point >= _cost;
    }
    /// <summary>
    /// アイテム使用ダイアログ操作（決定）
    /// </summary>
    public void CloseItemUseDialog()
    {
        selectItemPopUp.Close();
    }

    /// <summary>
    /// A positive close uses the selected item; either way, the handler unsubscribes itself.
    /// </summary>
    public void OnCloseSelectItemPopup(bool _isPositive)
    {
        if (_isPositive)
        {
            UseItem(selectItemPopUp.SelectedItem);
        }
        else
        {
        }
        selectItemPopUp.OnClose -= OnCloseSelectItemPopup;
    }

    /// <summary>
    /// 選択中のアイテムをuseする
    /// </summary>
    /// <param name="itemData">Item data.</param>
    private void UseItem(Network.ItemData itemData)
    {
        var message = new Network.MessageUserItemStackRecoverPointByItem(this.SendRecoverCallBack, this.SendRecoverCallBackError)
        {
            ItemId = itemData.item_id,
            ExpiresAt = itemData.expires_at
        };
        message.Send();
    }

    /// <summary>
    /// アイテム使用したユーザーデータの更新
    /// コールバック
    /// </summary>
    /// <returns><c>true</c>, if call back was sended, <c>false</c> otherwise.</returns>
    /// <param name="_message">Message.</param>
    public bool SendRecoverCallBack(Network.Message _message)
    {
        Network.MessageUserItemStackRecoverPointByItem message
        = _message as Network.MessageUserItemStackRecoverPointByItem;
        GameStateManager gameState = Singleton<GameStateManager>.Instance;

        // Read before UpdateData so the popup can show the change, for example 10 before and 60
        // after.
        int beforeCost = gameState.User.Value.match_point;

        // User DATA
        gameState.User.UpdateData(message.User);
        //itemstack
        var list = new List<Network.ItemData>(gameState.UserItemStacks.Value);
        // The stored item stacks are replaced only when UpdateToList reports that the list
        // changed.
        if (ItemUtility.UpdateToList(message.UserItemStack, list))
        {
            gameState.UserItemStacks.UpdateData(list);
        }


		string str = string.Format (DataBase.TextDataManagerBase<DataBase.TextResources>.Change ("ITEM_USE_RESULT_MESSAGE"), DataBase.TextDataManagerBase<DataBase.TextResources>.Change ("COMMON_GAME_COST"));
		Popups.GeneralPopup.ValueBeforeAfter<int>(str, beforeCost, gameState.User.Value.match_point, () => {
            if (scene.SelectGroup is Network.SpecialMatchGroupData)
            {
                var retryMatch = selectedMatchData;
                // Cleared before the retry, which stores the match again.
                selectedMatchData = null;
                OnSelectMatch(retryMatch);
            }
            else if (scene.SelectGroup is Network.RaidGroupData)
            {
                // Runs the raid cost check again; if points are still short, the item flow starts
                // over.
                OnClickRaidStart();
            }
		} );

        return true;
    }

    /// <summary>
    /// 使用不可アイテムIDの送信時ダイアログ表示
    /// </summary>
    /// <returns>エラーに対する処理の有無true</returns>
    /// <param name="_message">Message.</param>
    /// <param name="_error">Error.</param>
    /// <param name="_status">Status.</param>
    public bool SendRecoverCallBackError(Network.Message _message, Network.ErrorType _error, Network.StatusCode _status)
    {
        if (_status == Network.StatusCode.ITEM_EXPIRED)
        {
            SimpleDialogManager.Instance.PopUpUseExpiredItem(() => {
                SimpleDialogManager.Instance.Exit(() =>
                {
                    Singleton<GameStateManager>.Instance.UserItemStacks.Value.RemoveAll(
                        (item) =>
                        {
                            // An expires_at of 0 marks an item with no expiry, which is always
                            // kept.
                            if (item.expires_at != 0)
                            {
                                return (System.DateTime.Now > Utility.ToDateTime(item.expires_at));
                            }
                            return false;
                        });
                });
            });
            //ユーザーの使用できないアイテムをInventoryから削除
            return true;
        }

        return false;
    }

    /// <summary>
    ///  ショップ購入への導線
    /// </summary>
    public void CostDialogYesCallback()
    {
        SimpleDialogManager.Instance.SetEndCallback(() =>
        {
            Singleton<FadeManager>.Instance.FadeOut(0.5f, () =>
            {
                Singleton<GameStateManager>.Instance.GotoScene(GameScene.Shop, false);
            }, false, true);
        });
        SimpleDialogManager.Instance.Exit();
    }

    /// <summary>
    /// Opens the special match ranking page in the web view only when the
    /// SPECIAL_MATCH_RANKING_CHANGE constant is "0". The file name is built from Ranking_URL, so a
    /// group id of 12 gives special_match_ranking_12.html.
    /// </summary>
    public void OnClickRankingButton()
    {
      string TEXTURE_CHANGE = DataBase.GameConstants.Get("SPECIAL_MATCH_RANKING_CHANGE").stringValue;
        if(TEXTURE_CHANGE == "0")
        {
            string filename1 = "special_match_ranking_" + Ranking_URL + ".html";
            string fileURL1 = Network.NetworkDefine.SpecialMatchRanking_url(filename1);
            CTWebView.Instance.LoadUrl(fileURL1);
            CTWebView.Instance.Show();
            Debug.Log(string.Format("URL:{0}",fileURL1));
        }
    }
}
