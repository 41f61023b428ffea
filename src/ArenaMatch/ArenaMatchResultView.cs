/*
 * Runs the arena post-match screen. Setup copies the saved arena response and the user state into
 * fields and into every ResultItemBase child, fills the award labels, and then either plays the
 * win or lose tween set or goes straight to completion when no match was running.
 * OnEffectCompleted first plays the close tween group. When it is called again, it hides the
 * effect and starts a chain that runs in order: team level-up popup, player level-up popups one at
 * a time, total-point award windows by index, the grade-up animation, and finally the award-area
 * tween that lets Back move on. ResultViewBackKey is reassigned at each stage so the back key acts
 * on whatever is currently showing.
 */
using System;
using System.Linq;
using System.Collections;
using Network;
using System.Collections.Generic;
using DataBase;
using UnityEngine;
using Popups;
using ResultItem;
using GameDecisions;
using StateTypes = GameDecisions.StateTypes;

namespace ArenaMatch
{
    /// <summary>
    /// アリーナ試合終了画面
    /// </summary>
	public class ArenaMatchResultView : ArenaViewBase
    {
        [Header("スタッツ表示部分に追加するプレハブ")]
        public GameObject m_PlayerItemPrefab;

        /// <summary>
        /// Opened by ShowStatus and closed with its reverse animation by Back, ClosePopup or its
        /// own completion callback; IsStatsDraw tracks whether it is showing.
        /// </summary>
        [Header("スタッツ表示用")]
        [SerializeField]
        private StatsWindow m_statsWindow = null;

        /// <summary>
        /// Setup flattens this area to a y scale of 0, and it stays hidden until AwardAreaScale
        /// plays at the end of the result chain.
        /// </summary>
        [Header("獲得チームポイント・ガチャチケット表示部分")]
        [SerializeField]
        private GameObject MatchAwardArea = null;
        /// <summary>
        /// Played only in CloseGroupUpCallBack, the last stage of the result sequence.
        /// </summary>
        [SerializeField]
        private TweenScale AwardAreaScale = null;
        [SerializeField]
        private UILabel AwardAreaHeaderLabel = null;
        [SerializeField]
        private UILabel AwardAreaPointLabel = null;
        [SerializeField]
        private UILabel AwardAreaTicketLabel = null;

        [Header("チーム(ユーザー)レベルアップ用")]
        [SerializeField]
        private TeamLevelUpPopup m_teamLvUpPopPrefab = null;
        /// <summary>
        /// Runtime instance created on demand in LevelUpCheck; its OnClose handler clears it to
        /// null, and PopuOpenCheck and ClosePopup treat null as no team popup.
        /// </summary>
        private TeamLevelUpPopup m_teamLvUpPopupObj = null;
        
        [SerializeField]
        [Header("選手レベルアップ用")]
        private PlayerLevelUpPopup m_playerLvUpPopPrefab = null;
        /// <summary>
        /// Created once in PlayerLevelUp and reused for every player whose level changed; NextCheck
        /// is attached to its OnClose for each opening.
        /// </summary>
        private PlayerLevelUpPopup m_playerLvUpPopObj = null;

        [SerializeField]
        private GameObject m_levelupPopupParentPanel = null;

        private List<PlayerResultInfo> m_playerItemList = null;

        /// <summary>
        /// NGUI colour markup prefix; every use is closed with "[-]" so only the number is
        /// coloured.
        /// </summary>
        private const string LABEL_COLLER_ORANGE = "[FFB200]";

        //演出グループ
        private const int winGroupId = 1;
        /// <summary>
        /// Tween group ids in the effect hierarchy: SetupTween moves the win (1) or lose (2) group
        /// matching the result to group 0 so it plays first, and gathers 10, plus 20 on a loss
        /// only, into group 10, which plays as the closing stage.
        /// </summary>
        private const int loseGroupId = 2;
        private const int closeId = 10;
        private const int loseCoverCloseId = 20;

        /// <summary>
        /// リザルト演出
        /// </summary>
        [SerializeField]
        private UIPlayTween effect = null;

        [SerializeField]
        private UITexture ownLogo = null;

        [SerializeField]
        private UITexture oppLogo = null;

        /// <summary>
        /// Created on the first win and reused afterwards; a loss only deactivates it if it exists.
        /// </summary>
        private GameObject ResultEffect_Camera = null;//リザルト演出用カメラ

        /// <summary>
        /// スタッツ表示用
        /// </summary>
        public StatsWindow _StatsWindow { get { return m_statsWindow; } }
        /// <summary>
        /// Static, so it outlives this view instance. It is set when a team or player level-up
        /// popup opens, makes LevelUpCheck jump straight to the final stage, and is reset only by
        /// CloseResult.
        /// </summary>
        private static bool m_isLevelUpCheck = false;
        public static bool IsLevelUpCheck
        {
            get { return m_isLevelUpCheck; }
            set { m_isLevelUpCheck = value; }
        }
        /// <summary>
        /// Static flag for the open stats window; Back, ClosePopup, PopuOpenCheck and PlayBGM all
        /// check it before acting.
        /// </summary>
        public static bool IsStatsDraw { get; set; }

