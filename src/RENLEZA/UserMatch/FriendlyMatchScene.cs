/*
 * Runs the match screen in two modes, friendly and inter-department. The screen moves between an
 * opponent list, a list of today's results, an owner detail panel, a match preparation panel and a
 * post-match result view; FriendlyMatchType holds the current view and PrevFriendlyMatchType the
 * one before it. Start waits for the scene to load, takes its mode from the static
 * InitialUserMatchType, parks both lists off screen and hands InitFriendlyMatchScene to the game
 * state manager, which may end a pending match before setup picks the list or the result view.
 * Network requests run in order through flags that Update polls each frame: opponents are
 * requested first, and results only after the opponent callback clears m_isMsgGetResultStart.
 * Update also cycles two alpha values that every list row applies to its labels.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataBase;
using GameDecisions;
using Network;
using ItemData = Network.ItemData;
using Popups;
using Popups.SelectItemToUse;
using SceneTransit;
using StateTypes = GameDecisions.StateTypes;

namespace RENLEZA.UserMatch
{
	/// <summary>
	/// フレンドリーマッチ画面管理クラス
	/// </summary>
	public class FriendlyMatchScene : MonoBehaviour
	{
		#region serialized parameters

		/// <summary>
		/// Current screen state. ChangeState is the only place in this class that writes it, and
		/// BackStep, the animation-finish callbacks and the row click handler all branch on it.
		/// </summary>
		[SerializeField, Header("--- ステータス ---")]
		private ViewType FriendlyMatchType = ViewType.None;

		/// <summary>
		/// State that was current before the last ChangeState call. OnOwnerDetailCallbackEnd
		/// returns to it, so the owner panel goes back to whichever list opened it.
		/// </summary>
		[SerializeField]
		private ViewType			PrevFriendlyMatchType		= ViewType.None;

		/// <summary>
		/// Mode used by this screen. Start copies it from InitialUserMatchType, and
		/// CurrentUserMatchType exposes it to the text, button and request choices.
		/// </summary>
		private static UserMatchType s_userMatchType = UserMatchType.FriendlyMatch;
		[Header("--- Data ---")]
		[SerializeField]
		private FriendlyMatchOpponentData[]	m_opponentUsers			= null;

		[SerializeField]
		private FriendlyMatchResultData[]	m_matchResultUsers		= null;

		[SerializeField, Header("--- 対戦相手リスト ---")]
		CListPoolCreator	m_FriendList			= null;

		[SerializeField, Header("--- 対戦相手試合結果リスト ---")]
		CListPoolCreator	m_FriendResultList		= null;

		[SerializeField, Header("--- 他ユーザー詳細Objectの親にするGameObject ---")]
		GameObject			UIRootPopupObj			= null;

		[SerializeField, Header("--- ユーザー詳細用プレハブ・保存用GameObject ---")]
		GameObject			OwnerDetailPrefab		= null;

		/// <summary>
		/// Instance of the owner detail prefab while it is shown. OnOwnerDetailCallbackEnd only
		/// runs its closing steps while this is non-null.
		/// </summary>
		GameObject			OwnerDatailObject		= null;

		[SerializeField, Header("--- ユーザー詳細用のロゴ ---")]
		UISprite			Logo					= null;

		[SerializeField, Header("--- 背景のライトっぽい画像(画面下部に表示するやつ) ---")]
		UISprite			DownLight				= null;

		[SerializeField, Header("--- 背景のライトEFriendlyMatchっぽい画像(画面上部に表示するやつ) ---")]
		UISprite			UpLight					= null;

		[SerializeField, Header("--- 一番後ろのUI Panel ---")]
		UIPanel				BackgrondPanel			= null;

		/// <summary>
		/// Width of the back panel's view, measured in Start. Tween start points sit one width left
		/// or right of zero, so the lists slide in from off screen.
		/// </summary>
		[SerializeField]
		float				m_backgroundWidth		= 0f;

		[SerializeField, Header("--- スクロールビューのアニメーション用 ---")]
		TweenPosition		TwScrollViewParent		= null;

		[SerializeField, Header("--- 結果スクロールビューのアニメーション用 ---")]
		TweenPosition		TwResultScrollViewParent= null;

		[SerializeField, Header("--- 更新ボタン ---")]
		UIButton			m_updateButton			= null;

		[SerializeField, Header("--- 対戦相手 -> 試合結果へのボタン上画像 ---")]
		UISprite			RightArrowSprite		= null;

		[SerializeField, Header("--- 試合結果 -> 対戦相手へのボタン上画像 ---")]
		UISprite			LeftArrowSprite			= null;

		[SerializeField, Header("--- 対戦相手 <-> 試合結果のボタン文字 ---")]
		UILabel				ButtonLabel				= null;

		[SerializeField, Header("--- 画面右上にある対戦相手 <-> 本日の試合結果表示用 ---")]
		UILabel				OpponentSelectLabel		= null;
		[Header("--- 試合数の表示 ---")]
		[SerializeField]
		UILabel				MatchCountLabel = null;

		[SerializeField, Header("--- データが空の時の表示用 ---")]
		GameObject			BlankBackgroundGroup	= null;
		[SerializeField, Header("--- 何かしらのデータが無い時の表示用ラベル ---")]
		UILabel				BlankLabel				= null;

		[Header("--- フレンドリーマッチ試合準備画面用オブジェクト ---")]
		[SerializeField]
		FriendlyMatchInfo	FriendMatchInfoObj		= null;

		[Header("--- フレンドリーマッチ試合準備画面アクティブ制御用 ---")]
		[SerializeField]
		GameObject			RootMatchInfo			= null;
		[SerializeField,Header("--- 一番後ろのUI Panelアクティブ制御用 ---")]
		GameObject			RootBackObj				= null;
		[SerializeField, Header("--- スクロールビューを子に持つRootオブジェクトのアクティブ制御用 ---")]
		UIRoot				RootFrontObj			= null;
		[Header("--- 試合結果のRoot ---")]
		[SerializeField]
		UIRoot				ResultViewRootObj		= null;
		[Header("--- 試合結果の処理クラス ---")]
		[SerializeField]
		ResultView			ResultViewObj			= null;

		[SerializeField, Header("--- 申請確認用ポップアップ ---")]
		FriendlyProposePopup ProposePopup			= null;
		
		[Header("--- 画面上部にある表示系オブジェクトの親 ---")]
		[SerializeField]
		GameObject			InfomationGroup			= null;
		
		[Header("--- アイテム使用ポップアップ ---")]
		[SerializeField]
		Popups.SelectItemToUse.Popup		SelectItemPopup		= null;
		
		#endregion

		/// <summary>
		/// フレンドリーマッチ時の更新ボタン文章
		/// </summary>
		public static string FriendlyOpponentSelectText { get { return TextDataManagerBase<TextResources>.Change("FRIENDLYMATCH_GAMEPARTNER_SELECT_RENEWAL"); } }
		/// <summary>
		/// 異部署マッチ時の更新ボタン文章
		/// </summary>
		public static string UnFriendlyOpponentSelectText { get { return TextDataManagerBase<TextResources>.Change("UNFRIENDLYMATCH_GAMEPARTNER_SELECT"); } }
		/// <summary>
		/// 試合結果時の更新ボタン文章
		/// </summary>
		public static string GameResultButtonText { get { return TextDataManagerBase<TextResources>.Change("FRIENDLYMATCH_GAME_RESULT_BUTTON"); } }

		/// <summary>
		/// フレンドリーマッチ時の試合結果無い場合の文章
		/// </summary>
		public static string FriendlyNoMatchText { get { return TextDataManagerBase<TextResources>.Change("FRIENDLYMATCH_NO_MATCH"); } }
		/// <summary>
		/// 異部署マッチ時の試合結果無い場合の文章
		/// </summary>
		public static string UnFriendlyNoMatchText { get	{ return TextDataManagerBase<TextResources>.Change("UNFRIENDLYMATCH_NO_MATCH"); } }


		/// <summary>
		/// フレンドリーマッチ時の対戦相手がいない場合の文章
		/// </summary>
		public static string NoFrieldlyPlayerText { get { return TextDataManagerBase<TextResources>.Change("FRIENDLYMATCH_NO_PLAYER_RENEWAL"); } }

		/// <summary>
		/// 異部署マッチ時の対戦相手がいない場合の文章
		/// </summary>
		public static string NoUnFrieldlyPlayerText { get { return TextDataManagerBase<TextResources>.Change("UNFRIENDLYMATCH_NO_PLAYER"); } }

		/// <summary>
		/// フレンド申請する相手がいない場合の文章
		/// </summary>
		public static string NoFriendText { get { return TextDataManagerBase<TextResources>.Change("FRIENDLYMATCH_NO_FRIEND"); } }

		/// <summary>
		/// 別部署が登録されていないとき
		/// </summary>
		public static string NoSideText { get { return TextDataManagerBase<TextResources>.Change("UNFRIENDLYMATCH_NO_SIDE"); } }
		
		/// <summary>
		/// 別部署が登録されていないとき(アイテム有)
		/// </summary>
		public static string NoSideUseItemText { get { return TextDataManagerBase<TextResources>.Change("FRIENDLYMATCH_NO_SIDE_USEITEM"); } }

		/// <summary>
		/// 試合結果の日にち表記文章
		/// </summary>
		public static string TodayResultText { get { return TextDataManagerBase<TextResources>.Change("FRIENDLYMATCH_TODAY_RESULT"); } }

		/// <summary>
		/// 左側の試合数描画文章
		/// </summary>
		public static string LeftGameCountText(int left) { return string.Format(TextDataManagerBase<TextResources>.Change("FRIENDLYMATCH_GAME_COUNT"), left); }

		/// <summary>
		/// 初期対戦タイプ
		/// </summary>
		public static UserMatchType InitialUserMatchType { get; set; }

		/// <summary>
		/// 現在の対戦タイプ．
		/// </summary>
		public static UserMatchType CurrentUserMatchType { get { return s_userMatchType; } }

		/// <summary>
		/// 画面上の表示名を返す.
		/// </summary>
		public static string Title { get { return TextResources.Change(CurrentUserMatchType.GetTextResourceKey()); } }

		private TweenPosition				m_twOwnerObject			= null;
		/// <summary>
		/// Its Index holds the count shown as games left, set from the user's friendly_match_cnt in
		/// SetupData. In inter-department mode an Index of 0 shows NoSideText instead of opponents.
		/// </summary>
		private CCursolController			m_matchCount			= null;

		/// <summary>
		/// Request chain polled by Update. The status flag allows the opponent request, the
		/// opponent-start flag makes that request fire once, and result-start begins true so
		/// results wait until the opponent callback sets it false.
		/// </summary>
		private bool m_isMsgGetStatusEnd		= false;
		private bool m_isMsgGetOpponentsStart	= false;
		private bool m_isMsgGetResultStart		= true;
		/// <summary>
		/// These two flags pick which of the two alpha values Update is animating. Each flag hands
		/// over to the other when its value reaches 0.
		/// </summary>
		private bool m_isLoginMove				= false;
		private bool m_isChallengedMove			= false;

		/// <summary>
		/// Direction shared by both alpha animations: false counts up and true counts down.
		/// </summary>
		private bool m_isReverseLogin			= false;
		/// <summary>
		/// Second gate on the results request. While it is false, Update leaves results unrequested
		/// even after the opponent callback.
		/// </summary>
		private bool m_isResultListUpdate = true;

		/// <summary>
		/// Alphas passed to every list row each frame. The login alpha starts fully visible and the
		/// challenged alpha starts hidden.
		/// </summary>
		private float loginAnimAlpha			= 1f;
		private float challengedAnimAlpha		= 0f;

		/// <summary>
		/// Set at the end of SetUpFriendlyMatchScene. InitFriendlyMatchScene yields until it is
		/// true, which also covers setup being called later by EndMatch.
		/// </summary>
		private bool m_setupCompleted			= false;

		/// <summary>
		/// Opponent row chosen by the last OnMatchPreparation call, kept so the training point item
		/// path can retry with the same row; -1 means no row is stored.
		/// </summary>
		private int selectedItemIndex = -1;

		/// <summary>
		/// Slides the opponent list. Forward moves it from x = -width to zero; reverse plays the
		/// same path back and leaves it off screen to the left.
		/// </summary>
		private void TweenPositionAccess(bool in_isPlayForward)
		{
			// TweenPositionでスクロールリストのアニメーション
			TwScrollViewParent.enabled = true;
			// The from value is copied, edited and assigned back because it is a Vector3 struct.
			// Only x is replaced, so y and z keep their configured values.
			var from = TwScrollViewParent.from;
			from.x = -m_backgroundWidth;
			TwScrollViewParent.from = from;
			TwScrollViewParent.to = Vector3.zero;

			// For example, with a width of 720 forward moves the list from -720 to 0, and reverse
			// moves it from 0 back to -720.
			if(in_isPlayForward)
			{
				TwScrollViewParent.PlayForward();
			}
			else
			{
				TwScrollViewParent.PlayReverse();
			}
		}

		/// <summary>
		/// Slides the result list. With in_isMoveRight it moves between x = width and zero; without
		/// it, it moves between zero and x = -width, so it can leave to the left while the owner
		/// panel is open.
		/// </summary>
		private void TweenResultPositionAccess(bool in_isPlayForward,bool in_isMoveRight = true)
		{
			// TweenPositionでスクロールリストのアニメーション
			TwResultScrollViewParent.enabled = true;
			var from = TwResultScrollViewParent.from;
			from.x = m_backgroundWidth;
			TwResultScrollViewParent.from = from;
			TwResultScrollViewParent.to = Vector3.zero;

			if(!in_isMoveRight)
			{
				TwResultScrollViewParent.from = Vector3.zero;
				TwResultScrollViewParent.to = from;
				// This gives to.x = width - 2 * width = -width. A width of 720 makes the forward
				// path run 0 to -720 and the reverse path -720 to 0.
				TwResultScrollViewParent.to.x -= (m_backgroundWidth * 2);
			}

			if(in_isPlayForward)
			{
				TwResultScrollViewParent.PlayForward();
			}
			else
			{
				TwResultScrollViewParent.PlayReverse();
			}

			// The result table is built only while its pool is empty. The first switch to results
			// binds m_matchResultUsers, and later switches keep the rows already built.
			if(m_FriendResultList.ItemPool.Count == 0)
			{
				m_FriendResultList.initTableView(new ArrayList(m_matchResultUsers));
			}
		}

		/// <summary>
		/// リストのアニメーション終了時のコール
		/// </summary>
		public void OnMatchAnimFinish()
		{
			// Acts only when the opponent list is the current view. A finishing tween seen in any
			// other state leaves the blank panel untouched.
			if(FriendlyMatchType != ViewType.Main)
			{
				return;
			}

			// フレンド対戦
			if(CurrentUserMatchType == UserMatchType.FriendlyMatch)
			{
				if(m_opponentUsers == null || m_opponentUsers.Length == 0)
				{
					BlankBackgroundGroup.SetActive(true);
					BlankLabel.text = NoFrieldlyPlayerText;
					return;
				}
			}
			// 異部署対戦
			else if(m_matchCount != null)
			{
				
				// An Index of 0 is checked before the opponent array, so a count of 0 shows
				// NoSideText even if opponents are present.
				if(m_matchCount.Index == 0)
				{
					BlankBackgroundGroup.SetActive(true);
					BlankLabel.text = NoSideText;
					return;
				}

				if(m_opponentUsers == null || m_opponentUsers.Length == 0)
				{
					BlankBackgroundGroup.SetActive(true);
					BlankLabel.text = NoUnFrieldlyPlayerText;
					return;
				}
			}
			else
			{
				// In inter-department mode with no count controller yet, nothing is decided and
				// the blank panel keeps its current state.
				return;
			}
			
			// Reached only when opponents exist, so the blank panel is hidden.
			BlankBackgroundGroup.SetActive(false);
		}

		/// <summary>
		/// リストのアニメーション終了時のコール
		/// </summary>
		public void OnResultAnimFinish()
		{
			if(FriendlyMatchType != ViewType.Result)
			{
				return;
			}
			
			// A null array means results have not arrived yet, and nothing changes. An empty array
			// shows the no-match text for the current mode.
			if(m_matchResultUsers != null)
			{
				if(m_matchResultUsers.Length == 0)
				{
					BlankBackgroundGroup.SetActive(true);
					if(CurrentUserMatchType == UserMatchType.FriendlyMatch)
					{
						BlankLabel.text = FriendlyNoMatchText;
					}
					else
					{
						BlankLabel.text = UnFriendlyNoMatchText;
					}
				}
				else
				{
					BlankBackgroundGroup.SetActive(false);
				}
			}
		}

		private IEnumerator Start()
		{
			// Fades the screen out with zero duration, then polls each frame until the game state
			// manager reports that the scene load has finished.
			Singleton<FadeManager>.Instance.FadeOut(0f, null, false, true);

			while(!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
			{
				yield return 0;
			}
			
			// The mode is read here, so InitialUserMatchType must be set before this scene starts.
			s_userMatchType = InitialUserMatchType;

			// Sends an analytics named event for each of the two modes; any other mode sends no
			// event.
			switch(s_userMatchType)
			{
				case UserMatchType.FriendlyMatch:
					SwrveComponent.Instance.SDK.NamedEvent("friendly_match.view");
					break;
				case UserMatchType.UnFriendlyMatch:
					SwrveComponent.Instance.SDK.NamedEvent("team_match.view");
					break;
			}

			// Parks the opponent list one width to the left and the result list one width plus 50
			// to the right. Both are active but off screen, ready for the slide-in tweens.
			m_backgroundWidth = BackgrondPanel.GetViewSize().x;
			{
				Vector3 pos = TwScrollViewParent.transform.localPosition;
				pos.x = -m_backgroundWidth;
				TwScrollViewParent.gameObject.SetActive(true);
				TwScrollViewParent.transform.localPosition = pos;
			}
			{
				Vector3 pos = TwResultScrollViewParent.transform.localPosition;
				pos.x = m_backgroundWidth + 50.0f;

				TwResultScrollViewParent.gameObject.SetActive(true);
				TwResultScrollViewParent.transform.localPosition = pos;
			}

			// Scene setup runs as a coroutine once StartGame invokes the callback.
			Singleton<GameStateManager>.Instance.StartGame(() => StartCoroutine(InitFriendlyMatchScene()), false, false);	//ゲーム開始

			// The propose popup starts hidden; only CallbackMessageGetOther_Result shows it.
			ProposePopup.Active = false;
		}

		private void Update()
		{
			// Once status setup is done, the opponent request fires once. The results request
			// fires once after the opponent callback clears m_isMsgGetResultStart, and only if
			// m_isResultListUpdate is true.
			if(m_isMsgGetStatusEnd)
			{
				if(!m_isMsgGetOpponentsStart)
				{
					m_isMsgGetOpponentsStart = true;
					if(CurrentUserMatchType == UserMatchType.FriendlyMatch)
					{
						CommunicateToGetFriendlyOpponents(GetOpponentDefaultCallback);
					}
					else
					{
						CommunicateToGetUnFriendlyOpponents(GetOpponentDefaultCallback);
					}

				}
				else if(!m_isMsgGetResultStart)
				{
					if(m_isResultListUpdate)
					{
						m_isMsgGetResultStart = true;
						if(CurrentUserMatchType == UserMatchType.FriendlyMatch)
						{
							CommunicateToGetFriendlyResults(GetResultDefaultCallback);
						}
						else
						{
							CommunicateToGetUnFriendlyResults(GetResultDefaultCallback);
						}
					}
				}
			}
			
			// Login alpha moves at 0.5 per second, so going from 1 to 0 takes 2 seconds. At 0 it
			// hands over to challenged alpha, which rises to 1, falls back to 0 and hands back, in
			// an endless cross-fade.
			if(m_isLoginMove)
			{
				loginAnimAlpha += (m_isReverseLogin ? -Time.deltaTime : Time.deltaTime) * 0.5f;
				if(loginAnimAlpha >= 1)
				{
					m_isReverseLogin = true;
					loginAnimAlpha = 1;
				}

				if(loginAnimAlpha <= 0)
				{
					m_isReverseLogin = false;
					loginAnimAlpha = 0;
					m_isLoginMove = false;
					m_isChallengedMove = true;
				}
			}

			if(m_isChallengedMove)
			{
				challengedAnimAlpha += (m_isReverseLogin ? -Time.deltaTime : Time.deltaTime) * 0.5f;
				if(challengedAnimAlpha >= 1)
				{
					m_isReverseLogin = true;
					challengedAnimAlpha = 1;
				}

				if(challengedAnimAlpha <= 0)
				{
					m_isReverseLogin = false;
					challengedAnimAlpha = 0;
					m_isLoginMove = true;
					m_isChallengedMove = false;
				}
			}

			// Applied every frame, even when neither animation is running, so newly created rows
			// pick up the current values.
			SetListLabelAlpha(m_FriendList);
			SetListLabelAlpha(m_FriendResultList);
		}

		private void OnDestroy()
		{
			// Kills both list pools and drops both data arrays when this scene object is
			// destroyed.
			if(m_FriendList != null)
			{
				m_FriendList.kill();
			}

			if(m_FriendResultList != null)
			{
				m_FriendResultList.kill();
			}

			if(m_opponentUsers != null)
			{
				m_opponentUsers = null;
			}

			if(m_matchResultUsers != null)
			{
				m_matchResultUsers = null;
			}
		}

		private IEnumerator InitFriendlyMatchScene()
		{
			Singleton<GrandMenuManager>.Instance.TopTitleText = Title;

			m_setupCompleted = false;
			// When a match has just ended, EndMatch finishes it and then calls
			// SetUpFriendlyMatchScene. Either way, the loop below keeps this coroutine alive until
			// setup completes.
			if(GameDecision.EndGameCheck())
			{
				MatchGame.Instance.EndMatch(TeamUtility._MatchType, SetUpFriendlyMatchScene);
			}
			else
			{
				SetUpFriendlyMatchScene();
			}
			while(!m_setupCompleted) yield return null;
		}

		/// <summary>
		/// フレンドリーマッチ、または異部署戦画面の準備
		/// </summary>
		private void SetUpFriendlyMatchScene()
		{
			var gameState = Singleton<GameStateManager>.Instance;
			Singleton<GrandMenuManager>.Instance.BackCallback = BackStep;

			// Arriving from any scene other than play-by-play or the match, with all-skip off,
			// opens the opponent list. Otherwise the scene opens on the post-match result view
			// with the menu and list roots hidden.
			if(gameState.PrevScene != GameScene.PlayByPlay &&
				gameState.PrevScene != GameScene.Match &&
				!GameDecisions.GameDecision.m_isAllSkip)
			{
				ChangeState(ViewType.Main);

				SoundManager.Instance.PlayBgm("101_mypage", true);

				// SetupData runs from the fade-in callback, which also sets BackCallback to
				// BackStep again.
				Singleton<FadeManager>.Instance.FadeIn(0.5f, () =>
				{
					Singleton<GrandMenuManager>.Instance.BackCallback = BackStep;
					SetupData();
				}, false, true);
			}
			else
			{
				Singleton<FadeManager>.Instance.FadeIn(0.7f, null, false, true);
				// Clearing the status flag keeps Update from requesting lists while the result
				// view is shown.
				m_isMsgGetStatusEnd = false;

				Singleton<GrandMenuManager>.Instance.SetAllActive(false);
				RootBackObj.SetActive(false);
				RootFrontObj.gameObject.SetActive(false);
				ResultViewRootObj.gameObject.SetActive(true);
				SetupResultData();
			}

			ButtonLabel.text = GameResultButtonText;

			if(CurrentUserMatchType == UserMatchType.FriendlyMatch)
			{
				OpponentSelectLabel.text = FriendlyOpponentSelectText;
			}
			else
			{
				OpponentSelectLabel.text = UnFriendlyOpponentSelectText;
			}

			// Both lists send row clicks to one handler, which checks the current view to choose
			// the array to index.
			m_FriendList.InfiniteItemItemIsClickedEvent += CallbackOtherDetailWindow;
			m_FriendResultList.InfiniteItemItemIsClickedEvent += CallbackOtherDetailWindow;

			m_setupCompleted = true;
		}

		/// <summary>
		/// データ初期化
		/// </summary>
		private void SetupData()
		{
			var gameState = Singleton<GameStateManager>.Instance;

			// Created on the first setup and reused afterwards, so the comparison below sees the
			// count from the previous setup.
			if(m_matchCount == null)
			{
				m_matchCount = new CCursolController();
			}

			// Results are reloaded only when the held Index differs from the server's
			// friendly_match_cnt. On the first call, the new controller's starting Index is the
			// one compared.
			var myData = gameState.User.Value;

			// 試合数振り分けが変わる時では、結果一覧の更新は必要
			m_isResultListUpdate = !(m_matchCount.Index == myData.friendly_match_cnt);

			// 試合数取得
			m_matchCount.SetCursol(myData.friendly_match_cnt, myData.friendly_match_cnt, myData.max_friendly_match_cnt, false);
			// Shows the Index that SetCursol has just set from friendly_match_cnt. The label is
			// visible only in inter-department mode.
			MatchCountLabel.text = LeftGameCountText(m_matchCount.Index);
			MatchCountLabel.gameObject.SetActive(CurrentUserMatchType == UserMatchType.UnFriendlyMatch);

			ResultViewRootObj.gameObject.SetActive(false);
			RootFrontObj.gameObject.SetActive(true);
			RootBackObj.SetActive(true);

			// Resets the request chain so Update waits until the mode setup below raises the
			// status flag.
			m_isMsgGetStatusEnd = false;
			m_isMsgGetOpponentsStart = false;
			m_isMsgGetResultStart = true;

			if(CurrentUserMatchType == UserMatchType.FriendlyMatch)
			{
				SetupFriendlyMatch(gameState);
			}
			else
			{
				SetupUnFriendlyMatch(gameState);
			}
		}

		/// <summary>
		/// フレンドリーマッチのUI準備
		/// </summary>
		private void SetupFriendlyMatch(GameStateManager gameState)
		{
			// Friendly mode needs no count check: it allows the opponent request, starts the row
			// alpha cycle and sets the result request gate to true.
			BlankBackgroundGroup.SetActive(false);
			m_isMsgGetStatusEnd = true;
			m_isLoginMove = true;
			m_isResultListUpdate = true;
		}

		/// <summary>
		/// 異部署マッチのUI準備
		/// </summary>
		private void SetupUnFriendlyMatch(GameStateManager gameState)
		{
			// With a count of 0, the user is offered owned items that have the FriendMatchLetter
			// effect, sorted ascending. If there are none, opponents stay unrequested and results
			// are requested straight away.
			if(m_matchCount.Index == 0)
			{
				BlankBackgroundGroup.SetActive(true);
				BlankLabel.text = NoSideText;
				var userItemStacks = gameState.UserItemStacks.Value;
				var items = ItemUtility.SortByDefault(ItemUtility.ExtractByEffectId(userItemStacks, ItemEffectId.FriendMatchLetter),
					SortOrder.Ascending);

				if(0 < items.Length)
				{
					SelectItemPopup.SetupItems(items);
					SelectItemPopup.Open();
					SelectItemPopup.MessageText = NoSideUseItemText;
					SelectItemPopup.OnClose += OnCloseSelectItemPopup;
				}
				else
				{
					// Marks the opponent request as already started so Update skips it and fires
					// the results request instead.
					m_isMsgGetStatusEnd = true;
					m_isMsgGetOpponentsStart = true;
					m_isMsgGetResultStart = false;
					m_isResultListUpdate = true;
				}
			}
			else
			{
				// A nonzero count starts the same way as friendly mode, except
				// m_isResultListUpdate keeps the value computed in SetupData.
				BlankBackgroundGroup.SetActive(false);
				m_isMsgGetStatusEnd = true;
				m_isLoginMove = true;
			}
		}

		private void OnCloseSelectItemPopup(bool isPositive)
		{
			Debug.Log("<color=lime>PopupClose " + isPositive + "</color>");
			// Confirming uses the chosen item. On success the user and item stacks are refreshed
			// from the response, and once the dialog is dismissed SetupData runs again with the
			// new count.
			if (isPositive)
			{
				CommunicateToUseItem(SelectItemPopup.SelectedItem, (MessageUserItemStackRecoverPointByItem response) =>
				{
					// A null response returns false to the message handler and leaves the screen
					// unchanged.
					if (response == null)
					{
						return false;
					}
					
					var gameState = Singleton<GameStateManager>.Instance;
					gameState.User.UpdateData(response.User);
					Singleton<GrandMenuManager>.Instance.SetCostPointInfo();
                    
					// The stack list is copied, updated with the returned stack, and written back
					// only when UpdateToList reports a change.
					var userItemStacks = new List<ItemData>(gameState.UserItemStacks.Value);
					if (ItemUtility.UpdateToList(response.UserItemStack, userItemStacks))
					{
						gameState.UserItemStacks.UpdateData(userItemStacks);
					}
					
					var dialog = SimpleDialogManager.Instance;
					dialog.PopUp(DialogParam.BUTTON_NUM.ONE,
						TextDataManagerBase<TextResources>.Change("UNFRIENDLYMATCH_RECOVERY"),
						() =>
						{
							dialog.Exit();
							SetupData();
						});
					return true;
				});
			}
			else
			{
				// Cancelling follows the no-item path: results are requested and opponents are
				// not.
				m_isMsgGetStatusEnd = true;
				m_isMsgGetOpponentsStart = true;
				m_isMsgGetResultStart = false;
				m_isResultListUpdate = true;
			}

			// Unsubscribes itself, so a later opening of the shared item popup does not call this
			// handler.
			SelectItemPopup.OnClose -= OnCloseSelectItemPopup;
		}

		private void SetListLabelAlpha(CListPoolCreator in_listPool)
		{
			var list = in_listPool.ItemPool;
			if(list == null)
			{
				return;
			}

			foreach(var listItem in list)
			{
				// Null entries are skipped. Every other row is expected to carry a
				// FriendlyMatchListItem component.
				if(listItem != null)
				{
					var _item = listItem.GetComponent<FriendlyMatchListItem>();
					_item.SetListLabelAlphaFriendlyMatch(loginAnimAlpha, challengedAnimAlpha);
				}
			}
		}

		private void OnCloseTrainingItempop(bool isPositive)
		{
			if (isPositive)
			{
				var gameState = Singleton<GameStateManager>.Instance;
				// Training points are read before the item is used, so the result popup can show
				// the values before and after.
				var previousTrainingPoint = gameState.User.Value.training_point;
			
				CommunicateToUseItem(SelectItemPopup.SelectedItem, (MessageUserItemStackRecoverPointByItem response) =>
				{
					if (response == null)
					{
						return false;
					}

					gameState.User.UpdateData(response.User);
					Singleton<GrandMenuManager>.Instance.SetCostPointInfo();

					var userItemStacks = new List<ItemData>(gameState.UserItemStacks.Value);
					if (ItemUtility.UpdateToList(response.UserItemStack, userItemStacks))
					{
						gameState.UserItemStacks.UpdateData(userItemStacks);
					}

					var messageTemplate = TextDataManagerBase<TextResources>.Change("ITEM_USE_RESULT_MESSAGE");
					var message = string.Format(messageTemplate, TextDataManagerBase<TextResources>.Change("COMMON_TRAINING_COST"));
					GeneralPopup.ValueBeforeAfter(message, previousTrainingPoint, gameState.User.Value.training_point, () =>
					{
						// The match preparation is retried with the opponent chosen before the
						// item popup opened; the stored index is cleared first, as the retry may
						// store it again.
						var retryIndex = selectedItemIndex;
						selectedItemIndex = -1;
						OnMatchPreparation(retryIndex);
					});

					return true;
				});
			}

			// Removed after both confirm and cancel. Cancelling does nothing else, and the stored
			// row index is left in place.
			SelectItemPopup.OnClose -= OnCloseTrainingItempop;
		}

		/// <summary>
		/// 試合の準備
		/// </summary>
		/// <param name="in_itemDataNumber">対戦相手リストの番号</param>
		public void OnMatchPreparation(int in_itemDataNumber)
		{
			Debug.Log("<color=lime>Call OnMatchPreparation</color>");
			
			// Stored before the point check, so the item popup path can retry with this same row.
			selectedItemIndex = in_itemDataNumber;

			// Only friendly mode checks training points here. When they are short, the user either
			// picks a training point item or is offered the shop, and the match is not prepared.
			if (CurrentUserMatchType == UserMatchType.FriendlyMatch && IsTrainingPointLack())
			{
				var userItemStacks = Singleton<GameStateManager>.Instance.UserItemStacks.Value;
				var items = ItemUtility.SortByDefault(ItemUtility.ExtractByEffectId(userItemStacks, ItemEffectId.IncreaseTrainingPoint), SortOrder.Ascending);
				if (0 < items.Length)
				{
					SelectItemPopup.SetupItems(items);
					SelectItemPopup.Open();
					SelectItemPopup.MessageText = TextDataManagerBase<TextResources>.Change("TRAINING_COST_LACK_MESSAGE_USE_ITEM");
					SelectItemPopup.OnClose += OnCloseTrainingItempop;
				}
				else
				{
					var dialog = SimpleDialogManager.Instance;
					var message = default(string);
					message = TextDataManagerBase<TextResources>.Change("TRAINING_COST_LACK_MESSAGE_GO_SHOP");

					dialog.PopUp(DialogParam.BUTTON_NUM.TWO, message,
						() =>
						{
							dialog.Exit();
							var gameState = Singleton<GameStateManager>.Instance;
							gameState.GotoScene(GameScene.Shop, false);
						},
						() =>
						{
							dialog.Exit();
						});
				}

				return;
			}

			// After the fade-out, the list roots and bottom menu are hidden. The preparation panel
			// receives the chosen opponent with BackStep as its return action, and ActiveControl
			// is given the step that activates RootMatchInfo.
			Singleton<FadeManager>.Instance.FadeOut(0.3f, () =>
			{
				ChangeState(ViewType.MatchInfo);
				RootBackObj.SetActive(false);
				RootFrontObj.gameObject.SetActive(false);
				Singleton<GrandMenuManager>.Instance.BottomSet.gameObject.SetActive(false);

				// フレンドリーマッチ準備へ
				FriendMatchInfoObj.SetupData(m_opponentUsers[in_itemDataNumber], BackStep);
				FriendMatchInfoObj.ActiveControl = () =>
				{
					RootMatchInfo.SetActive(true);
				};
			}, false, true);
		}

		/// <summary>
		/// 画面左上の対戦相手・試合結果のスイッチボタンのコール
		/// </summary>
		public void OnChangeStatus()
		{
			SwitchUserList();
		}

		/// <summary>
		/// リストの更新ボタン
		/// </summary>
		public void OnRefresh()
		{
			// Acts only on the opponent view: the list pool is killed with true and the current
			// mode's opponents are fetched again through the default callback.
			if(CurrentUserMatchType == UserMatchType.FriendlyMatch)
			{
				if(FriendlyMatchType == ViewType.Main)
				{
					m_FriendList.kill(true);
					CommunicateToGetFriendlyOpponents(GetOpponentDefaultCallback);
				}
			}
			else
			{
				if(FriendlyMatchType == ViewType.Main)
				{
					m_FriendList.kill(true);
					CommunicateToGetUnFriendlyOpponents(GetOpponentDefaultCallback);
				}
			}
		}

		/// <summary>
		/// 練習ポイントが足りているかチェック
		/// </summary>
		/// <returns></returns>
		private bool IsTrainingPointLack()
		{
			var user = Singleton<GameStateManager>.Instance.User.Value;
			var neededTrainingPoint = ManagerBase<GameConstants, GameConstantData>.Get("FRIENDLY_MATCH_TRAINING_POINT").intValue;
			// Points count as short when they are below the FRIENDLY_MATCH_TRAINING_POINT
			// constant, and zero points always count as short. For example, with a cost of 5, 4
			// points are short and 5 are not.
			var returnValue = user.training_point < neededTrainingPoint;
			if(user.training_point == 0)
			{
				returnValue = true;
			}

			if(returnValue)
			{
				Debug.Log("<color=red>練習コストが足りない (必要: " + neededTrainingPoint + ", 現在: " + user.training_point + "/" + user.max_training_point + ")</color>");
			}
			return returnValue;
		}

		/// <summary>
		/// 結果リストと対戦リストの入れ替え処理
		/// </summary>
		private void SwitchUserList()
		{
			// The blank panel is hidden before the switch. OnMatchAnimFinish and
			// OnResultAnimFinish decide it again for the new view when they run.
			BlankBackgroundGroup.SetActive(false);

			// 対戦相手から結果へ
			if(FriendlyMatchType == ViewType.Main)
			{
				// Going from opponents to results: the button label now offers the opponent list,
				// and the corner label shows today's results. The opponent list slides out to the
				// left while the result list slides in from the right.
				ChangeState(ViewType.Result);
				RightArrowSprite.gameObject.SetActive(false);
				LeftArrowSprite.gameObject.SetActive(true);

				if(CurrentUserMatchType == UserMatchType.FriendlyMatch)
				{
					ButtonLabel.text = FriendlyOpponentSelectText;
				}
				else
				{
					ButtonLabel.text = UnFriendlyOpponentSelectText;
				}

				OpponentSelectLabel.text = TodayResultText;
				TweenPositionAccess(false);
				TweenResultPositionAccess(true);
			}
			// 結果から対戦相手へ
			else if(FriendlyMatchType == ViewType.Result)
			{
				// Going from results to opponents reverses this: both labels revert, and each list
				// plays its tween the other way.
				RightArrowSprite.gameObject.SetActive(true);
				LeftArrowSprite.gameObject.SetActive(false);

				ChangeState(ViewType.Main);
				ButtonLabel.text = GameResultButtonText;

				if(CurrentUserMatchType == UserMatchType.FriendlyMatch)
				{
					OpponentSelectLabel.text = FriendlyOpponentSelectText;
				}
				else
				{
					OpponentSelectLabel.text = UnFriendlyOpponentSelectText;
				}

				TweenPositionAccess(true);
				TweenResultPositionAccess(false);
			}
		}

		/// <summary>
		/// Callbacks return a bool to the message handler. The static wrappers return true
		/// themselves when no callback is given.
		/// </summary>
		public delegate bool GetOpponentTeamCallback(OpponentTeamData opponentTeam, UserPlayerData[] opponentUserPlayers);
		public delegate bool GetOpponentsCallback(FriendlyMatchOpponentData[] opponents);
		/// <summary>
		/// 対戦相手情報の取得
		/// </summary>
		/// <param name="callback">コールバック</param>
		public static void CommunicateToGetFriendlyOpponents(GetOpponentsCallback callback)
		{
			// The result is cast to the message type, and its Opponents list is copied to an array
			// for the callback.
			var msg = new MessageTrainingFriendlyMatchGetOpponents(result =>
			{
				var message = result as MessageTrainingFriendlyMatchGetOpponents;
				if(callback != null)
				{
					return callback(message.Opponents.ToArray());
				}
				return true;
			},
			null);
			msg.Send();
		}

		/// <summary>
		/// 対戦相手情報の取得
		/// </summary>
		/// <param name="callback">コールバック</param>
		public static void CommunicateToGetUnFriendlyOpponents(GetOpponentsCallback callback)
		{
			var msg = new MessageTrainingUnfriendlyMatchGetOpponents(result =>
			{
				var message = result as MessageTrainingUnfriendlyMatchGetOpponents;
				if(callback != null)
				{
					return callback(message.Opponents.ToArray());
				}
				return true;
			},
			null);
			msg.Send();
		}

		public delegate bool GetResultsCallback(FriendlyMatchResultData[] results);
		/// <summary>
		/// 試合結果情報取得
		/// </summary>
		/// <param name="callback">コールバック</param>
		public static void CommunicateToGetFriendlyResults(GetResultsCallback callback)
		{
			var msg = new MessageTrainingFriendlyMatchGetResults(result =>
			{
				var message = result as MessageTrainingFriendlyMatchGetResults;
				if(callback != null)
				{
					return callback(message.FriendlyMatchResults.ToArray());
				}
				return true;
			},
			null);
			msg.Send();
		}

		/// <summary>
		/// 試合結果情報取得
		/// </summary>
		/// <param name="callback">コールバック</param>
		public static void CommunicateToGetUnFriendlyResults(GetResultsCallback callback)
		{
			var msg = new MessageTrainingUnfriendlyMatchGetResults(result =>
			{
				var message = result as MessageTrainingUnfriendlyMatchGetResults;
				if(callback != null)
				{
					return callback(message.FriendlyMatchResults.ToArray());
				}
				return true;
			},
			null);
			msg.Send();
		}

		/// <summary>
		/// 対戦相手情報の取得
		/// </summary>
		/// <param name="opponentUserId">対戦相手のオーナー情報</param>
		/// <param name="callback">コールバック</param>
		public static void CommunicateToGetFriendlyOpponentTeam(int opponentUserId, GetOpponentTeamCallback callback)
		{
			var msg = new MessageTrainingFriendlyMatchGetOpponentTeam(result =>
			{
				var message = result as MessageTrainingFriendlyMatchGetOpponentTeam;
				if(callback != null)
				{
					return callback(message.OpponentTeam, message.OpponentPlayers.ToArray());
				}
				return true;
			},
			null);
			// The opponent's user id is set after the message is constructed and before it is
			// sent.
			msg.OpponentUserId = opponentUserId;
			msg.Send();
		}

		/// <summary>
		/// 対戦相手情報の取得
		/// </summary>
		/// <param name="opponentUserId">対戦相手のオーナー情報</param>
		/// <param name="callback">コールバック</param>
		public static void CommunicateToGetUnFriendlyOpponentTeam(int opponentUserId, GetOpponentTeamCallback callback)
		{
			var msg = new MessageTrainingUnfriendlyMatchGetOpponentTeam(result =>
			{
				var message = result as MessageTrainingUnfriendlyMatchGetOpponentTeam;
				if(callback != null)
				{
					return callback(message.OpponentTeam, message.OpponentPlayers.ToArray());
				}
				return true;
			},
			null);
			msg.OpponentUserId = opponentUserId;
			msg.Send();
		}

		public delegate bool GetOtherUserCallback(MessageUserGetOther response);

		/// <summary>
		/// ユーザー情報の取得
		/// </summary>
		/// <param name="otherId">オーナーのユニークID</param>
		/// <param name="callback">コールバック</param>
		public void CommunicateToGetOtherUser(int otherId, GetOtherUserCallback callback)
		{
			var msg = new MessageUserGetOther(result =>
			{
				if(callback != null)
				{
					return callback(result as MessageUserGetOther);
				}
				return true;
			},
			null);
			msg.UserId = otherId;
			msg.Send();
		}

		private bool CallbackMessageGetOther(MessageUserGetOther response)
		{
			if(response == null)
			{
				return false;
			}

			// ChangeState saves the list view in PrevFriendlyMatchType. That saved value picks
			// which list slides out here and where OnOwnerDetailCallbackEnd returns.
			ChangeState(ViewType.Owner);

			// オーナー詳細
			Logo.gameObject.SetActive(true);
			// The logo sprite name comes from the master data for the user's original team.
			Logo.spriteName = ManagerBase<OriginalTeams, OriginalTeamData>.Get(response.User.original_team_id).team_logo_id;
			DownLight.gameObject.SetActive(true);
			UpLight.gameObject.SetActive(false);
			InfomationGroup.SetActive(false);

			if(PrevFriendlyMatchType == ViewType.Main)
			{
				TweenPositionAccess(false);
			}
			else if(PrevFriendlyMatchType == ViewType.Result)
			{
				TweenResultPositionAccess(true,false);
			}

			// The detail object is placed under the popup root at zero position and unit scale.
			// The action passed to Init adds a TweenPosition that slides it in from one width to
			// the right over 0.3 seconds.
			var detailObject = Instantiate(OwnerDetailPrefab) as GameObject;
			var _t = detailObject.transform;
			var ownerDetailScript = detailObject.GetComponent<OwnerDetail>();
			_t.parent = UIRootPopupObj.transform;
			_t.localPosition = Vector3.zero;
			_t.localScale = Vector3.one;
			ownerDetailScript.Init(response.User, OnOwnerDetailCallbackEnd, () =>
			{
				m_twOwnerObject = detailObject.AddComponent<TweenPosition>();
				var from = m_twOwnerObject.transform.localPosition;
				from.x = m_backgroundWidth;
				m_twOwnerObject.from = from;
				m_twOwnerObject.duration = 0.3f;
				m_twOwnerObject.PlayForward();
			}, false, false);

			// Stored so the closing callback can tween it back and destroy it.
			OwnerDatailObject = detailObject;
			return true;
		}

		private bool CallbackMessageGetOther_Result(MessageUserGetOther response)
		{
			if(response == null)
			{
				return false;
			}

			// Shows the propose popup for an opponent who is not a friend. Its OK action restores
			// the menu and list roots and returns to the opponent list through SetupData, as the
			// friends branch of CheckFriendState does.
			ProposePopup.Active = true;

			var user = response.User;

			ProposePopup.Setup(user,() =>{
				// OKボタンが押された時、すべてのポップアップを閉じて結果リストへ。
				ResultViewRootObj.gameObject.SetActive(false);
				Singleton<GrandMenuManager>.Instance.SetAllActive(true);
				RootBackObj.SetActive(true);
				RootFrontObj.gameObject.SetActive(true);
				ProposePopup.Active = false;			// ポップアップ非アクティブ
				ChangeState(ViewType.Main);
				
				SetupData();
				Singleton<GrandMenuManager>.Instance.BackCallback = BackStep;		// 一番後ろのButtonオブジェクトが連動しないように上書きする
			});

			return true;
		}

		public delegate bool UseItemCallback(MessageUserItemStackRecoverPointByItem response);
		private void CommunicateToUseItem(ItemData itemData, UseItemCallback callback)
		{
			var msg = new MessageUserItemStackRecoverPointByItem(result =>
			{
				if(callback != null)
				{
					return callback(result as MessageUserItemStackRecoverPointByItem);
				}
				return true;
			},
			(result, error, status) =>
 			{
				// For ITEM_EXPIRED, shows the expired-item dialog; when it exits, removes every
				// cached stack whose nonzero expires_at is past the current local time. Returns
				// true for this status and false for any other.
				if (status == StatusCode.ITEM_EXPIRED)
 				{
 					SimpleDialogManager.Instance.PopUpUseExpiredItem(() =>
				    {
					    SimpleDialogManager.Instance.Exit(() =>
					    {
						    Singleton<GameStateManager>.Instance.UserItemStacks.Value.RemoveAll(item =>
						    {
							    if (item.expires_at != 0)
							    {
								    return DateTime.Now > Utility.ToDateTime(item.expires_at);
							    }

							    return false;
						    });
					    });
				    });
				    
				    return true;
			    }
				
				return false;
			})
			{
				// The chosen stack's item id and expiry are sent with the request.
				ItemId = itemData.item_id,
				ExpiresAt = itemData.expires_at
			};
			msg.Send();
		}

		/// <summary>
		/// リストの情報取得のコールバック
		/// </summary>
		/// <param name="opponents">対戦相手データ配列</param>
		private bool GetOpponentDefaultCallback(FriendlyMatchOpponentData[] opponents)
		{
			// A null or empty result shows the no-player text for the current mode and keeps the
			// old array. Otherwise the array is copied, bound to the list and slid in.
			if(opponents == null || opponents.Length <= 0)
			{
				BlankBackgroundGroup.SetActive(true);

				if(CurrentUserMatchType == UserMatchType.FriendlyMatch)
				{
					BlankLabel.text = NoFrieldlyPlayerText;
				}
				else
				{
					BlankLabel.text = NoUnFrieldlyPlayerText;
				}
			}
			else
			{
				m_opponentUsers = opponents.ToArray();
				m_FriendList.initTableView(new ArrayList(m_opponentUsers));
				TweenPositionAccess(true);
			}
			// Cleared in every case, so Update moves on to the results request.
			m_isMsgGetResultStart = false;
			return true;
		}

		/// <summary>
		/// 試合結果データのコールバック
		/// </summary>
		/// <param name="results"></param>
		private bool GetResultDefaultCallback(FriendlyMatchResultData[] results)
		{
			// Only stores the copy. The list is bound later, when the result list tweens in with
			// an empty pool.
			m_matchResultUsers = results.ToArray();
			return true;
		}

		/// <summary>
		/// オーナー詳細データ作り直し描画画裏のアニメーションコール
		/// </summary>
		/// <param name="in_index">クリックされたリストの番号</param>
		public void CallbackOtherDetailWindow(int in_index)
		{
			// ショートカットメニューが開かれていればなにもしない
			if(Singleton<GrandMenuManager>.Instance.IsShortcutMenuActive)
			{
				return;
			}

			// The row index maps into the array for the current view. In any other view the id
			// stays 0, and the warning below ends the call.
			int User_id = 0;
			if(FriendlyMatchType == ViewType.Main)
			{
				User_id = m_opponentUsers[in_index].user.user_id;
			}
			else if(FriendlyMatchType == ViewType.Result)
			{
				User_id = m_matchResultUsers[in_index].user.user_id;
			}

			if(User_id <= 0)
			{
				Debug.LogWarning("Id <= 0!!");
				return;
			}

			// Tapping the user's own entry shows a one-button message instead of the detail panel.
			if(User_id == NetworkManager.Instance.UserId)
			{
				var dialog = SimpleDialogManager.Instance;
				dialog.PopUp(DialogParam.BUTTON_NUM.ONE,
				             TextDataManagerBase<TextResources>.Change("FRIEND_SEARCH_MESSAGE_USER_ID_UNKNOWN"),
				             () =>
				{
					dialog.Exit();
				});
				return;
			}

			CommunicateToGetOtherUser(User_id, CallbackMessageGetOther);//オーナー詳細のコール
		}

		/// <summary>
		/// オーナー詳細表示後の描画処理コールバック
		/// </summary>
		/// <param name="in_islistUpdate"></param>
		public void OnOwnerDetailCallbackEnd(bool in_islistUpdate = false)
		{
			if(OwnerDatailObject != null)
			{
				Debug.Log("<color=lime> Prev = " + PrevFriendlyMatchType + "</color>");
				// Returns to the view saved when the panel opened. This also leaves
				// PrevFriendlyMatchType set to Owner.
				ChangeState(PrevFriendlyMatchType);

				Logo.gameObject.SetActive(false);
				DownLight.gameObject.SetActive(false);
				UpLight.gameObject.SetActive(true);
				InfomationGroup.SetActive(true);

				// The detail panel tweens back out while the list that left slides in again, from
				// x = -width to zero.
				m_twOwnerObject.PlayReverse();
				if(FriendlyMatchType == ViewType.Main)
				{
					TweenPositionAccess(true);
				}
				else if(FriendlyMatchType == ViewType.Result)
				{
					TweenResultPositionAccess(false,false);
				}

				// The finish handler is added as a one-shot (the true argument). It destroys the
				// tween and the panel, then clears the reference.
				EventDelegate.Add(m_twOwnerObject.onFinished, () =>
				{
					// オーナー詳細を消す
					if(m_twOwnerObject != null)
					{
						Destroy(m_twOwnerObject);
						Destroy(OwnerDatailObject);
						OwnerDatailObject = null;
					}
				},
				true);
			}
		}

		private void SetResultData()
		{
			var gameState = Singleton<GameStateManager>.Instance;
			UserData myData = gameState.User.Value;
			// Builds one row for each stats entry whose userPlayerId matches a member of the first
			// user team. Current player data is paired with the previous snapshot to show level
			// and exp gains.
			UserTeamData userTeamData = gameState.UserTeams.Value[0];

			int[] teamMemberArray = TeamUtility.GetTeamMemberArray(userTeamData, UserTeamCategory.All);
			List<PlayerResultData> playerResults = new List<PlayerResultData>();
			for(int j = 0; j < teamMemberArray.Length; j++)
			{
				int userPlayerData_id = teamMemberArray[j];

				for(int k = 0; k < gameState.Stats.Count; k++)
				{
					StatsData statsData = gameState.Stats[k];

					if(statsData.userPlayerId != userPlayerData_id)
					{
						continue;
					}

					UserPlayerData userPlayerData = PlayerDataUtility.GetUserPlayerData(userPlayerData_id);
					UserPlayerData userPlayerData_prev = PlayerDataUtility.GetUserPlayerData(
						gameState.UserPlayers.PrevValue, userPlayerData_id);

					playerResults.Add(new PlayerResultData()
					{
						name = PlayerNames.ChangeFromPlayerId(userPlayerData.player_id),
						position = ManagerBase<Players, PlayerData>.Get(userPlayerData.player_id).position_id_main,
						time = statsData.time,
						point = statsData.pts,
						assist = statsData.ast,
						block = statsData.blk,
						rebound = statsData.reb,
						steel = statsData.stl,
						level = userPlayerData.level,
						level_prev = userPlayerData_prev.level,
						rarity_id = userPlayerData.rarity_id,
						exp = userPlayerData.exp,
						exp_prev = userPlayerData_prev.exp
					});
				}
			}

			// Scores come from the quarter points held by the game state. The result is shown as a
			// single game in phase 1 under the friendly match title.
			ResultData resultData = new ResultData()
			{
				owner_nickname = myData.nickname,
				owner_team_data = ManagerBase<OriginalTeams, OriginalTeamData>.Get(myData.original_team_id),
				owner_scores = gameState.UserQuarterPoint,
				opponent_nickname = gameState.OpponentUser.nickname,
				opponent_team_data = ManagerBase<OriginalTeams, OriginalTeamData>.Get(gameState.OpponentUser.original_team_id),
				opponent_scores = gameState.OpponentQuarterPoint,

				match_name = TextDataManagerBase<TextResources>.Change("COMMON_FRIENDLY_MATCH"),
				max_games = 1,
				phase_number = 1,
				player_item_datas = playerResults.ToArray(),
			};

			ResultViewObj.Setup(resultData);
		}

		private void SetupResultData()
		{
			ChangeState(ViewType.MatchResult);
			SetResultData();
		}

		/// <summary>
		/// 次の試合へ
		/// </summary>
		public void OnNextMatch()
		{
			// Clears face textures, the level-up flag and the match decisions. CheckFriendState
			// then shows the propose popup or returns to the list, and the team is marked as not
			// in a match.
			TextureManager.ClearFaceTextures();
			ResultView.IsLevelUpCheck = false;
			GameDecisions.GameDecision.Clear();
			CheckFriendState();
			Singleton<GrandMenuManager>.Instance.SetCostPointInfo();

			SoundManager.Instance.PlayBgm("101_mypage", true);
			TeamUtility._MatchType = StateTypes.MatchType.NotMatch;

			Singleton<GameStateManager>.Instance.ResetCurrentTeamData();
		}

		/// <summary>
		/// 相手が友達かどうか調べます。
		/// </summary>
		public void CheckFriendState()
		{
			var friendshipStatus = Singleton<GameStateManager>.Instance.OpponentUser.GetFriendshipStatus();

			// Any status other than Friends fetches the opponent user and shows the propose popup.
			// Friends go straight back to the opponent list.
			if(friendshipStatus != FriendshipState.Friends)
			{
				CommunicateToGetOtherUser(Singleton<GameStateManager>.Instance.OpponentUser.user_id, CallbackMessageGetOther_Result);
			}
			else
			{
				// OKボタンが押された時、すべてのポップアップを閉じて結果リストへ。
				ResultViewRootObj.gameObject.SetActive(false);
				Singleton<GrandMenuManager>.Instance.SetAllActive(true);
				RootBackObj.SetActive(true);
				RootFrontObj.gameObject.SetActive(true);
				ChangeState(ViewType.Main);

				SetupData();
				Singleton<GrandMenuManager>.Instance.BackCallback = BackStep;		// 一番後ろのButtonオブジェクトが連動しないように上書きする
			}
		}

		private void ChangeState(ViewType in_eFriendlyMatch)
		{
			PrevFriendlyMatchType = FriendlyMatchType;
			FriendlyMatchType = in_eFriendlyMatch;
			// The refresh button is shown only on the friendly mode opponent list.
			m_updateButton.gameObject.SetActive(CurrentUserMatchType == UserMatchType.FriendlyMatch && FriendlyMatchType == ViewType.Main);
		}

		/// <summary>
		/// 戻る
		/// </summary>
		public void BackStep()
		{
			switch(FriendlyMatchType)
			{
				case ViewType.Main:
					// On the opponent list, back leaves for the training scene, unless the item
					// popup is open, in which case back cancels the popup.
					if (!SelectItemPopup.IsOpened)
					{
						TextureManager.ClearFaceTextures();
						Singleton<GameStateManager>.Instance.GotoScene(GameScene.Training, true);
					}
					else
					{
						SelectItemPopup.OnClickCancel();
					}

					break;
				case ViewType.Result:
					SwitchUserList();
					break;
				case ViewType.Owner:
					OnOwnerDetailCallbackEnd();
					break;
				case ViewType.MatchInfo:
					// Preparation panel: fade out, hide the panel, restore the list roots and
					// bottom menu, then fade back in.
					Singleton<FadeManager>.Instance.FadeOut(0.3f, () =>
					{
						ChangeState(ViewType.Main);
						RootMatchInfo.SetActive(false);
						RootBackObj.SetActive(true);
						RootFrontObj.gameObject.SetActive(true);
						Singleton<GrandMenuManager>.Instance.BottomSet.gameObject.SetActive(true);
						Singleton<FadeManager>.Instance.FadeIn(0.3f, null, false, true);
					}, false, true);
					break;
				case ViewType.MatchResult:
					// On the result view, each back press peels off one layer: first a running
					// effect is completed, then an open result popup is closed, then the propose
					// popup is cancelled, and only after that does the screen move on.
					if(ResultViewObj.m_effect.gameObject.activeSelf)
					{
						ResultViewObj.OnEffectCompleted();
					}
					else if(ResultViewObj.PopuOpenCheck())
					{
						ResultViewObj.ClosePopup();
					}
					else if(ProposePopup.Active)
					{
						ProposePopup.OnCancel();
					}
					else
					{
						OnNextMatch();
					}
					break;
			}
		}
	}
}
