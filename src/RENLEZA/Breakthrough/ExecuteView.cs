/*
 * Plays a short 3D cutscene of a user player, shown as a "now" and a "before" model, for a limit
 * break or skill level-up, then hands over to the Result view. OnInitialize builds the stadium,
 * one ball and the keyed motion tables, then starts Init3D, which spawns the two player models and
 * loads the camera clips. Update waits until the measured frame rate reaches
 * CutSceneDefine.GetStableFrame() or ten seconds pass, then starts the state machine in
 * FixedUpdate. That machine runs START, SCENE_1 to SCENE_4 and FINISH, using mStep for sub-steps
 * and mTime for each state's duration. FINISH calls OnClickNext, which fades out, restores sound,
 * timeScale and downloads, and switches views.
 */
namespace RENLEZA.Breakthrough
{
    using Constant;
    using DataBase;

    using System.Collections;
    using System.Collections.Generic;
    using Util;

    using UnityEngine;

    /// <summary>
    /// Unity view driven by the AbstractView lifecycle: OnInitialize and OnUninitialize bracket its
    /// life, and Awake, FixedUpdate, Update and LateUpdate drive the cutscene frame by frame.
    /// </summary>
    public sealed class ExecuteView : AbstractView
    {

        /// <summary>
        /// State values for mCurrentState. STATE_NONE halts both the switch and the per-step motion
        /// updates in FixedUpdate. STATE_SCENE_FAIL_4 has no case of its own; the failed-skill-up
        /// ending is played inside STATE_SCENE_4 by swapping the sequence keys.
        /// </summary>
        private const int STATE_NONE = -1;
        private const int STATE_START = 0;
        private const int STATE_SCENE_1 = 1;
        private const int STATE_SCENE_2 = 2;
        private const int STATE_SCENE_3 = 3;
        private const int STATE_SCENE_4 = 4;
        private const int STATE_SCENE_FAIL_4 = 5;
        private const int STATE_FINISH = 10;

        /// <summary>
        /// Slots in mBasketPlayers and in the playerIds and shoesImageIds arrays. Slot 0 is a -1
        /// placeholder that CreatePlayers skips, so mBasketPlayers[0] is always null and every loop
        /// over the list null-checks.
        /// </summary>
        private const int PLAYER_INDEX_NOW = 1;
        private const int PLAYER_INDEX_BEFORE = 2;

        /// <summary>
        /// Keys into mTrainingSequenceDatas, two per scene (now player, before player). Keys 1 and
        /// 2 equal PLAYER_INDEX_NOW and PLAYER_INDEX_BEFORE, which is why GeneratePlayer's lookup
        /// by player index finds the scene-1 lists for the initial pose.
        /// </summary>
        private const int SEQUENCE_DATA_NOW_PLAYER_SCENE_1 = 1;
        private const int SEQUENCE_DATA_BEFORE_PLAYER_SCENE_1 = 2;
        private const int SEQUENCE_DATA_NOW_PLAYER_SCENE_2 = 3;
        private const int SEQUENCE_DATA_BEFORE_PLAYER_SCENE_2 = 4;
        private const int SEQUENCE_DATA_NOW_PLAYER_SCENE_3 = 5;
        private const int SEQUENCE_DATA_BEFORE_PLAYER_SCENE_3 = 6;
        private const int SEQUENCE_DATA_NOW_PLAYER_SCENE_4 = 7;
        private const int SEQUENCE_DATA_BEFORE_PLAYER_SCENE_4 = 8;
        private const int SEQUENCE_DATA_NOW_PLAYER_SCENE_FAIL_4 = 9;
        private const int SEQUENCE_DATA_BEFORE_PLAYER_SCENE_FAIL_4 = 10;

        /// <summary>
        /// Current state; the state machine stays idle at STATE_NONE until Update decides to call
        /// ChangeState(STATE_START).
        /// </summary>
        private int mCurrentState = STATE_NONE;

        /// <summary>
        /// State jumped to from STATE_START when both IsDebug and IsPart are set, skipping the
        /// fade-in and earlier scenes.
        /// </summary>
        [SerializeField]
        private int DebugState = STATE_SCENE_1;


        // カットシーン用客席生成位置
        [Header("Court")]
        [SerializeField]
        [Tooltip("")]
        private GameObject m_courtSpawn;

        /// <summary>
        /// Stadium instance created in OnInitialize, destroyed and cleared in OnUninitialize; its
        /// goal animator is handed to the ball on every initialisation.
        /// </summary>
        private DraftStadium m_stadium;

        /// <summary>
        /// Pivot for the scene-1 camera swing: it is placed and rotated by hand in scene 1 and
        /// reset to the origin by ChangeCameraClip for the clip-driven scenes.
        /// </summary>
        [SerializeField]
        private GameObject mCameraParent;

        /// <summary>
        /// Court camera; disabled in Awake and OnUninitialize, enabled in OnInitialize, and the
        /// owner of the Animation that plays the scene clips.
        /// </summary>
        [SerializeField]
        private Camera m_courtCamera;

        /// <summary>
        /// Seconds each scene runs, counted in fixed steps through mTime. Scene_4_Time ends scene 4
        /// for a limit break or a successful skill-up; Scene_5_Time ends it for a failed skill-up.
        /// </summary>
        [SerializeField]
        private float Scene_1_Time = 1.2f;

        [SerializeField]
        private float Scene_2_Time = 1.0f;

        [SerializeField]
        private float Scene_3_Time = 1.0f;

        [SerializeField]
        private float Scene_4_Time = 2.0f;

        /// <summary>
        /// Used only as the scene-4 end time for a failed skill-up, giving that outcome 4.0 s
        /// instead of 2.0 s with the default values.
        /// </summary>
        [SerializeField]
        private float Scene_5_Time = 4.0f;

        /// <summary>
        /// Spot lights selected by 1-based scene number in SetActiveSpotLight; scenes call it with
        /// 1 to 4, so at least four entries are needed.
        /// </summary>
        [SerializeField]
        private GameObject[] mSpotLights;

        /// <summary>
        /// Layer shown at STATE_FINISH step 0 and hidden on initialize and on debug replay.
        /// </summary>
        [SerializeField]
        private GameObject mLayerFinish;

        /// <summary>
        /// Layer shown at the start of scene 4, the scene in which the result labels play.
        /// </summary>
        [SerializeField]
        private GameObject mLayerProduction;

        /// <summary>
        /// Where scene 1 places the camera pivot before it starts rotating it.
        /// </summary>
        [Header("----- Debug Camera Parent -----")]
        [SerializeField]
        private Vector3 Scene_1_ParentPosition = new Vector3(0.0F, 1.0F, 7.0F);

        [SerializeField]
        private Vector3 Scene_1_ParentAngle = new Vector3(0.0F, 0.0F, 0.0F);

        /// <summary>
        /// Camera offset from the pivot in scene 1; LookAt keeps it aimed at the pivot while the
        /// pivot turns.
        /// </summary>
        [Header("----- Debug Camera -----")]
        [SerializeField]
        private Vector3 Scene_1_CameraPosition = new Vector3(0.0F, -0.5F, 3.5F);

