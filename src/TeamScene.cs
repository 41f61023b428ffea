/*
 * Drives the team-organization screen, from startup through to leaving it. Start waits for the
 * scene load, and once GameStateManager.StartGame calls back it prepares the team data, the save
 * slots and any tutorial lineup, then runs InitialScene. InitialScene picks one of three setups
 * (normal pre-match edit, raid pre-match edit, or in-match edit), points m_teamBase at either
 * TeamOrganization or GameOrganization, wires the bottom buttons and the list events, and waits
 * for the player models to be built. Each On...Draw method opens a sub-window and records it in
 * m_eStep, and BackStep reads m_eStep to close that window and restore the main group and button
 * labels. Most lineup state lives in static TeamUtility fields (_UserTeamData, the player arrays,
 * _MatchType), which these methods read and rewrite in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameDecisions.StateTypes;
using System.Linq;
using Network;
using DataBase;

/// <summary>
/// A MonoBehaviour placed in the scene; its Start coroutine begins the setup, and OnDestroy clears
/// the static TeamUtility state the screen filled in.
/// </summary>
public class TeamScene : MonoBehaviour
{
	/// <summary>
	/// Becomes m_teamBase for the normal pre-match edit; the raid and in-match setups deactivate
	/// this object instead.
	/// </summary>
	[SerializeField]
	private TeamOrganization m_teamOrganization;
	/// <summary>
	/// Becomes m_teamBase for the raid pre-match edit and the in-match edit;
	/// SetBeforeMatchTeamOrganization deactivates it.
	/// </summary>
	[SerializeField]
	private GameOrganization m_gameOrganization;
	/// <summary>
	/// The scrolling player list. It is filled in SortStartingMember order, its click, drag and
	/// button events are hooked up in InitialScene, and OnDestroy removes them again.
	/// </summary>
	[SerializeField]
	private CListPoolCreator m_memberList;
	//総合メイン部品
	[SerializeField]
	private UIPanel MainPanel;
	/// <summary>
	/// Its Setup runs once, inside InitialScene, before the organization path is chosen.
	/// </summary>
	[SerializeField]
	private UIRootScale backScale;
	/// <summary>
	/// Hidden at startup, shown by OnTeamSaveLoadDraw, and hidden again when its slide-out tween
	/// finishes in BackStep or ResetUpTeamData.
	/// </summary>
	[SerializeField]
	[Header("セーブロード用オブジェクト")]
	private GameObject TeamSaveLoadGroup;
	//選手のメインオブジェクト表示位置指定
	[Header("メイン表示用Parentオブジェクト")]
	[SerializeField]
	private GameObject TeamMemberGroup;
	//下部のボタンを管理しているオブジェクト
	[SerializeField]
	[Header("戦術、ヘルプ、セーブロード部分のボタンアクティブ制御")]
	private GameObject ButtonGroup;
	//選手のステータスなどを表示しているオブジェクト
	[SerializeField]
	[Header("選手の簡易情報や、選択時のサークルを管理しているPanelオブジェクト")]
	private GameObject FrontObject;
	/// <summary>
	/// Hidden in InitialScene, shown by OnSetupTacticsWindowDraw, and closed only after
	/// TacticsSetting.Cancel calls back in the BackStep Tactics case.
	/// </summary>
	[SerializeField]
	[Header("戦術関連表示用Parentオブジェクト")]
	private GameObject TacticsWindowObject;
	/// <summary>
	/// Holds the SearchPopupGroup that SearchWindowComponent looks up. The member-sort methods show
	/// it and the MemberSort step of BackStep hides it.
	/// </summary>
	[SerializeField]
	[Header("検索関連表示用Parentオブジェクト")]
	private GameObject SearchWindowObject;
	//おすすめメンバー関連表示用オブジェクト
	[SerializeField]
	[Header("おすすめ編成関連表示用Parentオブジェクト")]
	private GameObject RecommendWindowObject;
	/// <summary>
	/// Active is set false in InitialScene. OnStatsWindowDraw opens the window and the Stats step
	/// of BackStep plays it closed.
	/// </summary>
	[SerializeField]
	[Header("スタッツ関連表示用Parentオブジェクト")]
	private StatsWindow StatsWindowObject;
	//右側ボタン
	[Header("画面下部右側に配置されているボタン")]
	[SerializeField]
	private TweenButtonCustom RightButton;
	//真ん中ボタン
	[Header("画面下部真ん中に配置されているボタン")]
	[SerializeField]
	private TweenButtonCustom CenterButton;
	//左側ボタン
	[SerializeField]
	[Header("画面下部左側に配置されているボタン")]
	private TweenButtonCustom LeftButton;
	//右側ボタンテキスト
	[Header("画面下部右側に配置されているボタンのテキスト")]
	[SerializeField]
	private UILabel RightButtonLabel;
	//真ん中ボタンテキスト
	[Header("画面下部真ん中に配置されているボタンのテキスト")]
	[SerializeField]
	private UILabel CenterButtonLabel;
	//左側ボタンテキスト
	[SerializeField]
	[Header("画面下部左側に配置されているボタンのテキスト")]
	private UILabel LeftButtonLabel;
	//セーブ用参照用オブジェクト//セーブ用のチームセーブが設定されているオブジェクト
	[Header("セーブ時のオブジェクト")]
	[SerializeField]
	private TeamDataAccess teamDataAccessBase;
	//セーブ用参照用オブジェクト
	[SerializeField]
	private UIGrid teamDataGrid;
	//セーブ用参照用オブジェクト
	[SerializeField]
	private UIScrollView teamDataView;
	//メインに映っている選手のPointerダウンしたら表示される簡易詳細オブジェクト
	[Header("選手の簡易詳細オブジェクト")]
	[SerializeField]
	private SimpleStatusGroup _SimpleStatusGroup;
	//選手一覧関係を表示非表示させるためのオブジェクト移動
	[SerializeField]
	[Header("セーブロードオブジェクトのアニメーション")]
	private TweenPosition TwSaveLoadObjPos;
	//選手入れ替えのときに見るポップポップのオブジェクト情報が格納されているオブジェクト
	[Header("選手入れ替え確認用オブジェクト")]
	[SerializeField]
	private PopUpGroupAccess _PopUpGroupAccess;
	//キラープレーヤーが選択されていた場合のエフェクト
	[SerializeField]
	private GameObject[] mKillerPlayerEffects;
	//オブジェクト表記用の目玉、ダブル、トリプルのエフェクト
	[SerializeField]
	private GameObject comboEffectPrefab;
	/// <summary>
	/// Start rebuilds this array with one combo effect per killer effect. That keeps the index in
	/// SetComboEffect aligned with the same index in SetKillerPlayerEffect.
	/// </summary>
	[SerializeField]
	private GameObject[] mComboEffects;

	//チーム編集作業の管理group

	public enum eTeamSceneStep
	{
		/// <summary>
		/// Main is the first member, so m_eStep starts at Main until a window is opened.
		/// </summary>
		Main
		,SaveLoad
		,Keyman
		,Tactics
		,MemberSort
		,Stats
		,Recommendation
		,PlayerDetail
		,SimpleStatus
		,ChangePlayer
	}
	/// <summary>
	/// The window currently open. BackStep switches on it, so every opener must set it, or Back
	/// will close the wrong thing.
	/// </summary>
	eTeamSceneStep m_eStep;
	/// <summary>
	/// Either m_teamOrganization or m_gameOrganization, chosen in the Set...TeamOrganization
	/// methods; nearly every handler forwards work to it.
	/// </summary>
	TeamOrganizationBase m_teamBase;

	//1フレームだけ待たせる必要がある物を処理するフラグ
	bool m_isRun = false;
	/// <summary>
	/// With m_isRun, this makes InitialScene do its work only once: m_isRun must be true and
	/// m_isRunEnd false. OnDestroy resets both.
	/// </summary>
	bool m_isRunEnd = false;
	/// <summary>
	/// Once set, further presses of the in-match start button return early, so SaveMatchTeamData
	/// and SceneChange run at most once.
	/// </summary>
	bool m_isNextButtonpush = false;
	/// <summary>
	/// The save slots: the serialized base slot plus the clones made in Start. OnTeamSaveLoadDraw
	/// numbers them from 1.
	/// </summary>
	List<TeamDataAccess> TeamDataAccessArray  = new List<TeamDataAccess>();
	/// <summary>
	/// Set through ChangeEquipFlag. The PlayerDetail step of BackStep reads it, refreshes the
	/// scene, and clears it.
	/// </summary>
	bool IsEquiped = false;
	/// <summary>
	/// Section start indices for the member list, rebuilt by SetListSectionData and passed to
	/// initTableView.
	/// </summary>
	List<int> m_indicesList = new List<int>();
	public CListPoolCreator MemberList { get { return m_memberList; } }
	/// <summary>
	/// Calls GetComponent on every access, so callers that use it several times keep it in a local.
	/// </summary>
	public SearchPopupGroup SearchWindowComponent
	{
		get
		{
			return SearchWindowObject.GetComponent<SearchPopupGroup>();
		}
	}
	/// <summary>
	/// Write-only shortcut that other components use to relabel the left button.
	/// </summary>
	public string LeftButtonLabelText
	{
		set
		{
			LeftButtonLabel.text = value;
		}
	}

	public SimpleStatusGroup SimpleStatusGroupAccess { get { return _SimpleStatusGroup; } }
	public List<int> IndicesList { get { return m_indicesList; } }
	public TeamOrganizationBase TeamBase { get { return m_teamBase; } }

	/// <summary>
	/// How many starting players CallTutorialModelActive has revealed so far, from 0 to 5.
	/// </summary>
	int m_count = 0;
	/// <summary>
	/// During in-match edits, true means the left button opens the stats window. False means it and
	/// the Android back key run BackStep instead.
	/// </summary>
	bool m_isStatsDraw = true;

	/// <summary>
	/// Lets other components switch the left button between opening stats and going back.
	/// </summary>
	public bool IsStatsDraw { set { m_isStatsDraw = value; } }

	/// <summary>
	/// Runs as a coroutine, so it can wait for the scene load before it touches the game state.
	/// </summary>
	IEnumerator Start()
	{
		//キラープレーヤーエフェクト生成
		if (mKillerPlayerEffects.Length > 0)
		{
			// Replaces any serialized combo effects so the count matches mKillerPlayerEffects. If
			// there are no killer effects, the serialized array is kept.
			mComboEffects = new GameObject[mKillerPlayerEffects.Length];

			for (int i = 0; i < mKillerPlayerEffects.Length; i++)
			{
				GameObject killerPlayerEffect = mKillerPlayerEffects[i];
				Transform killerPlayerEffectTransform = killerPlayerEffect.transform;

				// Each clone keeps the prefab's name rather than Unity's "(Clone)" suffix.
				GameObject comboEffect = GameObject.Instantiate(comboEffectPrefab) as GameObject;
				comboEffect.name = comboEffectPrefab.name;

				Transform comboEffectTransform = comboEffect.transform;

				// The clone shares the killer effect's parent and scale, so the localPosition set
				// later puts both effects in the same space.
				comboEffectTransform.parent = killerPlayerEffectTransform.parent;
				comboEffectTransform.localScale = killerPlayerEffectTransform.localScale;

				mComboEffects[i] = comboEffect;
			}
		}

		// Passed to StartGame as its check flag; it is always false here.
		bool isCheck = false;
		// A zero-length fade, so the screen is covered at once while loading goes on.
		FadeManager.Instance.FadeOut(0f);
		// Polls once per frame until the scene load has finished.
		while (!GameStateManager.Instance.IsFinishSceneLoad)
		{
			yield return true;
		}
		LoadingManager.Instance.SceneChangeLoadingDraw();
		// These flags are cleared before StartGame, and OnDestroy clears them again.
		GameStateManager.Instance.NeedMasterDataUpdate = false;
		GameStateManager.Instance.NeedOperationDataUpdate = false;
		// Marks the organization update as running. InitialScene clears it once SetupPlayer
		// finishes.
		GameStateManager.Instance.IsStartUpdateOrganization = true;
		//フェードアウトが完了したらデータ更新処理を走らせる
		GameStateManager.Instance.StartGame(() =>
		{
			// Everything in this callback runs only after StartGame finishes its data update.
			GrandMenuManager.Instance.SetTopInfo();
			GrandMenuManager.Instance.TopSet.SetActive(false);
			//初期化
			DebugManager.GetInstance();
			// Only the first user team is edited on this screen.
			var teamdata = GameStateManager.Instance.UserTeams.Value[0];
			// The base slot goes in first so that it becomes save slot 1.
			TeamDataAccessArray.Add(teamDataAccessBase);
			// Clones are made for i = 2 up to MAX_TEAM_NUM - 1. With MAX_TEAM_NUM 5 that is i = 2,
			// 3, 4: three clones plus the base slot, four slots in all.
			for (int i = 2; i < ManagerBase<GameConstants, GameConstantData>.Get("MAX_TEAM_NUM").intValue; i++)
			{
				// Each clone sits beside the base slot with an identity local transform, leaving
				// the layout to the shared parent grid.
				GameObject tmp = GameObject.Instantiate(teamDataAccessBase.gameObject) as GameObject;
				tmp.transform.parent = teamDataAccessBase.transform.parent;
				tmp.transform.localPosition = Vector3.zero;
				tmp.transform.localScale = Vector3.one;
				tmp.transform.localRotation = Quaternion.identity;
				TeamDataAccessArray.Add(tmp.GetComponent<TeamDataAccess>());
			}

			// Loads the first team into TeamUtility._UserTeamData before any tutorial changes are
			// applied.
			TeamUtility.SetUserTeamData(teamdata);
			if (!GameStateManager.Instance.IsFinishTutorial)
			{
				// Only at quarter 0 when not coming back from a match: the tutorial lineup is
				// rebuilt from scratch.
				if (GameStateManager.Instance.CurrentQuaterNumber == 0&& GameStateManager.Instance.PrevScene != GameScene.Match)
				{
					//前回の状態でうちが別の事に使われていてチュートリアルに飛んだ場合、戦術の戦手の配置を保存した統計になる状況が発生す為、強制的に初期化

					//ここに飛んでくるのは開始のみなのでスタートメンバーを
					TeamUtility._UserTeamData.tactics_id = 2;
					// Sorts a copy of the owned players by rarity, highest first (b minus a). For
					// rarities 1, 5, 3 the order becomes 5, 3, 1.
					List<UserPlayerData> tempListData = new List<UserPlayerData>(GameStateManager.Instance.UserPlayers.Value.ToArray());
					tempListData.Sort((a, b) => ManagerBase<Rarities, RarityData>.Get(b.rarity_id).rarity - ManagerBase<Rarities, RarityData>.Get(a.rarity_id).rarity);
					UserPlayerData benchSetPlayerData = new UserPlayerData();
					// The rarest player is copied aside and removed from the list, so Recommend
					// chooses the starters from the rest.
					benchSetPlayerData.CopyFrom(tempListData[0]);
					tempListData.RemoveAt(0);

					//東位置3人は先頭のデータ
					//２人はレアリティのソートして対処 サポーター,エース,レジェンド,Uエース,U
					TeamUtility.SetAllUserPlayerData(tempListData.ToArray());
					RecommendWindowObject.GetComponent<RecommendMemberSetting>().RecommendClass.Recommend(true);

					// The player set aside becomes the first bench member after Recommend has
					// filled the lineup.
					TeamUtility._UserTeamData.user_player_id_bench1 = benchSetPlayerData.user_player_id;
					// Cleared here; the setup method that InitialScene picks next fills the player
					// array again.
					TeamUtility._UserPlayerDataArray = null;
				}

				// When the tutorial is jumping to a later step, tiredness is reset for the restart
				// and the lineup is recommended again from all owned players.
				if (TutorialManager.Instance.IsJump())
				{
					List<UserPlayerData> tempListData = new List<UserPlayerData>(GameStateManager.Instance.UserPlayers.Value.ToArray());
					MatchGame.RestartTutorialTirednessSet();
					TeamUtility.SetAllUserPlayerData(tempListData.ToArray());
					RecommendWindowObject.GetComponent<RecommendMemberSetting>().RecommendClass.Recommend(true);
				}
			}

			// A team edited at quarter 0 counts as being in a match.
			if (GameStateManager.Instance.CurrentQuaterNumber == 0)
			{
				GameStateManager.Instance.IsInMatch = true;
			}
			// The menu's back button goes through the same BackStep as the on-screen buttons.
			GrandMenuManager.Instance.BackCallback = () =>
			{
				BackStep();
			};
			TeamUtility.IsUserTeam = true;
			// Must be set before InitialScene starts, or its guard does nothing.
			m_isRun = true;
			StartCoroutine(InitialScene());
		}, isCheck);
		SimpleDialogManager.Active = false;
	}

	// 試合前
	void SetBeforeMatchTeamOrganization()
	{
		//試合前に各コート終了後に試合編集に来ていた場合は端末の時間が戻ってる可能性があるので
		//疲労関連はすべて1(回復状態)リセットしておくに変更。
		TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.NotMatch;
		// Tiredness is reset before every pre-match edit, and the match type is cleared to
		// NotMatch just above.
		GameDecisions.GamePlayerUtillity.ClearPlayersTiredness();

		// Same BGM call used by the raid and in-match setups.
		SoundManager.instance.PlayBgm(2, true);
		// The normal edit uses TeamOrganization, and the other organization object is hidden.
		m_teamBase = m_teamOrganization;
		m_gameOrganization.gameObject.SetActive(false);
		// 対戦チーム表示は常にfalse
		CenterButton.gameObject.transform.parent.gameObject.SetActive(false);
		// The decide button goes through SaveChack, which checks the lineup before asking to save.
		EventDelegate.Add(RightButton.onFinish, SaveChack);
		RightButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_DECIDE");
		EventDelegate.Add(LeftButton.onFinish, () =>
		{
			BackStep();
		});
		LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_CANCEL");
		// The Android back key behaves the same as the cancel button.
		GameStateManager.Instance.CallBackAndroidKey = () =>
		{
			BackStep();
		};
		// Loads every owned player so SortStartingMember can reorder them for the list below.
		TeamUtility.SetAllUserPlayerData(GameStateManager.Instance.UserPlayers.Value.ToArray());
		//上のメンバー情報を更新
		m_memberList.initTableView(new ArrayList(SortStartingMember()), m_indicesList, 0);
	}

	/// <summary>
	/// 試合前のレイド専用チーム編成
	/// </summary>
	void SetBeforeRaidMatchTeamOrganization()
	{
		//レイド試合前は終了後に遷移してくるのが前提の作りなので
		//終了後戦術画面で疲労度計算しているので、リセット禁止して遷移してきた物は
		//下記処理くぐり抜ける。
		GameDecisions.GamePlayerUtillity.ClearPlayersTiredness();
		// BGM starts after the tiredness reset, in the same order as the normal pre-match setup.
		SoundManager.instance.PlayBgm(2, true);
		// The raid edit uses GameOrganization, so the opponent team can be shown as well.
		m_teamBase = m_gameOrganization;
		m_teamOrganization.gameObject.SetActive(false);
		// The opponent team is loaded as the partner team before the opponent players are set.
		TeamUtility.SetPartnerTeamData(GameStateManager.Instance.OpponentTeam);
		// 対戦チーム表示は常にfalse
		CenterButton.gameObject.transform.parent.gameObject.SetActive(false);
		EventDelegate.Add(RightButton.onFinish, SaveChack);
		RightButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_DECIDE");
		LeftButtonLabel.transform.parent.gameObject.SetActive(true);
		EventDelegate.Add(LeftButton.onFinish, () => { BackStep(); });
		LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_BACK");
		GameStateManager.Instance.CallBackAndroidKey = () => { BackStep(); };
		// Clears the per-match team data list before the quarter type is recorded.
		TeamUtility.TeamDataListClear();
		//各試合ごとの現在のクォーター番号保持
		TeamUtility.PrevQuarterType = (GameDecisions.StateTypes.QuarterType)GameStateManager.Instance.CurrentQuaterNumber;
		// Both sides' player arrays are filled, because SortStartingMember reads whichever side
		// m_teamBase.IsUser selects.
		TeamUtility.SetAllUserPlayerData(GameStateManager.Instance.UserPlayers.Value.ToArray());
		TeamUtility.SetAllOpponentPlayerData(GameStateManager.Instance.OpponentPlayers.ToArray());
		//上のメンバー情報を更新
		m_memberList.initTableView(new ArrayList(SortStartingMember()), m_indicesList, 0);
		// Reverses the subwindow state straight after the list is built, so the screen opens ready
		// for editing.
		m_teamBase.ChangeDrawSubWindow(false, true);

		// A warning that marks the raid-only path in the log.
		Debug.LogWarning("Only Raid Team Organization Button");
	}

	//本試合の編集処理
	void SetMatchingTeamOrganization()
	{
		// The in-match edit also uses GameOrganization.
		m_teamBase = m_gameOrganization;
		m_teamOrganization.gameObject.SetActive(false);
		//試合開始または試合後の試合編集となる
		EventDelegate.Add(RightButton.onFinish,
			() =>
			{
				// A press is ignored while a player model is being dragged, as in every handler
				// below.
				if (m_teamBase.IsOnDragPlayerModel())
				{
					return;
				}
				//　同一選手保持チェック
				if (TeamUtility.IsExistSamePlayer())
				{
					// A lineup holding the same player twice is rejected with a one-button dialog.
					SimpleDialogManager.Instance.PopUpExistSamePlayer(
						() =>
						{
							SimpleDialogManager.Instance.Exit();
						}
					);
					return;
				}

				// CheckRaritySinglePlayer failing blocks the start with the rarity-limit message.
				if (!TeamUtility.CheckRaritySinglePlayer())
				{
					SimpleDialogManager.Instance.PopUp(
					   DialogParam.BUTTON_NUM.ONE,
					   TextDataManagerBase<TextResources>.Change("TEAM_SET_RARITY_MAX_MESSAGE"),
					   () =>
					   {
						   SimpleDialogManager.Instance.Exit();
					   },
					   null);
					return;
				}
				//レアリティチェック
				if (TeamUtility.CheckRarity() || !GameStateManager.Instance.IsFinishTutorial)
				{
					//チュートリアルOnだけど端数なので進行できるシーンが無い場合はかまわずスルー
					if (!GameStateManager.Instance.IsFinishTutorial)
					{
						// In the tutorial, a press when no tutorial step is active does nothing.
						if (!TutorialManager.Instance.IsActiveTutorial())
						{
							return;
						}
						// Moves the tutorial forward before the start guard below.
						TutorialManager.Instance.ShowMatchTutorial();
					}
					// A second press after the match has begun starting is ignored.
					if (m_isNextButtonpush)
					{
						return;
					}
					m_isNextButtonpush = true;
					// The edited team must be written into UserTeams[0] and the game data before
					// the scene change.
					SaveMatchTeamData();

					// Clearing the back key stops BackStep from running during the transition.
					GameStateManager.Instance.CallBackAndroidKey = null;
					TeamUtility.IsUserTeam = true;
					// MatchStart runs in SceneChange's completion callback, with the stored match
					// type.
					m_teamBase.SceneChange(() =>
					{
						MatchGame.Instance.MatchStart(TeamUtility._MatchType);
					});
				}
				else
				{
					// CheckRarity failed outside the tutorial: show the rarity-limit message and
					// stay on the screen.
					SimpleDialogManager.Instance.PopUp(
						DialogParam.BUTTON_NUM.ONE,
						TextDataManagerBase<TextResources>.Change("TEAM_SET_RARITY_MAX_MESSAGE"),
						() =>
						{
							SimpleDialogManager.Instance.Exit();
						},
						null);
				}
			});
		//相手のチーム情報を更新
		TeamUtility.SetPartnerTeamData(GameStateManager.Instance.OpponentTeam);
		// The first edit of a match, before play starts.
		if (TeamUtility.IsBeforeMatch)
		{
			//前の試合から始まる事を考えー各試合はじめの更新のみ疲労度更新をしないように処理を行う。
			if (TeamUtility._MatchType != MatchType.NotMatch)
			{
				// Tiredness is reset only when a real match type is set; NotMatch keeps the
				// current values.
				GameDecisions.GamePlayerUtillity.ClearPlayersTiredness();
			}
			//Bencoolupもしくはその他で現在のクォーター番号が３になった場合にtradata情報のをクリアーしている為呼ばれない
			TeamUtility.TeamDataListClear();

			// Labels the right button as game start and hides the center button.
			SoundManager.instance.PlayBgm(2, true);
			RightButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_GAME_START");
			CenterButton.gameObject.transform.parent.gameObject.SetActive(false);
			// Outside the tutorial the left button and back key go back. In the tutorial the left
			// button is hidden, so the player cannot leave.
			if (GameStateManager.Instance.IsFinishTutorial)
			{
				LeftButtonLabel.transform.parent.gameObject.SetActive(true);
				EventDelegate.Add(LeftButton.onFinish, () =>
				{
					BackStep();
				});
				LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_BACK");
				GameStateManager.Instance.CallBackAndroidKey = () =>
				{
					BackStep();
				};
			}
			else
			{
				// Hidden during the tutorial, so only the start button can move things on.
				LeftButtonLabel.transform.parent.gameObject.SetActive(false);
			}
			//各試合ごとの現在のクォーター番号保持
			TeamUtility.PrevQuarterType = (GameDecisions.StateTypes.QuarterType)GameStateManager.Instance.CurrentQuaterNumber;
			// Loads the full user and opponent player arrays for the list.
			TeamUtility.SetAllUserPlayerData(GameStateManager.Instance.UserPlayers.Value.ToArray());
			TeamUtility.SetAllOpponentPlayerData(GameStateManager.Instance.OpponentPlayers.ToArray());
			//上のメンバー情報を更新
			m_memberList.initTableView(new ArrayList(SortStartingMember()), m_indicesList, 0);
		}
		else
		{
			// Returning from a match moves on to the next quarter. For example, quarter 1 becomes
			// 2 before the edit.
			if (GameStateManager.Instance.PrevScene == GameScene.Match)
			{
				GameStateManager.Instance.CurrentQuaterNumber += 1;
			}

			// Between quarters the right button reads Next, though it still runs the same start
			// handler.
			RightButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_NEXT");
			if (GameStateManager.Instance.IsFinishTutorial)
			{
				// Outside the tutorial the center button leads to the play-by-play screen.
				CenterButton.gameObject.transform.parent.gameObject.SetActive(true);
				EventDelegate.Add(CenterButton.onFinish, () =>
				{
					if (m_teamBase.IsOnDragPlayerModel())
					{
						return;
					}
					// After the fade, the team is saved with the current quarter and then the
					// quarter is decreased. Arriving from a match at quarter 1 gives 2 here, the
					// save uses 2, and 1 is stored before the scene change.
					FadeManager.Instance.FadeOut(0.5f, () =>
					{
						SaveMatchTeamData();
						GameStateManager.Instance.CurrentQuaterNumber -= 1;
						GameStateManager.Instance.GotoScene(GameScene.PlayByPlay, false);
					});
				});
				// The left button opens stats while m_isStatsDraw is true, and goes back
				// otherwise.
				EventDelegate.Add(LeftButton.onFinish, () =>
				{
					if (m_teamBase.IsOnDragPlayerModel())
					{
						return;
					}
					if (m_isStatsDraw)
					{
						OnStatsWindowDraw();
					}
					else
					{
						BackStep();
					}
				});
				// The back key does nothing while stats are the left button's action.
				GameStateManager.Instance.CallBackAndroidKey = () =>
				{
					if (!m_isStatsDraw)
						BackStep();
				};
				LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_STATS");
				CenterButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_CATEGORY_PLAYBYPLAY");
			}
			else
			{
				// In the tutorial neither the center nor the left button is offered.
				CenterButton.gameObject.transform.parent.gameObject.SetActive(false);
				LeftButtonLabel.transform.parent.gameObject.SetActive(false);
			}
			// The user array comes from TeamUtility.SearchPlayerId(false) rather than from all
			// owned players.
			TeamUtility.SetAllUserPlayerData(TeamUtility.SearchPlayerId(false));
			TeamUtility.SetAllOpponentPlayerData(GameStateManager.Instance.OpponentPlayers.ToArray());

			if (GameStateManager.Instance.IsFinishTutorial)
			{
				// Outside the tutorial the recommendation is refreshed with Recommend(false).
				RecommendWindowObject.GetComponent<RecommendMemberSetting>().RecommendClass.Recommend(false);
			}
			//上のメンバー情報を更新
			if (GameStateManager.Instance.CurrentQuaterNumber == 3 && !GameStateManager.Instance.IsFinishTutorial)
			{
				// At tutorial quarter 3 the list uses a different starting section (1), and
				// TutorialListSetting locks it to one bench player.
				m_memberList.initTableView(new ArrayList(SortStartingMember()), m_indicesList, 1);
				TutorialListSetting();
			}
			else
			{
				m_memberList.initTableView(new ArrayList(SortStartingMember()), m_indicesList, 0);
			}
		}
	}
	//共通初期化処理

	IEnumerator InitialScene()
	{
		// Runs only once per scene; see m_isRun and m_isRunEnd.
		if (m_isRun && !m_isRunEnd)
		{
			// All sub-windows start hidden, so the main group is the first thing shown.
			TacticsWindowObject.SetActive(false);
			TeamSaveLoadGroup.SetActive(false);
			StatsWindowObject.Active = false;
			backScale.Setup();

			// In the tutorial, a normal or championship edit still goes through the in-match
			// setup.
			if (TeamUtility.IsBeforeChampionshipEntry || TeamUtility.IsNormalEdit)
			{
				if (GameStateManager.Instance.IsFinishTutorial)
				{
					SetBeforeMatchTeamOrganization();
					m_teamBase.Init(this);
				}
				else
				{
					SetMatchingTeamOrganization();
					m_teamBase.Init(this);
				}
			}
			else
			{
				// The raid pre-match setup applies only outside the tutorial, for a raid match,
				// coming from SpecialMatch.
				if (GameStateManager.Instance.IsFinishTutorial && TeamUtility._MatchType == MatchType.Raid && GameStateManager.Instance.PrevScene == GameScene.SpecialMatch)
				{
					SetBeforeRaidMatchTeamOrganization();
					m_teamBase.Init(this);
					// The raid setup also sets the header and hides every skip button.
					m_teamBase.SetHeader(true, false);
					m_teamBase._TeamButtonAccess.SetActiveAllSkipButton(false);
				}
				else
				{
					SetMatchingTeamOrganization();
					m_teamBase.Init(this);
				}
			}

			// Lets the organization object move m_eStep, for example into SimpleStatus or
			// ChangePlayer.
			m_teamBase.StepChange = StepChange;
			// The organization object calls this to rebuild the list data. With a user list that
			// is filtered, or sorted by anything other than TotalPower or Stamina_Bench, the full
			// player array is kept in its current order. Otherwise the starting-member order is
			// rebuilt.
			m_teamBase.ListReset = () =>
			{
				//Change時にも呼ばれるので危険
				var searchableClass = SearchWindowComponent;
				//アイテム数がソート選択してち存在していない可能性があるので
				//ソート自身をリセットしてから更新処理をかける
				if (m_teamBase.IsUser)
				{
					if (searchableClass.IsSelectPosition ||
						searchableClass.IsSelectRarity ||
						(searchableClass.SearchConditionIndex != SearchPopupGroup.PlayerSortType.TotalPower &&
						searchableClass.SearchConditionIndex != SearchPopupGroup.PlayerSortType.Stamina_Bench))
					{
						m_memberList.setOriginalData(
							new ArrayList(TeamUtility._UserPlayerDataArray),
							true);
					}
					else
					{
						m_memberList.setOriginalData(new ArrayList(SortStartingMember()), true);
					}

				}
				else
				{
					m_memberList.setOriginalData(
						new ArrayList(SortStartingMember()),
						true);
				}
				m_memberList.refreshTableView();
			};
			// Opening a player detail runs OnPlayerDetail, which hides the main group and sets the
			// PlayerDetail step.
			m_teamBase.SetCallback(OnPlayerDetail);

			// List events go to m_teamBase and OnPush. OnDestroy removes the same handlers.
			m_memberList.InfiniteItemItemIsClickedEvent += m_teamBase.OnClickListItem;
			m_memberList.InfiniteItemItemIsDragEvent += m_teamBase.OnDragList;
			m_memberList.InfiniteItemItemIsButtonPushEvent += OnPush;

			// Called after the events are hooked, so the organization object sees the filled list.
			m_teamBase.SetListCreator(m_memberList);

			//他の設定に支障が出るのでリストを作ってから更新待ちする。
			while (m_memberList.IsFinishedRefresh)
			{
				// Yields once per frame for as long as IsFinishedRefresh is true, before the
				// models are built.
				yield return true;
			}

			// Waits for the user team's models to be built before loading is marked finished.
			yield return StartCoroutine(m_teamBase.SetupPlayer(TeamUtility._UserTeamData, true));
			m_isRunEnd = true;
			GameStateManager.Instance.IsStartUpdateOrganization = false;
			// The loading screen is removed only after setup completes.
			LoadingManager.Instance.DestroyObj();
			yield break;
		}
		yield break;
	}

	/// <summary>
	/// キラープレイヤーエフェクトリセット
	/// </summary>
	public void ResetKillerEffect()
	{
		// Hides every killer effect; SetKillerPlayerEffect turns them on one at a time.
		for (int i = 0, length = mKillerPlayerEffects.Length; i < length; i++)
		{
			mKillerPlayerEffects[i].SetActive(false);
		}
	}

	/// <summary>
	/// コンボエフェクトリセット
	/// </summary>
	public void ResetComboEffect()
	{
		// Hides every combo effect. It depends on mComboEffects being filled, either by Start or
		// by serialization.
		for (int i = 0, length = mComboEffects.Length; i < length; i++)
		{
			mComboEffects[i].SetActive(false);
		}
	}

	/// <summary>
	/// キラープレイヤーエフェクトセット
	/// </summary>
	public void SetKillerPlayerEffect(int index, bool in_isUser, int userPlayerId, Vector3 position)
	{
		// Looks up the player on the chosen side by its user player id, then uses the overload
		// that takes the data.
		UserPlayerData userPlayer = null;

		if (in_isUser)
		{
			// User players are looked up in the user's own data.
			userPlayer = PlayerDataUtility.GetUserPlayerData(userPlayerId);
		}
		else
		{
			// Opponent players are looked up in GameStateManager.OpponentPlayers.
			userPlayer = PlayerDataUtility.GetUserPlayerData(GameStateManager.Instance.OpponentPlayers, userPlayerId);
		}

		SetKillerPlayerEffect(index, userPlayer, position);
	}

	/// <summary>
	/// キラープレイヤーエフェクトセット
	/// </summary>
	public void SetKillerPlayerEffect(int index, UserPlayerData userPlayer, Vector3 position)
	{
		// The effect is hidden first, so any early return below leaves it off.
		mKillerPlayerEffects[index].SetActive(false);

		// Nothing is shown unless the killer bonus is active.
		if (!TeamUtility.IsKillerBonus) { return; }

		//相手が不在で、ダミーデータの場合はFaceObject がNullになる可能性がある為チェック
		if (userPlayer == null) { return; }
		// Ids of 0 or less mark placeholder players, which get no effect.
		if (userPlayer.user_player_id <= 0) { return; }

		//キラープレイヤー設定されていなければエフェクトは表示しない
		if (PlayerDataUtility.IsKillerPlayer(userPlayer) == false) { return; }

		// Lifts the effect relative to the player: for example, (100, 0, 0) becomes (100, 20, 50).
		position.y += 20.0f;
		position.z += 50.0f;

		mKillerPlayerEffects[index].SetActive(true);
		mKillerPlayerEffects[index].transform.localPosition = position;
	}

	/// <summary>
	/// コンボエフェクト設定
	/// </summary>
	public void SetComboEffect(int index, UserPlayerData userPlayer, Vector3 position)
	{
		//初期化
		mComboEffects[index].SetActive(false);

		//該当IDが見つかった場合
		if (TeamUtility.UserComboData.ContainsKey(userPlayer.user_player_id)
			|| TeamUtility.OpponentComboData.ContainsKey(userPlayer.user_player_id))
		{
			//エフェクト位置調整
			position.y += 20.0f;
			// Uses the same (0, 20, 50) offset as the killer effect. Both effects share a parent,
			// so they land on the same spot.
			position.z += 50.0f;

			//エフェクト設定
			mComboEffects[index].SetActive(true);
			mComboEffects[index].transform.localPosition = position;
		}
	}

	/// <summary>
	/// Each call reveals and animates the next starting player in slot order 1 to 5. From the sixth
	/// call on, m_count is 5 and no case matches, so nothing happens.
	/// </summary>
	public void CallTutorialModelActive()
	{
		switch (m_count)
		{
			case 0:
				m_teamBase.TeamPlayerSetting.UserPlayerModdelAcitveControlOnec(true, TeamUtility._UserTeamData.user_player_id1);
				m_teamBase.TeamPlayerSetting.AnimationChangeOnec(TeamUtility._UserTeamData.user_player_id1, true);
				m_count += 1;
				break;
			case 1:
				m_teamBase.TeamPlayerSetting.UserPlayerModdelAcitveControlOnec(true, TeamUtility._UserTeamData.user_player_id2);
				m_teamBase.TeamPlayerSetting.AnimationChangeOnec(TeamUtility._UserTeamData.user_player_id2, true);
				m_count += 1;
				break;
			case 2:
				m_teamBase.TeamPlayerSetting.UserPlayerModdelAcitveControlOnec(true, TeamUtility._UserTeamData.user_player_id3);
				m_teamBase.TeamPlayerSetting.AnimationChangeOnec(TeamUtility._UserTeamData.user_player_id3, true);
				m_count += 1;
				break;
			case 3:
				m_teamBase.TeamPlayerSetting.UserPlayerModdelAcitveControlOnec(true, TeamUtility._UserTeamData.user_player_id4);
				m_teamBase.TeamPlayerSetting.AnimationChangeOnec(TeamUtility._UserTeamData.user_player_id4, true);
				m_count += 1;
				break;
			case 4:
				m_teamBase.TeamPlayerSetting.UserPlayerModdelAcitveControlOnec(true, TeamUtility._UserTeamData.user_player_id5);
				m_teamBase.TeamPlayerSetting.AnimationChangeOnec(TeamUtility._UserTeamData.user_player_id5, true);
				m_count += 1;
				break;
		}
	}

	/// <summary>
	/// At tutorial quarter 3, disables the collider on every visible list item except the one
	/// holding bench player 1, and turns off scrolling, so only that player can be picked.
	/// </summary>
	public void TutorialListSetting()
	{
		if (GameStateManager.Instance.CurrentQuaterNumber == 3 && !GameStateManager.Instance.IsFinishTutorial)
		{
			// Only active pooled items are touched; inactive pool entries are skipped.
			foreach (Transform t_obj in m_memberList.ItemPool)
			{
				var t_itemData = t_obj;
				if (t_itemData.gameObject.activeSelf == false)
				{
					continue;
				}
				var memberListItem = t_itemData.GetComponent<MemberListItem>();
				memberListItem.setBoxColliderEnable(false);
				if (memberListItem.UserPlayerID == TeamUtility._UserTeamData.user_player_id_bench1)
				{

					memberListItem.setBoxColliderEnable(true);
				}
			}
			// Turning off the scroll view keeps the allowed item in view.
			m_memberList.ScrollView.enabled = false;
		}
	}

	/// <summary>
	/// Copies the edited team into UserTeams[0], then turns it into game data for the current
	/// quarter. Callers that change the quarter must do so after this call.
	/// </summary>
	void SaveMatchTeamData()
	{
		// Keeps the server's team id and forces team number 1, which SetAllTeamData relies on.
		TeamUtility._UserTeamData.user_team_id = GameStateManager.Instance.UserTeams.Value[0].user_team_id;
		TeamUtility._UserTeamData.team_no = 1; // SetAllData()時に使用
		GameStateManager.Instance.UserTeams.Value[0].CopyFrom(TeamUtility._UserTeamData);
		//ゲーム用データにパース
		TeamUtility.SetAllTeamData(
			(QuarterType)GameStateManager.Instance.CurrentQuaterNumber,
			GameStateManager.Instance.UserTeams.Value[0],
			GameStateManager.Instance.OpponentTeam);
	}

	void Update()
	{

	}

	/// <summary>
	/// チーム編集処理を全スルー操作
	/// </summary>
	public void OnAllSkip()
	{
		// Skip-all runs the same duplicate and single-rarity checks as match start, but skips
		// CheckRarity and the tutorial checks.
		if (m_teamBase.IsOnDragPlayerModel())
		{
			return;
		}

		//　同一選手保持チェック
		if (TeamUtility.IsExistSamePlayer())
		{
			SimpleDialogManager.Instance.PopUpExistSamePlayer(
				() =>
				{
					SimpleDialogManager.Instance.Exit();
				}
			);
			return;
		}
		if (!TeamUtility.CheckRaritySinglePlayer())
		{
			SimpleDialogManager.Instance.PopUp(
			   DialogParam.BUTTON_NUM.ONE,
			   TextDataManagerBase<TextResources>.Change("TEAM_SET_RARITY_MAX_MESSAGE"),
			   () =>
			   {
				   SimpleDialogManager.Instance.Exit();
			   },
			   null);
			return;
		}

		//全スルーなのでレアチェックは行わない
		//全スルーなのでチュートリアルチェックも行わない
		//全スルーなので戦術情報は更新しない
		TeamUtility.SetAllTeamData(
				(QuarterType)GameStateManager.Instance.CurrentQuaterNumber,
				GameStateManager.Instance.UserTeams.Value[0],
				GameStateManager.Instance.OpponentTeam);
		// SetAllTeamData has just run on the unsaved UserTeams[0]; SaveMatchTeamData copies the
		// edits in and runs it again.
		SaveMatchTeamData();
		// After the fade the quarter is reset to 0 and the skipped match starts on the next frame.
		FadeManager.Instance.FadeOut(0.5f, () =>
		{
			LoadingManager.Instance.SceneChangeLoadingDraw();
			GameStateManager.Instance.CurrentQuaterNumber = 0;
			StartCoroutine(AllSkipCoroutine());
		});
	}

	/// <summary>
	/// 処理遅延コルーチン
	/// </summary>
	IEnumerator AllSkipCoroutine()
	{
		// Waits one frame after the fade before starting the match.
		yield return 0;

		//試合時スルー扱い
		GameDecisions.GameDecision.m_isAllSkip = true;
		//ここからスルー前提での試合開始
		MatchGame.Instance.MatchStart(TeamUtility._MatchType);
		yield return true;
	}


	/// <summary>
	/// Returns the players in list order: the team's lineup from SearchPlayerId first, then every
	/// other player sorted by ascending user_player_id. The result is also written back into the
	/// side's TeamUtility array.
	/// </summary>
	public UserPlayerData[] SortStartingMember()
	{
		//全登録データからスタメン人分を除いたソート
		var t_originalArray =
			m_teamBase.IsUser ?
			TeamUtility._UserPlayerDataArray :
			TeamUtility._OpponentPlayerDataArray;


		List<UserPlayerData> t_list = new List<UserPlayerData>();

		//スタメンリストのIDを入れ込み配列を作りベンチリストと照合処理
		int[] t_memberIds = m_teamBase.IsUser ?
			TeamUtility.GetTeamMemberArray(TeamUtility._UserTeamData, UserTeamCategory.All) :
			TeamUtility.GetTeamMemberArray(TeamUtility._PartnerTeamData, UserTeamCategory.All);

		// Leaves out every player whose id appears anywhere in the team. For ids 3, 7, 9, 12 with
		// 7 and 12 in the team, [3, 9] is left.
		for (int j = 0; j < t_originalArray.Length; j++)
		{
			var temp = t_originalArray[j];
			bool isMember = false;
			for (int k = 0; k < t_memberIds.Length; k++)
			{
				if (temp.user_player_id == t_memberIds[k])
				{
					isMember = true;
					break;
				}
			}
			if (isMember) continue;
			t_list.Add(temp);
		}

		// Ascending order by id difference; ids 9 and 3 give 6, so 3 comes first.
		t_list.Sort((a, b) =>
		{
			return a.user_player_id - b.user_player_id;
		});

		//1番目にスタメン、2番目にベンチメンバーそこから全てを挿入
		t_list.InsertRange(0, m_teamBase.IsUser ?
			TeamUtility.SearchPlayerId(TeamUtility._UserTeamData, false, true) :
			TeamUtility.SearchPlayerId(TeamUtility._PartnerTeamData, false, false));


		// Writes the new order back, so later reads of the player arrays see this order.
		if (m_teamBase.IsUser)
		{
			TeamUtility.SetAllUserPlayerData(t_list.ToArray());
		}
		else
		{
			TeamUtility.SetAllOpponentPlayerData(t_list.ToArray());
		}
		// A second ToArray, so the array returned is a different instance from the one just
		// stored.
		return t_list.ToArray();
	}

	/// <summary>
	/// Rebuilds the list section starts from the lineup length, which is counted from five
	/// starters.
	/// </summary>
	public void SetListSectionData()
	{
		//特別更新スタメンとベンチ共にアサインしているので
		m_indicesList.Clear();
		// The starters' section always begins at index 0.
		m_indicesList.Add(0);

		// t_index is how many lineup entries go beyond the five starters.
		int t_index = m_teamBase.IsUser ?
											(TeamUtility.SearchPlayerId(TeamUtility._UserTeamData, false, true).Length - 5) :
												(TeamUtility.SearchPlayerId(TeamUtility._PartnerTeamData, false, false).Length - 5);
		// A bench section starting at index 4 is added only when there are bench players.
		if (t_index != 0)
		{
			m_indicesList.Add(4);
		}

		//ダブっているのでマイナス一する		
		m_indicesList.Add(
			4 + (t_index != 0 ? t_index - 1 : 0));

		// Sends the new indices to the list and hands the list back to the organization object.
		m_memberList.setSectionIndices(m_indicesList);
		m_teamBase.SetListCreator(m_memberList);
	}

	/// <summary>
	/// Clears the static TeamUtility state and the flags this scene set, so the next visit starts
	/// fresh.
	/// </summary>
	void OnDestroy()
	{
		// The rarity limit and the championship-entry flag are reset along with the other data.
		TeamUtility.RarityLimit = 0;
		TeamUtility.IsBeforeChampionshipEntry = false;
		m_isRun = false;
		m_isRunEnd = false;
		TeamUtility.DataClear();
		// Removes the same handlers InitialScene added. m_teamBase must still be the object that
		// was subscribed.
		m_memberList.InfiniteItemItemIsClickedEvent -= m_teamBase.OnClickListItem;
		m_memberList.InfiniteItemItemIsDragEvent -= m_teamBase.OnDragList;
		m_memberList.InfiniteItemItemIsButtonPushEvent -= OnPush;
		// The indices list is emptied, trimmed and released.
		if (m_indicesList != null)
		{
			m_indicesList.Clear();
			m_indicesList.TrimExcess();
			m_indicesList = null;
		}
		// The manager flags are cleared only if the manager still exists.
		if (GameStateManager.IsExists)
		{
			GameStateManager.Instance.NeedMasterDataUpdate = false;
			GameStateManager.Instance.NeedOperationDataUpdate = false;
		}
	}

	//ユーザーの受取ったデータと現在の配置するプレイヤーを比較し、変更されているかチェックを行う
	bool IsChangeCheck()
	{
		// True if the tactics id or any lineup slot differs from the saved UserTeams[0]. Slots are
		// compared by position, so swapping two players also counts as a change.
		if (TeamUtility._UserTeamData.tactics_id != GameStateManager.Instance.UserTeams.Value[0].tactics_id)
		{
			return true;
		}

		var prevPlayerData = TeamUtility.GetTeamMemberArray(GameStateManager.Instance.UserTeams.Value[0], UserTeamCategory.All);
		var nextPlayerData = TeamUtility.GetTeamMemberArray(UserTeamCategory.All);

		// nextPlayerData is indexed with prevPlayerData's length, so both member arrays must be
		// the same size.
		int MaxIndex = prevPlayerData.Length;

		for (int i = 0; i < MaxIndex; i++)
		{
			if (prevPlayerData[i] != nextPlayerData[i])
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Discards the current team data, then returns to the previous scene for championship entry or
	/// pre-match, and to Top for every other case.
	/// </summary>
	void EndEdit()
	{
		GameStateManager.Instance.ResetCurrentTeamData();

		if (TeamUtility.IsBeforeChampionshipEntry || TeamUtility.IsBeforeMatch)
		{
			GameStateManager.Instance.GotoPrevScene();
		}
		else
		{
			GameStateManager.Instance.GotoScene(GameScene.Top, true);
		}
	}

	/// <summary>
	/// Shows or hides the team models, the bottom buttons and the front status panel together.
	/// </summary>
	void MainGroupActiveControl(bool in_isActive)
	{
		TeamMemberGroup.SetActive(in_isActive);
		ButtonGroup.SetActive(in_isActive);
		FrontObject.SetActive(in_isActive);
	}

	/// <summary>
	/// Runs the same duplicate check as match start. If CheckRarity passes it asks for confirmation
	/// (OnOK saves, OnCancel returns); otherwise it shows the rarity-limit message.
	/// </summary>
	public void SaveChack()
	{
		if (m_teamBase.IsOnDragPlayerModel())
		{
			return;
		}

		//　同一選手保持チェック
		if (TeamUtility.IsExistSamePlayer())
		{
			SimpleDialogManager.Instance.PopUpExistSamePlayer(
				() =>
				{
					SimpleDialogManager.Instance.Exit();
				}
			);
			return;
		}

		if (TeamUtility.CheckRarity())
		{
			SimpleDialogManager.Instance.PopUp(
				DialogParam.BUTTON_NUM.TWO,
				TextDataManagerBase<TextResources>.Change("TEAM_DATA_SAVE_MOVE_MESSAGE"),
				OnOK,
				OnCancel);
			SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.LEFT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_CANCEL"));
			SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change("TEAM_DATA_SAVE"));
			// Changes the subwindow state while the confirmation dialog is open; OnCancel reverses
			// it.
			m_teamBase.ChangeDrawSubWindow(true, false);
		}
		else
		{
			SimpleDialogManager.Instance.PopUp(
			   DialogParam.BUTTON_NUM.ONE,
			   TextDataManagerBase<TextResources>.Change("TEAM_SET_RARITY_MAX_MESSAGE"),
			   () =>
			   {
				   SimpleDialogManager.Instance.Exit();
			   },
			   null);
		}
	}

	/// <summary>
	/// Shows the tactics icon on the models on the current court: starters are lineup indices 0 to
	/// 4, bench players index 5 up to the end.
	/// </summary>
	void ShowTacticsIcons()
	{
		var lineup = TeamUtility.SearchPlayerId(TeamUtility._UserTeamData, false, true);

		var start = m_teamBase.IsStartingMember ? 0 : 5;
		var end = m_teamBase.IsStartingMember ? 5 : lineup.Length;

		var tacticsIconTweens = new List<TweenAlpha>();
		PlayerDrawData drawData = null;

		for (int i = start; i < end; i++)
		{
			var teamPlayer = lineup[i];
			var playerData = ManagerBase<Players, PlayerData>.Get(teamPlayer.player_id);
			drawData = (m_teamBase.TeamPlayerSetting.GetDataObj(true, teamPlayer.user_player_id).GetComponent<PlayerDrawData>());
			var targetAlpha = drawData.TacticsIconAlpha;

			// The icon is shown when the player's type matches the team's tactics id, or when the
			// type is 6.
			if ((playerData.player_type_id == (TeamUtility.IsUserTeam ? TeamUtility._UserTeamData.tactics_id : TeamUtility._PartnerTeamData.tactics_id)) || playerData.player_type_id == 6)
			{
				targetAlpha.gameObject.SetActive(true);

				// Only icons that actually became active are animated.
				if (targetAlpha.gameObject.activeSelf)
				{
					tacticsIconTweens.Add(targetAlpha);
				}
			}
			else
			{
				targetAlpha.gameObject.SetActive(false);
			}
		}

		if (tacticsIconTweens.Count != 0)
		{
			foreach (var item in tacticsIconTweens)
			{
				// Each tween is reset to its start and played forward, so the fade plays again
				// every time.
				item.enabled = true;
				item.ResetToBeginning();
				item.PlayForward();
			}
		}
	}

	//戻るステップ
	public void BackStep(bool in_isResetting = true)
	{
		// While a model is being dragged, Back is ignored except in player detail.
		if (m_teamBase.IsOnDragPlayerModel() && m_eStep != eTeamSceneStep.PlayerDetail)
		{
			return;
		}

		// Each case closes the window named by m_eStep and, except SimpleStatus, returns to Main.
		switch (m_eStep)
		{
			// From Main, leaving is allowed only when the scene was not entered from a match or
			// play-by-play.
			case eTeamSceneStep.Main:
				if (GameStateManager.Instance.PrevScene != GameScene.PlayByPlay && GameStateManager.Instance.PrevScene != GameScene.Match)
				{
					// Leaving an arena edit schedules the arena to continue into its match.
					if (TeamUtility.IsArenaMatch)
					{
						GameStateManager.Instance.ArenaAutoProcess = ArenaScene.AutoProcess.ArenaMatch;
					}
					// Raid keeps its match type; every other type is cleared before leaving.
					if (!TeamUtility.IsRaidMatch)
					{
						TeamUtility._MatchType = MatchType.NotMatch;
					}

					EndEdit();
				}
				break;

			// Slides the save panel back. The listener is added as one-shot (the true argument),
			// so it runs once per close.
			case eTeamSceneStep.SaveLoad:
				TwSaveLoadObjPos.enabled = true;
				TwSaveLoadObjPos.PlayReverse();
				EventDelegate.Add(TwSaveLoadObjPos.onFinished, () =>
				{
					for (var i = 0; i < TeamDataAccessArray.Count; i++)
					{
						TeamDataAccessArray[i].Reset();
					}
					TeamSaveLoadGroup.SetActive(false);
					m_teamBase.ChangeDrawSubWindow(false, true);
					MainGroupActiveControl(true);
					RightButton.gameObject.transform.parent.gameObject.SetActive(true);
					// After a match, restores the center button and the stats left button.
					// Otherwise the label falls back to cancel or back.
					if (GameStateManager.Instance.PrevScene == GameScene.PlayByPlay || GameStateManager.Instance.PrevScene == GameScene.Match)
					{
						CenterButton.gameObject.transform.parent.gameObject.SetActive(true);
						m_isStatsDraw = true;
						LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_STATS");
					}
					else
					{
						ButtonLabelChange(false);
					}
					AnimationSetting();
					m_eStep = eTeamSceneStep.Main;
				}, true);
				break;

			// When in_isResetting is true the list data is rebuilt using the same sort rule as
			// ListReset.
			case eTeamSceneStep.MemberSort:
				if (in_isResetting)
				{
					var searchableClass = SearchWindowComponent;
					if (searchableClass.IsSelectPosition ||
						searchableClass.IsSelectRarity ||
						(searchableClass.SearchConditionIndex != SearchPopupGroup.PlayerSortType.TotalPower &&
						searchableClass.SearchConditionIndex != SearchPopupGroup.PlayerSortType.Stamina_Bench))
					{
						m_memberList.setOriginalData(
							new ArrayList(TeamUtility._UserPlayerDataArray),
							true);
					}
					else
					{
						m_memberList.setOriginalData(new ArrayList(SortStartingMember()), true);
					}
					m_memberList.refreshTableView();
				}
				// Re-applies the current team data to the models of whichever side is shown.
				m_teamBase.SetUpPlayerData(
					m_teamBase.IsUser ?
					TeamUtility._UserTeamData :
					TeamUtility._PartnerTeamData, m_teamBase.IsUser);

				SearchWindowObject.SetActive(false);
				m_teamBase.ChangeDrawSubWindow(false, false);
				MainGroupActiveControl(true);
				m_eStep = eTeamSceneStep.Main;
				break;
			// TacticsSetting decides when cancelling is finished; the main screen is restored in
			// its callback.
			case eTeamSceneStep.Tactics:
				TacticsWindowObject.GetComponent<TacticsSetting>().Cancel(() =>
				{
					TacticsWindowObject.GetComponent<TacticsSetting>().Kill();
					TacticsWindowObject.SetActive(false);
					m_teamBase.ChangeDrawSubWindow(false, true);
					MainGroupActiveControl(true);
					RightButton.gameObject.transform.parent.gameObject.SetActive(true);
					if (GameStateManager.Instance.PrevScene == GameScene.PlayByPlay || GameStateManager.Instance.PrevScene == GameScene.Match)
					{
						CenterButton.gameObject.transform.parent.gameObject.SetActive(true);
						m_isStatsDraw = true;
						LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_STATS");
					}
					else
					{
						ButtonLabelChange(false);
					}
					AnimationSetting();
					// Refreshes the tactics id and icons, since the tactics may have changed in
					// the window.
					m_teamBase._TeamButtonAccess.SetTacticsId(true, TeamUtility._UserTeamData.tactics_id);
					ShowTacticsIcons();
					m_eStep = eTeamSceneStep.Main;
					if (!GameStateManager.Instance.IsFinishTutorial)
					{
						TutorialManager.Instance.ShowMatchTutorial();
					}
				});
				break;
			// The stats window is hidden and the left button switches back to stats once the
			// reverse animation ends.
			case eTeamSceneStep.Stats:
				StatsWindowObject.OnAnimReverse(() =>
				{
					StatsWindowObject.Active = false;
					m_teamBase.ChangeDrawSubWindow(false, true);
					m_isStatsDraw = true;
					m_eStep = eTeamSceneStep.Main;
				});
				break;

			// After a recommendation, the list and models are rebuilt unless the caller passed
			// in_isResetting false.
			case eTeamSceneStep.Recommendation:
				if (in_isResetting)
				{
					//１枚戻しの対応
					//の操作の場合はActiveじゃない物のみを初期化させるので再度更新しなおしてあげる
					StartCoroutine(UpdateTeamOrgan());
				}
				m_teamBase._TeamButtonAccess.SetTotalData(true, false);
				m_teamBase._TeamButtonAccess.SetTacticsId(true, TeamUtility._UserTeamData.tactics_id);
				RecommendWindowObject.SetActive(false);
				m_teamBase.ChangeDrawSubWindow(false, false);
				m_eStep = eTeamSceneStep.Main;
				break;
			// If the organization object handles the back press inside player detail itself,
			// nothing else is restored.
			case eTeamSceneStep.PlayerDetail:
				if (m_teamBase.OnBackFromPlayerDetail())
				{
					return;
				}
				RightButton.gameObject.transform.parent.gameObject.SetActive(true);
				if (GameStateManager.Instance.PrevScene == GameScene.PlayByPlay || GameStateManager.Instance.PrevScene == GameScene.Match)
				{
					CenterButton.gameObject.transform.parent.gameObject.SetActive(true);
					m_isStatsDraw = true;
					LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_STATS");
				}
				else
				{
					ButtonLabelChange(false);
				}

				GrandMenuManager.Instance.TopSet.SetActive(false);
				m_teamBase.ChangeDrawSubWindow(false, true);
				ButtonLabelChange(false);
				// Called with no player and false, which closes the detail view.
				StartCoroutine(m_teamBase.DrawPlayerDetail(null, null, false, true));
				MainGroupActiveControl(true);
				//戦術ボタン前のEquipFlag
				if (IsEquiped)
				{
					// After equipment changes in player detail, the list and models are refreshed
					// and the flag is cleared.
					UpdateTeamScene();
					ChangeEquipFlag(false);
				}
				AnimationSetting();
				m_eStep = eTeamSceneStep.Main;
				break;
			// Closes the item selection if it is open, otherwise the status popup; m_eStep is left
			// unchanged here.
			case eTeamSceneStep.SimpleStatus:
				if (_SimpleStatusGroup.IsSelectItemOpen)
				{
					_SimpleStatusGroup.OnClosePopupCancel();
				}
				else
				{
					_SimpleStatusGroup.OnClose();
				}
				break;

            case eTeamSceneStep.ChangePlayer:
                // Cancels the player swap and returns to Main.
                m_teamBase.OnClickCancel();
                m_eStep = eTeamSceneStep.Main;
                break;
		}
	}

	/// <summary>
	/// Rebuilds the list in starting-member order, resets the models, waits, then rebuilds the user
	/// models behind a short loading screen.
	/// </summary>
	IEnumerator UpdateTeamOrgan()
	{
		LoadingManager.Instance.ShortLoadingDraw(true);
		GameStateManager.Instance.IsStartUpdateOrganization = true;
		m_memberList.setOriginalData(new ArrayList(SortStartingMember()), true);
		m_memberList.refreshTableView();
		m_teamBase.TeamPlayerSetting.Reset(false, true);

		while (m_memberList.IsFinishedRefresh)
		{
			yield return true;
		}

		yield return StartCoroutine(m_teamBase.SetupPlayer(TeamUtility._UserTeamData, true));
		GameStateManager.Instance.IsStartUpdateOrganization = false;
		// Set just before DestroyObj, as in UpdateModel.
		LoadingManager.mIgnoreDestroy = true;
		LoadingManager.Instance.DestroyObj();
		yield break;
	}

	/// <summary>
	/// Replays the animations for the side and court being shown.
	/// </summary>
	void AnimationSetting()
	{
		m_teamBase.TeamPlayerSetting.AnimationChangeAll(m_teamBase.IsUser ? TeamUtility._UserTeamData : TeamUtility._PartnerTeamData, m_teamBase.IsStartingMember, m_teamBase.IsUser);
	}

	//現在のチーム編集作業の状態を切り替え
	public void StepChange(eTeamSceneStep in_eTeamSceneStep)
	{
		// Given to m_teamBase as its StepChange delegate in InitialScene.
		m_eStep = in_eTeamSceneStep;
	}

	/// <summary>
	/// Handles the server's reply to a team save. On a save reply it stores the returned team
	/// locally, backs it up and leaves the screen. It returns true whatever the message type.
	/// </summary>
	public bool CallbackTeamSaveUserTeam(Network.Message in_msg)
	{
		Network.MessageTeamSaveUserTeam msg = in_msg as Network.MessageTeamSaveUserTeam;
		// For a message of another type the cast gives null, and nothing is updated.
		if (msg != null)
		{
			TeamUtility.SetUserTeamData(msg.UserTeams[0]);
			//各引数受取った時点でteam idはNoなので、強制的にTeamNo=1としてセーブに使う。
			TeamUtility._UserTeamData.user_team_id = msg.UserTeams[0].user_team_id;
			// The saved team is stored as team number 1, with the id the server returned.
			TeamUtility._UserTeamData.team_no = 1; // SetAllData()時に使用
			GameStateManager.Instance.UserTeams.Value[0].CopyFrom(TeamUtility._UserTeamData);
			// Keeps a backup of the newest team from the server's reply.
			GameStateManager.Instance.BackupNewestTeamData(msg.UserTeams[0]);
			m_teamBase.ChangeDrawSubWindow(false, false);
			// Leaves the screen only after the local copies are updated.
			EndEdit();
		}
		return true;
	}

	/// <summary>
	/// Opening a detail hides the main group and marks the PlayerDetail step.
	/// </summary>
	public void OnPlayerDetail()
	{
		MainGroupActiveControl(false);
		m_eStep = eTeamSceneStep.PlayerDetail;
	}
	//セーブロードWindowのYesボタンを押した場合、ロード　YESボタンを押した場合、Nonアクティブ状態の処理を行う。
	public void OnOK()
	{
		// Closes the dialog, then sends a copy of the edited team saved as team number 1;
		// CallbackTeamSaveUserTeam handles the reply.
		SimpleDialogManager.Instance.Exit();

		UserTeamData t_userTeamData = new UserTeamData();
		t_userTeamData.CopyFrom(TeamUtility._UserTeamData);

		MessageTeamSaveUserTeam msg = new MessageTeamSaveUserTeam(
			CallbackTeamSaveUserTeam,
			null);
		msg.UserTeam = new UserTeamData();
		// The number is set on the copy before it goes into the message, so _UserTeamData keeps
		// its own team_no.
		t_userTeamData.team_no = 1;
		msg.UserTeam.CopyFrom(t_userTeamData);
		msg.Send();
	}
	//セーブロードWindowのキャンセルボタンを押した場合、なにもしない
	public void OnCancel()
	{
		// Reverses the subwindow change made by SaveChack and closes the dialog.
		m_teamBase.ChangeDrawSubWindow(false, true);

		SimpleDialogManager.Instance.Exit();
	}

	//セーブロードWindowの表示
	public void OnTeamSaveLoadDraw()
	{
		// Opens the save and load panel: hides the main group and the right and center buttons,
		// turns the left button into back, and slides the panel in.
		if (m_teamBase.IsOnDragPlayerModel())
		{
			return;
		}
		TeamSaveLoadGroup.SetActive(true);
		m_teamBase.ChangeDrawSubWindow(true, true);
		MainGroupActiveControl(false);
		m_eStep = eTeamSceneStep.SaveLoad;
		CenterButton.gameObject.transform.parent.gameObject.SetActive(false);
		RightButton.gameObject.transform.parent.gameObject.SetActive(false);
		//ステータス系の表示である。
		if (GameStateManager.Instance.PrevScene == GameScene.PlayByPlay || GameStateManager.Instance.PrevScene == GameScene.Match)
		{
			// After a match, the left button goes back instead of opening stats while the panel is
			// open.
			m_isStatsDraw = false;
		}
		LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_BACK");

		// Any open quick status popup is closed without its callback.
		_SimpleStatusGroup.OnCloseNonCallBack(false);

		for (var i = 0; i < TeamDataAccessArray.Count; i++)
		{
			// Slots are numbered from 1, and loading a slot calls ResetUpTeamData.
			TeamDataAccessArray[i].Init(ResetUpTeamData, i + 1, false);
		}

		// The scroll view is reset whenever the grid repositions.
		teamDataGrid.onReposition = () => { teamDataView.ResetPosition(); };

		TwSaveLoadObjPos.enabled = true;
		// Slides in from one view width to the left. A width of 1136 gives from (-1136, 0, 0) to
		// (0, 0, 0).
		TwSaveLoadObjPos.from = new Vector3(-MainPanel.GetViewSize().x, 0, 0);
		TwSaveLoadObjPos.to = new Vector3(0, 0, 0);
		TwSaveLoadObjPos.PlayForward();
	}
	//戦術設定変更Windowの表示
	public void OnSetupTacticsWindowDraw()
	{
		// In the tutorial the step advances before the drag check, so it advances even on an
		// ignored press.
		if (!GameStateManager.Instance.IsFinishTutorial)
		{
			TutorialManager.Instance.ShowMatchTutorial();
		}
		if (m_teamBase.IsOnDragPlayerModel())
		{
			return;
		}
		TacticsWindowObject.SetActive(true);
		m_teamBase.ChangeDrawSubWindow(true, true);
		MainGroupActiveControl(false);
		m_eStep = eTeamSceneStep.Tactics;

		CenterButton.gameObject.transform.parent.gameObject.SetActive(false);
		RightButton.gameObject.transform.parent.gameObject.SetActive(false);

		if (GameStateManager.Instance.PrevScene == GameScene.PlayByPlay || GameStateManager.Instance.PrevScene == GameScene.Match)
		{
			m_isStatsDraw = false;
		}

		LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_BACK");

		_SimpleStatusGroup.OnCloseNonCallBack(false);
		// The tactics window closes through BackStep, and it is given the view width for its own
		// animation.
		TacticsWindowObject.GetComponent<TacticsSetting>().Init(
			() =>
			{
				BackStep();
			}, MainPanel.GetViewSize().x
			);
	}
	//交代の表示
	public void OnSetupSortAfterChangePlayer()
	{
		// Opens the search window in the MemberSort step and then calls BackStep at once. That
		// reloads the list and models and closes the window again, which refreshes the screen
		// after a player change.
		if (m_teamBase.IsOnDragPlayerModel())
		{
			return;
		}
		SearchWindowObject.SetActive(true);
		m_teamBase.ChangeDrawSubWindow(true, false);
		m_eStep = eTeamSceneStep.MemberSort;
		//セッティング前にメンバーの事を強制透過してて１枚戻した場合の対策

		UserPlayerData[] query = null;
		if (GameStateManager.Instance.IsNowGame())
		{
			query = TeamUtility.SearchPlayerId(GameStateManager.Instance.UserTeams.Value[0], false, true);
		}
		else
		{
			query = GameStateManager.Instance.UserPlayers.Value.ToArray();
		}
		BackStep();
	}

	/// <summary>
	/// ソートウィンドウの表示
	/// </summary>
	public void OnSetupMemberSortWindowDraw()
	{
		if (m_teamBase.IsOnDragPlayerModel())
		{
			return;
		}
		SearchWindowObject.SetActive(true);
		m_teamBase.ChangeDrawSubWindow(true, false);
		m_eStep = eTeamSceneStep.MemberSort;
		_SimpleStatusGroup.OnCloseNonCallBack(false);
		//セッティング前にメンバーの事を強制透過してて１枚戻した場合の対策

		UserPlayerData[] query = null;
		// During a game the search covers the saved team's lineup; otherwise it covers all owned
		// players.
		if (GameStateManager.Instance.IsNowGame())
		{
			query = TeamUtility.SearchPlayerId(GameStateManager.Instance.UserTeams.Value[0], false, true);
		}
		else
		{
			query = GameStateManager.Instance.UserPlayers.Value.ToArray();
		}
		// The search window closes through BackStep, whose MemberSort case reloads the list.
		SearchWindowObject.GetComponent<SearchPopupGroup>().Init(
			BackStep, query);
	}


	public void OnStatsWindowDraw()
	{
		// Does nothing if stats are already open or a model is being dragged.
		if (m_eStep == eTeamSceneStep.Stats)
		{
			return;
		}

		if (m_teamBase.IsOnDragPlayerModel())
		{
			return;
		}
		StatsWindowObject.Active = true;
		m_teamBase.ChangeDrawSubWindow(true, true);
		m_isStatsDraw = false;

		// Closing stats calls BackStep(false); the Stats case ignores the flag.
		StatsWindowObject.Open(
			() =>
			{
				BackStep(false);
			});

		m_eStep = eTeamSceneStep.Stats;

	}
	//おすすめ編成の表示
	public void OnRecommendationWindowDraw()
	{
		if (m_teamBase.IsOnDragPlayerModel())
		{
			return;
		}
		RecommendWindowObject.SetActive(true);
		m_teamBase.ChangeDrawSubWindow(true, false);
		m_eStep = eTeamSceneStep.Recommendation;
		_SimpleStatusGroup.OnCloseNonCallBack(false);

		// The recommendation window closes through BackStep, whose Recommendation case rebuilds
		// the team.
		RecommendWindowObject.GetComponent<RecommendMemberSetting>().Init(BackStep);
	}

	/// <summary>
	/// Called from a save slot once a team is loaded. It slides the panel out, and when the slide
	/// finishes it resets the models, restores the main screen, rebuilds the list and then the
	/// models.
	/// </summary>
	public void ResetUpTeamData()
	{
		TwSaveLoadObjPos.enabled = true;
		TwSaveLoadObjPos.PlayReverse();
		_SimpleStatusGroup.OnCloseNonCallBack(false);
		EventDelegate.Add(TwSaveLoadObjPos.onFinished, () =>
		{
			m_teamBase.TeamPlayerSetting.Reset(false, true);
			for (var i = 0; i < TeamDataAccessArray.Count; i++)
			{
				TeamDataAccessArray[i].Reset();
			}
			TeamSaveLoadGroup.SetActive(false);
			m_teamBase.ChangeDrawSubWindow(false, true);
			MainGroupActiveControl(true);
			RightButton.gameObject.transform.parent.gameObject.SetActive(true);

			if (GameStateManager.Instance.PrevScene == GameScene.PlayByPlay || GameStateManager.Instance.PrevScene == GameScene.Match)
			{
				CenterButton.gameObject.transform.parent.gameObject.SetActive(true);
				m_isStatsDraw = true;
				LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_STATS");
			}
			// Shows the loaded team's tactics on the button.
			m_teamBase._TeamButtonAccess.SetTacticsId(true, TeamUtility._UserTeamData.tactics_id);

			m_eStep = eTeamSceneStep.Main;
			//1枚前提に戻してる場合はUpdateを一度かけてない為アイテム側を更新しなおす処理を実行しておく。
			m_memberList.setOriginalData(new ArrayList(SortStartingMember()), true);
			m_memberList.refreshTableView();

			// With GameOrganization the side being shown is rebuilt; a copy of the partner team is
			// passed for the opponent.
			if (m_teamBase as GameOrganization != null)
			{
				Network.UserTeamData partnerData = new UserTeamData();
				partnerData.CopyFrom(TeamUtility._PartnerTeamData);
				if (m_teamBase.IsUser)
				{

					StartCoroutine(m_teamBase.SetupPlayer(TeamUtility._UserTeamData, true));
				}
				else
				{
					StartCoroutine(m_teamBase.SetupPlayer(partnerData, false));
				}
			}
			else
			{
				// With TeamOrganization only the user team is rebuilt.
				var temp = TeamUtility._UserTeamData;

				StartCoroutine(m_teamBase.SetupPlayer(temp, true));
			}

			m_teamBase._TeamButtonAccess.SetTotalData(m_teamBase.IsUser, false);
		}, true);
	}

	/// <summary>
	/// After a match, sets the left button to back while a player detail is showing and to stats
	/// otherwise. In every other case it reads cancel for NotMatch and back for the other match
	/// types.
	/// </summary>
	public void ButtonLabelChange(bool in_isDrawPlayerDetail)
	{
		if (GameStateManager.Instance.PrevScene == GameScene.PlayByPlay
			|| GameStateManager.Instance.PrevScene == GameScene.Match)
		{
			m_isStatsDraw = !in_isDrawPlayerDetail;
			LeftButtonLabel.text = in_isDrawPlayerDetail ?
				TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_BACK") :
				TextDataManagerBase<TextResources>.Change("COMMON_STATS");
		}
		else
		{
			LeftButtonLabel.text = TeamUtility._MatchType ==
				GameDecisions.StateTypes.MatchType.NotMatch ?
				TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_CANCEL") :
				TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_BACK");
		}
	}
	/// <summary>
	/// Opens the detail of the player whose list button was pressed.
	/// </summary>
	public void OnPush()
	{
		if (m_teamBase.IsOnDragPlayerModel())
		{
			return;
		}
		Debug.Log("<color=lime>" + UIButton.current.name + "</color>");
		// The user player id is the text after the first underscore in the button name; for
		// example, "Item_1234" gives 1234. A name without an underscore, or with a non-number
		// there, throws.
		var ss = int.Parse(UIButton.current.name.Split('_')[1]);
		UserPlayerData[] t_userArray = null;
		var t_isUser = true;
		if (m_teamBase.IsUser)
		{
			t_userArray = TeamUtility._UserPlayerDataArray;
			t_isUser = true;
		}
		else
		{
			// For the opponent side the search uses the opponent players from the game state.
			t_userArray = GameStateManager.Instance.OpponentPlayers.ToArray();
			t_isUser = false;
		}
		UserPlayerData takeData = null;
		// A linear search by id. The id must be in the array, because takeData is read after the
		// loop.
		for (int j = 0; j < t_userArray.Length; j++)
		{
			if (t_userArray[j].user_player_id == ss)
			{
				takeData = t_userArray[j];
				break;
			}
		}
		m_teamBase.ChangeDrawSubWindow(true, true);
		CenterButton.gameObject.transform.parent.gameObject.SetActive(false);
		RightButton.gameObject.transform.parent.gameObject.SetActive(false);
		// After a match, the left button goes back while the detail is shown.
		if (GameStateManager.Instance.PrevScene == GameScene.PlayByPlay || GameStateManager.Instance.PrevScene == GameScene.Match)
		{
			m_isStatsDraw = false;
		}
		LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_BACK");


		var playerdata = ManagerBase<Players, PlayerData>.Get(takeData.player_id);
		StartCoroutine(
			m_teamBase.DrawPlayerDetail(playerdata, takeData, true, t_isUser));
	}
	//ヘルプWindowの表示
	public void OnHelp()
	{
		if (m_teamBase.IsOnDragPlayerModel())
		{
			return;
		}
		m_teamBase.ChangeDrawSubWindow(true, true);

		// The team-organization help page is the default; friendly and arena matches use their own
		// pages.
		var url = Network.NetworkDefine.UrlHelpTeamOrganization;

		switch (TeamUtility._MatchType)
		{
			case GameDecisions.StateTypes.MatchType.FriendlyMatch:
				url = Network.NetworkDefine.UrlHelpFriendlyMatch;
				break;
			case GameDecisions.StateTypes.MatchType.ArenaMatch:
				url = Network.NetworkDefine.UrlHelpArena;
				break;
		}
		CTWebView.Instance.LoadUrl(url);
		// Closing the web view reverses the subwindow change.
		CTWebView.Instance.Show(() =>
		{
			m_teamBase.ChangeDrawSubWindow(false, true);
		});
	}

	//一括削除ボタン

	public void RemoveBetchPlayers()
	{
		// Clears all five bench slots, switches to the starters' court, and rebuilds the list and
		// models.
		if (m_teamBase.IsOnDragPlayerModel())
		{
			return;
		}
		TeamUtility._UserTeamData.user_player_id_bench1 = 0;
		TeamUtility._UserTeamData.user_player_id_bench2 = 0;
		TeamUtility._UserTeamData.user_player_id_bench3 = 0;
		TeamUtility._UserTeamData.user_player_id_bench4 = 0;
		TeamUtility._UserTeamData.user_player_id_bench5 = 0;
		m_teamBase.IsStartingMember = true;
		m_teamBase.SwitchCourt();
		StartCoroutine(UpdateTeamOrgan());
		m_teamBase._TeamButtonAccess.SetTotalData(true, false);
	}

	/// <summary>
	/// Refreshes the list and totals, then rebuilds the models through UpdateModel.
	/// </summary>
	public void UpdateTeamScene()
	{
		m_memberList.refreshTableView();
		m_teamBase._TeamButtonAccess.SetTotalData(m_teamBase.IsUser, false);

		StartCoroutine(UpdateModel());
	}

	public TweenButtonCustom GetLeftButton()
	{
		return LeftButton;
	}

	/// <summary>
	/// Set by the player detail when equipment changes. BackStep's PlayerDetail case reads it and
	/// clears it.
	/// </summary>
	public void ChangeEquipFlag(bool isEquiped)
	{
		IsEquiped = isEquiped;
	}

	/// <summary>
	/// Like UpdateTeamOrgan, but it keeps _UserPlayerDataArray in its current order and does not
	/// refresh the list itself; UpdateTeamScene refreshes it first.
	/// </summary>
	IEnumerator UpdateModel()
	{
		LoadingManager.Instance.ShortLoadingDraw(true);
		GameStateManager.Instance.IsStartUpdateOrganization = true;
		m_memberList.setOriginalData(new ArrayList(TeamUtility._UserPlayerDataArray), true);
		m_teamBase.TeamPlayerSetting.Reset(false, true);

		while (m_memberList.IsFinishedRefresh)
		{
			yield return true;
		}

		yield return StartCoroutine(m_teamBase.SetupPlayer(TeamUtility._UserTeamData, true));
		GameStateManager.Instance.IsStartUpdateOrganization = false;
		LoadingManager.mIgnoreDestroy = true;
		LoadingManager.Instance.DestroyObj();
		yield break;
	}
}
