/*
 * Training result screen. It snapshots the player and team before and after training, counts the
 * score and gained experience up on labels, animates the experience bar through any level-ups,
 * then shows level-up popups. OnInitialize fills the before and after data in one of three cases:
 * tutorial not finished, mini game interrupted, or a server reply. Each case ends in
 * StartTransition, which runs TransitionStatusCoroutine once. The coroutine advances ShowStep
 * through the Step phases. A click switches the bar animation into skip mode, and a click once all
 * phases are complete returns to player select.
 */
using DataBase;
using System;
using System.Collections;
using UnityEngine;
using Extension.DataBase;
using Scene.Personal;

namespace Training
{
    [SelectionBase]
    public sealed class ResultView : AbstractView
    {
        /// <summary>
        /// Phases in the order TransitionStatusCoroutine sets them. IsFinished is true only at
        /// AllComplete.
        /// </summary>
        public enum Step
        {
            None = 0,
            ShowAnimation,
            ShowAnimationComplete,
            ScoreCountup,
            ScoreCountupComplete,
            AcquireExpCountup,
            AcquireExpCountupComplete,
            AllComplete,
        }

        //ユーザー
        private Network.UserPlayerData m_beforePlayer;
        private Network.UserPlayerData m_afterPlayer;
        /// <summary>
        /// Created lazily, so it is never null on read. The setter copies into the existing
        /// instance instead of storing the argument, so BeforePlayer and AfterPlayer stay separate
        /// objects even when set from the same source. Setting null resets the field, and the next
        /// read creates a fresh empty instance.
        /// </summary>
        private Network.UserPlayerData BeforePlayer
        {
            get 
            {
                if (m_beforePlayer == null) { m_beforePlayer = new Network.UserPlayerData(); }
                return m_beforePlayer;
            }
            set
            {
                if (value == null) { m_beforePlayer = value; return; }
                BeforePlayer.CopyFrom(value);
            }
        }
        private Network.UserPlayerData AfterPlayer
        {
            get 
            {
                if (m_afterPlayer == null) { m_afterPlayer = new Network.UserPlayerData(); }
                return m_afterPlayer;
            }
            set
            {
                if (value == null) { m_afterPlayer = value; return; }
                AfterPlayer.CopyFrom(value);
            }
        }

        //チーム
        private Network.UserData m_beforeUser;
        private Network.UserData m_afterUser;
        /// <summary>
        /// Same lazy-create and copy-in pattern as the player snapshots, for the team's user data.
        /// </summary>
        private Network.UserData BeforeUser
        {
            get
            {
                if (m_beforeUser == null) { m_beforeUser = new Network.UserData(); }
                return m_beforeUser;
            }
            set
            {
                if (value == null) { m_beforeUser = value; return; }
                BeforeUser.CopyFrom(value);
            }
        }
        private Network.UserData AfterUser
        {
            get
            {
                if (m_afterUser == null) { m_afterUser = new Network.UserData(); }
                return m_afterUser;
            }
            set
            {
                if (value == null) { m_afterUser = value; return; }
                AfterUser.CopyFrom(value); 
            }
        }
        

        /// <summary>
        /// Serialized so the current phase can be watched in the inspector. It is changed only
        /// through ShowStep.
        /// </summary>
        [Header("★ パラメータ")]
        [SerializeField]
        Step m_showState;
        public Step ShowStep
        {
            get 
            { 
                return m_showState; 
            }
            private set 
            {
                m_showState = value;
            }
        }

        /// <summary>
        /// Targets for the two countups, set in OnInitialize before StartTransition.
        /// </summary>
        int m_scoreValue = 0;
        int m_acquireExpValue = 0;

        [Header("★ UI")]
        [SerializeField]
        private PlayerWindow m_playerWindow;
        public PlayerWindow PlayerWindow
        {
            get { return m_playerWindow; }
        }
        [SerializeField]
        private ParameterIntLabel m_score;
        public ParameterIntLabel Score
        {
            get { return m_score; }
        }
        [SerializeField]
        private ParameterIntLabel m_acquireExp;
        public ParameterIntLabel AcquireExp
        {
            get { return m_acquireExp; }
        }
        [SerializeField]
        private GameObject m_levelupLight;
        [SerializeField]
        private UIPlayTween PlayTween;
        