        #region リザルト演出(敗北用)
        public UIPlayTween m_effect { get { return effect; } }
        public Action effectCallback { get; set; }
        #endregion

        #region リザルト演出(勝利用)
        /// <summary>
        /// 勝利演出 まとめて演出グループ
        /// </summary>
        [SerializeField]
        [Header("勝利演出グループオブジェクト")]
        private GameObject WinOnlyGroup = null;
        #endregion

        #region アリーナ試合結果OK時の表示演出
        /// <summary>
        /// Instantiated once per total-point award by CheckAward; its AwardCheckWindow child drives
        /// the next index.
        /// </summary>
        [SerializeField]
        [Header("褒賞表示オブジェクト")]
        private GameObject ArenaMatchResultAward = null;

        /// <summary>
        /// Instantiated at most once, by CheckGroupUp, when the save response reported a grade-up.
        /// </summary>
        [Header("昇格アニメーション")]
        [SerializeField]
        private GameObject ArenaMatchResultGroupUpPrefab = null;
        #endregion

        /// <summary>
        /// user_player_ids already shown in a level-up popup. PlayerLevelUp rescans the whole team
        /// on each call, so this list is what moves it on to the next player.
        /// </summary>
        private List<int> playerLvUpCntList = new List<int>();

        /// <summary>
        /// Back-key action for the current stage; null means Back falls through to GotoNext, once
        /// ResultFinishFlag is set.
        /// </summary>
        Action ResultViewBackKey = null;
        bool ResultFinishFlag=false;  //最後までボタンを押したらtrue

        ResultData ResultData = new ResultData(); //UI表示用


        //指定用の変数
        int UserScore = 0;		//自分のスコア
        int OpponentScore = 0;	//相手のスコア
        /// <summary>
        /// These two values stay 0 when the save response is not an arena save, giving 0 points
        /// gained.
        /// </summary>
        int BeforeTotalPoint = 0;	//試合直前の累計ポイント
        int AfterTotalPoint = 0;	//試合後の累計ポイント
        /// <summary>
        /// Copied from the save response's IsGradeUp; decides whether CheckGroupUp shows the
        /// grade-up animation.
        /// </summary>
        bool GroupUpFlag=false;       //昇格したかどうか
        /// <summary>
        /// Left null when there is no arena save response; CheckAward then skips to the grade-up
        /// check.
        /// </summary>
        ArenaTotalPointAwardData[] TotalPointAwards;	//累計ポイント報酬リスト
        ArenaDailyPointAwardData[] DailyPointAwards;   //日次ポイント報酬リスト
        ArenaAwardData AwardGachaTicket;      //ガチャチケット報酬
        /// <summary>
        /// CheckGroupUp treats this as the new grade and this value minus one as the previous
        /// grade.
        /// </summary>
        int ArenaGradeId=0;		//現在のアリーナ所属リーグID


        //演出用
        readonly Vector3 AWARD_AREA_SCALE_FROM = new Vector3(1f, 0f, 1f);

        //レベルアップ用
        UserPlayerData[] beforeMember;
        /// <summary>
        /// Snapshots of the first team's players before and after the match, filled by
        /// UserPlayerLevelUpCheck and compared by user_player_id.
        /// </summary>
        UserPlayerData[] afterMember;

