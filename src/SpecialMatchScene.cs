/*
 * Drives the special-match top screen, its views and the result screen after a match. Start waits
 * for the scene to load, then does one of three things: it ends a just-finished match through
 * MatchGame, shows a result from the saved response after playback, or requests match data from
 * the server. That response goes through the SpecialMatchGet setter, and Initialize then picks the
 * first view from the pending SpecialMatchId, NormalMatchId and raid state. Views change through
 * NextView, PrevView and JumpView. The isMove flag blocks other changes and group selection until
 * centering finishes. Closing a result resets global match state and requests the data again,
 * which runs Initialize once more. MatchUtility formats remaining time and campaign colour tags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Network;
using AssetBundle = UnityEngine.AssetBundle;
using Action = System.Action;

/// <summary>
///  スペシャルマッチシーンTOP
/// </summary>
public class SpecialMatchScene : MonoBehaviour
{
  /// <summary>
  /// Looked up by runtime type in NextView, PrevView and GetView; the first element that is a T (or
  /// a subclass) wins. Start gives each element this scene and deactivates it.
  /// </summary>
  [SerializeField]
  private MatchViewBase[] views;        // 存在するビューのMonoBehaviourの配列

  [SerializeField]
  private UIPanel rootPanel;

  [SerializeField]
  private UIPanel matchMain;

  [SerializeField]
  private UICenterOnChild centerOnChild;

  [SerializeField]
  private ResultView resultview;

  [SerializeField]
  private QuestAwardInfo awardView;

  #region 背景と周囲のエフェクト
  [SerializeField]
  private SceneBackground background;

  [SerializeField]
  private RaidMarquee raidMarquee;          // レイド絡みのエフェクト 
  #endregion

  /// <summary>
  /// Written only through the SelectGroup setter, which drops the write while a view transition is
  /// running.
  /// </summary>
  private MatchGroupData selectGroup;       // 現在選択されているグループデータ

  // 起動時に決定されるガチャデータ
  private GachaData gacha1;
  private GachaData gacha2;

  // 通常マッチの結果は特殊な事情により、ここで判別しておく必要がある。
  public bool NormalMatchWin = false;

  public List<UserSpecialMatchGroupData> UserGroups { get; set; }                                  // ユーザーのマッチグループ情報を保持
  public List<UserSpecialMatchData> UserMatches { get; set; }                                       // ユーザーの現在のマッチ情報を保持

  // レイドのグループデータ(通常時)
  public List<UserRaidGroupResultData> UserRaidGroupResults { get; private set; }

  // 一つ前のレイドのグループデータ(結果発表時)
  public UserRaidGroupPreviousResultData PreviousUserRaidGroupResult { get; set; }

  // マッチ情報の処理
  public List<GachaData> Gachas { get; set; }       // 全ての「ガチャ」データ
  /// <summary>
  /// Holds mixed group types; Initialize filters it with `as RaidGroupData` or `as
  /// SpecialMatchGroupData` before matching group_id.
  /// </summary>
  public List<MatchGroupData> Groups { get; set; }  // 初回ロード時に出力されたマッチグループ

  // レイドオブジェクトのリスト(ユーザー毎の)
  public List<UserRaidBossData> UserRaidBosses { get; private set; }

  /// <summary>
  /// Unpacks the specialmatch/get response into the public properties. Every list falls back to an
  /// empty list, so the LINQ lookups in Initialize never enumerate null.
  /// PreviousUserRaidGroupResult is copied as is and may be null.
  /// </summary>
  private MessageSpecialMatchGet SpecialMatchGet
  {
    set
    {
      Gachas = value.Gachas ?? new List<GachaData>();
      ItemStack = value.UserItemStacks ?? new List<ItemData>();
      Groups = value.Groups ?? new List<MatchGroupData>();
      UserGroups = value.UserGroups ?? new List<UserSpecialMatchGroupData>();
      UserMatches = value.UserMatches ?? new List<UserSpecialMatchData>();
      UserRaidBosses = value.UserRaidBosses ?? new List<UserRaidBossData>();
      UserRaidGroupResults = value.UserRaidGroupResults ?? new List<UserRaidGroupResultData>();
      PreviousUserRaidGroupResult = value.PreviousUserRaidGroupResult;
    }
  }
  
  // 選択したグループデータ
  public MatchGroupData SelectGroup
  {
    get { 
      return selectGroup;
    }
    // The assignment is ignored while isMove is true, so a group chosen during a slide leaves the
    // earlier selection in place.
    set {
      if(isMove == true) {
        return;
      }
      selectGroup = value;
    }
  }
  
  // 選択された{基本マッチ}ID
  public int SelectNormalMatchId
  {
    get;
    set;
  }
  
  /// <summary>
  /// Gacha1 and Gacha2 each clear the other field, so at most one gacha is held. SelectGacha
  /// returns whichever one is set, or null when neither has been set.
  /// </summary>
  public GachaData Gacha1
  {
    set 
    {
      gacha1 = value;
      gacha2 = null;
    }
  }
  
  public GachaData Gacha2
  {
    set 
    {
      gacha1 = null;
      gacha2 = value;
    }
  } 
  
  public GachaData SelectGacha
  {
    get { return gacha1 != null ? gacha1 : gacha2; }
  } 

  /// <summary>
  /// True when gacha1 is null, so it is also true before either setter has run.
  /// </summary>
  public bool IsSpecialGacha
  {
    get { return gacha1 == null; }
  }

  public bool ShowBackground
  {
    set { background.gameObject.SetActive( value ); }
  }

  public bool ShowRaidEffect
  {
    set { raidMarquee.SetEnabled( value ); }
  }

  // ユーザー敗北時に表示するレイドボスが格納されます。nullチェックは必ず行ってください。
  public UserRaidBossData EscapeBossData
  {
    get;private set;
  }

  // 試合終了時に逃げられていたかどうか
  public bool IsRaidBossEscaped
  {
    // EscapeBossData is filled in Initialize, so this stays false until the first Initialize run.
    get { return ( EscapeBossData != null ); }
  }
  
  public List<UserGetTargetData> UserGetTargets
  {
    get;
    set;
  }
  
  public List<ItemData> ItemStack
  {
    get;
    set;
  }

  #region レイド結果受け取り処理

  public UserRaidBossResultData UserRaidBossResult
  {
    get;
    private set;
  }
  
  // 次のレイドボスのデータ
  public UserRaidBossData UserRaidBossNext
  {
    get;
    private set;
  }

  public UserRaidGroupResultData UserRaidGroupResult 
  {
    get;
    private set;
  }
  
  // レイドコインの報酬リスト
  public AwardData[] RaidAwards
  {
    get;
    private set;
  }

  public PointAwardData[] RaidPointAwards
  {
    get;
    private set;
  }
  #endregion

  #region 基本マッチ結果受信変数
  public AwardData[] NormalMatchAwards
  {
    get;
    private set;
  }
  #endregion

  public List<StatsData> Stats
  {
    get;
    private set;
  }

  // アニメーションによって違うビュー綺麗に切り替えるための処理
  [SerializeField]
  private MatchViewBase currentView;
  private bool isMove = false;

  //**************************************************
  // ここからコルーチンで展開される初期化処理
  //**************************************************
  IEnumerator Start()
  {
    // Swrve イベント(クエストメイン到達数)
    SwrveComponent.Instance.SDK.NamedEvent( "quest.view" );

    // Hides the screen while loading. ShowResultView or OnInitialized fades it back in.
    Singleton<FadeManager>.Instance.FadeOut(0,null,false,true);
    DebugManager.GetInstance();

    // Polls once per frame until the scene load is finished; the yielded value only makes Unity
    // wait one frame.
    while(Singleton<GameStateManager>.Instance.IsFinishSceneLoad == false)
    {
      yield return true;
    }


    Singleton<GameStateManager>.Instance.StartGame(()=>
    {
      // Every view starts hidden with a back-reference to this scene. The serialized currentView
      // is activated later, in Initialize or SetupView.
      for ( int i = 0; i < this.views.Length; i++ ) 
      {
        this.views[i].scene = this;
        this.views[i].gameObject.SetActive( false );
      }
      
      // A finished match that has not been saved yet is sent to the server through the End call
      // for its match type. Each callback stores the response in SaveMatchResponse so the
      // post-playback branch below can reuse it.
      if( GameDecisions.GameDecision.EndGameCheck() ) 
      {
        // 試合終了再度試合中されたレイドの終了
        if (TeamUtility._MatchType == GameDecisions.StateTypes.MatchType.Raid) 
        {
          // The raid path copies the raid results and then calls ShowRaidResultView, which hides
          // ResultView and requests the data again. Initialize can then route to RaidResultView
          // because UserRaidBossResult is now set.
          MatchGame.Instance.EndRaid((recv) => 
          {                 
            Singleton<GameStateManager>.Instance.SaveMatchResponse = recv;
            MessageRaidSaveMatch message = recv as MessageRaidSaveMatch;
            this.UserRaidBossResult = message.UserRaidBossResult;
            this.UserRaidBossNext = message.NextUserRaidBoss;
            this.UserRaidGroupResult = message.UserRaidGroupResult;
            this.RaidAwards = message.RaidAwards.ToArray();
            this.Stats = Singleton<GameStateManager>.Instance.Stats;
            this.RaidPointAwards = message.RaidPointAwards.ToArray();
            ShowRaidResultView();

          });
        }
        // 通常マッチ終了
        else if (TeamUtility._MatchType == GameDecisions.StateTypes.MatchType.NormalMatch) 
        {
            MatchGame.Instance.EndNormalMatch((recv) =>
            {
                Singleton<GameStateManager>.Instance.SaveMatchResponse = recv;
                MessageNormalMatchSaveMatch saveNormalMatch = recv as MessageNormalMatchSaveMatch;
                this.NormalMatchAwards = saveNormalMatch.NormalMatchAwards.ToArray();
                this.UserRaidBossNext = saveNormalMatch.UserRaidboss;
                // A win needs a strictly higher score. For example, 80 to 80 gives false and 81 to
                // 80 gives true.
                NormalMatchWin = saveNormalMatch.UserScore > saveNormalMatch.OpponentScore;
                ShowResultView();

            });
        }
        // スペシャルマッチ終了
        else
          {
            // Every match type other than Raid and NormalMatch ends up here and is treated as a
            // special match.
            MatchGame.Instance.EndSpecialMatch((recv) =>
            {
                Singleton<GameStateManager>.Instance.SaveMatchResponse = recv;
                MessageSpecialMatchSaveMatch message = recv as MessageSpecialMatchSaveMatch;
                this.UserRaidBossNext = message.UserRaidboss;
                ShowResultView();
              });
          }
      }
      // 再生の終わりならば結果の表示
      else if(Singleton<GameStateManager>.Instance.PrevScene == GameScene.PlayByPlay || GameDecisions.GameDecision.m_isAllSkip )
      {
        // Reuses the response saved when the match ended. Each `as` test fills only the fields of
        // that response type. Unlike the end-game branch, a raid response still goes to
        // ShowResultView here.
        var res = Singleton<GameStateManager>.Instance.SaveMatchResponse;
        
        MessageRaidSaveMatch raidMessage = res as MessageRaidSaveMatch;
        if (raidMessage != null)
        {
          this.UserRaidBossResult = raidMessage.UserRaidBossResult;
          this.UserRaidBossNext = raidMessage.NextUserRaidBoss;
          this.UserRaidGroupResult = raidMessage.UserRaidGroupResult;
          this.RaidAwards = raidMessage.RaidAwards.ToArray();
          this.Stats = Singleton<GameStateManager>.Instance.Stats;
          this.RaidPointAwards = raidMessage.RaidPointAwards.ToArray();
        }
        MessageNormalMatchSaveMatch normalMatchMessage = res as MessageNormalMatchSaveMatch;
        if (normalMatchMessage != null)
        {
          this.NormalMatchAwards = normalMatchMessage.NormalMatchAwards.ToArray();
          this.UserRaidBossNext = normalMatchMessage.UserRaidboss;
          NormalMatchWin = normalMatchMessage.UserScore > normalMatchMessage.OpponentScore;
        }
        MessageSpecialMatchSaveMatch specialMatchMessage = res as MessageSpecialMatchSaveMatch;
        if (res is MessageSpecialMatchSaveMatch)
        {
          this.UserRaidBossNext = specialMatchMessage.UserRaidboss;
        }

        ShowResultView();
      }
      else
      {
        // specialmatch/getからチーム情報を取得する
        // 初回の起動時に一回だけサーバーにリクエクストを送信する。)
        var message = new MessageSpecialMatchGet(( Message _response ) =>
                                                 {
                                                   // Initialize starts only once the response has
                                                   // arrived and the properties are filled.
                                                   this.SpecialMatchGet = _response as MessageSpecialMatchGet;
                                                   StartCoroutine( Initialize() );
                                                   return true;
                                                 }, null);
        message.Send();
      }
    }, false, false);
  }

  private IEnumerator Initialize()
  {
    Singleton<GrandMenuManager>.Instance.SetAllActive(true);
    SoundManager.Instance.PlayBgm( "101_mypage", true );

    // 逃げたBossの情報を登録する。
    EscapeBossData = UserRaidBosses.FirstOrDefault( n => ( n.raid_status == 2 ) );
    // EscapeBossData is the first boss whose raid_status equals 2. When one exists, the default
    // selection becomes the raid group with its raid_group_id, which stays null if no group
    // matches.
    if(IsRaidBossEscaped == true)
    {
      // 初期値を逃げたBossにする
      this.SelectGroup = Groups.Where( n => ( null != n as RaidGroupData ) ).
        FirstOrDefault( n => ( n.group_id == this.EscapeBossData.raid_group_id ) );
    }

    // ここの後は、自動遷移するような画面であれば、その画面の処理に自動的に移動するようにする。
    if( Singleton<GameStateManager>.Instance.SpecialMatchId > 0 ) {
      // Raid routing in priority order: a fresh raid result, then a next boss, then an escaped
      // boss. Otherwise SpecialMatchId is matched against user_raid_boss_id to find the group.
      if( UserRaidBossResult != null || UserRaidBossNext != null || TeamUtility.IsRaidMatch ) {
          // The query is deferred and re-runs its filter on each FirstOrDefault below.
          var raidGroups = Groups.Where(n => (null != n as RaidGroupData));

          if( UserRaidBossResult != null ) {
            // The group comes from UserRaidGroupResult, not from the boss result. If no group
            // matches, no view switch starts and the serialized currentView is set up at the end
            // instead.
            this.SelectGroup = raidGroups.FirstOrDefault( n => ( n.group_id == this.UserRaidGroupResult.raid_group_id ) );
            if( this.SelectGroup != null ) {
              this.NextView<RaidResultView>();
            }
          }
          else if( this.UserRaidBossNext != null ) {
              this.SelectGroup = raidGroups.FirstOrDefault( n => ( n.group_id == this.UserRaidBossNext.raid_group_id ) );
              if( this.SelectGroup != null ) {
                this.NextView<RaidAppearView>();
              }
              Debug.Log( "SMS.Init SM : this.UserRaidBossNext != null" );
          }
          else if( IsRaidBossEscaped == true ) {
              this.NextView<RaidAppearView>();
              Debug.Log( "SMS.Init SM : this.IsRaidBossEscaped(1)" );
          }
          else {
              var userRaidBoss = UserRaidBosses.FirstOrDefault( n => ( n.user_raid_boss_id == Singleton<GameStateManager>.Instance.SpecialMatchId ) );
              if( userRaidBoss != null ) {
                  this.SelectGroup = raidGroups.FirstOrDefault( n => ( n.group_id == userRaidBoss.raid_group_id ) );
              }

              if( this.SelectGroup != null )
              {
                  this.NextView<MatchDetailView>();
              }
          }
      }
      else if(IsRaidBossEscaped == true) {
        this.NextView<RaidAppearView>();
        Debug.Log( "SMS.Init SM : this.IsRaidBossEscaped(2)" );
      }
      else {
        // Outside raids, SpecialMatchId is a key into the SpecialMatches table, and the group is
        // found through special_match_group_id among the SpecialMatchGroupData entries.
        var matchData = DataBase.ManagerBase<DataBase.SpecialMatches, DataBase.SpecialMatchData>
          .Get( Singleton<GameStateManager>.Instance.SpecialMatchId );
        if( matchData != null ) {
          var specialMatchGroups = Groups.Where( n => ( null != n as SpecialMatchGroupData ) );
          this.SelectGroup = specialMatchGroups.FirstOrDefault( n => ( n.group_id == matchData.special_match_group_id ) );

          if( this.SelectGroup != null )
          {
            this.NextView<MatchDetailView>();
          }
        }
      }
    }
    else if(Singleton<GameStateManager>.Instance.NormalMatchId > 0) {
      // In the normal-match branch, RaidAppearView opens even when no raid group matches, so
      // SelectGroup may be null there.
      if( this.UserRaidBossNext != null )
      {
        var raidGroups = Groups.Where( n => ( null != n as RaidGroupData ) );
        this.SelectGroup = raidGroups.FirstOrDefault( n => ( n.group_id == this.UserRaidBossNext.raid_group_id ) );
        this.NextView<RaidAppearView>();
        Debug.Log( "SMS.Init NM : this.UserRaidBossNext != null" );
      }
      else if( IsRaidBossEscaped == true )
      {
        this.NextView<RaidAppearView>();
        Debug.Log( "SMS.Init NM : this.IsRaidBossEscaped" );
      }
      else
      {
        this.NextView<NormalMatchWorldView>();
      }
    }
    else if(IsRaidBossEscaped == true) {
      this.NextView<RaidAppearView>();
      Debug.Log( "SMS.Init ETC : this.IsRaidBossEscaped" );
    }

    // No NextView call started a move, so the serialized currentView is activated and set up here.
    // When a move did start, SetupView does this work instead.
    if (!isMove) {
      this.currentView.gameObject.SetActive (true);
      yield return StartCoroutine (this.currentView.Setup ());
    }
    // The IDs and match type are cleared only after routing has used them, so a later Initialize
    // run (for example from CloseResultView) does not repeat the same automatic jump.
    Singleton<GameStateManager>.Instance.SpecialMatchId = 0;
    Singleton<GameStateManager>.Instance.NormalMatchId = 0;
    TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.NotMatch;
    // JumpView's onFinished is the only place that clears isMove. OnInitialized therefore waits
    // until the slide into the chosen view has completed.
    while( isMove == true)
    {
      yield return 0;
    }

    this.OnInitialized(); 
  }

  /// <summary>
  /// Used for the end-of-match and post-playback paths, before Initialize has run. NormalMatchId
  /// and SpecialMatchId are therefore still set when SetResultDraw and the award lookup read them.
  /// </summary>
  private void ShowResultView()
  {
    this.resultview.gameObject.SetActive( true );
    this.SetResultDraw();

    // Runs once the result effect has played. At most one award window is shown:
    // GameStateManager's SpecialMatchAwards come first, then NormalMatchAwards. Each path ends in
    // LevelUpCheck, either directly or through the award window's endCallback.
    this.resultview.effectCallback = () => 
    {
      // 共通のアワード取得処理
      if( Singleton<GameStateManager>.Instance.SpecialMatchAwards != null && Singleton<GameStateManager>.Instance.SpecialMatchAwards.Count > 0  ) {      
        this.awardView.SetAwardWindow( Singleton<GameStateManager>.Instance.SpecialMatchAwards, () => { this.awardView.StartScale(); } );
        this.awardView.endCallback = () => { this.resultview.LevelUpCheck(); };

        // 報酬走査済み
        Singleton<GameStateManager>.Instance.SpecialMatchAwards = null;
      }
      // 通常マッチ
      else if( NormalMatchAwards != null && NormalMatchAwards.Length > 0 ) {
          // Looks up the normal match to find its team. If the lookup fails, the awards are not
          // shown and NormalMatchAwards stays set.
          var normalMatchData = DataBase.ManagerBase<DataBase.NormalMatches, DataBase.NormalMatchData>.Get(Singleton<GameStateManager>.Instance.NormalMatchId);
          if( normalMatchData != null ) {
            var matchAward = new List<AwardDataWithLevel>();
            foreach (AwardData award in NormalMatchAwards) {
              // Each award is copied unchanged except for level, which is fixed at 1.
              matchAward.Add( new AwardDataWithLevel {
                    player_id = award.player_id,
                    item_id = award.item_id,
                    cnt = award.cnt,
                    inventory_type = award.inventory_type,
                    inventory_id = award.inventory_id,
                    level = 1
              });
            }
            // Goes from the match to its NormalMatchTeams row to get original_team_id for the
            // award window.
            var normalTeam = DataBase.ManagerBase<DataBase.NormalMatchTeams, DataBase.NormalMatchTeamData>.Get(normalMatchData.normal_match_team_id);
            this.awardView.SetAwardWindowInNormalMatch( normalTeam.original_team_id, matchAward, () => { this.awardView.StartScale(); } );
            this.awardView.endCallback = () => { this.resultview.LevelUpCheck(); };

            // 報酬走査済み
            NormalMatchAwards = null;
          }
          else {
            Debug.LogError("チームIDが分からない、有り得ない");
            this.resultview.LevelUpCheck();
          }
      }
      else {
        this.resultview.LevelUpCheck();
      }
    };
    
    // バックキーで終了処理
    Singleton<GameStateManager>.Instance.CallBackAndroidKey = CloseResultView;

    // Fades in from the screen that Start hid at load.
    Singleton<FadeManager>.Instance.FadeIn( 0.5f, null, false, true );
  }


  /// <summary>
  /// Same global reset as CloseResultView, but with no skip checks and no fade. The raid result
  /// properties are kept, so the following Initialize can open RaidResultView.
  /// </summary>
  public void ShowRaidResultView()
  {
    Singleton<GrandMenuManager>.Instance.BackCallback  = null;
    TextureManager.ClearFaceTextures();
    ResultView.IsLevelUpCheck = false;
    GameDecisions.GameDecision.Clear();
    Singleton<GameStateManager>.Instance.SaveMatchResponse = null;
    Singleton<GrandMenuManager>.Instance.SetCostPointInfo();
    TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.NotMatch;
    Singleton<GameStateManager>.Instance.ResetCurrentTeamData();

    this.resultview.gameObject.SetActive( false );

    var message = new MessageSpecialMatchGet(( Message _response ) =>
                                             {
                                               this.SpecialMatchGet = _response as MessageSpecialMatchGet;
                                               StartCoroutine( Initialize() );
                                               return true;
                                             }, null);
    message.Send();
  }

  /// <summary>
  /// Runs after the first view is in place. The back key reaches the current view only when no
  /// transition is running. The screen centers on currentView once the fade-in completes.
  /// </summary>
  private void OnInitialized()
  {
    Singleton<GrandMenuManager>.Instance.BackCallback  = () => { 
      if( isMove == false ) {
        this.currentView.Back(); 
      }
    };
    Singleton<FadeManager>.Instance.FadeIn( 1.0f, () => {
      this.centerOnChild.CenterOn( currentView.transform );
    }, false,true );
  }

  /// <summary>
  /// Set as the Android back-key handler by ShowResultView. Each press peels off one layer: the
  /// award window, then the playing effect, then an open popup, and only then leaves the result.
  /// For example, with an open popup the first press closes it and the second starts the exit.
  /// </summary>
  public void CloseResultView()
  {
    // 最終結果報酬がまだ走査されてない場合にスキップする
    if(this.awardView.m_isCreateEnd) {
      this.awardView.OnClickButton();
      return;
    }

    // 表示エフェクト再生中だったらとりあえずスキップ
    if(this.resultview.m_effect.gameObject.activeSelf) {
      this.resultview.OnSkipEffet();
      return;
    }

    // ポップアップ表示中ならポップアップを終了する
    if(this.resultview.PopuOpenCheck()) {
      this.resultview.ClosePopup();
      return;
    }

    // Clears the match-wide state so that Initialize and later screens don't see the finished
    // match.
    Singleton<GrandMenuManager>.Instance.BackCallback  = null;
    TextureManager.ClearFaceTextures();
    ResultView.IsLevelUpCheck = false;
    GameDecisions.GameDecision.Clear();
    Singleton<GameStateManager>.Instance.SaveMatchResponse = null;
    Singleton<GrandMenuManager>.Instance.SetCostPointInfo();
    TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.NotMatch;
    Singleton<GameStateManager>.Instance.ResetCurrentTeamData();

    // The hide and the data request wait for the fade-out. Initialize then leads to OnInitialized,
    // which fades back in.
    Singleton<FadeManager>.Instance.FadeOut( 0.5f, () => {
      this.resultview.gameObject.SetActive( false );

      var message = new MessageSpecialMatchGet(( Message _response ) =>
                                               {
                                                 this.SpecialMatchGet = _response as MessageSpecialMatchGet;
                                                 StartCoroutine( Initialize() );
                                                 return true;
                                               }, null);
      message.Send();

    }, false,true );
  }

  // 各地ビューの配置を設定する関数
  public void SetViewPosition( MatchViewBase _view, float _direction )
  {
    // 横方向にのみサイズ計算
    _view.transform.localPosition = ( Vector3.right * this.rootPanel.width * _direction ) + ( Vector3.right * matchMain.clipOffset.x );
  }

  // 指定したビューを移動（前へ）
  public void NextView<T>() where T : MatchViewBase
  {
    // With _direction 1.0 the target is placed one panel width to the right of the current clip
    // offset; PrevView uses -1.0 for the left. For example, width 640 and clipOffset.x 1280 give x
    // 1920 before the slide.
    if( isMove == true ) return;
    // Picks the first view that casts to T, so a subclass of T also matches.
    var nextView = views.FirstOrDefault<MatchViewBase>( n => ( n as T ) != null );
    if( nextView != null ) {
      this.SetViewPosition( nextView, 1.0f );
    } 

    JumpView( nextView );
  }

  // 指定したビューを移動（後ろへ）
  public void PrevView<T>() where T : MatchViewBase
  {
    // Mirrors NextView but places the view one panel width to the left, so centering slides the
    // opposite way.
    if( isMove == true ) return;
    var nextView = views.FirstOrDefault<MatchViewBase>( n => ( n as T ) != null );
    if( nextView != null ) {
      this.SetViewPosition( nextView, -1.0f );
    }
    JumpView( nextView );
  }

  public T GetView<T>() where T : MatchViewBase
  {
    // Returns null during a transition, so callers must handle null as well as a missing view.
    if( isMove == true ) return null;
    return views.FirstOrDefault<MatchViewBase>( n => ( n as T ) != null ) as T;
  }

  public void JumpView( MatchViewBase _view )
  {
    var prev = currentView;
    // Does nothing during a move or when the target is already current. Otherwise isMove blocks
    // NextView, PrevView, GetView and SelectGroup until centering finishes.
    if(isMove!= true && _view != prev) {
      isMove= true;
      currentView = views.FirstOrDefault<MatchViewBase>( n => ( n == _view ) );
      // Replaces any earlier handler. When the slide finishes, the previous view is hidden and
      // moves are allowed again.
      this.centerOnChild.onFinished = () => {
        prev.gameObject.SetActive( false );
        isMove = false;
      };
      StartCoroutine( this.SetupView() );
    }
  }
  
  // 指定したアセットバンドルから指定した画像に差し替える
  private IEnumerator SetupTexture( string _path, string _file, UITexture _target )
  {
    // Each call adds its own loader component. In the callback, `bundle.Unload(false)` releases
    // the bundle but keeps the loaded texture, and the loader removes itself.
    var loader = gameObject.AddComponent<AssetBundleLoader>();
    yield return StartCoroutine( loader.Load( _path, ( AssetBundle bundle ) => {
      if( bundle == null ) return;
      // The asset name is the file name with ".png" appended. A missing asset leaves the target
      // texture unchanged.
      var texture = bundle.Load( _file + ".png" ) as Texture;
      if( texture ) _target.mainTexture = texture;
      bundle.Unload( false );
      Destroy( loader );
      loader = null;
    } ) );
  }

  public IEnumerator SetupBossBanner( UITexture _target )
  {
    // Reads SelectGroup.poster, so a group must be selected before this runs.
    yield return StartCoroutine( this.SetupTexture( "2DAssets/SpecialMatch", this.SelectGroup.poster, _target ) );
  }

  private IEnumerator SetupView()
  {
    
    // The loading indicator covers the current view's Setup. Centering starts only after Setup has
    // finished, and its onFinished ends the move.
    LoadingManager.Instance.ShortLoadingDraw( true );
    
    this.currentView.gameObject.SetActive( true );
    yield return StartCoroutine( this.currentView.Setup() );
    this.centerOnChild.CenterOn( this.currentView.transform );
    
    LoadingManager.Instance.DestroyForceObj();
  }

  // 試合結果用のデータセットアップ
  private void SetResultDraw()
  {   
    // Uses the first team in UserTeams as the team that played.
    var userData  = Singleton<GameStateManager>.Instance.User.Value;
    var userTeam = Singleton<GameStateManager>.Instance.UserTeams.Value[0];

    // The five starters are always listed. A bench slot is listed only when its ID differs from
    // NotExist.
    var ids = new List<int>();
    ids.Add(userTeam.user_player_id1);
    ids.Add(userTeam.user_player_id2);
    ids.Add(userTeam.user_player_id3);
    ids.Add(userTeam.user_player_id4);
    ids.Add(userTeam.user_player_id5);
    if (userTeam.user_player_id_bench1 != (int)UserPlayerData.eStatus.NotExist) { ids.Add(userTeam.user_player_id_bench1); }
    if (userTeam.user_player_id_bench2 != (int)UserPlayerData.eStatus.NotExist) { ids.Add(userTeam.user_player_id_bench2); }
    if (userTeam.user_player_id_bench3 != (int)UserPlayerData.eStatus.NotExist) { ids.Add(userTeam.user_player_id_bench3); }
    if (userTeam.user_player_id_bench4 != (int)UserPlayerData.eStatus.NotExist) { ids.Add(userTeam.user_player_id_bench4); }
    if (userTeam.user_player_id_bench5 != (int)UserPlayerData.eStatus.NotExist) { ids.Add(userTeam.user_player_id_bench5); }
    
    var statsData = new List<PlayerResultData>();
    // Rows follow team order. Every stats entry whose userPlayerId matches adds a row, so a player
    // with no stats entry gets no row.
    foreach( int userPlayerId in ids)
    {
      foreach( var stats in Singleton<GameStateManager>.Instance.Stats)
      {
        if(stats.userPlayerId == userPlayerId)
        {
          var info = new PlayerResultData();
          var userPlayerData = PlayerDataUtility.GetUserPlayerData(userPlayerId);
          info.name = DataBase.PlayerNames.ChangeFromPlayerId(userPlayerData.player_id);
          info.position = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(userPlayerData.player_id).position_id_main;
          info.time = stats.time;
          info.point = stats.pts;
          info.assist = stats.ast;
          info.block = stats.blk;
          info.rebound = stats.reb;
          info.steel = stats.stl;
          info.level = userPlayerData.level;
          info.rarity_id = userPlayerData.rarity_id;
          info.exp = userPlayerData.exp;  
          // Experience and level before the match come from the UserPlayers PrevValue snapshot,
          // beside the current values set above.
          info.exp_prev = PlayerDataUtility.GetUserPlayerData(Singleton<GameStateManager>.Instance.UserPlayers.PrevValue, userPlayerId).exp;
          info.level_prev = PlayerDataUtility.GetUserPlayerData(Singleton<GameStateManager>.Instance.UserPlayers.PrevValue, userPlayerId).level;

          statsData.Add(info);
        }
      }
    }

    var result = new ResultData();
    result.owner_nickname = userData.nickname;
    result.owner_team_data = DataBase.ManagerBase<DataBase.OriginalTeams, DataBase.OriginalTeamData>.Get( userData.original_team_id );
    result.owner_scores = Singleton<GameStateManager>.Instance.UserQuarterPoint;

    result.opponent_nickname = Singleton<GameStateManager>.Instance.OpponentUser.nickname;
    result.opponent_team_data = DataBase.ManagerBase<DataBase.OriginalTeams, DataBase.OriginalTeamData>.Get(Singleton<GameStateManager>.Instance.OpponentUser.original_team_id);
    result.opponent_scores = Singleton<GameStateManager>.Instance.OpponentQuarterPoint;

    result.match_name = DataBase.TextDataManagerBase<DataBase.SpecialMatchNames>.Change( Singleton<GameStateManager>.Instance.SpecialMatchId );
    // The result is always described as a single game in a single phase and category.
    result.max_games = 1;
    result.phase_number = 1;
    result.game_num = 1;
    result.category_num = 1;
    result.player_item_datas = statsData.ToArray();
    this.resultview.Setup( result );
  }

}

/// <summary>
/// Formats time spans with localized text and wraps text in campaign colour tags.
/// </summary>
public class MatchUtility
{
  // 残り時間の提示
  public static string GetTimeCount( TimeSpan _timespan )
  {
    string result = string.Empty;
    // Shows only the largest non-zero unit, truncated. For example, 1 day 5 hours gives the days
    // text with 1, 2 hours 40 minutes gives hours with 2, 30 seconds gives minutes with 0, and
    // zero or negative gives the end text.
    if( _timespan.TotalSeconds <= 0 ) {
      result = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_END" );
    }
    else if( _timespan.Days > 0 ) {
      result = string.Format( DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_COUNT_DAYS" ), _timespan.Days );
    }
    else if( _timespan.Hours > 0 ) {
      result = string.Format( DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_COUNT_HOURS" ), _timespan.Hours );
    }
    else {
      result = string.Format( DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_COUNT_MINUTE" ), _timespan.Minutes );
    }
    return result;
  }

  // この文字列メソッドを通せばカラー変更だけは反映されるようにしておく
  public static string GetCampaignColorString(string _body)
  {
    string resultStr = _body;
    // The colour comes from the CAMPAIGN_COLOR game constant. When that row is missing, the text
    // is returned without tags.
    var constantColor = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("CAMPAIGN_COLOR");
    if (constantColor != null)
    {
      // Builds NGUI colour markup, where "[value]" starts the colour and "[-]" ends it.
      string colo = string.Format("[{0}]", constantColor.stringValue);
      string endColor = "[-]";
      resultStr = colo + _body + endColor;
    }
    return resultStr;
  }

}
