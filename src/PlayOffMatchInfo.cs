/*
 * Fills the play-off match page with the game number, the user's and opponent's rank, record,
 * winning rate and point difference, and the match points before, spent and after the game.
 * SetMatchInfo writes every label from the schedule, the phase result and the user and opponent
 * held by GameStateManager, then removes the loading screen. While the scene shows the match,
 * Update keeps calling SetCostLabel, which rewrites the current and remaining points only when the
 * user's match_point differs from the cached m_MatchPoint.
 */
using DataBase;
using Network;

/** 試合のいちを出すページの情報 */
public class PlayOffMatchInfo : MatchInfoBase
{
    //////////////////////////////////////////////////
    // 変数
    /////////////////////////////////////////////////

    [UnityEngine.Header( "---- 追加項目(シーン管理) ----" )]
    // シーン状態
    [UnityEngine.SerializeField] PlayOffScene m_SceneState;

    [UnityEngine.SerializeField]
    [UnityEngine.Header( "---- 追加項目(大会情報) ----" )]
    // スケジュール情報
    private UILabel m_Phase;

    [UnityEngine.SerializeField] private UILabel m_Category;

    [UnityEngine.SerializeField] private UILabel m_MatchNum;

    [UnityEngine.Header( "---- 追加項目(ユーザー) ----" )]
    // ユーザー情報
    [UnityEngine.SerializeField] private UILabel m_UserRanking;

    [UnityEngine.SerializeField] private UILabel m_UserRecord;

    [UnityEngine.SerializeField] private UILabel m_UserPercentage;

    [UnityEngine.SerializeField] private UILabel m_UserPointDiff;

    [UnityEngine.Header( "---- 追加項目(相手) ----" )]
    // あいてチーム情報
    [UnityEngine.SerializeField] private UILabel m_OpponentRanking;

    [UnityEngine.SerializeField] private UILabel m_OpponentRecord;

    [UnityEngine.SerializeField] private UILabel m_OpponentPercentage;

    [UnityEngine.SerializeField] private UILabel m_OpponentPointDiff;

    [UnityEngine.SerializeField]
    [UnityEngine.Header( "---- 追加項目(コスト情報) ----" )]
    // コスト情報
    private UILabel m_CurrentCost;

    [UnityEngine.SerializeField] private UILabel m_CurrentCostValue;

    [UnityEngine.SerializeField] private UILabel m_NeedCost;

    [UnityEngine.SerializeField] private UILabel m_NeedCostValue;

    [UnityEngine.SerializeField] private UILabel m_AfterCost;

    [UnityEngine.SerializeField] private UILabel m_AfterCostValue;

    // コスト管理用
    private int m_MatchPointCost;

    /// <summary>
    /// Last match_point written to the labels; -1 means nothing is cached yet, so the next
    /// SetCostLabel rewrites them.
    /// </summary>
    private int m_MatchPoint = -1;

    //////////////////////////////////////////////////
    // 関数
    /////////////////////////////////////////////////

    public override void Start()
    {
        base.Start();
    }
    
    public override void Update()
    {
        base.Update();

        // Polled every frame, but SetCostLabel only touches the labels when the point value has
        // changed.
        if( m_SceneState.Show == PlayOffScene.ShowType.Match )
        {
            // コスト情報の更新を行う
            SetCostLabel();
        }
    }