        //スキップフラグ
        bool m_clicked = false;
        //スキップモードフラグ
        bool m_skip = false;
        /// <summary>
        /// UIの状態遷移を行う
        /// </summary>
        IEnumerator m_transitionCoroutine;
        /// <summary>
        /// スコアテキストのカウントアップ演出 / 完了秒数
        /// </summary>
        [SerializeField]
        float m_scoreShowCompletionSeconds = 1.0f;
        /// <summary>
        /// 獲得経験値テキストのカウントアップ演出 / 完了秒数
        /// </summary>
        [SerializeField]
        float m_acquireExpShowCompletionSeconds = 1.0f;
        /// <summary>
        /// 経験値バー演出の時間の倍率
        /// </summary>
        [Header("Level Up Animation"), Range(0.1f, 5f)]
        [SerializeField]
        float m_barAnimationMagnitude = 1.25f;

        /// <summary>
        /// 演出終了したか
        /// </summary>
        public bool IsFinished { get { return ShowStep == Step.AllComplete; } }

        /// <summary>
        /// The first click sets m_clicked, which stays pending until the experience bar loop
        /// consumes it and switches to skip mode. Once finished, a click leaves for player select.
        /// </summary>
        void OnClick()
        {
            Debug.Log("<color=gray>ResultView: クリック</color>");

            if (!m_clicked)
            {
                Debug.Log("<color=gray>Skip!</color>");
                m_clicked = true;
            }
            if (IsFinished)
            {
                GoToPlayerSelect();
            }
        }
        public sealed override ViewType PreviousView { get { return ViewType.PlayerSelect; } }
        public override string Title { get { return TextDataManagerBase<TextResources>.Change(Scene.Personal.ActiveMethod.GetLabel()); } }

        protected override void OnInitialize()
        {
            // Without personal training data, the view tears itself down and stops here.
            if (Scene == null || Scene.Personal == null) { Debug.LogWarning("<color=yellow>個人練習データが初期化されていません </color>"); Uninitialize(); return; }

            //子孫キャラの移動TweenをUIの位置に初期化する
            var components = GetComponentsInChildren<TweenPosition>(true);
            foreach(var com in components)
            {
                // Child tweens are put back at their from positions, so the entry animation starts
                // from the same place each time.
                com.transform.localPosition = com.from;
            }

            Scene.Background.IsWhiteShadowVisible = true;

            ShowStep = Step.None;
            SetUnknownValues(true);
            // The window is first set up from the pre-training snapshot. The bar animation later
            // moves it toward AfterPlayer.
            BeforePlayer = Scene.Personal.SelectedPlayer;

            //選手ウィンドウの設定
            this.PlayerWindow.Setup(this.BeforePlayer);

            if(!Singleton<GameStateManager>.Instance.IsFinishTutorial)
            {
                // Tutorial not finished: before and after both come from the selected player, with
                // the before copy reset to level 1 and no experience. The whole of exp_total then
                // counts as gained; for example, exp_total 350 gives m_acquireExpValue 350.
                Network.UserPlayerData player_clone = Scene.Personal.SelectedPlayer;
                AfterPlayer = player_clone;
                BeforePlayer = player_clone;
                BeforePlayer.level = 1;
                BeforePlayer.exp = 0;
                BeforePlayer.exp_total = 0;
                Debug.Log("<color=gray>" + BeforePlayer + "\n" + AfterPlayer + "</color>");

                m_scoreValue = Scene.Personal.MiniGame.Score;
                m_acquireExpValue = AfterPlayer.exp_total - BeforePlayer.exp_total;
                StartTransition();
            }
            else
            {
                //ミニゲームの状態により処理を分ける
                if (Scene.Personal.MiniGame.IsInterrupted)
                {
                    Debug.Log("<color=gray>ミニゲームは中断されました</color>");
                    var stateMan = Singleton<GameStateManager>.Instance;
                    // Interrupted game: before and after are filled from the same current user and
                    // selected player, so the two snapshots share one source.
                    BeforeUser = AfterUser = stateMan.User.Value;

                    Network.UserPlayerData player_clone = Scene.Personal.SelectedPlayer;
                    AfterPlayer = player_clone;
                    BeforePlayer = player_clone;

                    m_scoreValue = Scene.Personal.MiniGame.Score;
                    m_acquireExpValue = AfterPlayer.exp_total - BeforePlayer.exp_total;
                    StartTransition();
                }
                else
                {
                    // Normal end: the result comes from a server call, and everything below,
                    // including StartTransition, runs only in its callback.
                    Scene.Personal.MiniGame.CommunicateEndTraining(delegate(Network.MessageTrainingSavePersonalTraining message) {
                        var stateMan = Singleton<GameStateManager>.Instance;
                        // BeforeUser must be read before UpdateData overwrites the stored user,
                        // and BeforePlayer before SelectedPlayer is replaced. Otherwise before and
                        // after would match.
                        BeforeUser = stateMan.User.Value;
                        AfterUser = message.User;

                        stateMan.User.UpdateData(message.User);

                        BeforePlayer = Scene.Personal.SelectedPlayer;
                        AfterPlayer = message.UserPlayer;

                        PlayerDataUtility.UpdateToList(AfterPlayer, stateMan.UserPlayers.Value);
                        Scene.Personal.SelectedPlayer = message.UserPlayer;
                        // A player at max level is cleared from the selection.
                        if (AfterPlayer.IsLevelMax()) { Scene.Personal.SelectedPlayer = null; }
                        Debug.Log("<color=gray>" + BeforePlayer + "\n" + AfterPlayer + "</color>");

                        m_scoreValue = message.Score;
                        m_acquireExpValue = AfterPlayer.exp_total - BeforePlayer.exp_total;
                        StartTransition();
                    });
                }
            }
            //カウンターに変更されたイベントを登録
            Score.Countup.OnChangeCurrentValue += CountupScoreValue;
            // Both countup handlers are registered after the branches. In the synchronous branches
            // the coroutine has only run to its first yield by now, before any countup starts.
            AcquireExp.Countup.OnChangeCurrentValue += CountupAcquireExpValue;
        }

