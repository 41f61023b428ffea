/*
 * Drives the match result screen. Setup fills every result part and player row, then plays the win
 * or lose intro, or outside a match goes straight to the closing step. Effect tweens are sorted by
 * tweenGroup: the group for the outcome is retagged 0 and played first, closing tweens are tagged
 * closeId, and OnEffectCompleted moves from 0 to closeId before hiding the effect. Quest and
 * special-match scenes then invoke effectCallback. Other scenes check team and then player
 * level-ups, one popup at a time, each opened from the previous one's close event. The result BGM
 * waits until sound effects and popups are done.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataBase;
using Network;
using Popups;
using ResultItem;
using UI;
using UnityEngine;

/// <summary>
/// スコア表示用プレハブを管理する
/// </summary>
public class ResultView : MonoBehaviour
{
	#region const flags
	/// <summary>
	/// tweenGroup values on the effect's tweens: 1 marks win-only tweens, 2 lose-only ones, 10
	/// closing tweens and 20 closing tweens used only on a loss. Group 0 is the set being played
	/// while effect.tweenGroup is 0.
	/// </summary>
	private const int winGroupId = 1;
	private const int loseGroupId = 2;
	private const int closeId = 10;
    private const int loseCoverCloseId = 20;
	
	#endregion
	
    //===================
    // モーション関連
    //===================
    private List<int> playerLvUpCntList = new List<int>();

    /// <summary>
    /// 選手の表示プレハブ
    /// </summary>
    [Header("スタッツ表示部分に追加するプレハブ")]
    public GameObject m_PlayerItemPrefab;

    [Header("スクロールビュー")]
    public UIGrid m_grid;
    public UIScrollView m_scroll;

    /// <summary>
    /// 選手一覧(スクロールビューのヘッダ情報)
    /// </summary>
    [Header("スクロールビューのヘッダ")]
    public PlayerResultInfo m_headerItem;

    [SerializeField, Header("スタッツ表示用")]
    private StatsWindow m_statsWindow;

    public StatsWindow _StatsWindow { get { return m_statsWindow; } }

    [SerializeField, Header("チーム(ユーザー)レベルアップ用")]
    private TeamLevelUpPopup m_teamLvUpPopPrefab;

    /// <summary>
    /// Created by LevelUpCheck on a team level-up. Its close handler passes it to Destroy and
    /// clears this field.
    /// </summary>
    private TeamLevelUpPopup m_teamLvUpPopupObj;

    [SerializeField, Header("選手レベルアップ用")]
    private PlayerLevelUpPopup m_playerLvUpPopPrefab;

    /// <summary>
    /// Created on the first player level-up and reused for every later player popup.
    /// </summary>
    private PlayerLevelUpPopup m_playerLvUpPopObj;

    [SerializeField]
    private GameObject m_levelupPopupParentPanel;

    [SerializeField]
    private UIPlayTween effect;
    
    public UIPlayTween m_effect { get { return effect; } }
    
    [SerializeField]
    private UITexture ownLogo;
    
    [SerializeField]
    private UITexture oppLogo;

    [SerializeField, Header("勝利演出グループオブジェクト")]
    private GameObject WinOnlyGroup;
    
    /// <summary>
    /// Invoked by OnEffectCompleted in quest and special-match scenes, in place of the level-up
    /// checks.
    /// </summary>
    public System.Action effectCallback
    {
        get;
        set;
    }
    
    /// <summary>
    /// Index 0 is the header row, and player rows follow in data order.
    /// </summary>
    private List<PlayerResultInfo> m_playerItemList = null;
    /// <summary>
    /// Created on the first win effect, and after that only switched active or inactive.
    /// </summary>
    GameObject ResultEffect_Camera = null;
    
    void Start()
    {
        // The result BGM is started later by PlayBGM.
        SoundManager.Instance.StopBgm();
    }
    
    /// <summary>
    /// Filled by UserPlayerLevelUpCheck and read by PlayerLevelUp, so that check must run before
    /// any PlayerLevelUp call.
    /// </summary>
    Network.UserPlayerData[] beforeMember;
    Network.UserPlayerData[] afterMember;
    
    /// <summary>
    /// Static, so the flag outlives this view. While it is true, LevelUpCheck returns at once. It
    /// is set when the team popup or a player popup opens.
    /// </summary>
    static bool m_isLevelUpCheck = false;
    public static bool IsLevelUpCheck{
        get{
            return m_isLevelUpCheck;
        }
        set
        {
            m_isLevelUpCheck = value;
        }
    }
    /// <summary>
    /// Static. True while the stats window is showing, which keeps PopuOpenCheck true and holds
    /// back the BGM.
    /// </summary>
    public static bool IsStatsDraw
    { 
        get;
        set; 
    }

    public void Setup( ResultData data )
    {
        IsStatsDraw = false;
        // 勝敗の値を得る
        bool isWin = data.owner_scores.Sum() > data.opponent_scores.Sum();
        
        // レイヤーの修正
        TeamUtility.ChangeLayersChildlen( gameObject, LayerMask.LayerToName( gameObject.layer ) );
        
        // Passing true includes inactive parts.
        var scoreItems = GetComponentsInChildren<ResultItemBase>(true);
        foreach( var scoreItem in scoreItems )
        {
            scoreItem.Setup( data );
        }
        
        // The header goes in first so RepositionScrollView can skip index 0.
        m_playerItemList = new List<PlayerResultInfo>();
        m_playerItemList.Add( m_headerItem );
        for( int i = 0; i < data.player_item_datas.Length; i++ )
        {
            AddPlayerItem( data.player_item_datas[i], i );
        }
        
        RepositionScrollView();
        // Outside a match no intro plays. Setting the group to closeId makes OnEffectCompleted go
        // straight to its finishing branch: hide the effect, run the level-up checks and start the
        // BGM.
        if(!Singleton<GameStateManager>.Instance.IsInMatch)
        {
            effect.tweenGroup = closeId;
            OnEffectCompleted();
            return;
        }
        SoundManager.Instance.PlayJingle( isWin ? "205_match_win" : "206_match_loss", false );        
            
        // Cleared before the tweens start, so a later Setup takes the non-match path.
        Singleton<GameStateManager>.Instance.IsInMatch = false;
        SetupTween(isWin);
    }
    
    public void SetupWinTween()
    {
        // Fade alpha 0 lets Waitvisualization finish after one frame. Group 0 marks the intro
        // phase, which OnSkipEffet requires.
        Singleton<FadeManager>.Instance.mFadeSprite.alpha = 0;
        effect.tweenGroup = 0;
        SetupTween(true);
    }
    public void SetupLoseTween()
    {
        Singleton<FadeManager>.Instance.mFadeSprite.alpha = 0;
        effect.tweenGroup = 0;
        SetupTween(false);
    }
    
    public void SetupTween(bool _isWin)
    {
        // チームのエンブレムを作る
        if( null != Singleton<GameStateManager>.Instance.User.Value && null != Singleton<GameStateManager>.Instance.OpponentUser )
        {
            StartCoroutine(Singleton<CacheManager>.Instance.TeamLogo.LoadLogo(Singleton<GameStateManager>.Instance.User.Value.original_team_id, 256, (tex) => {
                this.ownLogo.mainTexture = tex;
            }));
            StartCoroutine(Singleton<CacheManager>.Instance.TeamLogo.LoadLogo(Singleton<GameStateManager>.Instance.OpponentUser.original_team_id, 256, (tex) => {
                this.oppLogo.mainTexture = tex;
            }));
        }
        // Every tween is disabled first, and each one with a nonzero group is reset and retagged.
        // Closing tweens (10 always, 20 only on a loss) become 10. The outcome's group (1 on a
        // win, 2 on a loss) becomes 0, so effect.Play runs it. Any other group is left as it is.
        // Non-closing tweens start transparent. Retagging is permanent, so a tween already at 0 is
        // skipped on a later call.
        var tweens = effect.GetComponentsInChildren<UITweener>(true);
        foreach( var tween in tweens )
        {
            tween.enabled = false;
            if( 0 != tween.tweenGroup )
            {
                tween.ResetToBeginning();
                if( (loseCoverCloseId == tween.tweenGroup && !_isWin) || closeId == tween.tweenGroup )
                {
                    tween.tweenGroup = closeId;
                }
                else
                {
                    if( (winGroupId == tween.tweenGroup && _isWin) || loseGroupId == tween.tweenGroup && !_isWin )
                    {
                        tween.tweenGroup = 0;
                    }
                    tween.enabled = false;
                    var widget = tween.GetComponent<UIWidget>();
                    if( null != widget )
                    {
                        widget.alpha = 0f;
                    }
                }
            }
        }
        // After the fade: a win creates the effect camera once under WinOnlyGroup or reactivates
        // it, while a loss hides it. Then the group-0 tweens play.
        StartCoroutine( Waitvisualization( () => {
                if( _isWin )
                {
                    if( null == ResultEffect_Camera )
                    {
                        ResultEffect_Camera = ResourceManager.Instance.LoadResultEffectCamera();
                        Utility.SetParent( ResultEffect_Camera, WinOnlyGroup.transform );
                        NGUITools.SetLayer( ResultEffect_Camera, this.gameObject.layer );
                        var camera = ResultEffect_Camera.GetComponent<Camera>();   
                        // The mask renders only this view's layer, for example layer 8 gives 1 <<
                        // 8 = 256.
                        if( null != camera )
			                camera.cullingMask = ( 1 << this.gameObject.layer );
                    }
                    else
                    {
                        ResultEffect_Camera.SetActive( true );
                    }
                }
                else
                {
                    if( null != ResultEffect_Camera)
                        ResultEffect_Camera.SetActive( false );
                }
                effect.Play( true );
              }
        ) );
    }
    
    public void OnSkipEffet()
    {
        // Skipping is possible only in the intro phase, while the group is 0.
        if( 0 != effect.tweenGroup )
            return;
        var tweens = effect.GetComponentsInChildren<UITweener>(true);
        foreach( var tween in tweens )
        {
            if( 0 == tween.tweenGroup )
            {
                // Clearing onFinished keeps the skipped tweens' completion callbacks from firing.
                // Sample(1f, true) jumps each tween to its end state.
                tween.onFinished.Clear();
                tween.ResetToBeginning();
                tween.Sample(1f, true);
                tween.enabled = false;
            }
        }
        // With the group still 0, this starts the closing phase.
        OnEffectCompleted();
    }
    
    
    IEnumerator Waitvisualization(System.Action _callback)
    {//fadeが見えなくなるまで待機。ムービーとかが見えてるときにエフェクトが終わることを防ぐ為
        // The wait lasts at least one frame and continues while the fade alpha is above 0.
        yield return 0; // 最低一回は待つ
        while( Singleton<FadeManager>.Instance.mFadeSprite.alpha > 0 )
            yield return 0;
        
        if( null != _callback )
            _callback();
        else
        {
            yield break;
        }
    }
    
    public void OnEffectCompleted()
    {
        // Works in two phases. A call during the intro (group 0) switches to closeId, plays the
        // closing tweens and returns. Any other call hides the effect and runs the follow-up.
        if( 0 == effect.tweenGroup )
        {
            effect.tweenGroup = closeId;
            effect.Play( true );
            return;
        }
        effect.gameObject.SetActive(false);
        if( Singleton<GameStateManager>.Instance.Scene == GameScene.Quest || Singleton<GameStateManager>.Instance.Scene == GameScene.SpecialMatch )
        {
            if(effectCallback != null)
            {
                effectCallback();
            }
        }
        else if(Singleton<GameStateManager>.Instance.IsFinishTutorial)
        {
            // Reached only outside quest and special-match scenes, and only after the tutorial is
            // finished.
            LevelUpCheck();
        }
        // While the tutorial is unfinished, the match tutorial is shown when the quarter number is
        // 3.
        if( Singleton<GameStateManager>.Instance.CurrentQuaterNumber == 3 && !Singleton<GameStateManager>.Instance.IsFinishTutorial)
        {
            Singleton<TutorialManager>.Instance.ShowMatchTutorial();
        }
        
        StartCoroutine( PlayBGM() );
    }
    
    /// <summary>
    /// 選手のスコアリスト
    /// </summary>
    /// <param name='data'>
    /// 選手の結果データ
    /// </param>
    /// <param name='idx'>
    /// 選手の並び順
    /// </param>
    private void AddPlayerItem( PlayerResultData data, int idx )
    {
        // 選手一覧にプレハブを追加していく
        GameObject item = Instantiate( m_PlayerItemPrefab ) as GameObject;
        // Parented before Setup, because PlayerResultInfo.Setup copies the parent's layer to the
        // row.
        item.transform.parent = m_grid.transform;
        item.transform.localScale = Vector3.one;
        // The 40 * idx height is only a starting point; RepositionScrollView lets the grid lay the
        // rows out.
        item.transform.localPosition = new Vector3( 0f, 40 * idx, 0f );
        item.name = "PlayerItem" + idx;

        // スコアを設定する
        var playerItem = item.GetComponent<PlayerResultInfo>();
        // Even indices (0, 2, 4, and so on) switch their background sprite.
        playerItem.Setup( data, ( ( idx % 2 ) == 0 ) );


        // リストに登録
        m_playerItemList.Add( playerItem );
    }
    
    // スクロールビューの幅を表示する選手数に合わせて変化させる
    private void RepositionScrollView()
    {
        m_grid.Reposition();
        m_scroll.ResetPosition();
        // Count minus the header is the number of player rows. With 7 or fewer, each row is moved
        // back to the origin, and then the grid and scroll view are laid out again.
        if( ( m_playerItemList.Count - 1 ) <= 7 )
        {
            for( int i = 1; i < m_playerItemList.Count; i++)
            {
                m_playerItemList[i].transform.localPosition = new Vector3( 0f, 0f, 0f);
            }
            m_grid.Reposition();
            m_scroll.ResetPosition();
        }
    }
    
    /// <summary>
    /// プレイバイプレイが表示される
    /// </summary>
    public void ShowPlayByPlay()
    {
        // プレイバイプレイを表示する
        if(Singleton<GameStateManager>.Instance.IsFinishTutorial)
        {
            // Fades out over 0.5 seconds, clears the Android back-key handler, then changes scene.
            Singleton<FadeManager>.Instance.FadeOut( 0.5f, () => {
                Singleton<GameStateManager>.Instance.CallBackAndroidKey = null;
                Singleton<GameStateManager>.Instance.GotoScene( GameScene.PlayByPlay, false );
            }, isMovieSkip: true );
        }
    }
    
    #region Button CallBack Functions
    public void GotoNextGame()
    {
    }
    
    /// <summary>
    /// スタッツウィンドウを表示する
    /// </summary>
    public void ShowStatus()
    {
        if(Singleton<GameStateManager>.Instance.IsFinishTutorial)
        {
            // While true, the BGM keeps waiting, and ClosePopup closes the stats window before any
            // other popup.
            IsStatsDraw = true;
            ExpWindowAlpha( 0f, false );
            m_statsWindow.Active = true;
            // Once Open calls back, a reverse-animation callback is registered. It undoes these
            // steps: clears the flag, restores the experience window and deactivates the stats
            // window.
            m_statsWindow.Open( ()=>
                               {
            m_statsWindow.OnAnimReverse( () =>
                                        {IsStatsDraw = false;
                ExpWindowAlpha( 1f, true );
                m_statsWindow.Active = false;});
            } );
        }
    }
    
    /// <summary>
    /// BGM再生待機
    /// </summary>
    IEnumerator PlayBGM()
    {
        yield return 0; // 最低一回は待つ
        // Waits at least one frame, then for as long as any sound effect plays or a popup is open,
        // so the looped result BGM does not overlap them.
        while( SoundManager.Instance.IsPlaySe || PopuOpenCheck() )
        {
            yield return 0; // 最低一回は待つ
        }

        Debug.LogWarning( "PlayEnd" );
        SoundManager.Instance.PlayBgm( "108_match_result", true );
        yield return true;
    }

    /// <summary>
    /// ポップアップが開いているか
    /// true：開いている
    /// false：開いていない
    /// </summary>
    /// <returns></returns>
    public bool PopuOpenCheck()
    {
        // ステータス表示中
        if(IsStatsDraw)
        {
            return true;
        }

        // チームレベルアップポップアップ
        if(m_teamLvUpPopupObj != null && m_teamLvUpPopupObj.IsOpened)
        {
            return true;
        }

        // 選手レベルアップポップアップ
        if(m_playerLvUpPopObj != null && m_playerLvUpPopObj.IsOpened)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 遷移用カバーが押された際の処理
    /// </summary>
    public void ClosePopup()
    {
        // ステータス画面が開いている
        if(IsStatsDraw)
        {
            // ステータス画面の閉じるアニメーションを再生
            _StatsWindow.OnAnimReverse( () =>
                                                    {
                IsStatsDraw = false;
                ExpWindowAlpha( 1f, true );
                m_statsWindow.Active = false;
            });
        }
        else if(m_teamLvUpPopupObj != null)
        {
            // チームレベルアップポップアップが開いている
            if(m_teamLvUpPopupObj.IsOpened)
            {
                // ポップアップを閉じる。
                m_teamLvUpPopupObj.Close();
            }
            else if(m_playerLvUpPopObj != null && m_playerLvUpPopObj.IsOpened)
            {
                // If the team popup exists but is closed, an open player popup is closed instead.
                m_playerLvUpPopObj.Close();
            }
        }
        else if(m_playerLvUpPopObj != null && m_playerLvUpPopObj.IsOpened)
        {
            // 選手レベルアップポップアップが開いている。
            // ポップアップを閉じる
            m_playerLvUpPopObj.Close();
        }
    }

    /// <summary>
    /// ユーザーのレベルが上がったかどうかを調べる
    /// </summary>
    public void LevelUpCheck()
    {
        // Once a level-up popup has been opened, further checks return here.
        if(IsLevelUpCheck)
        {
            return;
        }

        // レベルアップしているかどうかをみる
        var beforeUserData = new UserData();
        // Copies of the previous and current user data are compared and passed to the popup.
        beforeUserData.CopyFrom( Singleton<GameStateManager>.Instance.User.PrevValue );
        var afterUserData = new UserData();
        afterUserData.CopyFrom( Singleton<GameStateManager>.Instance.User.Value );
        if( beforeUserData.level != afterUserData.level )
        {
            // チームレベルアップ用ポップアップがなかったら作る
            if( null == m_teamLvUpPopupObj )
            {
                m_teamLvUpPopupObj = Instantiate( m_teamLvUpPopPrefab ) as TeamLevelUpPopup;
                // 親を設定する
                m_teamLvUpPopupObj.transform.parent = m_levelupPopupParentPanel.transform;
                // 座標移動
                m_teamLvUpPopupObj.transform.localPosition = new Vector3( 0f, 0f, 0f );
                // スケール変更
                m_teamLvUpPopupObj.transform.localScale = new Vector3( 1f, 1f, 1f );

                // Anchors the popup's White Shadow sprite to the UIRoot object above the parent
                // panel.
                var whiteShadow = m_teamLvUpPopupObj.transform.FindChild("White Shadow").GetComponent<UISprite>();
                var root = m_levelupPopupParentPanel.GetComponentInParent<UIRoot>();
                UIRect frame = whiteShadow.GetComponent<UIRect>();
                frame.SetAnchor( root.gameObject );
            }
            // レイヤーの修正
            TeamUtility.ChangeLayersChildlen( m_teamLvUpPopupObj.transform.parent.gameObject, LayerMask.LayerToName( m_teamLvUpPopupObj.transform.parent.parent.gameObject.layer ) );
            
            // ポップアップをロックしてレベルアップのチェック用の処理をセットしてからポップアップを開く
            IsLevelUpCheck = true;

            ExpWindowAlpha( 0, false );
            // On close the popup is destroyed and the player check runs, so the team popup always
            // comes before player popups.
            m_teamLvUpPopupObj.OnClose += (isPositive) =>
            {
                Destroy( m_teamLvUpPopupObj );
                m_teamLvUpPopupObj = null;
                UserPlayerLevelUpCheck();
            };
            
            // チームレベルアップ演出なしバージョン改
            m_teamLvUpPopupObj.Open( beforeUserData, afterUserData, true );   
            // Called after Open has received both copies.
            Singleton<GameStateManager>.Instance.User.UpdateData( afterUserData );
            return;
        }
        // Without a team level-up, the window is hidden and the player check starts directly.
        ExpWindowAlpha( 0, false );
        UserPlayerLevelUpCheck();
    }

    /// <summary>
    /// ユーザーレベルアップポップ画面を閉じる
    /// </summary>
    public void TeamLevelupClose()
    {
        // Expects the team popup to exist.
        if(m_teamLvUpPopupObj.IsOpened)
        {
            m_teamLvUpPopupObj.Close();
        }
    }

    /// <summary>
    /// 選手レベルアップポップ画面を閉じる
    /// </summary>
    public void UserPlayerLevelupClose()
    {
        if(m_playerLvUpPopObj.IsOpened)
        {
            m_playerLvUpPopObj.Close();
        }
    }

    /// <summary>
    /// 選手がレベルアップしているか
    /// </summary>
    public void UserPlayerLevelUpCheck()
    {
        // Only the first team is checked. The before and after arrays are matched by player id.
        beforeMember =  SearchPlayerId( Singleton<GameStateManager>.Instance.UserTeams.Value[0], true );
        afterMember = SearchPlayerId( Singleton<GameStateManager>.Instance.UserTeams.Value[0], false );
        PlayerLevelUp();
        return;
    }

    /// <summary>
    /// 選手レベルアップポップアップが閉じられたら次の選手を確認する
    /// </summary>
    /// <param name="isPositive"></param>
    public void NextCheck( bool isPositive )
    {
        // Unsubscribed before recursing, so each opening adds one handler and each close triggers
        // one check.
        m_playerLvUpPopObj.OnClose -= NextCheck;
        PlayerLevelUp();
    }
    
    public void ExpWindowAlpha( float in_alpha, bool in_isEnable )
    {
        // FindChild searches only direct children for ExpWindow. GetComponentsInChildren is called
        // without true, so only active widgets and colliders change. Colliders are turned off so
        // hidden buttons cannot be pressed.
        var goExpWindow = transform.FindChild( "ExpWindow" ).gameObject;

        // 画像の透明度を変更
        foreach( var uiWidget in goExpWindow.GetComponentsInChildren<UIWidget>() )
        {
            uiWidget.alpha = in_alpha;
        }
        
        // ボタンの使用允許を変更
        foreach( var collider in goExpWindow.GetComponentsInChildren<BoxCollider>() )
        {
            collider.enabled = in_isEnable;
        }
    }

    /// <summary>
    /// 選手のレベルアップ確認再帰処理
    /// </summary>
    public void PlayerLevelUp()
    {
        // Local, so it is false on each call. The method returns after opening one popup, so the
        // viewport and anchor setup runs for every popup shown.
        bool layerIsSet = false;
        for(int i = 0; i < afterMember.Length; i++)
        {
            var afterData = afterMember[i];
            // Matched by user_player_id, and members missing from the previous data are skipped.
            int beforeIdx = System.Array.FindIndex( beforeMember, b => b.user_player_id == afterData.user_player_id );
            if( beforeIdx < 0 )
                continue;
            var beforeData = beforeMember[beforeIdx];
            // Finds the first member not yet shown whose level changed.
            if( !playerLvUpCntList.Contains( afterData.user_player_id )
                && afterData.level != beforeData.level)
            {
                // 選手レベルアップ用ポップアップがなかったら作る
                if( null == m_playerLvUpPopObj )
                {
                    m_playerLvUpPopObj = Instantiate( m_playerLvUpPopPrefab ) as PlayerLevelUpPopup;
                    // 親を設定する
                    m_playerLvUpPopObj.transform.parent = m_levelupPopupParentPanel.transform;
                    // 座標移動
                    m_playerLvUpPopObj.transform.localPosition = new Vector3( 0f, 0f, 0f );
                    // スケール変更
                    m_playerLvUpPopObj.transform.localScale = new Vector3( 1f, 1f, 1f );
                    // レイヤーの修正
                    TeamUtility.ChangeLayersChildlen( m_playerLvUpPopObj.transform.parent.gameObject, LayerMask.LayerToName( m_playerLvUpPopObj.transform.parent.parent.gameObject.layer ) );

                    m_playerLvUpPopObj.TitleType = PlayerPopupTitle.LevelUp;
                }

                m_playerLvUpPopObj.OnClose += NextCheck;
                playerLvUpCntList.Add( afterData.user_player_id );
                // True only for the first player popup when no team popup opened before it, since
                // IsLevelUpCheck is still false at that point.
                bool isLeagueLevelup = !IsLevelUpCheck && playerLvUpCntList.Count == 1;
                m_playerLvUpPopObj.Open( beforeData, afterData, isLeagueLevelup, closeId );

                if(!layerIsSet)
                {
                    var uiViewPort = m_playerLvUpPopObj.GetComponentInChildren<UIViewport>();
                    uiViewPort.sourceCamera = gameObject.GetComponentInChildren<Camera>();
                    var whiteShadow = m_playerLvUpPopObj.transform.FindChild("White Shadow").GetComponent<UISprite>();
                    var root = m_levelupPopupParentPanel.GetComponentInParent<UIRoot>();
                    UIRect frame = whiteShadow.GetComponent<UIRect>();
                    frame.SetAnchor( root.gameObject );
                    layerIsSet = true;
                }
                // One popup per call; NextCheck brings the next member when this popup closes.
                IsLevelUpCheck = true;
                return;
            }
        }
        
        // Reached when no unshown level-up remains. The list is cleared only when its count equals
        // the number of members, and the experience window is shown again.
        if( playerLvUpCntList.Count == afterMember.Length)
        {
            playerLvUpCntList.Clear();
        }
        ExpWindowAlpha( 1, true );
    }

    /// <summary>
    /// チームに所属する選手のデータを取得する。
    /// </summary>
    /// <returns>The player data.</returns>
    /// <param name="in_teamData">In team data.</param>
    /// <param name="in_isPrevData">前のゲームデータの選手かどうか</param>
    public UserPlayerData[] SearchPlayerId(UserTeamData in_teamData, bool in_isPrevData)
    {
        // Picks the current or the previous player list.
        UserPlayerData[] in_playerDatas = (!in_isPrevData) ? Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray() :
                                                                Singleton<GameStateManager>.Instance.UserPlayers.PrevValue.ToArray(); 

        // チームから選手IDを取得する
        int[] playerIds = TeamUtility.GetTeamMemberArray(in_teamData, UserTeamCategory.All);
        
        List<UserPlayerData> returnData = new List<UserPlayerData>();

        // 選手一人ずつ確認する
        for ( int i = 0; i < playerIds.Length; i++)
        {
            int cnt = 0;
            // CheckPlayerId gives an index, or -1 when the id has no data, and such ids are
            // skipped. The result follows the team's id order.
            if( (cnt = TeamUtility.CheckPlayerId(playerIds[i], in_playerDatas) ) != -1 )
            {
                 returnData.Add(in_playerDatas[cnt]);               
            }
        }
        return returnData.ToArray();
    }
    #endregion
}