        /// <summary>
        /// Degrees per second of the scene-1 swing; with 60 and Scene_1_Time 1.2 the pivot turns
        /// about 60 × 1.2 = 72 degrees before scene 2 starts.
        /// </summary>
        [SerializeField]
        private float Scene_1_Camera_Rotate_Speed = 60.0f;

        [SerializeField]
        private float Scene_1_CameraField = 40.0F;

        /// <summary>
        /// Seconds into scene 4 after which the result label tweens and sound effect start, once,
        /// guarded by mIsEffectStart.
        /// </summary>
        [Header("----- Effect -----")]
        [SerializeField]
        private float Label_Effect_Start_Time = 0.8f;

        /// <summary>
        /// Label sprites for each outcome; all three sets are hidden in OnInitialize, and only the
        /// set matching the subject and result is restarted by ResetTween in scene 4.
        /// </summary>
        [SerializeField]
        private UISprite[] mLimitBreakEffect = null;

        [SerializeField]
        private UISprite[] mSkillUpEffect = null;

        [SerializeField]
        private UISprite[] mSkillFailEffect = null;

        /// <summary>
        /// Set when the scene-4 labels have been started so they fire only once per run of that
        /// scene; reset at scene-4 step 0.
        /// </summary>
        private bool mIsEffectStart;

        /// <summary>
        /// Created only at the end of Init3D, so Update measures no frame rate until the 3D setup
        /// is done.
        /// </summary>
        private FTimer mTimer;

        /// <summary>
        /// Frames counted since mTimer last restarted; FPS = mFrameCount / elapsed seconds.
        /// </summary>
        private int mFrameCount;

        /// <summary>
        /// Seconds spent waiting for a stable frame rate; at 10 seconds the cutscene starts anyway.
        /// </summary>
        private float mOverTime;

        /// <summary>
        /// Once true, Update stops measuring and the state machine owns the flow; it is never
        /// cleared in this class, so the start happens once per view instance.
        /// </summary>
        private bool mIsStateStart;

        /// <summary>
        /// Players indexed by PLAYER_INDEX_*; filled by CreatePlayers, with slot 0 left null.
        /// </summary>
        private List<BasketPlayerObject> mBasketPlayers;

        private List<BasketBallObject> mBasketBalls;

        private AssetBundleLoader mAssetBundleLoader;

        /// <summary>
        /// Motion lists keyed by SEQUENCE_DATA_* constants, built once in OnInitialize by
        /// CreateSequenceData.
        /// </summary>
        private Dictionary<int, List<CutSceneSequenceData>> mTrainingSequenceDatas;

        /// <summary>
        /// Index into mBasketBalls; never assigned here, so it stays 0 and selects the single ball
        /// OnInitialize creates.
        /// </summary>
        private int mCurrentBallIndex;

        /// <summary>
        /// Sub-step inside the current state; 100 is a debug hold value that no state except scene
        /// 1 acts on, so those states freeze there.
        /// </summary>
        private int mStep;

        /// <summary>
        /// Seconds accumulated in the current state from fixed steps; cleared by ChangeState.
        /// </summary>
        private float mTime;

        /// <summary>
        /// Set at the end of Init3D; STATE_START waits on it so no scene runs before the players
        /// exist.
        /// </summary>
        private bool mIsFinishCreatePlayer;

        [Header("----- DEBUG -----")]
        [SerializeField]
        private GameObject mLayerDebugMenu;
        
        /// <summary>
        /// Switches Init3D to the first team's player, shows the debug menu layer, and enables
        /// IsPart, IsFailVersion and the finish hold.
        /// </summary>
        public bool IsDebug;

        /// <summary>
        /// With IsDebug, makes STATE_START jump to DebugState and holds each scene at step 100
        /// instead of chaining to the next.
        /// </summary>
        [SerializeField]
        private bool IsPart;

        /// <summary>
        /// With IsDebug, forces the failure motion lists in scene 4; the labels and end time still
        /// follow Model.IsSucceeded.
        /// </summary>
        [SerializeField]
        private bool IsFailVersion;

        // カメラクリップ名
        private string mCameraClipName;

        // カメラアニメーション
        private Animation mCameraAnimation;

        /// <summary>
        /// Identifies this view to the view manager as the Execute view.
        /// </summary>
        public override ViewType ViewType { get { return ViewType.Execute; } }


        //--------------------------------
        // AbstractView
        //--------------------------------
        private void Awake()
        {
            // Keeps the court camera off until OnInitialize enables it.
            m_courtCamera.gameObject.SetActive(false);

            // Downloads are paused for the cutscene. OnClickNext resumes them when it leaves.
            Singleton<GameStateManager>.Instance.PauseAssetBundleDownloader();
        }

        protected override void OnInitialize()
        {
            // Blacks the screen at once; STATE_START fades it back in over 1.5 s once the players
            // are ready.
            Singleton<FadeManager>.Instance.FadeOut(0.0F, null, false, true);
            Debug.Log("ExecuteView.OnInitialize()");

            // The null checks make repeated initialisation reuse existing objects; OnUninitialize
            // sets the stadium and ball fields back to null so the next initialise builds fresh
            // ones.
            if (m_stadium == null)
            {
                m_stadium = ResourceManager.Instance.LoadDraftStadium().GetComponent<DraftStadium>();
                // The stadium's setup coroutine runs alongside the rest and is not awaited here.
                StartCoroutine(m_stadium.Initial(m_courtSpawn,
                                                 true,
                                                 Scroll.TEXTURE_ID.NBA,
                                                 Singleton<GameStateManager>.Instance.User.Value.original_team_id,
                                                 false));
            }

            if (mBasketBalls == null)
            {
                // A single ball parented at the court spawn point.
                mBasketBalls = CreateBasketBall(1, m_courtSpawn.transform);
            }

            if (mTrainingSequenceDatas == null)
            {
                mTrainingSequenceDatas = CreateSequenceData();
            }

            m_courtCamera.gameObject.SetActive(true);

            // Hides the shared menu background while the 3D court is on screen; OnUninitialize
            // turns it back on.
            Model.Scene.IsBackgroundVisible = false;

            // All label sets start hidden; ResetTween reactivates the one set chosen in scene 4.
            SetActiveLimitBreakEffect(false);
            SetActiveSkillUpEffect(false);
            SetActiveSkillUpFailEffect(false);

            mLayerFinish.SetActive(false);

            mLayerProduction.SetActive(false);

            // Hides the grand menu for the cutscene; OnUninitialize reactivates it.
            Singleton<GrandMenuManager>.Instance.SetAllActive(false);

            // 3Dオブジェクトの初期化。
            StartCoroutine(Init3D());
        }