        /// <summary>
        /// 試合終了画面初期化
        /// フェードアウト完了後に呼ばれる
        /// </summary>
        public override IEnumerator Setup()
        {
            // Silences the current BGM; the result BGM starts later from PlayBGM, after the sound
            // effects and popups have finished.
            SoundManager.Instance.StopBgm();

            // The "as" cast gives null for a response of another type, in which case every arena
            // field keeps its default.
            Network.MessageArenaSaveMatch arenaSave = Singleton<GameStateManager>.Instance.SaveMatchResponse as Network.MessageArenaSaveMatch;
            if (null != arenaSave)
            {
                this.BeforeTotalPoint = arenaSave.BeforeTotalPoint;
                this.AfterTotalPoint = arenaSave.AfterTotalPoint;
                this.GroupUpFlag = arenaSave.IsGradeUp;
                this.TotalPointAwards = arenaSave.TotalPointAwards.ToArray();
                this.DailyPointAwards = arenaSave.DailyPointAwards.ToArray();
                this.AwardGachaTicket = arenaSave.AwardGachaTicket;
                this.ArenaGradeId = arenaSave.ArenaGradeId;
            }

            // 試合終了画面初期化
            UserData user_data = Singleton<GameStateManager>.Instance.User.Value;
            this.ResultData.owner_nickname = user_data.nickname;
            this.ResultData.owner_team_data = ManagerBase<OriginalTeams, OriginalTeamData>.Get(user_data.original_team_id);//オーナーのデータ
            this.ResultData.owner_scores = Singleton<GameStateManager>.Instance.UserQuarterPoint;
            this.ResultData.opponent_nickname = Singleton<GameStateManager>.Instance.OpponentUser.nickname;
            this.ResultData.opponent_team_data = ManagerBase<OriginalTeams, OriginalTeamData>.Get(Singleton<GameStateManager>.Instance.OpponentUser.original_team_id);//相手のデータ
            this.ResultData.opponent_scores = Singleton<GameStateManager>.Instance.OpponentQuarterPoint;
            this.ResultData.match_name = TextDataManagerBase<ArenaGradeNames>.Change(scene.CurrentEventData.arena_group_id);//会場名などに使うやつ
            // An arena result is a single game, so every round and game counter is fixed at 1.
            this.ResultData.max_games = 1;//最大試合数
            this.ResultData.phase_number = 1;//何回戦か
            this.ResultData.game_num = 1;//何試合目か
            this.ResultData.category_num = 1;//何番目の試合か(観戦モードで使用)
            this.ResultData.player_item_datas = new PlayerResultData[0]; //スタッツ用 使っていない
            // Reset because the static flag may still be true from an earlier result screen.
            IsStatsDraw = false;


            // Totals of the quarter scores; only a strictly higher total wins, so 80 against 80
            // plays the lose tweens.
            UserScore = this.ResultData.owner_scores.Sum();
            OpponentScore = this.ResultData.opponent_scores.Sum();
            bool isWin = (UserScore > OpponentScore);

            //シーンレイヤーの自身レイヤー子供にせってい
            TeamUtility.ChangeLayersChildlen(this.gameObject, LayerMask.LayerToName(this.gameObject.layer));

            //獲得ポイント表示部分初期化
            this.MatchAwardArea.transform.localScale = AWARD_AREA_SCALE_FROM;
            this.AwardAreaHeaderLabel.text = TextDataManagerBase<TextResources>.Change("ARENA_MATCH_RESULT_AWARD_HEADER");
            // Points gained in this match; for example, 1200 before and 1350 after shows 150.
            int getPoints = this.AfterTotalPoint - this.BeforeTotalPoint;
            // Label text: point name, a full-width space, the orange number closed by "[-]", then
            // the unit text.
            this.AwardAreaPointLabel.text = TextDataManagerBase<TextResources>.Change("ARENA_MATCH_ARENA_POINT") + "\u3000" + LABEL_COLLER_ORANGE
                + getPoints + "[-]" + TextDataManagerBase<TextResources>.Change("COMMON_POINTS_ENGLISH");
            // A count of zero uses a dedicated message with the item name; otherwise it shows
            // name, coloured count and the ticket suffix.
            if (AwardGachaTicket.item_count == 0)
            {
                AwardAreaTicketLabel.text = TextDataManagerBase<TextResources>.Change("ARENA_GET_ZERO_TICKET", TextDataManagerBase<ItemNames>.Change(AwardGachaTicket.item_id));
            }
            else
            {
                this.AwardAreaTicketLabel.text = TextDataManagerBase<ItemNames>.Change(AwardGachaTicket.item_id)
                    + TextDataManagerBase<TextResources>.Change("COMMON_COUNT", LABEL_COLLER_ORANGE + AwardGachaTicket.item_count + "[-]")
                    + TextDataManagerBase<TextResources>.Change("COMMON_TICKETS");
            }

            // The true argument includes inactive children, so hidden result items are also filled
            // with the same ResultData.
            ResultItem.ResultItemBase[] resultItems = this.GetComponentsInChildren<ResultItem.ResultItemBase>(true);
            foreach (ResultItem.ResultItemBase item in resultItems)
            {
                item.Setup(ResultData);
            }

            // 試合中でなければ演出はスキップ
            if (false == Singleton<GameStateManager>.Instance.IsInMatch)
            {
                // With the group already at closeId, OnEffectCompleted takes its second branch at
                // once and starts the level-up/award chain without any tweens.
                this.effect.tweenGroup = closeId;
                this.OnEffectCompleted();
                yield break;
            }
            else
            {
				// The jingle is chosen by the same win test that picks the tween group.
				SoundManager.Instance.PlayJingle(isWin ? "205_match_win" : "206_match_loss", false);

                // Cleared so a later Setup of this view skips the effect instead of replaying it.
                Singleton<GameStateManager>.Instance.IsInMatch = false;
                SetupTween(isWin);
            }
            yield return true;
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public override void Back()
        {
            //stats表示中は閉じる
            if (ArenaMatchResultView.IsStatsDraw)
            {
                // While stats are open, Back only closes them; the reverse animation's callback
                // clears the flag and hides the window.
                this._StatsWindow.OnAnimReverse(() =>
                       {
                           ArenaMatchResultView.IsStatsDraw = false;
                           this.m_statsWindow.Active = false;
                           return;
                       });
            }
            //特別演出中はスキップ
            else if (null != ResultViewBackKey)
            {
                // During the sequence, Back runs the current stage's action, such as skipping
                // tweens, closing a popup or pressing an award button.
                ResultViewBackKey();
            }
            else
            {
                // Before the final stage has run, Back does nothing.
                if (this.ResultFinishFlag)
                {
                    this.GotoNext();
                }
            }
        }

        public override void Close()
        {
            // Re-enables every grand menu element when this view closes.
            Singleton<GrandMenuManager>.Instance.SetAllActive(true);
        }

        #region 演出
        /// <summary>
        /// リザルト演出(勝利)
        /// </summary>
        public void SetupWinTween()
        {
            // Forces the fade to fully transparent so Waitvisualization plays the tweens without
            // waiting, and resets the effect to the main group 0.
            Singleton<FadeManager>.Instance.mFadeSprite.alpha = 0f;
            this.effect.tweenGroup = 0;
            SetupTween(true);
        }

        /// <summary>
        /// リザルト演出(敗北)
        /// </summary>
        public void SetupLoseTween()
        {
            // Same preparation as SetupWinTween, but selects the lose group.
            Singleton<FadeManager>.Instance.mFadeSprite.alpha = 0f;
            this.effect.tweenGroup = 0;
            SetupTween(false);
        }


        /// <summary>
        /// トゥイーン再生
        /// </summary>
        /// <param name="_isWin">勝ったらtrue</param>
        public void SetupTween(bool _isWin)
        {
            //両チームのチームロゴを取得
            if (Singleton<GameStateManager>.Instance.User.Value != null && Singleton<GameStateManager>.Instance.OpponentUser != null)
            {
                // Both logos load asynchronously at size 256, and each callback assigns its
                // texture when loading finishes; this only happens when both users are present.
                StartCoroutine(Singleton<CacheManager>.Instance.TeamLogo.LoadLogo(Singleton<GameStateManager>.Instance.User.Value.original_team_id, 256, (Texture2D tex) =>
                {
                    this.ownLogo.mainTexture = tex;
                }));
                StartCoroutine(Singleton<CacheManager>.Instance.TeamLogo.LoadLogo(Singleton<GameStateManager>.Instance.OpponentUser.original_team_id, 256, (Texture2D tex) =>
                {
                    this.oppLogo.mainTexture = tex;
                }));
            }

            // Includes inactive tweens. Their group ids are rewritten in place, so a tween moved
            // to 0 or 10 keeps that id in later calls.
            UITweener[] tweens = this.effect.GetComponentsInChildren<UITweener>(true);
            foreach (UITweener tween in tweens)
            {
                //各トゥイーンを一度無効化
                tween.enabled = false;

                // Tweens already in group 0 are only disabled here; every other tween is rewound
                // to its start.
                if (0 != tween.tweenGroup)
                {
                    tween.ResetToBeginning();
                    //終了用演出(負け時のカバー含む)は終了グループにする
                    if ((loseCoverCloseId == tween.tweenGroup && !_isWin)
                        || (closeId == tween.tweenGroup))
                    {
                        tween.tweenGroup = closeId;
                    }
                    else
                    {
                        //自分勝ちで勝利用演出の場合、自分負けで敗北用演出の場合は演出を実行
                        if ((winGroupId == tween.tweenGroup && _isWin) || (loseGroupId == tween.tweenGroup && !_isWin))
                        {
                            tween.tweenGroup = 0;
                        }

                        //トゥイーンを無効化してalphaを透明に
                        tween.enabled = false;
                        // Hidden at alpha 0 so nothing shows before the main group's tweens start.
                        UIWidget widget = tween.GetComponent<UIWidget>();
                        if (widget != null)
                        {
                            widget.alpha = 0;
                        }
                    }
                }
            }

            // The callback runs only after the fade overlay has fully cleared, so the effect is
            // not played under the fade.
            StartCoroutine(Waitvisualization(() =>
            {
                // 勝ちだったら
                if (_isWin)
                {
                    // The extra camera is used only for the win effect and is parented under
                    // WinOnlyGroup.
                    if (null == this.ResultEffect_Camera)
                    {
                        // カメラを追加
                        this.ResultEffect_Camera = ResourceManager.Instance.LoadResultEffectCamera();
                        Utility.SetParent(this.ResultEffect_Camera, this.WinOnlyGroup.transform);

                        // 自身と同じレイヤーに設定
                        NGUITools.SetLayer(this.ResultEffect_Camera, this.gameObject.layer);

                        UnityEngine.Camera componentCamera = this.ResultEffect_Camera.GetComponent<Camera>();
                        if (null != componentCamera)
                        {
                            // The camera renders only this view's layer; for example, layer 8
                            // gives a mask of 256.
                            componentCamera.cullingMask = (1 << this.gameObject.layer);
                        }
                    }
                    else
                    {
                        this.ResultEffect_Camera.SetActive(true);
                    }
                }
                else
                {
                    if (null != this.ResultEffect_Camera)
                    {
                        this.ResultEffect_Camera.SetActive(false);
                    }
                }
                    
                // Plays forward the tweens in the effect's current group, which is the main group
                // 0 in the win/lose paths.
                this.effect.Play(true);

                // From now on, the back key skips the main effect.
                this.ResultViewBackKey = OnSkipEffet;
            }));
        }

        /// <summary>
        /// 演出のスキップ処理
        /// </summary>
        public void OnSkipEffet()
        {
            // A non-zero group means the close stage is already playing, which cannot be skipped.
            if (0 != this.effect.tweenGroup)
            {
                // 終了用演出中はスキップしない
                return;
            }

            UITweener[] tweens = this.effect.GetComponentsInChildren<UITweener>(true);
            foreach (UITweener tween in tweens)
            {
                // Only main-group tweens are skipped: their finish callbacks are cleared so they
                // do not fire again, then each is rewound, sampled at its end state and stopped.
                if (0 == tween.tweenGroup)
                {
                    tween.onFinished.Clear();
                    tween.ResetToBeginning();
                    tween.Sample(1f, true);
                    tween.enabled = false;
                }
            }

            //OnEffectCompleteと同じ動作
            OnEffectCompleted();
        }

        // 演出が見えてから
        private IEnumerator Waitvisualization(Action _callback)
        {
            // The wait lasts at least one frame and continues while the fade alpha is above 0.
            yield return 0;
            // Polled once per frame; the loop ends as soon as the fade alpha reaches 0.
            while (Singleton<FadeManager>.Instance.mFadeSprite.alpha > 0f)
            {
                yield return 0;
            }

            // A null callback makes this only a wait.
            if (null != _callback)
            {
                _callback();
            }
        }

        /// <summary>
        /// リザルト演出処理終了
        /// </summary>
        public void OnEffectCompleted()
        {
            // Two-step completion: the first call (group 0) switches to the close group and plays
            // it, and the next call, with the group at closeId, hides the effect and starts the
            // result chain.
            if (0 == this.effect.tweenGroup)
            {
                this.effect.tweenGroup = closeId;
                this.effect.Play(true);
            }
            else
            {
                //演出を非表示にする
                this.effect.gameObject.SetActive(false);

                //レベルアップ表示->報酬表示->昇格表示->ポイントなど表示
                LevelUpCheck();
                // The result BGM waits until sound effects and popups have finished.
                StartCoroutine(PlayBGM());
            }
        }

        #endregion

        #region 再生

        /// <summary>
        /// 解説再生
        /// </summary>
        public void ShowPlayByPlay()
        {
            //チュートリアルでは封印
            if (Singleton<GameStateManager>.Instance.IsFinishTutorial)
            {
                // Only available after the tutorial; after a 0.5 s fade, it stores the current
                // event data for the play-by-play scene, clears the Android key handler, and
                // changes scene.
                Singleton<FadeManager>.Instance.FadeOut(0.5f, () =>
                {
                    Singleton<GameStateManager>.Instance.ArenaStatusCatch = scene.CurrentEventData;
                    Singleton<GameStateManager>.Instance.CallBackAndroidKey = null;
                    Singleton<GameStateManager>.Instance.GotoScene(GameScene.PlayByPlay, false);
                }, false, true);
            }
        }
        #endregion

        #region 次の大会へ
        /// <summary>
        /// 次の試合へ
        /// </summary>
        public void GotoNext()
        {
            // CloseResult resets the match state and plays the my-page BGM before ArenaTop becomes
            // the first view.
            this.CloseResult();
            scene.FirstView<ArenaTop>();
        }
        #endregion

        /// <summary>
        /// ステータス表示
        /// </summary>
        public void ShowStatus()
        {
            // Ignored during the tutorial. The flag is set before opening so Back and PlayBGM see
            // the window as open right away.
            if (Singleton<GameStateManager>.Instance.IsFinishTutorial)
            {
                ArenaMatchResultView.IsStatsDraw = true;
                this.m_statsWindow.Active = true;
                // The Open callback closes the window with its reverse animation and clears the
                // flag.
                this.m_statsWindow.Open(() =>
                   {
                       //終了時にスタッツを閉じる
                       this.m_statsWindow.OnAnimReverse(() =>
                       {
                           ArenaMatchResultView.IsStatsDraw = false;
                           this.m_statsWindow.Active = false;
                           return;
                       });
                   }
                );
            }
        }

        /// <summary>
        /// アリーナ再戦
        /// </summary>
        public void ContinueMatch()
        {
            // Runs the same cleanup as GotoNext, then opens the arena match view instead.
            this.CloseResult();
            scene.FirstView<ArenaMatch>();
        }

        #region BGM再生演出
        /// <summary>
        /// BGM再生
        /// </summary>
        /// <returns></returns>
        IEnumerator PlayBGM()
        {
            // Waits at least one frame, then polls every frame until no sound effect is playing
            // and no stats or level-up popup is open.
            yield return 0;
            while (SoundManager.Instance.IsPlaySe || this.PopuOpenCheck())
            {
                yield return 0;
            }
            Debug.LogWarning("PlayEnd");
            SoundManager.Instance.PlayBgm("108_match_result", true);
            yield return true;
        }
        #endregion


        #region 演出、ポップアップ考察
        /// <summary>
        /// スタッツまたはレベルアップポップアップを表示中か判定
        /// </summary>
        public bool PopuOpenCheck()
        {
            // The null checks let this be called at any stage, including before any popup has been
            // created.
            return (IsStatsDraw ||
                    (null != m_teamLvUpPopupObj && m_teamLvUpPopupObj.IsOpened) ||
                    (null != m_playerLvUpPopObj && m_playerLvUpPopObj.IsOpened));
        }



        /// <summary>
        /// 表示中のポップアップを閉じる
        /// </summary>
        public void ClosePopup()
        {
            // Closes only one thing per call, in priority order: stats window, team popup, then
            // player popup.
            if (IsStatsDraw)
            {
                this._StatsWindow.OnAnimReverse(() =>
                       {
                           ArenaMatchResultView.IsStatsDraw = false;
                           this.m_statsWindow.Active = false;
                           return;
                       });
            }
            else if (null != m_teamLvUpPopupObj)
            {
                if (m_teamLvUpPopupObj.IsOpened)
                {
                    m_teamLvUpPopupObj.Close();
                }
                else if (null != m_playerLvUpPopObj && m_playerLvUpPopObj.IsOpened)
                {
                    m_playerLvUpPopObj.Close();
                }
            }
            else if (null != m_playerLvUpPopObj && m_playerLvUpPopObj.IsOpened)
            {
                m_playerLvUpPopObj.Close();
            }
        }
        #endregion


        /// <summary>
        /// レベルチェック
        /// </summary>
        public void LevelUpCheck()
        {
            // Once a level-up popup has been shown, since the flag is static and reset only by
            // CloseResult, awards and the grade-up are skipped too and the final stage runs at
            // once.
            if(IsLevelUpCheck)
            {
                this.CloseGroupUpCallBack();
                return;
            }

            // While level-up popups are showing, the back key closes the popup that is open.
            this.ResultViewBackKey = ClosePopup;
            UserData beforeUserdata = new UserData();
            // Copies of the previous and current user data; a level difference between them
            // triggers the team popup.
            beforeUserdata.CopyFrom(Singleton<GameStateManager>.Instance.User.PrevValue);
            UserData afterUserdata = new UserData();
            afterUserdata.CopyFrom(Singleton<GameStateManager>.Instance.User.Value);

            if (beforeUserdata.level != afterUserdata.level)
            {

                if (m_teamLvUpPopupObj == null)
                {
                    // Created only when no instance exists, placed under the level-up panel with
                    // identity position and scale.
                    m_teamLvUpPopupObj = (TeamLevelUpPopup)UnityEngine.Object.Instantiate(m_teamLvUpPopPrefab);
                    this.m_teamLvUpPopupObj.transform.parent = this.m_levelupPopupParentPanel.transform;
                    this.m_teamLvUpPopupObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                    this.m_teamLvUpPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);

                    //ポップアップが見切れないように調整
                    UISprite shadow = this.m_teamLvUpPopupObj.transform.FindChild("White Shadow").GetComponent<UISprite>();
                    UIRoot root = this.m_levelupPopupParentPanel.GetComponentInParent<UIRoot>();
                    UIRect rect = shadow.GetComponent<UIRect>();
                    rect.SetAnchor(root.gameObject);
                }

                // Sets the panel's children to the layer of the panel's parent, so the popup draws
                // on that layer.
                TeamUtility.ChangeLayersChildlen(m_teamLvUpPopupObj.transform.parent.gameObject, LayerMask.LayerToName(m_teamLvUpPopupObj.transform.parent.parent.gameObject.layer));

                // Set before Open, so the player popups that follow get a firstPushFlag of false.
                IsLevelUpCheck = true;
                // When closed, the handler passes the popup component to Destroy, clears the
                // field, and continues with the player level-up checks.
                m_teamLvUpPopupObj.OnClose += (isPositive) =>
                {
                    UnityEngine.Object.Destroy(this.m_teamLvUpPopupObj);
                    this.m_teamLvUpPopupObj = null;

                    UserPlayerLevelUpCheck();
                };

                //チーム（ユーザー）レベルアップ表示
                m_teamLvUpPopupObj.Open(beforeUserdata, afterUserdata, true);
                // The stored user is updated with the current copy after the popup has been given
                // both snapshots.
                Singleton<GameStateManager>.Instance.User.UpdateData(afterUserdata);
            }
            else
            {
                UserPlayerLevelUpCheck();
            }

        }