        protected override void OnUninitialize()
        {
            // Resets the flags and phase, so a later initialization starts without skip mode.
            m_clicked = m_skip = false;
            ShowStep = Step.None;

            Score.Countup.OnChangeCurrentValue -= CountupScoreValue;
            AcquireExp.Countup.OnChangeCurrentValue -= CountupAcquireExpValue;            
        }

        void CountupScoreValue(int from, int to)
        {
            Score.Value = to;
        }

        void CountupAcquireExpValue(int from, int to)
        {
            AcquireExp.Value = to;
        }

        /// <summary>
        /// 演出を開始する
        /// </summary>
        bool StartTransition()
        {
            //既に演出中の場合は抜ける
            if (m_transitionCoroutine != null) { return false; }

            // The handle doubles as the running flag. It stays non-null until OnFinishTransition
            // clears it at the end, which blocks a second start.
            m_transitionCoroutine = TransitionStatusCoroutine();
            this.StartCoroutine(m_transitionCoroutine);
            // Plays the UIPlayTween forward alongside the coroutine.
            this.PlayTween.Play(true);

            return true;
        }
        /// <summary>
        /// 演出を中止する
        /// </summary>
        bool StopTransition()
        {
            //実行していない場合抜ける
            if (m_transitionCoroutine == null) { return false; }

            this.StopCoroutine(m_transitionCoroutine);
            return true;
        }
        void OnFinishTransition()
        {
            m_transitionCoroutine = null;
        }

