/*
 * Shows the two sides of a match: the player's panel and the opponent's panel slide in from
 * opposite screen edges, then the VS label fades in. Start places both panels and hooks the end of
 * the player's tween; MoveStart rewinds and plays both tweens. When the player's tween finishes
 * the state moves to Vs, and Update raises the label's alpha until it reaches 1, which sets End.
 * Callers poll CheckMoveEnd to learn that the sequence is over, and fill the labels and logos
 * through SetUserInfo and SetOppUserInfo.
 */
using UnityEngine;
using DataBase;
using Network;

public class MatchInfoBase : MonoBehaviour
{
    /// <summary>
    /// Sequence state that only moves forward, Start to Vs to End; only InitInfoPosition and
    /// ResetMoveInfo put it back to Start.
    /// </summary>
    enum DrawState
    {
        Start = 0,      // 起動時
        Vs,             // VS表示
        End,            // 終了
    };
    [SerializeField, Header("--- InfoState ---")]
    private DrawState m_State = DrawState.Start;     // 状態取得

    // ------------------------------------------------------
    //  チーム情報
    // ------------------------------------------------------
    [Header("--- 見出し ---")]
    public UILabel      m_Title;                     // タイトル

    [Header("--- ユーザー情報 ---")]
    public TweenPosition m_UserSet;                  // 移動設定
    public UILabel       m_UserTeamName;             // チーム名
    public UILabel      m_UserName;                 // ユーザー名
    public UILabel      m_UserLevel;                // レベル
    public UISprite     m_UserLogo;                 // チームロゴ
    public UISprite     m_UserBgLogo;               // チームロゴ背景

    // ------------------------------------------------------
    //  対戦相手情報
    // ------------------------------------------------------
    [Header("--- 対戦相手情報 ---")]
    public TweenPosition m_OpponentSet;             // 移動設定
    public UILabel      m_OpponentTeamName;         // チーム名
    public UILabel      m_OpponentName;             // ユーザー名
    public UILabel      m_OpponentLevel;            // レベル
    public UISprite     m_OpponentLogo;             // チームロゴ
    public UISprite     m_OpponentBgLogo;           // チームロゴ背景

    // ------------------------------------------------------
    //  VS情報
    // ------------------------------------------------------
    [Header("--- VS関連 ---")]
    public UILabel      m_VsLabel;                  // VSの表示

    /// <summary>
    /// Current VS label alpha, kept here so each frame adds to it; it runs from 0 up to 1, and can
    /// end a little above 1 because the last step is added whole.
    /// </summary>
    [SerializeField]
    private float       m_Alpha = 0.0f;             // VS透明度

    /// <summary>
    /// 開始
    /// </summary>
    public virtual void Start()
    {
        Debug.Log("<color=lime>MatchInfoWindow</color>");

        // 情報位置を初期化する
        InitInfoPosition();
        // Only the player's tween reports its end, so the VS phase begins when that tween
        // finishes, whatever the opponent's tween is doing.
        m_UserSet.SetOnFinished(OnMoveEndCallback);
    }

    // 更新
    public virtual void Update()
    {
        // VS表示する
        if (m_State == DrawState.Vs)
        {
            DrawVsLavelAlpha();
        }
    }

    //! 対戦情報の位置を設定する
    public void InitInfoPosition()
    {
        // Screen.width / 2 is integer division done before the conversion to float, e.g. a width
        // of 1081 gives 540, not 540.5.
        float setScreenHalfWidth = Screen.width / 2;

        m_UserSet.gameObject.transform.localPosition = new Vector3(setScreenHalfWidth, 0.0f, 0.0f);
        // Records the off-screen spot as the tween's from value, so ResetToBeginning in
        // ResetMoveInfo sends the panel back there.
        m_UserSet.SetStartToCurrentValue();

        // The opponent starts on the opposite side, at minus half the width.
        m_OpponentSet.gameObject.transform.localPosition = new Vector3(-setScreenHalfWidth, 0.0f, 0.0f);
        m_OpponentSet.SetStartToCurrentValue();

        m_State = DrawState.Start;
    }

    //! 移動を開始する
    public void MoveStart()
    {
        // Rewinding the state, the tweens and the alpha before playing lets a repeat call replay
        // the whole slide-in and fade from the start.
        ResetMoveInfo();
        ResetVsAlpha();
        m_UserSet.PlayForward();
        m_OpponentSet.PlayForward();
    }

    //! 移動終了時に呼ばれる
    public void OnMoveEndCallback()
    {
        // VSを表示する
        if (m_State == DrawState.Start)
        {
            // The guard keeps a late tween end from moving the state back from End to Vs.
            m_State = DrawState.Vs;
        }
    }

    //! Vsアルファ表示
    void DrawVsLavelAlpha()
    {
        if (m_Alpha >= 1.0f)
        {
            return;
        }

        // Frame-rate independent fade: with m_AlphaSpeed at 2.0 the label goes from 0 to 1 in
        // about 0.5 s, e.g. at 60 fps each frame adds about 0.033.
        m_Alpha += m_AlphaSpeed * Time.deltaTime;
        m_VsLabel.alpha = m_Alpha;
        // Reaching 1 ends the sequence, which stops Update from calling this method and makes
        // CheckMoveEnd return true.
        if (m_Alpha >= 1.0f)
        {
            m_State = DrawState.End;
        }
    }

    //! 状態がエンドか判定する
    public bool CheckMoveEnd()
    {
        return m_State == DrawState.End;
    }

    //! 情報を初期化する
    public void ResetMoveInfo()
    {
        m_State = DrawState.Start;
        m_UserSet.ResetToBeginning();
        m_OpponentSet.ResetToBeginning();
    }

    //! Vsのアルファを初期化する
    public void ResetVsAlpha()
    {
        m_Alpha = 0.0f;
        m_VsLabel.alpha = 0.0f;
    }

    //! ユーザー情報を設定する
    public void SetUserInfo(UserData _user)
    {
        m_UserTeamName.text         = TextDataManagerBase<OriginalTeamNames>.Change(_user.original_team_id);
        m_UserName.text             = _user.nickname;
        // The level text is the localized COMMON_LV prefix with the level number appended after
        // it.
        m_UserLevel.text            = TextDataManagerBase<TextResources>.Change("COMMON_LV") + _user.level;
        // The logo and its background both use the same team_logo_id, looked up in the team master
        // by original_team_id.
        m_UserLogo.spriteName       = ManagerBase<OriginalTeams, OriginalTeamData>.Get(_user.original_team_id).team_logo_id;
        m_UserBgLogo.spriteName     = ManagerBase<OriginalTeams, OriginalTeamData>.Get(_user.original_team_id).team_logo_id;
    }

    //! 対戦相手のユーザー情報を設定する
    public void SetOppUserInfo(OpponentUserData _oppUser)
    {
        m_OpponentTeamName.text = TextDataManagerBase<OriginalTeamNames>.Change(_oppUser.original_team_id);
        m_OpponentName.text     = _oppUser.nickname;
        m_OpponentLevel.text    = TextDataManagerBase<TextResources>.Change("COMMON_LV") + _oppUser.level;
        m_OpponentLogo.spriteName   = ManagerBase<OriginalTeams, OriginalTeamData>.Get(_oppUser.original_team_id).team_logo_id;
        m_OpponentBgLogo.spriteName = ManagerBase<OriginalTeams, OriginalTeamData>.Get(_oppUser.original_team_id).team_logo_id;
    }

    /// <summary>
    /// Fade rate in alpha units per second; a higher value shortens the VS fade.
    /// </summary>
    public float m_AlphaSpeed = 2.0f;       // アルファ速度
}