        public void TeamLevelupClose()
        {
            // Closes only when open.
            if (this.m_teamLvUpPopupObj.IsOpened)
            {
                this.m_teamLvUpPopupObj.Close();
            }
        }

        public void UserPlayerLevelupClose()
        {
            // Closes only when open.
            if (m_playerLvUpPopObj.IsOpened)
            {
                m_playerLvUpPopObj.Close();
            }

        }

        public void UserPlayerLevelUpCheck()
        {
             // Only the first team is checked; before comes from the previous player snapshot and
             // after from the current one.
             beforeMember         = SearchPlayerId(Singleton<GameStateManager>.Instance.UserTeams.Value[0], true);  //チームの選手IDから、UserPlayerDataを探してくる
             afterMember          = SearchPlayerId(Singleton<GameStateManager>.Instance.UserTeams.Value[0], false);  //チームの選手IDから、UserPlayerDataを探してくる
            PlayerLevelUp();


        }

        /// <summary>
        /// ポップアップを閉じた後、次の演出を判定
        /// </summary>
        /// <param name="isPositive"></param>
        public void NextCheck(bool isPositive)
        {
            // Detached before PlayerLevelUp attaches it again, so each opening has a single
            // NextCheck handler.
            m_playerLvUpPopObj.OnClose -= NextCheck;
            PlayerLevelUp();
        }

