/*
 * Drives a player detail view that slides in from the right while the scroll panel slides out to
 * the left, and back again on close. The controller is a plain serializable class, so its
 * coroutines run on the panel passed to the constructor, which is also where it looks for the
 * PlayerDetail and, when first needed, the SceneBackground. Open checks the IsOpened and
 * IsAnimating flags, raises Opening, shows a loading indicator while PlayerDetail.Init runs, plays
 * the appear tweens, waits the same duration and then raises Opened. Close mirrors this with
 * Closing, the disappear tweens and Closed.
 */
using UnityEngine;
using System.Collections;
using Network;
using DataBase;

[System.Serializable]
public class PlayerDetailController
{
    public bool IsOpened { get; private set; }  //!< 表示されているか
    public bool IsAnimating { get; private set; }   //!< アニメーション中か

    public UIPanel Panel { get; private set; }  //!< スクロールパネル

    /// <summary>
    /// Looked up among the children of the panel's parent on first access and cached; while none is
    /// found the search repeats on every access and null is returned.
    /// </summary>
    public SceneBackground Backgronud
    {
        get
        {
            if (m_background == null)
            {
                m_background = Panel.transform.parent.GetComponentInChildren<SceneBackground>();
            }
            return m_background;
        }
    }

    private PlayerDetail PlayerDetail
    {
        get { return m_playerDetail; }
    }

    /// <summary>
    /// 開閉アニメーション時間（秒単位）
    /// </summary>
    public float AnimationDuration
    {
        get { return m_animationDuration; }
        set { m_animationDuration = value; }
    }

    private PlayerDetail m_playerDetail;    //!< 選手情報
    private SceneBackground m_background;    //!< 背景

    /// <summary>
    /// Alpha the accent sprite had before the appear fade, kept so the disappear fade can bring it
    /// back; set to 0 once that fade ends.
    /// </summary>
    float m_accentAlpha = 0;        //!< （ロード中に隠すための）元のアルファ値

    /// <summary>
    /// Used for every open and close tween and for the wait before Opened; a change through
    /// AnimationDuration applies from the next transition.
    /// </summary>
    [SerializeField, Tooltip("開閉アニメーションにかける時間（秒単位）")]
    private float m_animationDuration = 0.5f;   //!< アニメーション速度

    const float DefaultAnimationDuration = 0.5f;    //!< デフォルトのアニメーション時間（秒単位）

    /// <summary>
    /// 初期化
    /// </summary>
    ///<param name="parentPanel">親パネル</param>
    public PlayerDetailController(UIPanel parentPanel)
    {
        Panel = parentPanel;
        IsOpened = false;

        // 詳細を探す
        m_playerDetail = Utility.GetComponentInChildren<PlayerDetail>(Panel.transform.parent, true);

        // Without a PlayerDetail the controller stays inert: Open and Close return false and the
        // animation helpers return at once.
        if (m_playerDetail == null)
        {
            Debug.LogWarning("<color=yellow>PlayerDetail not found.</color>");
            return;
        }

        m_playerDetail.Reset();
    }

    // 開き始めたら通知
    public event OpeningDelegate Opening;
    public delegate void OpeningDelegate(PlayerDetailController sender, UserPlayerData userPlayer);

    // 開き終わったら通知
    public event OpenedDelegate Opened;
    public delegate void OpenedDelegate(PlayerDetailController sender, UserPlayerData userPlayer);

    // 閉じ始めたら通知
    public event ClosingDelegate Closing;
    public delegate void ClosingDelegate(PlayerDetailController sender);

    // 閉じ終わったら通知
    public event ClosedDelegate Closed;
    public delegate void ClosedDelegate(PlayerDetailController sender);

    // ValueChangedの役割
    protected virtual void OnOpening(UserPlayerData userPlayer)
    {
        // Each raiser checks for subscribers before invoking, so an event with no handlers is
        // skipped.
        if (Opening != null)
        {
            Opening(this, userPlayer);
        }
    }

    protected virtual void OnOpened(UserPlayerData userPlayer)
    {
        if (Opened != null)
        {
            Opened(this, userPlayer);
        }
    }

    protected virtual void OnClosing()
    {
        if (Closing != null)
        {
            Closing(this);
        }
    }

    protected virtual void OnClosed()
    {
        if (Closed != null)
        {
            Closed(this);
        }
    }