    /** 試合情報にデータをセットする */
    public void SetMatchInfo( ChampionshipCurrentScheduleData _schedule, ChampionshipPhaseScheduleData _phase )
    {
        var pResult = _phase.user_result;

        // ユーザー情報&と対戦相手情報
        var userData      = GameStateManager.Instance.User.Value;
        var opponentUser = GameStateManager.Instance.OpponentUser;

        // ゲームスケジュール
        if( pResult != null )
        {
            // The game number is wins plus losses plus one, so 2 wins and 1 loss give the 4th
            // game.
            m_MatchNum.text = string.Format( TextDataManagerBase<TextResources>.Change( "COMMON_WHAT_ORDINAL_GAME_NUMBER_SLASH" ), pResult.win + pResult.lose + 1 ) + "/" + 1;
        }

        // ユーザー情報
        SetUserInfo( userData );

        // Without a phase result, the user's rank, record, rate and point-difference labels keep
        // whatever text they had.
        if( pResult != null )
        {
            // Rank 0 means the user has no place, so the out-of-rank text is shown instead of a
            // number.
            if( pResult.rank != 0 )
            {
                m_UserRanking.text = pResult.rank.ToString() + TextDataManagerBase<TextResources>.Change( "COMMON_PLACE" );
            }
            else
            {
                m_UserRanking.text = TextDataManagerBase<TextResources>.Change( "CHAMPIONSHIP_RANK_ORDER_RANK_OUTSIDE" );
            }

            m_UserRecord.text = PlayerDataUtility.GetRecordText( pResult.win, pResult.lose );
            m_UserPercentage.text = PlayerDataUtility.GetWinningPercentageText( pResult.win, pResult.lose );
            m_UserPointDiff.text = PlayerDataUtility.GetPointDiffText( pResult.goal_diff );
        }

        SetOppUserInfo( opponentUser );

        if( opponentUser.rank != 0 )
        {
            m_OpponentRanking.text = opponentUser.rank.ToString() + TextDataManagerBase<TextResources>.Change( "COMMON_PLACE" );
        }
        else
        {
            m_OpponentRanking.text = TextDataManagerBase<TextResources>.Change( "CHAMPIONSHIP_RANK_ORDER_RANK_OUTSIDE" );
        }

        m_OpponentRecord.text = PlayerDataUtility.GetRecordText( opponentUser.win, opponentUser.lose );
        m_OpponentPercentage.text = PlayerDataUtility.GetWinningPercentageText( opponentUser.win, opponentUser.lose );
        m_OpponentPointDiff.text = PlayerDataUtility.GetPointDiffText( opponentUser.goal_diff );

        // コスト情報
        m_MatchPoint = -1;
        m_CurrentCost.text = TextDataManagerBase<TextResources>.Change( "COMMON_GAME_COST_BEFORE" );
        m_CurrentCostValue.text = userData.match_point.ToString();

        m_NeedCost.text = TextDataManagerBase<TextResources>.Change( "COMMON_CONSUME_GAME_COST" );
        m_NeedCostValue.text = _schedule.match_point_cost.ToString();

        m_AfterCost.text = TextDataManagerBase<TextResources>.Change( "COMMON_GAME_COST_AFTER" );
        // This value is not clamped and can be negative: 3 points minus a cost of 5 gives -2.
        // SetCostLabel then replaces it with the clamped figure.
        m_AfterCostValue.text = ( userData.match_point - _schedule.match_point_cost ).ToString();

        m_MatchPointCost = _schedule.match_point_cost;

        SetCostLabel();

        // Runs last so the loading screen is removed only after every label has been filled.
        LoadingManager.mIgnoreDestroy = false;
        LoadingManager.Instance.DestroyObj();
    }

    // コスト情報ラベルを更新
    public void SetCostLabel()
    {
        var userData = GameStateManager.Instance.User.Value;

        // Compares against the cache so that the per-frame call from Update writes text only when
        // the user's points change.
        if( m_MatchPoint != userData.match_point )
        {
            m_MatchPoint = userData.match_point;
            m_CurrentCostValue.text = m_MatchPoint.ToString();

            int pointsAfter = m_MatchPoint - m_MatchPointCost;

            // Remaining points never show below zero, so 3 points with a cost of 5 display 0.
            if( pointsAfter < 0 )
            {
                pointsAfter = 0;
            }

            m_AfterCostValue.text = pointsAfter.ToString();
        }
    }
}