        /// <summary>
        /// プレイヤ-レベルアップを順に表示
        /// </summary>
        public void PlayerLevelUp()
        {

            // Local to each call, so the viewport and anchor setup below runs every time this
            // method opens a popup.
            bool isFirst = false;
            for (int i = 0; i < afterMember.Length; i++)
            {
                UserPlayerData after  = afterMember[i];
                // Pairs players by user_player_id; a player missing from the previous snapshot is
                // skipped.
                int beforeIdx = Array.FindIndex(beforeMember, b => b.user_player_id == after.user_player_id);
                if (beforeIdx < 0)
                {
                    continue;
                }
                UserPlayerData before = beforeMember[beforeIdx];
                // Shows the first unshown player whose level changed, then returns; the popup's
                // close calls NextCheck, which rescans. For example, if 2 of 5 players levelled
                // up, there are two popups and then a third pass falls through to the awards.
                if (!playerLvUpCntList.Contains(after.user_player_id) && after.level != before.level)
                {

                    if (m_playerLvUpPopObj == null)
                    {
                        m_playerLvUpPopObj = (PlayerLevelUpPopup)Instantiate(m_playerLvUpPopPrefab);
                        this.m_playerLvUpPopObj.transform.parent = this.m_levelupPopupParentPanel.transform;
                        this.m_playerLvUpPopObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                        this.m_playerLvUpPopObj.transform.localScale = new Vector3(1f, 1f, 1f);
                        TeamUtility.ChangeLayersChildlen(m_playerLvUpPopObj.transform.parent.gameObject, LayerMask.LayerToName(m_playerLvUpPopObj.transform.parent.parent.gameObject.layer));
                        this.m_playerLvUpPopObj.TitleType = PlayerPopupTitle.LevelUp;
                    }

                    this.m_playerLvUpPopObj.OnClose += NextCheck;
                    playerLvUpCntList.Add(after.user_player_id);

                    // True only for the first player popup, and only when no team popup was shown.
                    bool firstPushFlag = (IsLevelUpCheck == false && playerLvUpCntList.Count == 1);
                    //プレイヤー（選手）レベルアップ表示
                    m_playerLvUpPopObj.Open(before, after, firstPushFlag, closeId);

                    if (!isFirst)
                    {
                        UIViewport viewport = this.m_playerLvUpPopObj.GetComponentInChildren<UIViewport>();
                        // Points the popup's viewport at the first camera under this view.
                        viewport.sourceCamera = this.gameObject.GetComponentInChildren<Camera>();
                        //ポップアップが見切れないように調整
                        UISprite shadow = this.m_playerLvUpPopObj.transform.FindChild("White Shadow").GetComponent<UISprite>();
                        UIRoot root = this.m_levelupPopupParentPanel.GetComponentInParent<UIRoot>();
                        UIRect rect = shadow.GetComponent<UIRect>();
                        rect.SetAnchor(root.gameObject);

                        isFirst = true;
                    }


                    IsLevelUpCheck = true;
                    return;
                }
            }

            // Cleared only when every member was shown; for example, with 2 level-ups out of 5
            // members, the 2 ids remain in the list.
            if (playerLvUpCntList.Count == afterMember.Length)
            {
                this.playerLvUpCntList.Clear();
            }

            // Level-ups are done; the total-point award windows start at index 0.
            this.ResultViewBackKey = null;
            CheckAward(0);
        }