        /// <summary>
        /// UIの状態遷移
        /// </summary>
        IEnumerator TransitionStatusCoroutine()
        {
            // The labels leave the unknown state, and both countups are stopped and zeroed before
            // counting begins.
            SetUnknownValues(false);

            Score.Countup.ForcedFinish();
            Score.Value = 0;
            AcquireExp.Countup.ForcedFinish();
            AcquireExp.Value = 0;

            ShowStep = Step.ShowAnimation;
            yield return null;

            if (!m_skip)
            {
                yield return new WaitForSeconds(0.5f);
            }

            //スコアのカウントアップ開始
            ShowStep = Step.ScoreCountup;
            yield return null;
            // Duration is 1 ms per point times m_scoreShowCompletionSeconds, capped at 0.5 s.
            // Score 300 with 1.0 gives 0.3 s, score 2000 gives 2.0 s capped to 0.5 s, and a score
            // of 0 gives 0 s.
            float sec = m_scoreValue * 0.001f;
            float scoreCountupDuration = Mathf.Min(0.5f, m_scoreShowCompletionSeconds * sec);
            Score.SetValueToCountup(m_scoreValue, scoreCountupDuration, delegate(int from, int to) {
                Score.Value = to;
            });
            // Waits frame by frame until the countup ends before moving on.
            while (Score.Countup.IsRunning) { yield return null; }

            //経験値獲得のカウントアップ開始
            ShowStep = Step.AcquireExpCountup;
            yield return null;
            // Same rule for experience: 1 ms per point times m_acquireExpShowCompletionSeconds, at
            // most 0.5 s.
            float nextExpCountupDur = m_acquireExpValue * 0.001f;
            float expCountupDuration = Mathf.Min(0.5f, m_acquireExpShowCompletionSeconds * nextExpCountupDur);
            AcquireExp.SetValueToCountup(m_acquireExpValue, expCountupDuration, delegate(int from, int to) {
                AcquireExp.Value = to;
            });
            while (AcquireExp.Countup.IsRunning) { yield return null; }

            ShowStep = Step.AcquireExpCountupComplete;
            yield return null;
            // Fixed pauses are dropped once skip mode is on.
            if (!m_skip)
            {
                yield return new WaitForSeconds(0.2f);
            }

            yield return StartCoroutine(AddExpToPlayerCoroutine());

            if (!m_skip)
            {
                yield return new WaitForSeconds(0.2f);
            }

            // The jingle goes with the first level-up popup shown. If the team popup plays it, the
            // player popup is passed false.
            bool levelupJingle = true;
            if (BeforeUser.level < AfterUser.level)
            {
                Scene.ShowTeamLevelUpPopup(BeforeUser, AfterUser, levelupJingle);
                levelupJingle = false;

                // Each popup is waited out before the next step, so the team popup always comes
                // before the player one.
                while (Scene.IsShowingTeamLevelUpPopup) { yield return null; }
            }

            if(BeforePlayer.level < AfterPlayer.level)
            {
                Scene.ShowPlayerLevelUpPopup(BeforePlayer, AfterPlayer, levelupJingle);

                while (Scene.IsShowingPlayerLevelUpPopup) { yield return null; }
            }
            if (!Singleton<GameStateManager>.Instance.IsFinishTutorial)
            {
                Singleton<TutorialManager>.Instance.ShowTrainingTutorial();
            }

            // AllComplete makes IsFinished true, so the next click returns to player select.
            // Clearing the handle allows a new start.
            ShowStep = Step.AllComplete;
            OnFinishTransition();
        }