        /// <summary>
        /// Undoes OnInitialize: restores the menu, background and camera, then destroys balls,
        /// players and stadium. It assumes Init3D has created mBasketPlayers, since the player loop
        /// does not null-check the list itself.
        /// </summary>
        protected override void OnUninitialize()
        {
            Debug.Log("ExecuteView.OnUninitialize()");

            Singleton<GrandMenuManager>.Instance.SetAllActive(true);

            Model.Scene.IsBackgroundVisible = true;

            m_courtCamera.gameObject.SetActive(false);

            for (int ii = 0; ii < mBasketBalls.Count; ii++)
            {
                if (mBasketBalls[ii] != null)
                {
                    // The ball's own Destroy runs before its GameObject is destroyed immediately.
                    mBasketBalls[ii].Destroy();
                    DestroyImmediate(mBasketBalls[ii].gameObject);
                }
            }
            mBasketBalls.Clear();
            mBasketBalls = null;

            for (int ii = 0; ii < mBasketPlayers.Count; ii++)
            {
                if (mBasketPlayers[ii] != null)
                {
                    // The player component sits on the first child of the generated model, so the
                    // model root is its parent, and that root is what gets destroyed.
                    DestroyImmediate(mBasketPlayers[ii].transform.parent.gameObject);
                }
            }
            mBasketPlayers.Clear();
            mBasketPlayers = null;

            if (m_stadium != null)
            {
                DestroyImmediate(m_stadium.gameObject);
            }
            m_stadium = null;
        }

        /// <summary>
        /// Back is swallowed while a fade is running; otherwise it skips straight to the exit path.
        /// Returns true in both cases.
        /// </summary>
        public override bool OnBack()
        {
            if (Singleton<FadeManager>.Instance.IsRunning)
            {
                return true;
            }

            OnClickNext();

            return true;
        }

        /// <summary>
        /// Leaves the cutscene: a 0.7 s fade out, then inside the fade callback everything is
        /// restored before the 0.7 s fade in and the switch to the Result view.
        /// </summary>
        private void OnClickNext()
        {
            Singleton<FadeManager>.Instance.FadeOut(0.7f, () =>
                {
                    // Stops the state machine so FixedUpdate no longer advances states or player
                    // and ball motion.
                    ChangeState(STATE_NONE);

                    SoundManager.instance.StopJingle();

                    // Fades the background music back in with the volume type that scene 1 faded
                    // out for the same subject.
                    if (Model.Subject == RENLEZA.Breakthrough.Subject.SkillLevelUp)
                    {
                        SoundManager.instance.SoundFadeIn(SoundManager.SoundVolumeType.SkillLevelup);
                    }
                    else
                    {
                        SoundManager.instance.SoundFadeIn(SoundManager.SoundVolumeType.LimitBreak);
                    }

                    // Returns time to normal speed in case it was changed during the cutscene.
                    Time.timeScale = 1.0f;

                    Singleton<FadeManager>.Instance.FadeIn(0.7f, null, false, true);

                    Model.Scene.CurrentViewType = RENLEZA.Breakthrough.ViewType.Result;

                    // Resumes the asset bundle downloads that Awake paused.
                    Singleton<GameStateManager>.Instance.ResumeAssetBundleDownloader();
                }, true, true);
        }

        /// <summary>
        /// Builds the players and camera animation, then starts the frame-rate timer. Everything
        /// after CreatePlayers relies on mBasketPlayers existing.
        /// </summary>
        private IEnumerator Init3D()
        {
            mIsFinishCreatePlayer = false;

            // 3Dオブジェクトを読み込み。
            int[] playerIds;

            int[] shoesImageIds;

            if (!IsDebug)
            {
                // Both slots use the base player's id; the two models differ only in shoes, taken
                // from the base player (now) and the material player (before). Slot 0 is the -1
                // placeholder.
                playerIds = new int[] { -1, Model.BaseUserPlayer.player_id, Model.BaseUserPlayer.player_id };

                shoesImageIds = new int[] { -1, 0, 0 };
                shoesImageIds[PLAYER_INDEX_NOW] = PlayerDataUtility.GetUserPlayerFromShoesImageID(Model.BaseUserPlayer);
                shoesImageIds[PLAYER_INDEX_BEFORE] = PlayerDataUtility.GetUserPlayerFromShoesImageID(Model.MaterialUserPlayer);
            }
            else
            {
                // Debug mode uses the first team's user_player_id1 for both slots, looks up each
                // player's data, and takes shoes from it.
                playerIds = new int[] { -1 , 
                          Singleton<GameStateManager>.Instance.UserTeams.Value[0].user_player_id1,
                          Singleton<GameStateManager>.Instance.UserTeams.Value[0].user_player_id1 };
                shoesImageIds = new int[] { -1, 0, 0 };
                Network.UserPlayerData user_player1 = PlayerDataUtility.GetUserPlayerData(playerIds[PLAYER_INDEX_NOW]);
                Network.UserPlayerData user_player2 = PlayerDataUtility.GetUserPlayerData(playerIds[PLAYER_INDEX_BEFORE]);
                shoesImageIds[PLAYER_INDEX_NOW] = PlayerDataUtility.GetUserPlayerFromShoesImageID(user_player1);
                shoesImageIds[PLAYER_INDEX_BEFORE] = PlayerDataUtility.GetUserPlayerFromShoesImageID(user_player2);
            }


            // Waits until both models are generated, one after the other.
            yield return StartCoroutine(CreatePlayers(playerIds, shoesImageIds, m_courtSpawn.transform));

            for (int ii = 0; ii < mBasketPlayers.Count; ii++)
            {
                if (mBasketPlayers[ii] != null)
                {
                    // Gives each player the current ball but no sequence yet; InitialPlayer
                    // supplies the motion list per scene.
                    mBasketPlayers[ii].Initial(null, null, mBasketBalls[mCurrentBallIndex], null);
                }
            }

            for (int ii = 0; ii < mBasketBalls.Count; ii++)
            {
                if (mBasketBalls[ii] != null)
                {
                    // Hands the ball the stadium's goal animator.
                    mBasketBalls[ii].Initial(m_stadium.GetGoalAnimator(), null);
                }
            }

            mLayerDebugMenu.SetActive(IsDebug);

            // Reuses an Animation on the camera or adds one, so LoadCameraClip always has a
            // component to register clips on.
            mCameraAnimation = m_courtCamera.gameObject.GetComponent<Animation>();
            if (mCameraAnimation == null)
            {
                mCameraAnimation = m_courtCamera.gameObject.AddComponent<Animation>();
            }

            ResetAnimations();

            LoadCameraClip();

            // A half-second pause before the FPS timer starts.
            yield return new WaitForSeconds(0.5f);

            // タイマースタート。
            mTimer = new FTimer();
            mTimer.Start();

            // Restarts counting from this point so the first measurement and the 10 s fallback
            // both cover only time after setup.
            mFrameCount = 0;
            mOverTime = 0.0f;
            mIsStateStart = false;

            mIsFinishCreatePlayer = true;

            // Signals the AbstractView base that initialisation is complete.
            HasInitialized = true;
        }

        /// <summary>
        /// Re-initialises one player with the full player list, the current ball and the given
        /// motion list, re-initialises and shows the ball, then starts the motion. Each scene calls
        /// it twice, so the ball is re-initialised twice per scene with the same arguments.
        /// </summary>
        private void InitialPlayer(int playerIndex, int sequenceDataIndex)
        {
            mBasketPlayers[playerIndex].Initial(null, 
                                                mBasketPlayers, 
                                                mBasketBalls[mCurrentBallIndex], 
                                                mTrainingSequenceDatas[sequenceDataIndex]);

            mBasketBalls[mCurrentBallIndex].Initial(m_stadium.GetGoalAnimator(), null);

            mBasketBalls[mCurrentBallIndex].gameObject.SetActive(true);

            mBasketPlayers[playerIndex].StartMotion();
        }