        /// <summary>
        /// 選手ID取得
        /// </summary>
        /// <returns></returns>
        public UserPlayerData[] SearchPlayerId(UserTeamData in_teamData, bool in_isPrevData)
        {
            // Chooses the previous or current player snapshot.
            UserPlayerData[] userPlayers = in_isPrevData ? Singleton<GameStateManager>.Instance.UserPlayers.PrevValue.ToArray() : Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray();
            int[] teamMemberArray = TeamUtility.GetTeamMemberArray(in_teamData, UserTeamCategory.All);
            List<UserPlayerData> memberList = new List<UserPlayerData>();

            for (int i = 0; i < teamMemberArray.Length; i++)
            {
                // Team member ids with no matching player (-1) are skipped, and the result keeps
                // the team's member order.
                var index = TeamUtility.CheckPlayerId(teamMemberArray[i], userPlayers);
                if (index != -1)
                {
                    memberList.Add(userPlayers[index]);
                }
            }

            return memberList.ToArray();
        }


        // 累計ポイント報酬を順に表示
        private void CheckAward(int  index)
        {
            // With no award list, the chain goes straight to the grade-up check.
            if (null == TotalPointAwards)
            {
                this.ResultViewBackKey = null;
                this.CheckGroupUp();
            }
            else
            {
                // One award window per index; each window's callback re-enters with index + 1. For
                // example, 2 awards show windows 0 and 1, and index 2 moves on to CheckGroupUp.
                if (index < TotalPointAwards.Count())
                {
                    //褒賞獲得画面追加
                    var groupUpObj = NGUITools.AddChild(this.gameObject, this.ArenaMatchResultAward);

                    //累計ウィンドウを開く
                    var arenaMatchResultAwardScript = groupUpObj.transform.FindChild("AwardCheckWindow").gameObject.GetComponent<ArenaMatchResultAward>();
                    arenaMatchResultAwardScript.SetAwardWindow(TotalPointAwards[index], () => CheckAward(index + 1));
                    // The back key presses the current award window's button.
                    this.ResultViewBackKey = arenaMatchResultAwardScript.OnClickButton;
                }
                else
                {
                    this.ResultViewBackKey = null;
                    this.CheckGroupUp();
                }
            }

        }