    /// <summary>
    /// 選手詳細を表示
    /// </summary>
    /// <param name="userPlayer">選手情報</param>
    /// <returns>成功したらtrue。失敗時はfalse</returns>
    [System.Obsolete("use Open(UserPlayerData,int) instead")]
    public bool Open(UserPlayerData userPlayer)
    {
        if (PlayerDetail == null)
        {
            return false;
        }

        // 表示中/アニメーション中はダメ
        if (IsOpened || IsAnimating)
        {
            // Rejecting while open or animating keeps two open or close sequences from
            // overlapping; a false return means nothing started and no event fired.
            return false;
        }

        // Opening is raised before loading begins, and true is returned as soon as the coroutine
        // is scheduled, not when the view has finished opening.
        OnOpening(userPlayer);

        PlayerDetail.NewIconActive = false;

        // アニメーション中
        IsAnimating = true;

        // The completion lambda sets IsOpened before clearing IsAnimating and only then raises
        // Opened, so handlers see the final state.
        Panel.StartCoroutine(OpenCoroutine(userPlayer, () =>
        {
            // 表示済
            IsOpened = true;
            // アニメーション終了
            IsAnimating = false;

            OnOpened(userPlayer);
        }));

        return true;
    }

    /// <summary>
    /// 選手詳細を表示
    /// </summary>
    /// <param name="userPlayer">選手情報</param>
    /// <param name="uniformTeamId">ユニフォームチームID</param>
    /// <returns>成功したらtrue。失敗時はfalse</returns>
    public bool Open(UserPlayerData userPlayer, int uniformTeamId)
    {
        if (PlayerDetail == null)
        {
            return false;
        }

        // 表示中/アニメーション中はダメ
        if (IsOpened || IsAnimating)
        {
            return false;
        }

        // Same sequence as the obsolete overload; only the coroutine differs, by handing the
        // uniform team on to Init.
        OnOpening(userPlayer);

        PlayerDetail.NewIconActive = false;

        // アニメーション中
        IsAnimating = true;

        Panel.StartCoroutine(OpenCoroutine(userPlayer, uniformTeamId, () =>
        {
            // 表示済
            IsOpened = true;
            // アニメーション終了
            IsAnimating = false;

            OnOpened(userPlayer);
        }));

        return true;
    }
    /// <summary>
    /// 表示（共通処理）
    /// </summary>
    /// <param name="userPlayer">選手情報</param>
    /// <param name="callback">選手情報を表示したら呼ばれる関数</param>
    [System.Obsolete("use OpenCoroutine(UserPlayerData,int,System.Action) instead")]
    IEnumerator OpenCoroutine(UserPlayerData userPlayer, System.Action callback)
    {
        // This path always passes true for the flag that the newer coroutine computes from the
        // uniform team.
        LoadingManager.Instance.ShortLoadingDraw(true);

        PlayerDetail.gameObject.SetActive(true);
        yield return Panel.StartCoroutine(PlayerDetail.Init((int)Panel.width,
                    ManagerBase<Players, PlayerData>.Get(userPlayer.player_id),
                    userPlayer,
                    true,
                    true));

        // The loading indicator is removed only after Init completes, so it covers the whole data
        // load.
        LoadingManager.Instance.DestroyObj();
        // 開きアニメーション
        RunAppearAnimation(m_animationDuration);
        // Waiting the tween duration makes the callback run about when the slide tweens end; the
        // tweens themselves are not awaited.
        yield return new WaitForSeconds(m_animationDuration);

        // コールバック
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// 表示（共通処理・ユニフォームチーム指定あり）
    /// </summary>
    /// <param name="userPlayer">選手情報</param>
    /// <param name="uniformTeamId">ユニフォームチームID</param>
    /// <param name="callback">選手情報を表示したら呼ばれる関数</param>
    IEnumerator OpenCoroutine(UserPlayerData userPlayer, int uniformTeamId, System.Action callback)
    {
        LoadingManager.Instance.ShortLoadingDraw(true);

        PlayerDetail.gameObject.SetActive(true);

        // Player master record; it may be null, which makes isOriginalTeam false.
        PlayerData player = ManagerBase<Players, PlayerData>.Get(userPlayer.player_id);

        // True only when the master record exists and its original team equals the uniform team,
        // e.g. master team 3 with uniform 3 gives true, with uniform 5 false.
        var isOriginalTeam = (player != null) && ((player.original_team_id == uniformTeamId));

        yield return Panel.StartCoroutine(PlayerDetail.Init((int)Panel.width,
                    player, 
                    userPlayer,
                    isOriginalTeam, // 風貌は選手マスタのチームで表示されるので、比較も選手マスタ同士で行う
                    true, uniformTeamId));

        LoadingManager.Instance.DestroyObj();

        // 開きアニメーション
        RunAppearAnimation(m_animationDuration);
        yield return new WaitForSeconds(m_animationDuration);

        // コールバック
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    /// <returns>成功したらtrue。失敗時はfalse</returns>
    public bool Close()
    {
        if (PlayerDetail == null)
        {
            return false;
        }

        // 閉じているか/アニメーション中はダメ
        if (!IsOpened || IsAnimating)
        {
            return false;
        }

        // Closing fires before the tweens start; Closed fires only from the disappear animation's
        // completion.
        OnClosing();

        IsAnimating = true;

        // 閉じアニメーション
        RunDisappearAnimation(m_animationDuration, () =>
        {
            // Reset runs after the detail has been hidden, then the flags are cleared in the same
            // order as on open, before Closed is raised.
            PlayerDetail.Reset();

            IsOpened = false;
            IsAnimating = false;

            OnClosed();
        });

        return true;
    }

    /// <summary>
    /// 出現アニメーション
    /// </summary>
    /// <param name="duration">アニメーションにかかる時間（単位：秒）</param>
    private void RunAppearAnimation(float duration)
    {
        if (PlayerDetail == null)
        {
            return;
        }

        // The panel's width, not the screen's, sets the slide distance for both the panel and the
        // detail.
        var screenWidth = Panel.width;

        // 綺麗な状態の背景を隠すおまじない
        var bg = Backgronud;
        if (bg != null)
        {
            var accent = bg.AccentSprite;
            // The accent's current alpha is saved, but the fade itself always runs from 1 to 0 and
            // then deactivates the accent object.
            m_accentAlpha = accent.alpha;
            TweenUtils.FadeTo(bg.AccentSprite, 1.0f, 0.0f, duration, UITweener.Method.Linear,
                () =>
            {
                accent.gameObject.SetActive(false);
            });
        }

        // 選手情報パネル左到達
        TweenUtils.MoveTo(Panel, Vector3.zero, Vector3.left * screenWidth, duration, UITweener.Method.EaseOut,
            () => { });

        // 選手情報右到達
        var playerDetailOldY = PlayerDetail.transform.localPosition.y;
        // Panel and detail move by the same distance with the same easing, e.g. for a width of 720
        // the panel goes from x 0 to -720 while the detail goes from x 720 to 0, keeping its
        // current y.
        var playerDetailInsideRight = new Vector3(screenWidth, playerDetailOldY);
        var playerDetailOutsideLeft = new Vector3(0.0f, playerDetailOldY);
        PlayerDetail.gameObject.SetActive(true);
        TweenUtils.MoveTo(PlayerDetail, playerDetailInsideRight, playerDetailOutsideLeft, duration, UITweener.Method.EaseOut, null);
    }

    /// <summary>
    /// 消失アニメーション
    /// </summary>
    /// <param name="duration">アニメーションにかかる時間（単位：秒）</param>
    /// <param name="callback">すべてのアニメーションが終わったら呼ばれる関数</param>
    private void RunDisappearAnimation(float duration, System.Action callback = null)
    {
        // An early return here also skips the callback; Close avoids that case by checking
        // PlayerDetail first.
        if (PlayerDetail == null)
        {
            return;
        }

        var screenWidth = Panel.width;

        // 汚い背景を見せるおまじない
        var bg = Backgronud;
        if (bg != null)
        {
            var accent = bg.AccentSprite;
            // The accent is reactivated before fading from 0 back to the saved alpha, undoing what
            // the appear animation did.
            accent.gameObject.SetActive(true);
            TweenUtils.FadeTo(accent, 0.0f, m_accentAlpha, duration, UITweener.Method.Linear,
                () =>
                {
                    m_accentAlpha = 0.0f;
                });
        }

        // 選手情報パネル右へ
        TweenUtils.MoveTo(Panel, Vector3.left * screenWidth, Vector3.zero, duration, UITweener.Method.EaseOut,
            () => { });

        // 選手情報右へ
        var playerDetailOldY = PlayerDetail.transform.localPosition.y;
        var playerDetailOutsideLeft = new Vector3(0.0f, playerDetailOldY);
        var playerDetailInsideRight = new Vector3(screenWidth, playerDetailOldY);
        // Only this tween's completion hides the detail and calls back, so the end of Close
        // follows the detail tween, not the panel or accent tweens.
        TweenUtils.MoveTo(PlayerDetail, playerDetailOutsideLeft, playerDetailInsideRight, duration, UITweener.Method.EaseOut, () =>
        {
            PlayerDetail.gameObject.SetActive(false);

            // 終了通知
            if (callback != null)
            {
                callback();
            }
        });
    }
}
