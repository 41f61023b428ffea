/*
 * Drives a player detail panel. Init copies the given user player data, resolves the master player
 * data and team number, and lays out the background, light sprite and buttons for the current
 * GameScene. It then fills the name, status, play style, skill and accessory groups and waits for
 * CT_ModelManager to prepare the model assets before spawning a posed 3D model under
 * PlayerPosition. ReCreate refreshes the data after equipment changes and rebuilds the model in a
 * coroutine while AsyncDisabledArea is active. That object doubles as the busy flag read by
 * IsAsyncProcess and OnBackFromPlayerDetail. Uniform home or away depends on match type and match
 * tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;
using GameDecisions;
using StateTypes = GameDecisions.StateTypes;

public class PlayerDetail : MonoBehaviour
{
	[SerializeField]
	[Header("---選手詳細用の背景")]
	UISprite MainBackground;

	[SerializeField]
	[Header("---表示位置")]
	Transform PlayerPosition;

	[SerializeField]
	[Header("---ロゴ")]
	UISprite LogoIcon;

	[SerializeField]
	[Header("---3Dモデル表示領域")]
	UIViewport ViewPort;

	[SerializeField]
	private UISprite light;

	[SerializeField]
	[Header("---選手の名前関連の表示系")]
	PlayerDetailNameGroup NameGroup;

	[SerializeField]
	[Header("---ステータス関連の表示系")]
	PlayerDetailStatusGroup ParamGroup;

	[SerializeField]
	[Header("---チームスキル表示用")]
	PlayerDetailPlayStyleGroup PlayStyleGroup;

	[SerializeField]
	[Header("---選手のスキル表示用")]
	PlayerDetailPersonalSkillGroup PersonalSkillGroup;

	[SerializeField]
	[Header("---装備品表示用")]
	PlayerDetailAccessoryGroup AccessoryGroup;

	[SerializeField]
	[Header("---選手の装備スキルプレハブ")]
	GameObject EquipSkillButton;

	[SerializeField]
	GameObject EquipSkillWindowPrefab;

	/// <summary>
	/// Created lazily by GetEquipSkillWindow and destroyed by Reset.
	/// </summary>
	GameObject EquipSkillWindowObject;

	/// <summary>
	/// Component taken from EquipSkillWindowObject; while it is non-null, GetEquipSkillWindow
	/// reuses it instead of instantiating again.
	/// </summary>
	PlayerEquipSkillWindow EquipSkillWindow;

	[SerializeField]
	GameObject EquipSkillWindowPosition;

	[SerializeField]
	[Header("---装備選択画面のプレハブ")]
	GameObject PlayerAccessorySetPrefab;

	GameObject PlayerAccessorySetInstance;

	[SerializeField]
	[Header("---モデルビューのカメラ")]
	Camera ModelViewCamera;

	[SerializeField]
	[Header("---非同期中無効エリア")]
	GameObject AsyncDisabledArea;

	//------------
	// private
	//------------
	Network.UserPlayerData m_drawUserPlayerData = null; // 描画するプレイヤーのユーザーデータ
	DataBase.PlayerData m_drawPlayerData; // 描画するプレイヤー生データ
	GameObject m_playerModel; // 描画するモデル
	/// <summary>
	/// False from the start of Init until CreatePlayer returns, so callers can poll IsCreateEnd to
	/// wait for the model.
	/// </summary>
	bool m_isCreateEnd; // やり終えたかどうか

	/// <summary>
	/// Filled from sceneObject in Init; any of the three stays null when sceneObject lacks that
	/// component, and they are passed on to AccessoryGroup as they are.
	/// </summary>
	TeamScene TeamSceneInstance;
	Inventory.InventoryScene InventorySceneInstance;
	Inventory.AccessoryEnhanceScene AccessoryEnhanceSceneInstance;
	/// <summary>
	/// Init arguments kept because ReCreate, CreatePlayer and GetAffiliationTeamNo run later
	/// without them.
	/// </summary>
	bool InIsUser;
	int InOwnerOriginalTeamId;
	bool InIsDrawOriginalTeam;

	[SerializeField]
	[Header("Combo System")]
	TweenButtonCustom comboButton;

	/// <summary>
	/// Write-only; changes just the y of the light sprite's local position and keeps x and z.
	/// </summary>
	public float LightSpritePosY
	{
		set {
			Vector3 pos = light.transform.localPosition;
			pos.Set(pos.x, value, pos.z);
			light.transform.localPosition = pos;
		}
	}

	public bool IsCreateEnd
	{
		get { return m_isCreateEnd; }
	}

	public bool NewIconActive
	{
		get { return NameGroup.NewIconActive; }
		set { NameGroup.NewIconActive = value; }
	}

	void Awake()
	{
		if (null != AsyncDisabledArea)
		{
			// Starts hidden so IsAsyncProcess reports false until ReCreate begins a model rebuild.
			AsyncDisabledArea.SetActive(false);
		}
	}

	void OnDestroy()
	{
		// Reset removes the spawned model and the skill window instance when this panel goes away.
		Reset();
	}

	public void Reset()
	{
		if (m_playerModel != null)
		{
			Destroy(m_playerModel);
			m_playerModel = null;
		}

		if (EquipSkillWindowObject != null)
		{
			Destroy(EquipSkillWindowObject);
			EquipSkillWindowObject = null;
		}
	}

	private void SetLightPos(GameObject in_bgObj)
	{
		GameObject background = in_bgObj.transform.FindChild("Box01_Bg").gameObject;

		if (background != null)
		{
			UISprite sp = background.GetComponent<UISprite>();

			// The panel is taken from the UIRoot above this object, not from in_bgObj.
			UIPanel panel = base.gameObject.GetComponentInParent<UIRoot>().GetComponent<UIPanel>();

			if (panel != null)
			{
				// Example with a view height of 640 and sprite height of 460: viewY 320,
				// spriteBottomY 320 - 230 = 90, lightY -320 + 90 = -230; sp.height / 2 is integer
				// division.
				float viewY = panel.GetViewSize().y / 2.0f;
				float spriteBottomY = viewY - sp.height / 2;
				float lightY = -viewY + spriteBottomY;

				LightSpritePosY = lightY;
			}
		}
	}

	// 初期化する
	// ルーレット状態かどうか
	// 所持選手か
	public IEnumerator Init(int in_uiPanelViewWidth, DataBase.PlayerData in_playerData, Network.UserPlayerData in_userPlayerData, bool in_isDrawOriginalTeam, bool in_isUser = true, int in_ownerOriginalTeamId = 0, Camera camera = null, GameObject sceneObject = null)
	{
		// Falls back to Camera.main; the chosen camera becomes the viewport's source camera.
		if(null == camera)
		{
			camera = Camera.main;
		}

		InIsUser = in_isUser;
		InOwnerOriginalTeamId = in_ownerOriginalTeamId;
		InIsDrawOriginalTeam = in_isDrawOriginalTeam;
		TeamSceneInstance = null;
		InventorySceneInstance = null;
		AccessoryEnhanceSceneInstance = null;

		if (null != sceneObject)
		{
			TeamSceneInstance = sceneObject.GetComponent<TeamScene>();
			InventorySceneInstance = sceneObject.GetComponent<Inventory.InventoryScene>();
			AccessoryEnhanceSceneInstance = sceneObject.GetComponent<Inventory.AccessoryEnhanceScene>();
		}

		m_isCreateEnd = false;
		// Camera
		ViewPort.sourceCamera = camera;
		// 背景のサイズ変更
		MainBackground.SetDimensions(in_uiPanelViewWidth, 460);
		// Copies the parent's layer onto every child so the whole panel shares it.
		TeamUtility.ChangeLayersChildlen(gameObject, LayerMask.LayerToName(transform.parent.gameObject.layer));

		// 詳細ビューのタップエリアを画面全体に適用
		UIPanel mainPanel = GetComponentInParent<UIPanel>();
		if (mainPanel != null)
		{
			UIWidget tapArea = GetComponent<UIWidget>();
			if (tapArea != null)
			{
				// Panel sizes are cast to int, so fractional dimensions are truncated.
				tapArea.SetDimensions((int)mainPanel.width, (int)mainPanel.height);
			}
		}

		// ライトの配置
		if (Singleton<GameStateManager>.Instance.Scene != GameScene.Training)
		{
			// Outside Training the light follows a scene background's Box01_Bg sprite, trying
			// SceneBgPanel first and then SceneBackground.
			GameObject sceneBack = GameObject.Find("SceneBgPanel");
			if (sceneBack != null)
			{
				SetLightPos(sceneBack);
			}
			else
			{
				sceneBack = GameObject.Find("SceneBackground");

				if (sceneBack != null)
				{
					SetLightPos(sceneBack);
				}

				// Logged whenever SceneBgPanel is missing, even when SceneBackground is found.
				Debug.Log("<color=cyan> Not Find SceneBgPanel</color>");
			}
		}
		else
		{
			UIPanel panel = Singleton<GrandMenuManager>.Instance.GetComponent<UIPanel>();

			if(panel != null)
			{
				// Training puts the light 100 units above the panel's bottom edge; for example, a
				// view height of 640 gives -320 + 100 = -220.
				float viewY = panel.GetViewSize().y / 2.0f;

				viewY = -viewY + 100.0f;

				LightSpritePosY = viewY;
			}
		}

		// 描画するデータの取得。その人のプレイヤーデータも取得
		// ユーザーデータの取得
		m_drawUserPlayerData = null;
		if (in_userPlayerData != null)
		{
			// A separate instance is kept, so the caller's object is not the one ReCreate later
			// overwrites through CopyFrom.
			m_drawUserPlayerData = new Network.UserPlayerData();
			m_drawUserPlayerData.CopyFrom(in_userPlayerData);
		}
		if (in_userPlayerData != null)
		{
			// With user data, master data is looked up by that player_id and in_playerData is
			// ignored; otherwise in_playerData is used as given.
			m_drawPlayerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(m_drawUserPlayerData.player_id);
		}
		else if (in_playerData != null)
		{
			m_drawPlayerData = in_playerData;
		}

		// プレイヤーのIDからプレイヤーの所属チームNoを取得
		int playerId = m_drawPlayerData.player_id;
		// Must follow the In* assignments and m_drawPlayerData above, since GetAffiliationTeamNo
		// reads them.
		int affiliationTeamNo = GetAffiliationTeamNo(playerId);

		// 装備スキルボタン
		switch (Singleton<GameStateManager>.Instance.Scene)
		{
			case GameScene.Inventory:
			case GameScene.AccessoryEnhance:
			case GameScene.Team:
			// The equip skill button appears only in these four scenes; in every other scene the
			// combo button's parent moves to a fixed position.
			case GameScene.PlayOff: EquipSkillButton.SetActive(true); break;
			default: EquipSkillButton.SetActive(false);
					 comboButton.transform.parent.localPosition = new Vector3(240.0f, -150.0f, 0.0f);
					 break;
		}

        // The combo button is wired only when ENABLE_COMBO_SYSTEM exists with an intValue above
        // zero; otherwise its parent is hidden.
        if (DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.ContainsId("ENABLE_COMBO_SYSTEM")
           && DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("ENABLE_COMBO_SYSTEM").intValue > 0)
		{
			EventDelegate.Add(comboButton.onFinish, OnComboButtonClick);
		}
		else
		{
			comboButton.transform.parent.gameObject.SetActive(false);
		}

		// ロゴ
		LogoIcon.spriteName = "logo_256_" + affiliationTeamNo.ToString("000");

		// ネームグループ
		NameGroup.Setup(m_drawPlayerData, m_drawUserPlayerData);

		// パラメーターグループ
		// 保持選手か
		if (m_drawUserPlayerData != null)
		{
			// Owned player: equipment bonuses depend on the scene, and team data is passed only in
			// the Team scene.
			ParamGroup.Setup(
				m_drawPlayerData,
				m_drawUserPlayerData,
				IsBonusView(),
				Singleton<GameStateManager>.Instance.Scene == GameScene.Team ? TeamUtility._UserTeamData : null,
				in_isUser);
		}
		else
		{
			// Without user data only the master data is shown.
			ParamGroup.Setup(m_drawPlayerData);
		}

		// PlayStyleグループ
		if (PlayStyleGroup.gameObject.activeSelf)
		{
			// Only an already active group is filled; an inactive one keeps its previous contents.
			PlayStyleGroup.Setup(m_drawPlayerData, in_isUser);
		}

		// パーソナルスキルグループ
		PersonalSkillGroup.Setup(m_drawPlayerData, m_drawUserPlayerData);

		// 装備品グループ
		AccessoryGroup.Setup(m_drawUserPlayerData, InIsUser, this, TeamSceneInstance, InventorySceneInstance, AccessoryEnhanceSceneInstance);

		// PlayerModel 準備
		// 3Dアセット読み込む処理
		int shoesImageId = PlayerDataUtility.GetUserPlayerFromShoesImageID(m_drawUserPlayerData);

        // Init must run as a coroutine; IsCreateEnd stays false until this wait and CreatePlayer
        // finish.
        yield return StartCoroutine(CT_ModelManager.Instance.CheckModelData(playerId, affiliationTeamNo, shoesImageId));

		// ローカルに3Dアセットが揃ったらプレイヤーの生成
		CreatePlayer(playerId, affiliationTeamNo, shoesImageId, m_drawPlayerData.uniform_number, in_isUser);

		m_isCreateEnd = true;
	}

	/// <summary>
	/// プレイヤー生成
	/// (背番号／ビュー位置)
	/// </summary>
	/// <param name="in_isUser"></param>
	void CreatePlayer(int in_playerId, int in_uniformNumber, int in_shoesImageId, string in_jerseyNumber, bool in_isUser = true)
	{
		GameObject createdPlayerInstance = null;

		// ホーム/アウェイ判定
		SetHomeAndAway();

		bool isHome = true;

		// SetHomeAndAway recomputes both flags from the current match type; user players take the
		// own-team flag, others the opponent's.
		if (in_isUser)
		{
			isHome = mIsOwnUniformHome;
		}
		else
		{
			isHome = mIsOppUniformHome;
		}

		// プレイヤー生成
		createdPlayerInstance = CT_ModelManager.Generate(in_playerId, in_uniformNumber, in_shoesImageId, in_jerseyNumber, isHome);

		CT_ModelManager.AttachBallOnHand(createdPlayerInstance, true, 0f, -170f, 120f);

		// カメラの位置を設定する
		ModelViewCamera.transform.localPosition = new Vector3(140f, 184f, -645f);
		ModelViewCamera.transform.localEulerAngles = new Vector3(3f, -12f, 0f);

		// Puts the whole model hierarchy on the Model layer.
		TeamUtility.ChangeLayersChildlen(createdPlayerInstance, "Model");

		// LobbySoccerと同じように子供を取得して変更
		createdPlayerInstance.name = "player";
		// Animation is driven on the first child, so the generated root must have at least one
		// child.
		Transform tPlayer = createdPlayerInstance.transform.GetChild(0);

		// pose_01選手のポーズアニメーション 動かない
		AnimationControll.ChangeAnim(tPlayer.gameObject, "pose_01");

		// 座標、回転調整
		// アニメーションを機能させるためにも、にviewportの子供にしている
		createdPlayerInstance.transform.parent = PlayerPosition;
		createdPlayerInstance.transform.localPosition = new Vector3(0.0f, 0f, 0f);
		createdPlayerInstance.transform.localEulerAngles = new Vector3(0.0f, -160.0f, 0f);
		createdPlayerInstance.transform.localScale = new Vector3(200.0f, 200.0f, 200.0f);

		// When the shadow path is missing, the shadow is left as it is.
		Transform tNullObject = createdPlayerInstance.transform.FindChild("PlayerBaseRoot(Clone)(Clone)/shadow(Clone)");
		if (tNullObject != null)
		{
			// アセットの影はいらないかも
			tNullObject.gameObject.SetActive(false);
		}
		// 古いプレイヤーモデルがあったら破棄して上書きする
		if (m_playerModel != null)
		{
			// The old model is destroyed only after the new one is built, so it stays visible
			// until it is replaced.
			Destroy(m_playerModel);
			m_playerModel = null;
		}
		// 代入
		m_playerModel = createdPlayerInstance;
		m_playerModel.SetActive(true);
	}

	private bool IsSpecialQuest()
	{
		// Returns true exactly when SpecialQuestId is non-zero; QuestId does not change the
		// result.
		bool isSpecialQuest = false;

		if (Singleton<GameStateManager>.Instance.QuestId != 0)
		{
			isSpecialQuest = false;
		}

		if (Singleton<GameStateManager>.Instance.SpecialQuestId != 0)
		{
			isSpecialQuest = true;
		}

		return isSpecialQuest;
	}

	private void SetupUniformHomeAndAway()
	{
		// The flag comes from the first matching source: the special match table for SpecialMatch,
		// then special quests, then normal matches when NormalMatchId is above zero, else the
		// quest table by QuestId.
		int uniform_home_and_away_flg = (int)StateTypes.UniformHomeAway.Home_Away; // デフォルトはホーム側

		if (TeamUtility._MatchType == StateTypes.MatchType.SpecialMatch)
		{ //スペシャルマッチ
			uniform_home_and_away_flg = DataBase.ManagerBase<DataBase.SpecialMatches, DataBase.SpecialMatchData>
				.Get(Singleton<GameStateManager>.Instance.SpecialMatchId).uniform_home_and_away_flg;
		}
		else if (IsSpecialQuest())
		{
			uniform_home_and_away_flg = DataBase.ManagerBase<DataBase.SpecialQuests, DataBase.SpecialQuestsData>
				.Get(Singleton<GameStateManager>.Instance.SpecialQuestId).uniform_home_and_away_flg;
		}
		else if (Singleton<GameStateManager>.Instance.NormalMatchId > 0)
		{ //通常マッチ
			uniform_home_and_away_flg = DataBase.ManagerBase<DataBase.NormalMatches, DataBase.NormalMatchData>
				.Get(Singleton<GameStateManager>.Instance.NormalMatchId).uniform_home_and_away_flg;
		}
		else
		{ // 難易度クエスト
			uniform_home_and_away_flg = DataBase.ManagerBase<DataBase.Quests, DataBase.QuestsData>
				.Get(Singleton<GameStateManager>.Instance.QuestId).uniform_home_and_away_flg;
		}

		// Example: Away_Home gives own away and opponent home; an unknown value leaves the
		// defaults that SetHomeAndAway set, own home and opponent away.
		switch (uniform_home_and_away_flg)
		{
			case (int)StateTypes.UniformHomeAway.Home_Away: mIsOwnUniformHome = true; mIsOppUniformHome = false; break;
			case (int)StateTypes.UniformHomeAway.Away_Home: mIsOwnUniformHome = false; mIsOppUniformHome = true; break;
			case (int)StateTypes.UniformHomeAway.Home_Home: mIsOwnUniformHome = true; mIsOppUniformHome = true; break;
			case (int)StateTypes.UniformHomeAway.Away_Away: mIsOwnUniformHome = false; mIsOppUniformHome = false; break;
			default: break;
		}
	}

	/// <summary>
	/// Read by CreatePlayer and reset by SetHomeAndAway before each decision.
	/// </summary>
	bool mIsOwnUniformHome = true;
	bool mIsOppUniformHome = false;

	private void SetHomeAndAway()
	{
		mIsOwnUniformHome = true; // デフォルトはホーム
		mIsOppUniformHome = false;

		// グランドメニューにもつかってるので専用の処理を追加
		// ★ユニフォーム変更
		switch (TeamUtility._MatchType)
		{ //対戦
			case StateTypes.MatchType.NoCheck: break;
			case StateTypes.MatchType.Training:
				break;
			case StateTypes.MatchType.Championship: break;
			case StateTypes.MatchType.FriendlyMatch:
			case StateTypes.MatchType.ArenaMatch:
				mIsOwnUniformHome = false;
				mIsOppUniformHome = true;
				break;
			case StateTypes.MatchType.Quest:
			case StateTypes.MatchType.SpecialMatch:
			case StateTypes.MatchType.NormalMatch:
				//最終的にLoad
				SetupUniformHomeAndAway();
				break;
			default: break;
		}
	}

	// コンボシステムボタンが押されたとき
	public void OnComboButtonClick()
	{
		// Uses m_drawPlayerData, which is set whether or not the player has user data.
		DataBase.PlayerData playerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(m_drawPlayerData.player_id);
		// A fresh lookup by id; nothing opens when the master table has no entry.
		if (playerData != null)
		{
			CTWebView.Instance.LoadUrl(NetworkDefine.UrlHelpCombo + "?same_player_id=" + playerData.same_player_id);
			CTWebView.Instance.Show();
		}
	}


	// 装備スキルボタンが押されたとき
	public void OnEquipSkillButtonClick()
	{
		// 装備スキル
		switch (Singleton<GameStateManager>.Instance.Scene)
		{
			// Both case groups open the same window with the same arguments, using
			// m_drawUserPlayerData.user_player_id, so user data is required; other scenes do
			// nothing.
			case GameScene.Team:
			case GameScene.Training:
			case GameScene.PlayOff:
				GetEquipSkillWindow().Open(m_drawUserPlayerData.user_player_id, InIsUser, () => { }, TeamSceneInstance);
				break;
			case GameScene.Inventory:
			case GameScene.AccessoryEnhance:
				GetEquipSkillWindow().Open(m_drawUserPlayerData.user_player_id, InIsUser, () => { }, TeamSceneInstance);
				break;
		}
	}

	protected PlayerEquipSkillWindow GetEquipSkillWindow()
	{
		// After Reset destroys the object, the cached component compares equal to null under
		// Unity's overloaded equality, so a new window is made.
		if (EquipSkillWindow != null) { return EquipSkillWindow; }

		EquipSkillWindowObject = Instantiate(EquipSkillWindowPrefab) as GameObject;
		EquipSkillWindow = EquipSkillWindowObject.GetComponent<PlayerEquipSkillWindow>();

		Utility.SetParent(EquipSkillWindowObject, EquipSkillWindowPosition.transform);
		// Raises the window's widget depths by 10 and puts it on this panel's layer.
		NGUITools.AdjustDepth(EquipSkillWindowObject, 10);
		NGUITools.SetLayer(EquipSkillWindowObject, gameObject.layer);

		return EquipSkillWindow;
	}

	/// <summary>
	/// プレイヤーのIDからプレイヤーの所属チームNoを取得
	/// </summary>
	/// <param name="playerId">プレイヤーID</param>
	/// <returns>プレイヤーの所属チームNo</returns>
	int GetAffiliationTeamNo(int playerId)
	{
		int affiliationTeamNo = 0;

		// Priority: a non-zero InOwnerOriginalTeamId wins; otherwise InIsDrawOriginalTeam false
		// uses the player's own original_team_id, and true uses the user's or opponent's team
		// according to InIsUser. Example: owner 0, draw false, player team 5 gives 5.
		if (InOwnerOriginalTeamId == 0)
		{
			if (!InIsDrawOriginalTeam)
			{
				affiliationTeamNo = m_drawPlayerData.original_team_id;
			}
			else
			{
				if (InIsUser)
				{
	                affiliationTeamNo = Singleton<GameStateManager>.Instance.User.Value.original_team_id;
	            }
	            else
	            {
	                affiliationTeamNo = Singleton<GameStateManager>.Instance.OpponentUser.original_team_id;
				}
			}
		}
		else
		{
			affiliationTeamNo = InOwnerOriginalTeamId;
		}

		// 例外でマスコットは元データの方を渡す
		DataBase.PlayerData data = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(playerId);
		// Mascots always use their master data team, overriding every case above.
		if (data.IsMascot())
		{
			affiliationTeamNo = data.original_team_id;
		}

		return affiliationTeamNo;
	}

	/// チーム編成内で使用
	/// 引数は選択しているチームメンバーを表示する用
	/// ドラフト、スカウトはデフォルトor設定温存の状態
	public void ReCreate()
	{
		// 最新を取得
		switch (Singleton<GameStateManager>.Instance.Scene)
		{
			case GameScene.Team:
				// 一時編成を更新
				UserPlayerData[] updateUserPlayerArray = TeamUtility._UserPlayerDataArray;
				UserPlayerData data = PlayerDataUtility.GetUserPlayerData(updateUserPlayerArray, m_drawUserPlayerData.user_player_id);
				data.CopyFrom(PlayerDataUtility.GetUserPlayerData(Singleton<GameStateManager>.Instance.UserPlayers.Value, m_drawUserPlayerData.user_player_id));

				// 戻す
				TeamUtility.SetAllUserPlayerData(updateUserPlayerArray);
				m_drawUserPlayerData = TeamUtility.GetUserPlayerData(m_drawUserPlayerData.user_player_id);

				break;

			case GameScene.Inventory:
			case GameScene.AccessoryEnhance:
				// Inventory scenes update the held copy in place.
				m_drawUserPlayerData.CopyFrom(PlayerDataUtility.GetUserPlayerData(Singleton<GameStateManager>.Instance.UserPlayers.Value, m_drawUserPlayerData.user_player_id));
				break;
		}

		// パラメーターグループ
		// 保持選手か
		if (m_drawUserPlayerData != null)
		{
			ParamGroup.Setup(
				m_drawPlayerData,
				m_drawUserPlayerData,
				IsBonusView(),
				Singleton<GameStateManager>.Instance.Scene == GameScene.Team ? TeamUtility._UserTeamData : null,
				InIsUser);
		}

		// 設定最新
		AccessoryGroup.Setup(m_drawUserPlayerData, InIsUser, this, TeamSceneInstance, InventorySceneInstance, AccessoryEnhanceSceneInstance);

		// チーム編集画面から呼ばれた場合
		if (null != TeamSceneInstance)
		{
			// Viewに設定してあるので強制更新
			TeamSceneInstance.TeamBase.OnceDataUpdate(m_drawUserPlayerData.user_player_id);

			// チーム編集画面に教えてぐるぐる止める
			TeamSceneInstance.ChangeEquipFlag(true);
		}

		if (null != EquipSkillWindow && EquipSkillWindow.IsOpen)
		{
			// An open skill window is refreshed too, so it reflects the new equipment.
			EquipSkillWindow.CallUpdateData();
		}

		// Skipped while a rebuild runs, so rebuilds never overlap, but the data refresh above
		// still happens; AsyncDisabledArea is activated here without a null check.
		if (!IsAsyncProcess())
		{
			// 非同期中有効化
			AsyncDisabledArea.SetActive(true);

			StartCoroutine(ReCreatePlayerModel());
		}
	}

	/// <summary>
	/// プレイヤーモデルを生成しなおす
	/// </summary>
	private IEnumerator ReCreatePlayerModel()
	{
		int playerId = 0;
		// The shoes id stays 0 when there is no user data.
		int shoesImageId = 0;

		if (m_drawUserPlayerData != null)
		{
			playerId = m_drawUserPlayerData.player_id;
			shoesImageId = PlayerDataUtility.GetUserPlayerFromShoesImageID(m_drawUserPlayerData);
		}
		else if (m_drawPlayerData != null)
		{
			playerId = m_drawPlayerData.player_id;
		}

        int affiliationTeamNo = GetAffiliationTeamNo(playerId);

        yield return StartCoroutine(CT_ModelManager.Instance.CheckModelData(playerId, affiliationTeamNo, shoesImageId));

		// The busy area is cleared only after CreatePlayer, which ends the state IsAsyncProcess
		// reports.
		CreatePlayer(m_drawUserPlayerData.player_id, affiliationTeamNo, shoesImageId, m_drawPlayerData.uniform_number, InIsUser);

		// 非同期中無効GO
		AsyncDisabledArea.SetActive(false);
	}

	/// <summary>
	/// 非同期中かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsAsyncProcess()
	{
		// With no busy area assigned, the panel is never reported busy.
		if (null == AsyncDisabledArea)
			return false;

		return AsyncDisabledArea.activeSelf;
	}

	/// <summary>
	/// 戻るボタンが押された時呼ぶ
	/// </summary>
	public bool OnBackFromPlayerDetail()
	{
		// 処理中なら戻らない
		if (IsAsyncProcess())
			return true;

		// 装備スキルが残ってたらとじるだけ
		if (null != EquipSkillWindow && EquipSkillWindow.IsOpen)
		{
			// The window gets the back press first; if it does not consume it, the window is
			// closed, and either way the press counts as handled.
			if (EquipSkillWindow.OnBackFromPlayerDetail())
			{
				return true;
			}

			EquipSkillWindow.OnClose();
			return true;
		}

		// Returns false only when nothing was busy or open, letting the caller leave the detail
		// view.
		return false;
	}

	/// <summary>
	/// 装備のボーナス値加算するかどうか
	/// </summary>
	bool IsBonusView()
	{
		// Bonuses are shown only in Inventory, AccessoryEnhance and Team, which are the scenes
		// where Init shows the equip skill button, except PlayOff.
		switch (Singleton<GameStateManager>.Instance.Scene)
		{
			case GameScene.Inventory:
			case GameScene.AccessoryEnhance:
			case GameScene.Team: return true;
			default: return false;
		}
	}
}