        /// <summary>
        /// Moves to a state and restarts it at step 0 with mTime zero, so each state's duration is
        /// measured from its own start.
        /// </summary>
        private void ChangeState(int state)
        {
            mCurrentState = state;
            mStep = 0;
            mTime = 0.0f;
        }


        /// <summary>
        /// Runs the cutscene on the physics step so timings scale with fixed steps; after the state
        /// switch it advances player and ball motion by the same delta unless the state is
        /// STATE_NONE.
        /// </summary>
        private void FixedUpdate()
        {
            float delta = Time.fixedDeltaTime;

            switch (mCurrentState)
            {
                case STATE_NONE:
                    break;
                // スタート
                case STATE_START:
                    // Step 0 → 1 only costs one fixed step; step 1 waits for Init3D to finish.
                    if (mStep == 0)
                    {
                        mStep = 1;
                    }
                    else if (mStep == 1)
                    {
                        if (mIsFinishCreatePlayer)
                        {
                            mStep = 2;
                        }
                    }
                    else if (mStep == 2)
                    {
                        // The debug partial mode skips the fade-in and jumps to the chosen state.
                        if (IsDebug && IsPart)
                        {
                            ChangeState(DebugState);
                            return;
                        }
                          
                        Singleton<FadeManager>.Instance.FadeIn(1.5f, null, false, false);

                        ChangeState(STATE_SCENE_1);
                    }
                    break;

                // カメラスイング
                case STATE_SCENE_1:
                    if (mStep == 0)
                    {
                        // Turns down the background music by subject and plays the jingle without
                        // looping; OnClickNext undoes the fade.
                        if (Model.Subject == RENLEZA.Breakthrough.Subject.SkillLevelUp)
                        {
                            SoundManager.instance.SoundFadeOut(SoundManager.SoundVolumeType.SkillLevelup);
                        }
                        else
                        {
                            SoundManager.instance.SoundFadeOut(SoundManager.SoundVolumeType.LimitBreak);
                        }

                        SoundManager.instance.PlayJingle(SOUND_LIST.JINGLE.LIMIT_BREAK.GetLabel(), false);

                        SetActiveSpotLight(1);
                        // The camera's Animation is turned off so the manual pivot and LookAt
                        // below are not overridden; ChangeCameraClip turns it back on for scenes 2
                        // to 4.
                        m_courtCamera.animation.enabled = false;

                        // The pivot is placed and the camera is set at a fixed offset under it,
                        // reset to identity rotation, with the scene-1 field of view.
                        mCameraParent.transform.localPosition = Scene_1_ParentPosition;
                        mCameraParent.transform.localRotation = Quaternion.Euler(Scene_1_ParentAngle);

                        m_courtCamera.transform.localPosition = Scene_1_CameraPosition;
                        m_courtCamera.transform.localRotation = Quaternion.identity;
                        m_courtCamera.fieldOfView = Scene_1_CameraField;

                        ResetAnimations();

                        InitialPlayer(PLAYER_INDEX_NOW, SEQUENCE_DATA_NOW_PLAYER_SCENE_1);
                        InitialPlayer(PLAYER_INDEX_BEFORE, SEQUENCE_DATA_BEFORE_PLAYER_SCENE_1);

                        mStep = 1;


                        // In debug partial mode scene 1 loops: step 100 swings for Scene_1_Time,
                        // then returns to step 0, which sets everything up again.
                        if (IsDebug && IsPart)
                        {
                            mStep = 100;
                        }
                    }
                    else if (mStep == 1)
                    {
                        // Turns the pivot about world up and re-aims the camera at it every step,
                        // giving an orbit around the pivot; after Scene_1_Time (1.2 s by default)
                        // the swing ends and scene 2 begins.
                        mTime += delta;
                        mCameraParent.transform.Rotate(Vector3.up, Scene_1_Camera_Rotate_Speed * delta);
                        m_courtCamera.transform.LookAt(mCameraParent.transform);

                        if (mTime >= Scene_1_Time)
                        {
                            ChangeState(STATE_SCENE_2);

                        }
                    }
                    else if (mStep == 100)
                    {
                        mTime += delta;
                        mCameraParent.transform.Rotate(Vector3.up, Scene_1_Camera_Rotate_Speed * delta);
                        m_courtCamera.transform.LookAt(mCameraParent.transform);

                        if (mTime >= Scene_1_Time)
                        {
                            mStep = 0;
                            mTime = 0.0f;
                        }
                    }

                    break;
                // ステップ１
                case STATE_SCENE_2:
                    if (mStep == 0)
                    {
                        // Scenes 2 and 3 switch the light, play their camera clip, reset
                        // animations and load the scene's motion lists, then wait for their time
                        // (1.0 s each by default) before chaining on.
                        SetActiveSpotLight(2);
                        ChangeCameraClip("STATE_SCENE_2");

                        ResetAnimations();

                        InitialPlayer(PLAYER_INDEX_NOW, SEQUENCE_DATA_NOW_PLAYER_SCENE_2);
                        InitialPlayer(PLAYER_INDEX_BEFORE, SEQUENCE_DATA_BEFORE_PLAYER_SCENE_2);

                        // Debug partial mode holds at step 100, which has no branch here, so the
                        // scene freezes after setup.
                        if (IsDebug && IsPart)
                        {
                            mStep = 100;
                            return;
                        }

                        mStep = 1;
                    }
                    else if (mStep == 1)
                    {
                        mTime += delta;
                        if (mTime >= Scene_2_Time)
                        {
                            ChangeState(STATE_SCENE_3);
                        }
                    }

                    break;

                // ステップ２
                case STATE_SCENE_3:
                    if (mStep == 0)
                    {
                        SetActiveSpotLight(3);
                        ChangeCameraClip("STATE_SCENE_3");

                        ResetAnimations();

                        InitialPlayer(PLAYER_INDEX_NOW, SEQUENCE_DATA_NOW_PLAYER_SCENE_3);
                        InitialPlayer(PLAYER_INDEX_BEFORE, SEQUENCE_DATA_BEFORE_PLAYER_SCENE_3);

                        if (IsDebug && IsPart)
                        {
                            mStep = 100;
                            return;
                        }

                        mStep = 1;
                    }
                    else if (mStep == 1)
                    {
                        mTime += delta;
                        if (mTime >= Scene_3_Time)
                        {
                            ChangeState(STATE_SCENE_4);
                        }                          
                    }

                    break;

                // ステップ３
                case STATE_SCENE_4:
                    if (mStep == 0)
                    {
                        // Cleared so the labels can start again on each entry to scene 4.
                        mIsEffectStart = false;

                        mLayerProduction.SetActive(true);

                        SetActiveSpotLight(4);

                        ResetAnimations();

                        // Picks the motion lists: success lists by default, failure lists when a
                        // skill-up failed, and failure lists whenever debug IsFailVersion is on. A
                        // limit break always uses the success lists unless that debug flag is set.
                        int nowScene = SEQUENCE_DATA_NOW_PLAYER_SCENE_4;
                        int beforeScene = SEQUENCE_DATA_BEFORE_PLAYER_SCENE_4;
                        if (Model.Subject == RENLEZA.Breakthrough.Subject.SkillLevelUp)
                        {
                            if (!Model.IsSucceeded)
                            {
                                nowScene = SEQUENCE_DATA_NOW_PLAYER_SCENE_FAIL_4;
                                beforeScene = SEQUENCE_DATA_BEFORE_PLAYER_SCENE_FAIL_4;
                            }
                        }

                        if (IsDebug && IsFailVersion)
                        {
                            nowScene = SEQUENCE_DATA_NOW_PLAYER_SCENE_FAIL_4;
                            beforeScene = SEQUENCE_DATA_BEFORE_PLAYER_SCENE_FAIL_4;
                        }

                        ChangeCameraClip("STATE_SCENE_4");

                        InitialPlayer(PLAYER_INDEX_NOW, nowScene);
                        InitialPlayer(PLAYER_INDEX_BEFORE, beforeScene);

                        if (IsDebug && IsPart)
                        {
                            mStep = 100;
                            return;
                        }

                        mStep = 1;
                    }
                    else if (mStep == 1)
                    {
                        // Two timers share mTime: labels start at Label_Effect_Start_Time (0.8 s
                        // default), and the scene ends at its end time.
                        mTime += delta;

                        if (mTime >= Label_Effect_Start_Time && mIsEffectStart == false)
                        {
                            // Skill-up success and limit break both play the success sound but
                            // restart different label sets; skill-up failure restarts the failure
                            // set with the failure sound.
                            if (Model.Subject == RENLEZA.Breakthrough.Subject.SkillLevelUp)
                            {
                                if (Model.IsSucceeded)
                                {
                                    for (int ii = 0; ii < mSkillUpEffect.Length; ++ii)
                                    {
                                        ResetTween(mSkillUpEffect[ii].gameObject);
                                    }

                                    SoundManager.instance.PlaySe(SOUND_LIST.SE.LIMIT_BREAK_SUCCESS.GetLabel());
                                }
                                else
                                {
                                    for (int ii = 0; ii < mSkillFailEffect.Length; ++ii)
                                    {
                                        ResetTween(mSkillFailEffect[ii].gameObject);
                                    }

                                    SoundManager.instance.PlaySe(SOUND_LIST.SE.LIMIT_BREAK_FAIL.GetLabel());
                                }
                            }
                            else
                            {
                                for (int ii = 0; ii < mLimitBreakEffect.Length; ++ii)
                                {
                                    ResetTween(mLimitBreakEffect[ii].gameObject);
                                }

                                SoundManager.instance.PlaySe(SOUND_LIST.SE.LIMIT_BREAK_SUCCESS.GetLabel());
                            }

                            mIsEffectStart = true;
                        }

                        // End time by outcome: a failed skill-up waits Scene_5_Time (4.0 s
                        // default), every other case Scene_4_Time (2.0 s default).
                        if (Model.Subject == RENLEZA.Breakthrough.Subject.SkillLevelUp)
                        {
                            if (!Model.IsSucceeded)
                            {
                                if (mTime >= Scene_5_Time)
                                {
                                    ChangeState(STATE_FINISH);
                                }
                            }
                            else
                            {
                                if (mTime >= Scene_4_Time)
                                {
                                    ChangeState(STATE_FINISH);
                                }
                            }
                        }
                        else
                        {
                            if (mTime >= Scene_4_Time)
                            {
                                ChangeState(STATE_FINISH);
                            }
                        }
                    }

                    break;

                // 終了
                case STATE_FINISH:
                    if (mStep == 0)
                    {
                        // Step 0 shows the finish layer; step 1 waits 0.7 s and then exits through
                        // OnClickNext.
                        mLayerFinish.SetActive(true);

                        mStep = 1;
                    }
                    else if (mStep == 1)
                    {
                        // In debug mode step becomes 100, which no branch handles, so from the
                        // next step on the finish screen stays and OnClickNext is not reached.
                        if (IsDebug)
                        {
                            mStep = 100; //確認用に止める
                        }

                        mTime += delta;
                        if (mTime >= 0.7f)
                        {
                            OnClickNext();
                            // Step 2 has no branch, so OnClickNext is requested only once while
                            // its fade runs.
                            mStep = 2;
                        }
                    }
                    break;
            }

            // Motion updates need both lists; they are null before Init3D builds the players and
            // after OnUninitialize.
            if (mBasketPlayers == null)
            {
                return;
            }

            if (mBasketBalls == null)
            {
                return;
            }

            if (mCurrentState != STATE_NONE)
            {
                for (int ii = 0; ii < mBasketPlayers.Count; ii++)
                {
                    if (mBasketPlayers[ii] != null)
                    {
                        mBasketPlayers[ii].FixedUpdateMotion(delta);
                    }
                }

                for (int ii = 0; ii < mBasketBalls.Count; ii++)
                {
                    if (mBasketBalls[ii] != null)
                    {
                        mBasketBalls[ii].FixedUpdateMotion(delta);
                    }
                }
            }
        }