        private IEnumerator AddExpToPlayerCoroutine()
        {
            // Works on a separate instance, so BeforePlayer itself is not changed while the bar
            // animates.
            var tmpPlayer = new Network.UserPlayerData();
            tmpPlayer.CopyFrom(BeforePlayer);

            int expTotalFrom = BeforePlayer.exp_total;
            int expTotalTo = AfterPlayer.exp_total;

            // expForNextLv is the experience the current level requires. expTotalForCurrentLv sums
            // the requirements of the levels below it, which is the total at which the current
            // level began. For example, level 3 with level 1 needing 100 and level 2 needing 150
            // gives 250.
            int expForNextLv = PlayerLevels.Get(tmpPlayer.level, tmpPlayer.rarity_id).exp;
            int expTotalForCurrentLv = 0;
            if (1 < tmpPlayer.level)
            {
                for (int i = 1; i < tmpPlayer.level; i++)
                {
                    expTotalForCurrentLv += PlayerLevels.Get(i, tmpPlayer.rarity_id).exp;
                }
            }

            float seconds = 0f;
            // Duration is the gained experience measured in current-level requirements, times
            // m_barAnimationMagnitude. Gaining 300 with 200 needed gives 1.5 × 1.25 = 1.875 s. No
            // gain gives 0, and the first frame jumps straight to the target.
            float totalSeconds = (expTotalTo - expTotalFrom) / (float)expForNextLv;
            totalSeconds *= m_barAnimationMagnitude;
            int expTotalCurrent = expTotalFrom;
            int expDelta = 0;
            int expTotalPrev = 0;
            while (true)
            {
                if (m_clicked)
                {
                    // A click scales elapsed and total time by 0.1. This keeps the progress ratio
                    // but cuts the remaining time to a tenth, and skip mode drops the later waits.
                    seconds *= 0.1f;
                    totalSeconds *= 0.1f;
                    m_skip = true;
                    m_clicked = false;
                }
                // Guards the division when the duration is 0 or less.
                float timeProgress = 0f < totalSeconds ? seconds / totalSeconds : 0;

                expTotalPrev = expTotalCurrent;
                if(totalSeconds <= seconds)
                {
                    expTotalCurrent = expTotalTo;
                }
                else
                {
                    // Eased so the bar slows toward the end. expDelta is this frame's growth, and
                    // it is added to the in-level exp.
                    expTotalCurrent = (int)Util.Lerp.EaseOutQuad(timeProgress, (float)expTotalFrom, (float)expTotalTo);
                }
                expDelta = expTotalCurrent - expTotalPrev;
                seconds += Time.deltaTime;

                tmpPlayer.exp_total = expTotalCurrent;
                tmpPlayer.exp += expDelta;
                PlayerWindow.CurrentExpValue = tmpPlayer.exp;

                // Level-up happens once in-level progress reaches the requirement. The total is
                // clamped to the level boundary, so the overshoot is counted as the next frame's
                // delta into the new level. For example, start 250, need 200 and eased value 460
                // give 210 ≥ 200, so the total is clamped to 450.
                if (expForNextLv <= expTotalCurrent - expTotalForCurrentLv) //レベルアップ!
                {
                    expTotalCurrent = expTotalForCurrentLv + expForNextLv;

                    tmpPlayer.level++;
                    PlayerWindow.CurrentLevel.Value = tmpPlayer.level;
                    PlayerWindow.CurrentExp.Value = tmpPlayer.exp;

                    float lightDuration = 0.25f;
                    if (m_levelupLight != null)
                    {
                        m_levelupLight.SetActive(true);
                        var tweens = m_levelupLight.GetComponents<UITweener>();
                        foreach (var t in tweens)
                        {
                            t.ResetToBeginning();
                            t.duration = lightDuration;
                            t.enabled = true;
                        }
                    }

                    if (!m_skip)
                    {
                        yield return new WaitForSeconds(lightDuration);
                    }

                    // Below max level, the boundary and requirement advance to the next level and
                    // in-level exp restarts from 0. At max level they stay as they are.
                    if (tmpPlayer.level != Rarities.Get(tmpPlayer.rarity_id).max_level)
                    {
                        expTotalForCurrentLv += expForNextLv;
                        expForNextLv = PlayerLevels.Get(tmpPlayer.level, tmpPlayer.rarity_id).exp;

                        tmpPlayer.exp = 0;
                        tmpPlayer.exp_total = expTotalForCurrentLv + expForNextLv;
                    }

                    PlayerWindow.Change(tmpPlayer, 0.2f);
                }

                // The loop ends only when the working total equals AfterPlayer's exp_total.
                if (tmpPlayer.exp_total == AfterPlayer.exp_total) { break; } //最後まで到達した

                yield return null;
            }

            // A final setup from AfterPlayer makes the window end on the reported state, whatever
            // the animation reached.
            PlayerWindow.Setup(AfterPlayer);//念のためセットアップ
        }

        void SetUnknownValues(bool flag)
        {
            // Sets the unknown display on both labels together.
            Score.IsUnknown = AcquireExp.IsUnknown = flag;
        }
        
        void GoToPlayerSelect()
        {
            Debug.Log("<color=gray>選手選択へ戻る</color>");
            // Turns the grand menu back on and switches the scene to PreviousView, which is
            // PlayerSelect.
            Singleton<GrandMenuManager>.Instance.SetAllActive(true);
            Scene.ActiveViewType = PreviousView;
        }
    }
}
