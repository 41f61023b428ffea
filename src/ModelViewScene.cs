/*
 * Shows one player model at a time for inspection and screenshots. The player list is built from
 * the player data, with entries sharing a same_player_id collapsed and then sorted. Awake passes
 * InitModelViewScene to GameStateManager.StartGame. Init builds the list and starts the first
 * RefreshModel; Update handles pinch zoom only after init sets m_isInitialized. Button callbacks
 * and input handlers change m_idx, m_uniIdx and m_isHome, then restart RefreshModel, which
 * rebuilds the model and labels. Handlers that check isRefreshing ignore input while a model
 * loads, and RefreshModel clears the flag when it finishes. AllCapture walks the whole list,
 * refreshing each player and saving PNGs through CheckAllCamera and Capture.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// シーン
/// </summary>
public class ModelViewScene : MonoBehaviour
{
    //------------------------------------------------------------------------------
    const string TEXTURES_PATH = "3DAssets/Court/bg_{0:00}";
    // コートテクスチャ名fomat
    const string TEXTURE_COURT_NAME = "court_{0:000}.png";
    // チームロゴテクスチャ名fomat
    const string TEXTURE_LOGO_NAME = "logo_256_{0:000}";

    /// <summary>
    /// Captures go under this folder, resolved by GetFullPath, in one subfolder per player. Each
    /// file is named from the capture camera, e.g. a camera named "Front" gives "Front.png", so a
    /// repeat capture overwrites the earlier one.
    /// </summary>
    const string CaptureDirectory = "Capture/";
    const string CaptureFormat = "{0}.png";
    //------------------------------------------------------------------------------
    #region フィールド定義
    // 初期化が完了したか
    bool m_isInitialized = false;
    /// <summary>
    /// プレイヤーモデル
    /// </summary>
    GameObject m_viewModel;
    /// <summary>
    /// プレイヤーデータ変数
    /// </summary>
    DataBase.PlayerData[] m_players;
    /// <summary>
    /// プレイヤーIndex
    /// </summary>
    int m_idx = 0;
    /// <summary>
    /// チーム判断bool
    /// </summary>
    bool m_isHome = true;
    /// <summary>
    /// ユニフォームID
    /// </summary>
    int m_uniIdx = 1;

    /// <summary>
    /// 法線描画判断
    /// </summary>
    bool revealBackfaces = false;
    /// <summary>
    /// ピンチアウト・インの倍率
    /// </summary>
    float m_fScaleSpeed = 0.5f;
    /// <summary>
    /// タッチフラグ
    /// </summary>
    bool m_isTouches;

    /// <summary>
    /// タッチ距離
    /// </summary>
    float m_fTouchesDistance = 0f;
    /// <summary>
    /// プレイヤー名ラベル
    /// </summary>
    [SerializeField]
    [Header("プレイヤー名ラベル")]
    UILabel m_labelName;
    /// <summary>
    /// 英語名
    /// </summary>
    [SerializeField]
    UILabel enNameLabel;
    /// <summary>
    /// PlayerID
    /// </summary>
    [SerializeField]
    UILabel playerIdLabel;
    /// <summary>
    /// ユニフォーム番号
    /// </summary>
    [SerializeField]
    UILabel uniformNumberLabel;

    /// <summary>
    /// ホーム及びロード表記ラベル
    /// </summary>
    [SerializeField]
    [Header("ホーム及びロード表記ラベル")]
    UILabel m_labelHome;
    /// <summary>
    /// チームロゴテクスチャ
    /// </summary>
    [SerializeField]
    [Header("チームロゴテクスチャ")]
    UISprite teamLogo;
    /// <summary>
    /// UIRoot
    /// </summary>
    [SerializeField]
    [Header("UIRoot")]
    UIRoot m_uiRoot;

    /// <summary>
    /// 法線チェックに使うシェーダー
    /// </summary>
    [SerializeField]
    [Header("法線チェックに使うシェーダー")]
    Shader shader;

    /// <summary>
    /// Parent of each spawned model. OnDrag rotates this object, and new models get an identity
    /// local rotation, so the drag angle carries over when the model is swapped.
    /// </summary>
    [SerializeField]
    GameObject playerPosition;
    /// <summary>
    /// カメラ
    /// </summary>
    [SerializeField]
    Camera mainCamera;

    /// <summary>
    /// Awake sets all of these to depth -1, below the main camera at 0. Capture lifts the active
    /// one to 100 for one frame so it draws on top.
    /// </summary>
    [SerializeField]
    Camera[] captureCameras;

    /// <summary>
    /// The camera Capture reads from. When isAllCamera is set, CheckAllCamera overwrites it with
    /// each entry in turn, so it is left on the last camera in the array.
    /// </summary>
    [SerializeField]
    Camera captureCamera;

    [SerializeField]
    UISprite button;
    /// <summary>
    /// 选项列表
    /// </summary>
    [SerializeField]
    CTPopupList typePopup;
    /// <summary>
    /// Its value picks the state AnimtionPlay plays; a value without an underscore falls back to
    /// "idle_01".
    /// </summary>
    [SerializeField]
    CTPopupList clipPopup;
    [SerializeField]
    CTPopupList cameraPopup;

    [SerializeField]
    GameObject sampleModel;

    Dictionary<string, List<string>> animations;
    Dictionary<string, Camera> cameras;

    /// <summary>
    /// Normalized time passed to Animator.Play. AllPlayerCapture sets it from the current state,
    /// and ChangeFrameInput sets it from a frame number divided by 60.
    /// </summary>
    float CaptureTiming;
    /// <summary>
    /// While set, RefreshModel freezes each new model's animator at CaptureTiming, so every player
    /// is captured in the same pose.
    /// </summary>
    bool isAllCapture;
    bool isRefreshing;
    bool isFrameSelect;
    /// <summary>
    /// While set, the uniform follows each player's own original_team_id, overriding the uniform
    /// buttons and blocking ChangeTeamInput.
    /// </summary>
    bool isOriginalTeam;
    bool isAllCamera;

    public ModelViewScene(){
        
    }

    /// <summary>
    /// Replaced on every RefreshModel from the new model, and null until the first refresh
    /// finishes.
    /// </summary>
    Animator playerAnimator;
    #endregion
    //------------------------------------------------------------------------------
    #region ゲームルーチン
    //------------------------------------------------------------------------------
    void Awake()
    {
        // Initialization is deferred to the callback given to StartGame, not run here; Update
        // stays idle until it has run.
        Singleton<GameStateManager>.Instance.StartGame(() => InitModelViewScene(), false, false);
        Singleton<GrandMenuManager>.Instance.BackCallback = CallBackMenuBack;
        DebugManager.GetInstance();
        sampleModel.SetActive(false);
        // The main camera renders above the capture cameras until Capture temporarily raises one
        // of them.
        mainCamera.depth = 0;
        foreach (Camera cam in captureCameras)
        {
            cam.depth = -1;
        }
        button.gameObject.SetActive(false);
    }
    //------------------------------------------------------------------------------
    int uniform_max = 0;
    int uniform_index = 0;
    void InitModelViewScene()
    {
        uniform_max = DataBase.OriginalTeams.Count;

        // SamePlayerId検疫になったが故にDistaintが必要
        m_players = DataBase.Players.AllDataToArray.Distinct(new DistinctPlayerDataComparer()).OrderBy(n => n.same_player_id).ToArray();
        // The first refresh uses m_idx 0 and m_uniIdx 1, i.e. the player with the lowest
        // same_player_id in the team-1 Home uniform.
        StartCoroutine(RefreshModel());

        ChangeTeamTexture();
        // Every ButtonState under the UI root reports to CallBackButtons, which dispatches on the
        // button name.
        ButtonState[] buttons = m_uiRoot.GetComponentsInChildren<ButtonState>();
        foreach (ButtonState button in buttons)
        {
            button.callback = CallBackButtons;
        }

        m_isInitialized = true;
        // NGUI sends events that no widget handles to this object, which is how OnDrag gets drags
        // on empty screen space.
        UICamera.fallThrough = gameObject;
    }
    //------------------------------------------------------------------------------
    void CallBackMenuBack()
    {
        Singleton<GameStateManager>.Instance.GotoPrevScene();
    }
    //------------------------------------------------------------------------------
    void Update()
    {
        if (!m_isInitialized)
        {
            return;
        }

        CheckPinch();
    }
    //------------------------------------------------------------------------------
    void CheckPinch()
    {
        // A distance of 0 marks the first frame of a pinch, so zoom starts on the second frame.
        // Spreading fingers lowers the FOV: 200 to 240 pixels at 60 degrees gives 60 + (200 - 240)
        // * 0.5 = 40. The result is clamped to 0..100.
        if (Input.touchCount == 2)
        {
            m_isTouches = true;
            Touch[] touches = Input.touches;
            float beforeDistance = m_fTouchesDistance;
            m_fTouchesDistance = Vector2.Distance(touches[0].position, touches[1].position);

            if (beforeDistance > 0)
            {
                float scale = mainCamera.fieldOfView + (beforeDistance - m_fTouchesDistance) * m_fScaleSpeed;
                mainCamera.fieldOfView = Mathf.Clamp(scale, 0f, 100.0f);
            }
        }
        else
        {
            // Clearing m_isTouches lets OnDrag rotate again once fewer than two fingers remain.
            m_isTouches = false;
            m_fTouchesDistance = 0;
        }
    }
    //------------------------------------------------------------------------------
    void CallBackButtons(int _id, string _name)
    {
        if (isRefreshing)
        {
            return;
        }

        // Set before the switch. The default case clears it again because no refresh will be
        // started to clear it.
        isRefreshing = true;
        switch (_name)
        {
            case "ToLeft":
                // Player stepping wraps around at both ends of m_players.
                --m_idx;
                if (m_idx < 0)
                {
                    m_idx = m_players.Length - 1;
                }
                break;
            case "ToRight":
                ++m_idx;
                if (m_idx >= m_players.Length)
                {
                    m_idx = 0;
                }
                break;
           
            // The uniform buttons alternate Home and Road within one team before moving on. Left:
            // index 2 Home goes to 1 Road, then 1 Home, then 0 Road. Right: 1 Home goes to 1 Road,
            // then 2 Home.
            case "UniformLeft":
                if (m_isHome)
                {
                    --uniform_index;
                    if (uniform_index < 0)
                    {
                        uniform_index = uniform_max - 1;
                    }
                }
                m_uniIdx = DataBase.OriginalTeams.AllDataToArray[uniform_index].original_team_id;
                m_isHome = !m_isHome;
                break;
            case "UniformRight":
                if (!m_isHome)
                {
                    ++uniform_index;
                    if (uniform_index >= uniform_max)
                    {
                        uniform_index = 0;
                    }
                }
                m_uniIdx = DataBase.OriginalTeams.AllDataToArray[uniform_index].original_team_id;
                m_isHome = !m_isHome;
                break;

            default:
                isRefreshing = false;
                Debug.LogWarning("コールバックに id:" + _id + " name:" + name + " の処理が存在しません");
                return;
        }
        // After any button, including the uniform ones, the player's own team replaces m_uniIdx,
        // while m_isHome still flips.
        if (isOriginalTeam)
        {
            m_uniIdx = m_players[m_idx].original_team_id;           
        }
        if (m_isHome)
        {
            m_labelHome.text = "Home";
        }
        else
        {
            m_labelHome.text = "Road";
        }
        LoadingManager.Instance.ShortLoadingDraw(true);
        StartCoroutine(RefreshModel());
    }
    //------------------------------------------------------------------------------
    /// <summary>
    /// モデルデータ更新
    /// </summary>
    IEnumerator RefreshModel()
    {
        //モデル破棄とリソース読み込み
        Destroy(m_viewModel);
        // Model data for this player and uniform must be checked and loaded before GeneratePlayer
        // can build it. The old model is destroyed first.
        yield return StartCoroutine(CT_ModelManager.Instance.CheckModelDataPlayer(m_players[m_idx].player_id, m_uniIdx));
        int uniformNum = m_uniIdx;
        m_viewModel = CT_ModelManager.GeneratePlayer(m_players[m_idx].player_id, uniformNum,
                                                     m_players[m_idx].uniform_number, m_isHome);
        // Parenting under playerPosition with an identity local rotation makes the new model face
        // the current drag angle.
        m_viewModel.transform.parent = playerPosition.transform;
        m_viewModel.transform.localRotation = Quaternion.identity;
        // Expects the first child to contain an object named "shadow(Clone)", which is hidden for
        // the preview.
        m_viewModel.transform.GetChild(0).FindChild("shadow(Clone)").gameObject.SetActive(false);
        playerAnimator = m_viewModel.GetComponentInChildren<Animator>();
        // During an all-player capture the new animator is stopped and posed at CaptureTiming
        // before any capture reads the screen.
        if (isAllCapture && playerAnimator)
        {
            playerAnimator.speed = 0;
            AnimtionPlay();
        }
        if (revealBackfaces)
        {
            ChangeShader();
        }
        ChangeTeamTexture();

        // The overlay closes and input is accepted again before the labels are filled in below.
        LoadingManager.Instance.DestroyObj();
        isRefreshing = false;

        // For example, same_player_id 42 shows as "PlayerID : 0042".
        playerIdLabel.text = "PlayerID : " + m_players[m_idx].same_player_id.ToString("0000");
        m_labelName.text = MasterDataManager.RegionString + " : " +
            DataBase.PlayerNames.ChangeFromSamePlayerId(m_players[m_idx].same_player_id);

        // Uses the Region value named "en" if the enum defines one, and otherwise falls back to
        // zh_HK_en for the second name label.
        if (System.Enum.IsDefined(typeof(DataBase.Region), "en")){
            enNameLabel.text = "en : " + DataBase.PlayerNames.ChangeFromSamePlayerId(m_players[m_idx].same_player_id, (DataBase.Region)System.Enum.Parse(typeof(DataBase.Region), "en"));
        } else {
            enNameLabel.text = DataBase.Region.zh_HK_en.ToString() + " : " + DataBase.PlayerNames.ChangeFromSamePlayerId(m_players[m_idx].same_player_id, DataBase.Region.zh_HK_en);
        }
        uniformNumberLabel.text = "背番号 : " + m_players[m_idx].uniform_number;
        // An empty uniform number is shown in red using NGUI colour tags.
        if (string.IsNullOrEmpty(m_players[m_idx].uniform_number))
        {
            uniformNumberLabel.text = "[ff0000]" + uniformNumberLabel.text + "[-]";
        }


    }
    //------------------------------------------------------------------------------
    /// <summary>
    /// チームごとのテクスチャを差し替える
    /// </summary>
    void ChangeTeamTexture()
    {
        // For example, m_uniIdx 5 selects sprite "logo_256_005".
        teamLogo.spriteName = string.Format(TEXTURE_LOGO_NAME, m_uniIdx);
    }
    //------------------------------------------------------------------------------
    void OnDrag(Vector2 delta)
    {
        // Drags are ignored during a pinch. Otherwise horizontal movement turns the model around
        // the vertical axis.
        if (m_isTouches)
        {
            return;
        }
        playerPosition.transform.Rotate(Vector3.down, delta.x);
    }
    //------------------------------------------------------------------------------
    public void ChangeToggle(GameObject toggle) {
        isAllCamera = toggle.GetComponent<UIToggle>().value;
    }

    public void ChangeModelInput(GameObject _input)
    {
        if (isRefreshing)
        {
            return;
        }
        
        int playerNum;
        // If parsing fails playerNum becomes 0, which only matches a player whose same_player_id
        // is 0.
        int.TryParse(_input.GetComponent<UIInput>().value, out playerNum);

        // Finds the list position of the entered same_player_id; the list holds one entry per id.
        // If there is no match nothing changes and isRefreshing stays clear.
        var result = m_players.Select((n, index) => new { index, same_player_id = n.same_player_id }).Where(n => n.same_player_id == playerNum).FirstOrDefault();
        if (result == null)
        {
            return;
        }

        isRefreshing = true;
        m_idx = result.index;
        
        LoadingManager.Instance.ShortLoadingDraw(true);
        StartCoroutine(RefreshModel());
    }

    public void ScreenCapture() {
        StartCoroutine(CheckAllCamera());
    }

    public void AllPlayerCapture() {
        isAllCapture = true;
        if (m_viewModel)
        {
            // Records the current animation position so every player in the run is frozen at that
            // same point.
            CaptureTiming = playerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
        StartCoroutine(AllCapture());
    }

    /// <summary>
    /// Walks every player from index 0, waiting for each refresh to finish before capturing it. It
    /// then reloads the first player, resumes the animation, clears isAllCapture and opens the
    /// capture folder through the OS shell.
    /// </summary>
    IEnumerator AllCapture() {
        m_idx = 0;
        while (m_idx < m_players.Length)
        {
            if (isOriginalTeam)
            {
                m_uniIdx = m_players[m_idx].original_team_id;
            }
            yield return StartCoroutine(RefreshModel());

            yield return StartCoroutine(CheckAllCamera());
            ++m_idx;
        }
        m_idx = 0;
        yield return StartCoroutine(RefreshModel());
        playerAnimator.speed = 1;
        isAllCapture = false;
        Process.Start(GetFullPath(CaptureDirectory));
    }

    /// <summary>
    /// Captures once from captureCamera, or once from each capture camera in turn when the
    /// all-camera toggle is on.
    /// </summary>
    IEnumerator CheckAllCamera() {
        if (isAllCamera)
        {
            foreach (var cam in captureCameras)
            {
                captureCamera = cam;
                yield return StartCoroutine(Capture());
            }
        }
        else {
            yield return StartCoroutine(Capture());
        }
    }

    IEnumerator Capture () {

        // The folder combines the padded same_player_id and the player's name in the current
        // region, e.g. "Capture/0042_<name>/".
        string saveFolder = GetFullPath(CaptureDirectory + m_players[m_idx].same_player_id.ToString("0000") + "_" + DataBase.PlayerNames.ChangeFromSamePlayerId(m_players[m_idx].same_player_id, MasterDataManager.Region ) + "/");
        if (!File.Exists(saveFolder))
        {
            Directory.CreateDirectory(saveFolder);
        }

        // The camera is raised, then the code waits for the end of the frame so the frame drawn
        // with it on top can be read back at full screen size. It is lowered again afterwards.
        captureCamera.depth = 100;
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
        tex.ReadPixels(new Rect(0, 0, (float)width, (float)height), 0, 0);
        tex.Apply();
        byte[] bytes = tex.EncodeToPNG();
        // The texture is destroyed once encoded so each capture does not leave a screen-sized
        // texture behind.
        Destroy(tex);
        File.WriteAllBytes(saveFolder + string.Format(CaptureFormat, captureCamera.name), bytes);
        captureCamera.depth = -1;
    }

    public void ChangeAnimationToggle(GameObject toggle) {
        if ( !playerAnimator) {
            return;
        }
        // Speed 0 plus Play at CaptureTiming holds a single pose. Turning the toggle off resumes
        // normal playback from that pose.
        isFrameSelect = toggle.GetComponent<UIToggle>().value;
        if (isFrameSelect)
        {
            playerAnimator.speed = 0;
            AnimtionPlay();
        }
        else {   
            playerAnimator.speed = 1;
        }
    }

    public void OnOriginalTeamToggle(GameObject toggle) {
        isOriginalTeam = toggle.GetComponent<UIToggle>().value;
        if (isOriginalTeam)
        {
            // Turning the toggle on applies the current player's team straight away. Turning it
            // off keeps the current m_uniIdx and does not refresh.
            m_uniIdx = m_players[m_idx].original_team_id;
            LoadingManager.Instance.ShortLoadingDraw(true);
            StartCoroutine(RefreshModel());
        }
    }

    public void ChangeFrameInput(GameObject _input)
    {
        if (isFrameSelect) {
            // The input is read as a frame count and divided by 60, e.g. "30" gives normalized
            // time 0.5; a failed parse gives 0.
            float.TryParse(_input.GetComponent<UIInput>().value, out CaptureTiming);
            CaptureTiming = CaptureTiming / 60;
            AnimtionPlay();
        }
    }

    public void ChangeTeamInput(GameObject _input)
    {
        if (isOriginalTeam) {
            return;
        }
        if (isRefreshing)
        {
            return;
        }
        isRefreshing = true;
        // Parses straight into m_uniIdx, so bad text gives 0. An id with no OriginalTeams entry
        // resets to team 1 at position 0. A known id moves uniform_index to its position so the
        // uniform buttons continue from there.
        int.TryParse(_input.GetComponent<UIInput>().value, out m_uniIdx);

        var data = DataBase.OriginalTeams.Get(m_uniIdx);
        if (data == null) {
            m_uniIdx = 1;
            uniform_index = 0;
        } else {
            uniform_index = DataBase.OriginalTeams.AllDataToArray.Select((item, index) => new { index, item }).Where(n => n.item.original_team_id == m_uniIdx).FirstOrDefault().index;
        }

        LoadingManager.Instance.ShortLoadingDraw(true);
        StartCoroutine(RefreshModel());
    }

    void AnimtionPlay(){
        // Popup values containing an underscore are taken as state names.
        if ( clipPopup.value.Contains("_"))
            playerAnimator.Play(clipPopup.value, 0, CaptureTiming);
        else
            playerAnimator.Play("idle_01", 0, CaptureTiming);
    }
    /// <summary>
    /// 法線チェックシェーダチェンジ
    /// </summary>
    public void ChangeShader()
    {
        // Only the first SkinnedMeshRenderer found under the model gets the check shader.
        var renderer = m_viewModel.GetComponentInChildren<SkinnedMeshRenderer>();
        foreach (var material in renderer.materials)
        {
            material.shader = shader;
        }
    }
    //------------------------------------------------------------------------------
    private string GetFullPath(string _path)
    {
        // Resolves relative to the folder above Application.dataPath.
        return Application.dataPath + "/../" + _path;
    }
    #endregion
}
/// <summary>
/// Makes Distinct treat players with the same same_player_id as duplicates. Equality and hash both
/// use only that field, so only one entry per id is kept.
/// </summary>
class DistinctPlayerDataComparer : IEqualityComparer<DataBase.PlayerData>
{
    public DistinctPlayerDataComparer() { }
    public bool Equals(DataBase.PlayerData x, DataBase.PlayerData y)
    {
        return x.same_player_id == y.same_player_id;
    }
    public int GetHashCode(DataBase.PlayerData obj)
    {
        return obj.same_player_id.GetHashCode();
    }
}
