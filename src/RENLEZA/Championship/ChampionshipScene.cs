/*
 * Runs the championship screen. Once the scene has loaded, it hides every view and, through
 * GameStateManager.StartGame, opens the view named by InitialViewType. Views are then swapped by a
 * coroutine that waits for the old view's teardown. The scene sends the list, detail and
 * item-recovery requests, and stores their results in GameStateManager rather than on itself, so
 * they survive leaving for a match. Views call back into it to select a competition, check rarity
 * rules and update the marquee, and the grand menu's back button is routed through Back.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using DataBase;
using Network;
using ItemData = Network.ItemData;
using RENLEZA.Championship.Competitions;
using RENLEZA.Championship.Views;

namespace RENLEZA.Championship
{
	/// <summary>
	/// 大会（"PlayOffScene"）のシーン。大会選択と大会ＴＯＰのビューを切り替え、
	/// 大会の一覧・詳細の通信を受け持つ。取得した大会の情報はゲーム状態に持つので、試合から戻っても残る
	/// </summary>
	public class ChampionshipScene : MonoBehaviour
	{
		/// <summary>
		/// Indexed by (int)ViewType, so the array order must match the enum: CompetitionSelect
		/// first, then CompetitionTop.
		/// </summary>
		[SerializeField, Header("★ ViewType の並びでビューを指定します。")]
		private AbstractView[] m_views;

		[SerializeField, Header("★ マーキー")]
		private GameObject m_marquee;
		[SerializeField]
		private UILabel m_marqueeLabel;

		[SerializeField, Header("★ ランキング集計中ポップアップ")]
		private RankingDecisionPopup m_rankingDecisionPopup;

		/// <summary>
		/// Reassigned at the start of ChangeViewRoutine, before the previous view finishes tearing
		/// down, so Back already goes to the incoming view.
		/// </summary>
		private AbstractView m_currentView;

		/// <summary>大会ＴＯＰで詳細を取得し直すか</summary>
		public static bool GetDetailOnTopView { get; set; }

		/// <summary>次に開く時の大会の開催番号（0 なら指定なし。使ったら 0 に戻す）</summary>
		public static int InitialOpenNumber { get; set; }

		/// <summary>次に開く時の最初のビュー</summary>
		public static ViewType InitialViewType { get; set; }

		/// <summary>通信中か</summary>
		public bool IsCommunicating { get; private set; }

		/// <summary>ランキング集計中で大会を表示できないか</summary>
		public bool IsInRankingDecision { get; private set; }

		/// <summary>開催中の大会の一覧</summary>
		public CompetitionInfo[] Competitions
		{
			// A missing list reads as an empty array, so Length and LINQ calls on Competitions
			// need no null check.
			get { return GameStateManager.Instance.ChampionshipCompetitions ?? new CompetitionInfo[0]; }
		}

		/// <summary>大会が二つ以上あれば大会選択を見せる</summary>
		public bool IsShowCompetitionList
		{
			get { return Competitions.Length > 1; }
		}

		public CompetitionInfo CurrentCompetition
		{
			get { return GameStateManager.Instance.CurrentCompetition; }
			set { GameStateManager.Instance.CurrentCompetition = value; }
		}

		public ChampionshipCurrentScheduleData CurrentSchedule
		{
			get { return GameStateManager.Instance.CurrentChampionship; }
			set { GameStateManager.Instance.CurrentChampionship = value; }
		}

		public ChampionshipPreviousResultData PreviousResult
		{
			get { return GameStateManager.Instance.ChampionshipPreviousResult; }
			set { GameStateManager.Instance.ChampionshipPreviousResult = value; }
		}

		public bool MarqueeVisible
		{
			set { m_marquee.SetActive(value); }
		}

		IEnumerator Start()
		{
			// Called with zero duration before any view is shown. AbstractView.FadeInIfBlackOut
			// later fades in when the fade sprite is still visible.
			Singleton<FadeManager>.Instance.FadeOut(0f, null, false, true);

			// Waits one frame at a time until the game state reports that the scene load has
			// finished.
			while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
			{
				yield return null;
			}

			// All views start inactive, so only the one chosen by ChangeView becomes active.
			foreach (AbstractView view in m_views)
			{
				view.gameObject.SetActive(false);
			}
			Singleton<GameStateManager>.Instance.StartGame(() =>
			{
				ChangeView(InitialViewType);
				// Reset after use, so a later entry to the scene starts at competition selection
				// unless a caller sets InitialViewType again.
				InitialViewType = ViewType.CompetitionSelect;
			}, false, false);
			Singleton<GrandMenuManager>.Instance.BackCallback = Back;

			DebugManager.GetInstance();
		}

		/// <summary>
		/// ビューを切り替える（今のビューの初期化解放を待ってから次のビューを初期化する）
		/// </summary>
		public void ChangeView(ViewType viewType)
		{
			StartCoroutine(ChangeViewRoutine(m_views[(int)viewType]));
		}

		private IEnumerator ChangeViewRoutine(AbstractView next)
		{
			AbstractView prev = m_currentView;
			m_currentView = next;
			if (prev != null)
			{
				prev.Uninitialize();
				// Polls every frame until the old view calls FinishUninitialize, and only then
				// deactivates it, so its teardown coroutine can run to the end.
				while (prev.IsUninitializing)
				{
					yield return null;
				}
				prev.gameObject.SetActive(false);
			}
			// Activated before Initialize, because the view's initialization runs as a coroutine
			// on this object.
			next.gameObject.SetActive(true);
			next.Initialize();
		}

		private void Back()
		{
			// An open ranking-decision popup takes the back press first. Its Back raises Tapped,
			// and the handler attached in CommunicateToGetDetail sends the player to the top
			// scene.
			if (m_rankingDecisionPopup.IsOpened)
			{
				m_rankingDecisionPopup.Back();
				return;
			}
			// The current view may then handle the press. Only if it returns false does the scene
			// go back to the previous scene.
			if (m_currentView != null && m_currentView.OnBack())
			{
				return;
			}
			GameStateManager gameState = GameStateManager.Instance;
			gameState.GotoScene(gameState.PrevScene);
		}

		public CompetitionInfo GetCompetition(int openNumber)
		{
			// Returns null when no competition has that open number.
			return Competitions.FirstOrDefault(n => n.OpenNumber == openNumber);
		}

		/// <summary>
		/// 大会を選ぶ。一覧に無ければ開催していない旨を出して false
		/// </summary>
		public bool SelectCompetition(int openNumber)
		{
			CompetitionInfo competition = GetCompetition(openNumber);
			if (competition == null)
			{
				ShowNotOpenPopup();
				return false;
			}
			CurrentCompetition = competition;
			return true;
		}

		/// <summary>
		/// 大会のルールに第一チームが従っているか（エントリー済みなら従っている）。従っていなければ知らせる
		/// </summary>
		public bool IsFollowingInRules(CompetitionInfo competition)
		{
			ValueRange<int> range = competition.RarityLimitRange;
			ChampionshipCurrentScheduleData schedule = competition.CurrentSchedule;
			// A maximum of 0 or below means no rarity limit, and an entry that is already made is
			// accepted without checking the team.
			if (range.Max <= 0 || (schedule != null && schedule.entry_status == EntryStatus.Entried))
			{
				return true;
			}
			// Only the first user team is checked. Example: with range 3..5, a rarity 6 player
			// makes the check fail and the dialog is shown.
			UserTeamData team = GameStateManager.Instance.UserTeams.Value[0];
			// All returns true on an empty sequence, so a team with no listed players passes.
			bool following = team.SearchPlayerId(false, true).All(n =>
			{
				int rarity = Rarities.Get(n.rarity_id).rarity;
				return range.Min <= rarity && rarity <= range.Max;
			});
			if (!following)
			{
				SimpleDialogManager dialog = SimpleDialogManager.Instance;
				dialog.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManager.Change("TEAM_SET_RARITY_MAX_MESSAGE"), () => dialog.Exit());
			}
			return following;
		}

		/// <summary>大会が開催されていない旨を出す</summary>
		public void ShowNotOpenPopup()
		{
			SimpleDialogManager dialog = SimpleDialogManager.Instance;
			dialog.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManager.Change("CHAMPIONSHIP_NOT_START_POP"), () => dialog.Exit());
		}

		/// <summary>マーキーに大会名と今のフェーズの期間を流す</summary>
		public void SetMarquee(ChampionshipCurrentScheduleData schedule)
		{
			// A null schedule, or no current phase, clears the marquee text. Otherwise it reads
			// the name, two spaces, then start~end.
			ChampionshipPhaseScheduleData phase = schedule == null ? null : schedule.GetNowPhaseData();
			m_marqueeLabel.text = phase == null ? string.Empty :
				TextDataManagerBase<ChampionshipNames>.Change(schedule.open_number) + "  "
				+ Utility.ToDateTimeString(phase.start_at) + "~" + Utility.ToDateTimeString(phase.end_at);
		}

		/// <summary>
		/// 大会の一覧を取得する。取得できたら callback を呼ぶ
		/// </summary>
		public bool CommunicateToGetList(Message.CallbackSuccess callback)
		{
			// Only one request runs at a time. A call made while busy returns false without
			// sending and never calls callback.
			if (IsCommunicating)
			{
				return false;
			}
			IsCommunicating = true;
			new MessageChampionshipGetList(message =>
			{
				// The flag is cleared before callback runs, so callback can start another request.
				IsCommunicating = false;
				return callback(message);
			}, OnCommunicationError).Send();
			return true;
		}

		/// <summary>大会の一覧を受け取った</summary>
		public bool CallbackGetListSucceeded(Message message)
		{
			var list = (MessageChampionshipGetList)message;
			// The whole list is rebuilt from new objects, so details set earlier on the old
			// CompetitionInfo objects are not carried over.
			GameStateManager.Instance.ChampionshipCompetitions = list.Championships.Select(n => new CompetitionInfo(n)).ToArray();
			// 選んでいた大会は新しい一覧のものに差し替える
			if (CurrentCompetition != null)
			{
				// Becomes null if the chosen competition is no longer in the new list.
				CurrentCompetition = GetCompetition(CurrentCompetition.OpenNumber);
			}
			return true;
		}

		/// <summary>
		/// 大会の詳細（日程と前回結果）を取得する。開催番号が分からなければ取得せず false
		/// </summary>
		public bool CommunicateToGetDetail(int openNumber)
		{
			// Open number 0 falls back to the first listed competition. With an empty list it
			// stays 0, and nothing is sent.
			if (openNumber == 0 && Competitions.Length > 0)
			{
				openNumber = Competitions[0].OpenNumber;
			}
			if (openNumber == 0 || IsCommunicating)
			{
				return false;
			}
			IsCommunicating = true;
			new MessageChampionshipGetDetail(message =>
			{
				var detail = (MessageChampionshipGetDetail)message;
				IsInRankingDecision = false;
				// Falls back to the existing CurrentCompetition when openNumber is not in the
				// list.
				CurrentCompetition = GetCompetition(openNumber) ?? CurrentCompetition;
				if (CurrentCompetition != null)
				{
					CurrentCompetition.SetDetail(detail.CurrentSchedule, detail.PreviousResult);
				}
				// Also stored on game state, where Flow reads the previous result and the current
				// schedule.
				CurrentSchedule = detail.CurrentSchedule;
				PreviousResult = detail.PreviousResult;
				SetMarquee(CurrentSchedule);
				IsCommunicating = false;
				return true;
			}, (message, error, status) =>
			{
				// Any status other than ranking decision goes to the default error handling.
				if (status != StatusCode.CHAMPIONSHIP_DECISION_RANKING)
				{
					return OnCommunicationError(message, error, status);
				}
				// 集計が終わるまでは大会を表示できないので、知らせてトップへ戻す
				IsInRankingDecision = true;
				IsCommunicating = false;
				// The handler removes itself when tapped.
				m_rankingDecisionPopup.Tapped += OnTappedRankingDecisionPopup;
				m_rankingDecisionPopup.Setup();
				m_rankingDecisionPopup.Open();
				return true;
			}) { OpenNumber = openNumber }.Send();
			return true;
		}

		private void OnTappedRankingDecisionPopup(RankingDecisionPopup popup)
		{
			popup.Tapped -= OnTappedRankingDecisionPopup;
			GameStateManager.Instance.GotoScene(GameScene.Top, true);
		}

		/// <summary>
		/// 試合ポイント回復アイテムを使う。成功したら callback を呼ぶ
		/// </summary>
		public void CommunicateToUseItem(ItemData item, Func<MessageUserItemStackRecoverPointByItem, bool> callback)
		{
			IsCommunicating = true;
			new MessageUserItemStackRecoverPointByItem(message =>
			{
				IsCommunicating = false;
				return callback((MessageUserItemStackRecoverPointByItem)message);
			}, OnCommunicationError)
			{
				ItemId = item.item_id,
				ExpiresAt = item.expires_at,
			}.Send();
		}

		private bool OnCommunicationError(Message message, ErrorType error, StatusCode status)
		{
			// 既定のエラー表示に任せる
			IsCommunicating = false;
			return false;
		}
	}
}