        /// <summary>
        /// 組の昇格結果を出力するか判定
        /// </summary>
        private void CheckGroupUp()
        {
            if (GroupUpFlag)
            {
                //組昇格の時はアニメーション表示
                var groupUpObj = NGUITools.AddChild(this.gameObject, this.ArenaMatchResultGroupUpPrefab);
                var groupUpScript = groupUpObj.GetComponent<ArenaMatchResultGroupUp>();
                groupUpObj.SetActive(true);
                // Passes the previous and new grade; for example, grade 3 animates from 2 to 3.
                // When the animation closes, CloseGroupUpCallBack runs.
                groupUpScript.SetUp(ArenaGradeId - 1, ArenaGradeId, this.CloseGroupUpCallBack);
                // The back key closes the grade-up animation.
                this.ResultViewBackKey = groupUpScript.Close;

            }
            else
            {
                //組昇格が無い場合は次の処理へ
                this.CloseGroupUpCallBack();
            }

        }

        /// <summary>
        /// 組昇格の演出終了した時
        /// </summary>
        private void CloseGroupUpCallBack()
        {
            // Final stage: the back key is cleared, the award area grows from its flattened scale,
            // and the finish flag lets Back call GotoNext.
            this.ResultViewBackKey = null;
            this.AwardAreaScale.Play();
            this.ResultFinishFlag = true;
        }

        /// <summary>
        /// リザルト終了処理
        /// </summary>
        private void CloseResult()
        {
            // Shared cleanup for GotoNext and ContinueMatch.
            TextureManager.ClearFaceTextures();
			// Reset so the next result screen checks level-ups again.
			IsLevelUpCheck = false;

			GameDecision.Clear();
            //この画面に残したデータをクリア
            Singleton<GameStateManager>.Instance.SaveMatchResponse = null;

            //コストを記録
            Singleton<GrandMenuManager>.Instance.SetCostPointInfo();

            // Marks that no match is in progress and resets the current team data.
            TeamUtility._MatchType = StateTypes.MatchType.NotMatch;
            Singleton<GameStateManager>.Instance.ResetCurrentTeamData();

            //マイページのBGMを再生
            SoundManager.Instance.PlayBgm("101_mypage", true);
        }
    }
}