        /// <summary>
        /// Until the cutscene starts, checks the frame rate every 0.2 s: with 14 frames over 0.25 s
        /// the rate is 14 / 0.25 = 56, and the state machine starts only if that meets
        /// GetStableFrame(); otherwise the counters restart and it measures again.
        /// </summary>
        private void Update()
        {
            if (!mIsStateStart)
            {
                mFrameCount++;

                if (mTimer != null)
                {
                    // 0.2秒以上だったらFPSを再計算する
                    float elapsedTime = mTimer.GetElapsedTime();
                    if (elapsedTime >= 0.2f)
                    {
                        float fps = mFrameCount / elapsedTime;

                        if (fps >= CutSceneDefine.GetStableFrame())
                        {
                            ChangeState(STATE_START);
                            mIsStateStart = true;
                        }

                        mTimer.Start();
                        mFrameCount = 0;
                    }
                }

                // Fallback so a device that never reaches the stable rate still starts after 10
                // seconds of real time; STATE_START itself still waits for the players.
                mOverTime += Time.deltaTime;
                if (mOverTime >= 10.0f)
                {
                    ChangeState(STATE_START);
                    mIsStateStart = true;
                }
            }

            // Balls advance every rendered frame here and on the physics step in FixedUpdate.
            if (mBasketPlayers == null)
            {
                return;
            }

            float delta = Time.deltaTime;

            for (int ii = 0; ii < mBasketBalls.Count; ii++)
            {
                if (mBasketBalls[ii] != null)
                {
                    mBasketBalls[ii].UpdateMotion(delta);
                }
            }
        }

        /// <summary>
        /// Players get a per-frame late update after animation, on top of their fixed-step motion.
        /// </summary>
        private void LateUpdate()
        {
            if (mBasketPlayers == null)
            {
                return;
            }

            float delta = Time.deltaTime;

            for (int ii = 0; ii < mBasketPlayers.Count; ii++)
            {
                if (mBasketPlayers[ii] != null)
                {
                    mBasketPlayers[ii].LateUpdateMotion(delta);
                }
            }
        }

        /// <summary>
        /// Same teardown as the second half of OnUninitialize: destroys balls, player roots and
        /// stadium and clears the fields. Both lists must be non-null when it runs.
        /// </summary>
        private void Destroy()
        {
            for (int ii = 0; ii < mBasketBalls.Count; ii++)
            {
                if (mBasketBalls[ii] != null)
                {
                    mBasketBalls[ii].Destroy();
                    DestroyImmediate(mBasketBalls[ii].gameObject);
                }
            }
            mBasketBalls.Clear();
            mBasketBalls = null;

            for (int ii = 0; ii < mBasketPlayers.Count; ii++)
            {
                if (mBasketPlayers[ii] != null)
                {
                    DestroyImmediate(mBasketPlayers[ii].transform.parent.gameObject);
                }
            }
            mBasketPlayers.Clear();
            mBasketPlayers = null;

            if (m_stadium != null)
            {
                DestroyImmediate(m_stadium.gameObject);
            }
            m_stadium = null;
        }

        #region - CameraClip -
        /// <summary>
        /// カメラクリップをロードする
        /// </summary>
        private void LoadCameraClip()
        {
            // Registers production clips 2, 3 and 4 under the names ChangeCameraClip is called
            // with in scenes 2, 3 and 4.
            AnimationClip clip = ResourceManager.Instance.LoadBreakthroughProductionClip(2);
            mCameraAnimation.AddClip(clip, "STATE_SCENE_2");

            clip = ResourceManager.Instance.LoadBreakthroughProductionClip(3);
            mCameraAnimation.AddClip(clip, "STATE_SCENE_3");

            clip = ResourceManager.Instance.LoadBreakthroughProductionClip(4);
            mCameraAnimation.AddClip(clip, "STATE_SCENE_4");

            // Frees loaded assets that nothing references any more after the clips are registered.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// カメラクリップを切り替える
        /// </summary>
        /// <param name="clipName"></param>
        private void ChangeCameraClip(string clipName)
        {
            // Resets the pivot that scene 1 moved and rotated, so the clip plays from a neutral
            // parent.
            mCameraParent.transform.localPosition = Vector3.zero;
            mCameraParent.transform.localRotation = Quaternion.identity;

            mCameraAnimation.enabled = true; // アニメーション再生のために有効にする
            mCameraAnimation.Play(clipName);
        }
        #endregion

        /// <summary>
        /// ボール生成。
        /// </summary>
        private List<BasketBallObject> CreateBasketBall(int count, Transform parent)
        {
            // Creates count balls under the parent at local origin and unit scale; OnInitialize
            // asks for one.
            List<BasketBallObject> balls = new List<BasketBallObject>();

            for (int ii = 0; ii < count; ii++)
            {
                BasketBallObject ball = ResourceManager.Instance.LoadBasketBall().GetComponent<BasketBallObject>();

                ball.transform.parent = parent;

                ball.transform.localPosition = Vector3.zero;
                ball.transform.localScale = Vector3.one;

                // Layers are not inherited in Unity, so every descendant is moved to the "Stadium"
                // layer, not just the root.
                Transform[] boneTransforms = ball.gameObject.GetComponentsInChildren<Transform>();
                for (int ff = 0; ff < boneTransforms.Length; ff++)
                {
                    boneTransforms[ff].gameObject.layer = LayerMask.NameToLayer("Stadium");
                }

                balls.Add(ball);
            }

            return balls;
        }

        /// <summary>
        /// プレイヤー全員を生成。
        /// </summary>
        private IEnumerator CreatePlayers(int[] playerIds, int[] shoesImageIds, Transform parent)
        {
            // The loader component is added once and kept on this object.
            if (mAssetBundleLoader == null)
            {
                mAssetBundleLoader = gameObject.AddComponent<AssetBundleLoader>();
            }
            
            // 所属オリジナルチームIDを取得しておく
            int ownOriginTeamId = 1;
            // Team id defaults to 1 when there is no user value.
            if (Singleton<GameStateManager>.Instance.User.Value != null)
            {
                ownOriginTeamId = Singleton<GameStateManager>.Instance.User.Value.original_team_id;
            }

            // Builds the list only once; if it already exists nothing is generated.
            if (mBasketPlayers == null)
            {
                mBasketPlayers = new List<BasketPlayerObject>();

                for (int ii = 0; ii < playerIds.Length; ii++)
                {
                    // The slot is added before generation so GeneratePlayer can assign
                    // mBasketPlayers[ii]; slot 0 stays null.
                    mBasketPlayers.Add(null);

                    if (ii == 0)
                    {
                        continue;
                    }

                    // 選手生成
                    yield return StartCoroutine(GeneratePlayer(ii, playerIds[ii], ownOriginTeamId, shoesImageIds[ii], parent));
                }
            }
        }

        /// <summary>
        /// 選手生成。
        /// </summary>
        private IEnumerator GeneratePlayer(int playerIndex, int playerId, int orginTeamId, int shoesImageId, Transform parent)
        {
            // ゼッケン取得
            string backNumber = ManagerBase<Players, PlayerData>.Get(playerId).uniform_number;
                
            // 3Dデータをチェック
            yield return StartCoroutine(CT_ModelManager.Instance.CheckModelData(playerId, orginTeamId, shoesImageId));
                
            // 3D生成開始
            GameObject obj = CT_ModelManager.Generate(playerId, orginTeamId, shoesImageId, backNumber, true);
            // The model root is parented at local origin; GetChild(0) below must exist because the
            // player component is added to that first child.
            obj.transform.parent = parent;
            obj.transform.localPosition = Vector3.zero;

            // As with the ball, every descendant is moved to the "Stadium" layer.
            Transform[] boneTransforms = obj.gameObject.GetComponentsInChildren<Transform>();
            for (int ff = 0; ff < boneTransforms.Length; ff++)
            {
                boneTransforms[ff].gameObject.layer = LayerMask.NameToLayer("Stadium");
            }

            BasketPlayerObject basketPlayer = obj.transform.GetChild(0).gameObject.AddComponent<BasketPlayerObject>();
            basketPlayer.SetupUserPlayerId(playerId);
            mBasketPlayers[playerIndex] = basketPlayer;

            // シーケンスデータが存在する場合にはポジションを変更する。
            if (mTrainingSequenceDatas != null && mTrainingSequenceDatas.ContainsKey(playerIndex))
            {
                CutSceneSequenceData data = mTrainingSequenceDatas[playerIndex][0];
                mBasketPlayers[playerIndex].transform.localPosition = new Vector3(data.PosX, data.PosY, data.PosZ);
                mBasketPlayers[playerIndex].transform.localRotation = Quaternion.Euler(0.0F, data.Angle, 0.0F);
            }
        }

        /// <summary>
        /// Builds the ten motion lists, one per SEQUENCE_DATA_* key, each an ordered list of
        /// CutSceneSequenceData entries passed whole to a player in InitialPlayer. The first entry
        /// of lists 1 and 2 also gives each model's spawn pose in GeneratePlayer.
        /// </summary>
        private Dictionary<int, List<CutSceneSequenceData>> CreateSequenceData()
        {
            Dictionary<int, List<CutSceneSequenceData>> data
            = new Dictionary<int, List<CutSceneSequenceData>>()
            {
                {
                    SEQUENCE_DATA_NOW_PLAYER_SCENE_1,  
                    new List<CutSceneSequenceData>()
                    {
                        new CutSceneSequenceData(0.0F, 0.0F, 6.0F, 2, 1, 0, 0, 0, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 1, 2, 2, 0, 0, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 6.0F, 2, 1, 6, 3, 2, 0.0F, 0.0F, 0.0F, -20.0F, 0.5F, 0.0F, 0.0F, 0.0F, 1, 5, 2, 10.0F, 0.0F, 0.0F),
                    }
                },
                {
                    SEQUENCE_DATA_BEFORE_PLAYER_SCENE_1, 
                    new List<CutSceneSequenceData>()
                    {
                        new CutSceneSequenceData(0.0F, 0.0F, 8.0F, 2, 1, 0, 0, 0, 0.0F, 0.0F, 0.0F, 180.0F, 0.0F, 0.0F, 0.0F, 0.0F, 1, 2, 1, 0, 0, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 8.0F, 2, 1, 1, 2, 2, 0.0F, 0.0F, 0.0F, 140.0F, 0.5F, 0.0F, 0.0F, 0.0F, 1, 5, 1, 20, 180, 0),
                    }
                },
                {
                    SEQUENCE_DATA_NOW_PLAYER_SCENE_2, 
                    new List<CutSceneSequenceData>()
                    {
                        new CutSceneSequenceData(0.0F, 0.0F, 6.0F, 2, 1, 0, 0, 0, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 1, 2, 2, 0, 0, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 6.0F, 2, 1, 6, 7, 2, 0.0F, 0.0F, 0.0F, -20.0F, 0.5F, 0.0F, 0.0F,  0.0F, 1, 2, 2, 0, 0, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 6.0F, 2, 1, 6, 7, 2, 0.0F, 0.0F, 0.0F, -20.0F, 1.5F, 0.0F, 0.0F,  0.0F, 1, 2, 2, 0, 0, 0)
                    }
                },
                {
                    SEQUENCE_DATA_BEFORE_PLAYER_SCENE_2, 
                    new List<CutSceneSequenceData>()
                    {
                        new CutSceneSequenceData(0.0F, 0.0F, 8.0F, 2, 1, 0, 0, 0, 0.0F, 0.0F, 0.0F, 180.0F, 0.0F, 0.0F, 0.0F, 0.0F, 1, 2, 1, 0, 0, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 8.0F, 2, 1, 8, 1, 2, 0.0F, 0.0F, 0.0F, 140.0F, 0.5F, 0.0F, 0.0F, 0.0F, 1, 5, 1, 20, 180, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 8.0F, 2, 1, 8, 1, 2, 0.0F, 0.0F, 0.0F, 140.0F, 1.5F, 0.0F, 0.0F, 0.0F, 1, 5, 1, 20, 180, 0)
                    }
                },
                {
                    SEQUENCE_DATA_NOW_PLAYER_SCENE_3, 
                    new List<CutSceneSequenceData>()
                    {
                        new CutSceneSequenceData(0.0F, 0.0F, 6.0F, 2, 1, 0, 0, 0, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 1, 2, 2, 0, 0, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 6.0F, 2, 1, 6, 7, 1, 0.0F, 0.0F, 0.0F, 0.0F, 0.3F, 0.0F, 0.0F, 0.0F, 1, 2, 2, 0, 0, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 6.0F, 2, 1, 6, 8, 1, 0.0F, 0.0F, 0.0F, 40.0F, 0.2F, 0.0F, 0.0F, 0.0F, 1, 4, 0, 0, 0, 0),
                        new CutSceneSequenceData(0.5478342F, 0.0F, 7.081699F, 2, 1, 6, 8, 1, 0.0F, 0.0F, 0.0F, 40.0F, 0.1F, 0.0F, 0.0F, 0.0F, 1, 5, 0, -15, -20, 0),
                        new CutSceneSequenceData(1.286981F, 0.0F, 7.96258F, 2, 1, 6, 2, 1, 0.0F, 0.0F, 0.0F, 0.0F, 0.5F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 0, -60, 0)
                    }
                },
                {
                    SEQUENCE_DATA_BEFORE_PLAYER_SCENE_3, 
                    new List<CutSceneSequenceData>()
                    {
                        new CutSceneSequenceData(0.0F, 0.0F, 8.0F, 2, 1, 0, 0, 0, 0.0F, 0.0F, 0.0F, 180.0F, 0.0F, 0.0F, 0.0F, 0.0F, 1, 2, 1, 0, 0, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 8.0F, 2, 1, 8, 1, 1, 0.0F, 0.0F, 0.0F, 180.0F, 0.5F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 0, 180, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 8.0F, 2, 1, 12, 2, 1, -0.5F, 0.0F, 0.0F, 120.0F, 0.4F, 0.0F, 0.0F, 0.0F, 1, 2, 1, 0, 0, 0)
                    }
                },
                {
                    SEQUENCE_DATA_NOW_PLAYER_SCENE_4, 
                    new List<CutSceneSequenceData>()
                    {
                        new CutSceneSequenceData(0.0F, 0.0F, 5.2F, 2, 1, 0, 0, 0, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 1, 2, 2, 0, 0, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 5.2F, 2, 1, 6, 2, 1, 0.0F, 0.0F, 0.0F, 0.0F, 0.3F, 0.0F, 0.0F, 0.0F, 0, 0, 0, 0, 0, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 7.139342F, 2, 1, 7, 1, 1, 0.0F, 0.0F, 0.0F, 0.0F, 0.4F, 0.0F, 0.0F, 0.0F, 1, 5, 0, -20, -5, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 9.781627F, 2, 1, 7, 1, 1, 0.0F, 0.0F, 0.0F, 0.0F, 0.5F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 20, -5, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 11.3913F, 2, 1, 1, 4, 1, 0.0F, 0.0F, 0.0F, -40.0F, 2.0F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 0, -40, 0),
                        new CutSceneSequenceData(0.0F, 0.0F, 11.3913F, 2, 1, 1, 4, 1, 0.0F, 0.0F, 0.0F, -40.0F, 10.0F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 0, -40, 0)
                    }
                },
                {
                    SEQUENCE_DATA_BEFORE_PLAYER_SCENE_4, 
                    new List<CutSceneSequenceData>()
                    {
                        new CutSceneSequenceData(-1.5F, 0.0F, 7.0F, 2, 1, 0, 0, 0, 0.0F, 0.0F, 0.0F, 40.0F, 0.0F, 0.0F, 0.0F, 0.0F, 1, 2, 1, 0, 0, 0),
                        new CutSceneSequenceData(-1.5F, 0.0F, 7.0F, 2, 1, 1, 1, 1, 0.0F, 0.0F, 0.0F, -40.0F, 0.1F, 0.0F, 0.0F, 0.0F, 1, 2, 1, 0, 0, 0),
                        new CutSceneSequenceData(-1.5F, 0.0F, 7.0F, 2, 1, 3, 3, 1, 0.2F, 0.0F, 10.0F, -0.0F, 0.4F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 0, 90, 0),
                        new CutSceneSequenceData(-0.5339045F, 0.0F, 10.05382F, 2, 1, 8, 3, 1, 0.0F, 0.0F, 0.0F, 170.0F, 0.3F, 0.0F, 0.0F, 0.0F, 1, 5, 0, -10, 160, 0)
                    }
                },
                {
                    SEQUENCE_DATA_NOW_PLAYER_SCENE_FAIL_4, 
                    new List<CutSceneSequenceData>()
                    {
                        new CutSceneSequenceData(1.9F, 0.0F, 5.2F, 2, 1, 0, 0, 0, 1.9F, 0.0F, 5.2F, 0.0F, 0.0F, 0.0F, 0.0F, 0.0F, 1, 2, 2, 0, 0, 0),
                        new CutSceneSequenceData(1.9F, 0.0F, 5.2F, 2, 1, 6, 2, 1, 0.0F, 0.0F, 0.0F, 0.0F, 0.2F, 0.0F, 0.0F, 0.0F, 0, 0, 0, 0.0F, 0.0F, 0.0F),
                        new CutSceneSequenceData(1.9F, 0.0F, 6.097801F, 2, 1, 6, 2, 1, 0.0F, 0.0F, 0.0F, -30.0F, 0.08F, 0.0F, 0.0F, 0.0F, 0, 0, 0, 0.0F, 0.0F, 0.0F),
                        new CutSceneSequenceData(1.634202F, 0.0F, 7.089775F, 2, 1, 7, 12, 1, 0.0F, 0.0F, 0.0F, -25.0F, 0.9F, 0.0F, 0.0F, 0.0F, 1, 5, 0, -20, -5, 0),
                        new CutSceneSequenceData(-0.4036975F, 0.0F, 10.90305F, 2, 1, 1, 3, 1, 0.0F, 0.0F, 0.0F, -20.0F, 2.0F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 35, -30, -5),
                        new CutSceneSequenceData(-0.4036963F, 0.0F, 10.90305F, 2, 1, 1, 3, 1, 0.0F, 0.0F, 0.0F, -20.0F, 10.0F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 35, -30, -5)
                    }
                },
                {
                    SEQUENCE_DATA_BEFORE_PLAYER_SCENE_FAIL_4,  
                    new List<CutSceneSequenceData>()
                    {
                        new CutSceneSequenceData(-1.5F, 0.0F, 6.5F, 2, 1, 0, 0, 0, 0.0F, 0.0F, 0.0F, 40.0F, 0.0F, 0.0F, 0.0F, 0.0F, 1, 2, 1, 0, 0, 0),
                        new CutSceneSequenceData(-1.5F, 0.0F, 6.5F, 2, 1, 3, 3, 1, 0.0F, 0.0F, 0.0F, 0.0F, 0.3F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 0, 90, 0),
                        new CutSceneSequenceData(-0.8315933F, 0.0F, 8.968046F, 2, 1, 3, 3, 1, 0.2F, 0.0F, 0.0F, 60.0F, 0.05F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 0, 90, 0),
                        new CutSceneSequenceData(-0.370485F, 0.0F, 9.701273F, 2, 1, 11, 1, 4, 15.0F, 0.7F, 5.0F, 170.0F, 0.9F, 20.0F, 0.0F, 0.0F, 1, 5, 0, -20, 180, 0),
                        new CutSceneSequenceData(0.6068347F, 0.0F, 9.886413F, 2, 1, 1, 4, 1, 0.0F, 0.0F, 0.0F, 140.0F, 2.0F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 10, -140, 0),
                        new CutSceneSequenceData(0.6068347F, 0.0F, 9.886413F, 2, 1, 1, 4, 1, 0.0F, 0.0F, 0.0F, 140.0F, 10.0F, 0.0F, 0.0F, 0.0F, 1, 5, 0, 10, -140, 0)
                    }
                }
            };

            return data;
        }
        #region - Effect -
        /// <summary>
        /// Turns off every spot light that is currently active.
        /// </summary>
        private void InitSpotLight()
        {
            for (int ii = 0; ii < mSpotLights.Length; ii++)
            {
                if (mSpotLights[ii].activeSelf)
                {
                    mSpotLights[ii].SetActive(false);
                }
            }
        }

        /// <summary>
        /// 1-based selection: index 0 or below leaves all lights off, index n turns on
        /// mSpotLights[n - 1].
        /// </summary>
        private void SetActiveSpotLight(int index)
        {
            InitSpotLight();

            if (index >= 1)
            {
                mSpotLights[index - 1].SetActive(true);
            }
        }

        /// <summary>
        /// Resets the animation of every non-null player and ball; called before each scene loads
        /// new motion.
        /// </summary>
        private void ResetAnimations()
        {
            for (int ii = 0; ii < mBasketPlayers.Count; ii++)
            {
                if (mBasketPlayers[ii] != null)
                {
                    mBasketPlayers[ii].ResetAnimation();
                }
            }
            for (int ii = 0; ii < mBasketBalls.Count; ii++)
            {
                if (mBasketBalls[ii] != null)
                {
                    mBasketBalls[ii].ResetAnimation();
                }
            }
        }

        /// <summary>
        /// The three helpers show or hide one label set each; OnInitialize calls them with false.
        /// </summary>
        private void SetActiveLimitBreakEffect(bool active)
        {
            for (int ii = 0; ii < mLimitBreakEffect.Length; ++ii)
            {
                mLimitBreakEffect[ii].gameObject.SetActive(active);
            }
        }

        private void SetActiveSkillUpEffect(bool active)
        {
            for (int ii = 0; ii < mSkillUpEffect.Length; ++ii)
            {
                mSkillUpEffect[ii].gameObject.SetActive(active);
            }
        }

        private void SetActiveSkillUpFailEffect(bool active)
        {
            for (int ii = 0; ii < mSkillFailEffect.Length; ++ii)
            {
                mSkillFailEffect[ii].gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Shows the object if hidden, then restarts each scale, alpha and position tween it has
        /// from the beginning; missing tween types are skipped.
        /// </summary>
        private void ResetTween(GameObject obj)
        {
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
            }

            TweenScale tweenScale = obj.GetComponent<TweenScale>();

            if (tweenScale != null)
            {
                tweenScale.ResetToBeginning();
                tweenScale.PlayForward();
            }

            TweenAlpha tweenAlpha = obj.GetComponent<TweenAlpha>();

            if (tweenAlpha != null)
            {
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();
            }


            TweenPosition tweenPosition = obj.GetComponent<TweenPosition>();

            if (tweenPosition != null)
            {
                tweenPosition.ResetToBeginning();
                tweenPosition.PlayForward();
            }
        }
        #endregion

        #region - DebugMenu -
        /// <summary>
        /// Replays the cutscene from STATE_START: normal time, hidden ball and layers, reset
        /// animations. Players are not rebuilt, so STATE_START passes straight through on the ready
        /// flag.
        /// </summary>
        private void OnClickDebugReplay()
        {
            Time.timeScale = 1f;

            for (int ii = 0; ii < mBasketBalls.Count; ii++)
            {
                if (mBasketBalls[ii] != null)
                {
                    mBasketBalls[ii].gameObject.SetActive(false);
                }
            }
            
            mLayerFinish.SetActive(false);
            mLayerProduction.SetActive(false);
            
            ResetAnimations();

            ChangeState(STATE_START);
        }
        #endregion

    }
}
