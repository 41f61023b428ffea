/*
 * Runs a trade screen built from several child views, showing one at a time. On start it waits for
 * the scene to load, collects every TradeView under a parent object, hides them all and opens the
 * top view. ChangeView swaps the active view and starts a setup coroutine, which picks the
 * matching Setup method by view type and wraps it in a short loading overlay. Each Setup method
 * wires callbacks that write into one shared ViewCommonData instance and then call ChangeView
 * again, so navigation state lives in that object and its ProcessFlow value. The confirm view
 * branches on ProcessFlow, sends trade requests and merges the returned players and items into the
 * game state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// TradeScene.cs
/// トレード画面
/// </summary>
public class TradeScene : MonoBehaviour
{
	/// <summary>
	/// Start scans this object's descendants once for TradeView components, so any view that
	/// ChangeView should reach must be placed under it.
	/// </summary>
	[SerializeField]
	private GameObject m_viewParent;
	[SerializeField]
	private UILabel m_processFlow;

	/// <summary>
	/// Carries selections, partner data and the current flow from one view's callbacks to the next
	/// view's setup. It is one instance for the scene's lifetime and is cleared with Reset only
	/// when a trade or a history entry is opened, not on every view change.
	/// </summary>
	private ViewCommonData m_viewCommonData = new ViewCommonData();

	/// <summary>
	/// Stays null until the first ChangeView succeeds. While it is null, Back does nothing and
	/// ChangeView has no previous view to hide.
	/// </summary>
	private TradeView m_currentView;
	/// <summary>
	/// Filled once inside the StartGame callback, in the order GetComponentsInChildren returns.
	/// ChangeView takes the first entry that matches the requested type.
	/// </summary>
	private List<TradeView> m_views = new List<TradeView>();


	//=====================================================
	//## public methods #####################################

	// Use this for initialization
	IEnumerator Start()
	{
		// フェード
		Singleton<FadeManager>.Instance.FadeOut(0);

		// Manager初期化
		DebugManager.GetInstance();

		// シーン読み込み待ち
		while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
		{
			// Yields once per frame until GameStateManager reports the scene as loaded. The
			// yielded value is not a yield instruction, so Unity simply waits one frame.
			yield return true;
		}

		// All view registration and the first ChangeView run inside this callback. Any ChangeView
		// call made before it runs finds an empty m_views and does nothing.
		Singleton<GameStateManager>.Instance.StartGame(() =>
		{
			// 各ビューの読み込み
			foreach (var view in m_viewParent.GetComponentsInChildren<TradeView>())
			{
				// Every view starts inactive so that only the one chosen by ChangeView is visible.
				// ChangeView depends on this, because it only deactivates the previous current
				// view and never the others.
				view.gameObject.SetActive(false);
				// Registration happens only here, so a TradeView added under the parent after
				// Start can never be reached through ChangeView.
				m_views.Add(view);
			}

			// メニュー戻るボタン設定
			Singleton<GrandMenuManager>.Instance.BackCallback = Back;

			// 工程番号を初期化
			SetProcessFlow(ProcessFlow.None);

			// トップ画面表示
			ChangeView<TradeTopView>();
			
			// フェード
			Singleton<FadeManager>.Instance.FadeIn(0.5f);
		});
	}

	// Update is called once per frame
	void Update()
	{
	}


	//=====================================================
	//## private methods ####################################

	// 戻るボタン処理
	private void Back()
	{
		// Forwards the shared menu's back button to the active view's own Back handler. Before the
		// first view is shown, the button has no effect.
		if (m_currentView != null)
		{
			m_currentView.Back();
		}
	}

	// 工程番号設定
	private void SetProcessFlow(ProcessFlow nextState)
	{
		// Only stores the value. The visible effect comes later, when SetupConfirmView or the
		// player-select back callback reads ProcessFlow.
		m_viewCommonData.ProcessFlow = nextState;
	}

	// 現在のビューを変更する
	public void ChangeView<T>() where T : TradeView
	{
		// 切り替えたいビューを検索
		TradeView tempView = m_views.Find(x => (x as T) != null);
		// If no registered view is of type T, nothing changes: the current view stays active and
		// no setup runs. The match uses an `as T` cast, so a view of a subclass of T also matches.
		if (tempView != null)
		{
			// 現在のビューを非表示にする
			if (m_currentView != null)
			{
				// If the requested view is already the current one, it is turned off here and back
				// on below, and its setup runs again. The accept callback relies on this to
				// rebuild the confirm view with a new flow.
				m_currentView.gameObject.SetActive(false);
			}

			// 次のビューを設定
			m_currentView = tempView;
			// The setup coroutine is started but not awaited, so ChangeView returns at once. If a
			// callback triggers ChangeView again before a setup finishes, a second setup coroutine
			// runs alongside the first.
			m_currentView.gameObject.SetActive(true);

			// 切り替えたビューを初期化
			StartCoroutine(SetupView(m_currentView));
		}
	}

	// ビュー初期化
	private IEnumerator SetupView(TradeView view)
	{
		// The overlay shown here is removed at the end of this coroutine. That happens after the
		// type-specific setup completes, and also on the unknown-view path.
		LoadingManager.Instance.ShortLoadingDraw();

		// The type checks run in this order, and the first match wins. A view of a type not listed
		// below reaches the warning branch.
		if (view is TradeTopView)
		{
			// トレード管理トップ画面
			yield return StartCoroutine(SetupTopView(view as TradeTopView));
		}
		else if (view is TradePlayerSelectView)
		{
			// プレイヤー選択画面
			yield return StartCoroutine(SetupPlayerSelectView(view as TradePlayerSelectView));
		}
		else if (view is TradeItemSelectView)
		{
			// アイテム選択画面
			yield return StartCoroutine(SetupItemSelectView(view as TradeItemSelectView));
		}
		else if (view is TradeConfirmView)
		{
			// トレード確認画面
			yield return StartCoroutine(SetupConfirmView(view as TradeConfirmView));
		}
		else if (view is TradeHistoryView)
		{
			// トレード履歴画面
			yield return StartCoroutine(SetupHistoryView(view as TradeHistoryView));
		}
		else if (view is TradePlayerDetailView)
		{
			// プレイヤー詳細画面
			yield return StartCoroutine(SetupPlayerDetailView(view as TradePlayerDetailView));
		}
		else
		{
			// An unknown view is only logged. It stays active without any Setup call.
			Debug.LogWarning("不明なビューが初期化されようとしています");
		}

		// Also reached when SetupConfirmView ends early with yield break, because that ends only
		// the inner coroutine and this outer one continues, so the overlay is still cleared.
		LoadingManager.Instance.DestroyForceObj();
	}

	//=====================================================

	/// <summary>
	/// トレードビュー共通データ
	/// </summary>
	private class ViewCommonData
	{
		/// <summary>
		/// Chooses the footer, buttons and data source in SetupConfirmView. The player-select back
		/// button also reads it to decide where to return.
		/// </summary>
		public ProcessFlow ProcessFlow { get; set; }
		/// <summary>
		/// The trade partner's user id picked on the top view. It is sent as TargetUserId with
		/// every detail, withdraw, decline, reply, accept and receive request.
		/// </summary>
		public int UserId { get; set; }
		public string TradeTargetName { get; set; }
		public int TradeTargetTeamId { get; set; }
		/// <summary>
		/// Trade state from the top view or the server detail response. Withdraw and decline
		/// requests send it back.
		/// </summary>
		public Network.TradeState State { get; set; }
		/// <summary>
		/// Identifies the trade in every state-changing request. It is filled from the detail
		/// response, or directly from the chosen history entry.
		/// </summary>
		public int UserFriendlyTradeId { get; set; }
		/// <summary>
		/// Player ids chosen on the player-select view, always stored as a fresh list copy.
		/// SetupConfirmView resolves each one against the user's owned players.
		/// </summary>
		public List<int> TradePlayers { get; set; }
		/// <summary>
		/// Item entries chosen on the item-select view, stored as a fresh list copy. The reply
		/// request sends them as Items.
		/// </summary>
		public List<Network.TradeItemData> TradeItems { get; set; }
		/// <summary>
		/// What the user gives. It comes from the server's displays list, or, in the Replying flow,
		/// is rebuilt locally from TradePlayers and TradeItems.
		/// </summary>
		public List<Network.TradeDisplayData> ListMyExhibit { get; set; }
		/// <summary>
		/// Setting this list also recomputes Cost as a side effect. Cost is therefore only current
		/// after this setter has run, and every assignment in this file goes through the setter
		/// rather than the backing field.
		/// </summary>
		public List<Network.TradeDisplayData> ListFriendExhibit
		{
			get { return listFriendExhibit; }
			set
			{
				listFriendExhibit = value;

				// Cost is zeroed first, so assigning null or an empty list leaves Cost at 0.
				Cost = 0;
				if (listFriendExhibit != null && listFriendExhibit.Count > 0)
				{
					// A positive one-time constant replaces the per-entry sum completely. Example:
					// if the constant is 50, Cost is 50 whether the list holds one entry or five.
					int costOneTime = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("TRADE_SYSTEM_ONE_TIME_COST").intValue;
					if (costOneTime > 0)
					{
						Cost = costOneTime;
					}
					else
					{
						// Otherwise each entry adds a cost: a player adds a constant keyed by
						// rarity, and an item adds the item constant times its count. Example: one
						// player whose TRADE_SYSTEM_PLAYER_COST_3 is 10, plus an item with cnt 2
						// and item cost 5, gives 10 + 10 = 20. The player id is checked first, and
						// an entry with neither id above zero adds nothing.
						foreach (Network.TradeDisplayData data in listFriendExhibit)
						{
							if (data.player_id > 0)
							{
								DataBase.PlayerData playerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(data.player_id);
								// A player id missing from master data adds nothing to Cost.
								if (playerData != null)
								{
									Cost += DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("TRADE_SYSTEM_PLAYER_COST_" + playerData.rarity_id).intValue;
								}
							}
							else if (data.item_id > 0)
							{
								Cost += DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.
										Get("TRADE_SYSTEM_ITEM_COST").intValue * data.cnt;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Hand-off to the player detail view. GotoPlayerSelectFromPlayerDetail decides whether
		/// that view's back button returns to player select (true) or to the confirm view (false).
		/// </summary>
		public Network.TradeDisplayData DisplayDataForPlayerDetail { get; set; }
		public int TeamIdForPlayerDetail { get; set; }
		public bool GotoPlayerSelectFromPlayerDetail { get; set; }

		/// <summary>
		/// Counts reported back by the selection views' callbacks and handed into the next
		/// selection view's Setup.
		/// </summary>
		public int LimitCurrentCount_Player { get; set; }
		public int LimitCurrentCount_Item { get; set; }

		// 成約に必要なPt
		public int Cost { get; set; }

		/// <summary>
		/// Backing field for ListFriendExhibit. Writing to it directly would skip the Cost
		/// recalculation.
		/// </summary>
		private List<Network.TradeDisplayData> listFriendExhibit;

		// データ初期化
		public void Reset()
		{
			// Cost is not assigned directly here. The ListFriendExhibit = null line below goes
			// through the setter, which sets Cost to 0.
			ProcessFlow = ProcessFlow.None;
			UserId = 0;
			TradeTargetName = string.Empty;
			TradeTargetTeamId = 0;
			State = Network.TradeState.NotAvailable;
			UserFriendlyTradeId = 0;
			// After Reset the selections are null, and the selection views receive null until the
			// user chooses something.
			TradePlayers = null;
			TradeItems = null;
			ListMyExhibit = null;
			ListFriendExhibit = null;
			DisplayDataForPlayerDetail = null;
			TeamIdForPlayerDetail = 0;
			GotoPlayerSelectFromPlayerDetail = false;
			LimitCurrentCount_Player = 0;
			LimitCurrentCount_Item = 0;
		}
	}

	/// <summary>
	/// 工程番号
	/// </summary>
	private enum ProcessFlow
	{
		/// <summary>
		/// Reset leaves the flow here. SetupConfirmView then takes its server-detail branch, which
		/// replaces the flow with one mapped from the trade state. The same value is also used for
		/// expired trades.
		/// </summary>
		None,
		Offering,
		/// <summary>私が申込む前の表示確認。中止可。</summary>
		ConfirmOffering,				// 申込み前の確認。中止可
		/// <summary>申込み済み(依頼者)(他者からの返答待ち)</summary>
		ConfirmOffered,					// 依頼者 申込み済み(他者からの返答待ち)
		/// <summary>申込まれた人が返答前の表示確認。(ほんまに返事するか確認</summary>
		Replying,						// 申込まれた人が返答前の表示確認。(ほんまに返事するか確認)
		/// <summary>
		/// Set when the server reports the Replying state. The confirm view then shows only a
		/// cancel button, which sends a decline.
		/// </summary>
		ConfirmReplying,				// コンファームを表示
		/// <summary>
		/// Set when the server reports the Replied state. The confirm view then offers cancel,
		/// which sends a withdraw, or accept.
		/// </summary>
		ConfirmReplied,
		/// <summary>成立した依頼者/OK</summary>
		ReceiveAcceptTrade,				// 成立した依頼者/OK
		/// <summary>成立した返答者/中止 (依頼者は中止欠番)</summary>
		ReceiveDeclineTrade,
		/// <summary>履歴から</summary>
		ConfirmTradeHistory,
	}


	//=====================================================
	// メソッド

	// トレードトップビュー初期化
	private IEnumerator SetupTopView(TradeTopView view)
	{
		// 私のトレード予定一覧を取得
		List<Network.FriendData> trades = new List<Network.FriendData>();
		// Receives TradeLimitCount from the response and is passed to the top view as its
		// remaining-count argument.
		int tradeRestCount = 0;
		// Only the response callback clears this flag, and the loop below polls it once per frame.
		// Setup therefore waits until that callback runs.
		bool isWaitAPI = true;
		Network.MessageTradeGet message = new Network.MessageTradeGet((msg) =>
		{
			Network.MessageTradeGet result = msg as Network.MessageTradeGet;
			trades = result.Friends;
			tradeRestCount = result.TradeLimitCount;
			isWaitAPI = false;
			return true;
		});
		// The request is sent before polling starts, and the callback fills trades and
		// tradeRestCount before clearing the flag.
		message.Send();
		while (isWaitAPI)
		{
			yield return null;
		}

		// 処理を追加する
		yield return StartCoroutine(view.Setup(
			trades,
			tradeRestCount,
			// トレードを予定しているフレンド情報を表示
			(userId, state) =>
		{
			// Reset clears any earlier trade's selections and sets ProcessFlow back to None before
			// the new partner and state are stored. That makes SetupConfirmView fetch the trade
			// detail from the server.
			Debug.Log("## TradeScene.ChangeTopViewToNext : userId = " + userId);

			// 共有データをリセット
			m_viewCommonData.Reset();
			// 選択したIDをしまっておく
			m_viewCommonData.UserId = userId;
			// 呼ばれた時点のステートをしまっておく
			m_viewCommonData.State = state;

			// トレード表示処理
			ChangeView<TradeConfirmView>();
		},
			// トレード履歴画面に遷移
			() =>
		{
			// The top view's history button only switches views. The shared data is reset later,
			// when a history entry is chosen.
			Debug.Log("## TradeTopView => OnGotoHistory");

			ChangeView<TradeHistoryView>();
		},
			// 戻るボタン処理
			() =>
		{
			// Leaves the trade scene entirely instead of switching to another trade view.
			Debug.Log("## TradeTopView => OnBack");

			// トップ画面に遷移
			Singleton<GameStateManager>.Instance.GotoScene(GameScene.Top);
		}
		));
	}

	// プレイヤー選択画面初期化
	private IEnumerator SetupPlayerSelectView(TradePlayerSelectView view)
	{
		// The current TradePlayers list (null right after Reset) and a count are passed in. The
		// first callback confirms the selection, the second opens player detail, and the last
		// handles back.
		yield return StartCoroutine(view.Setup(
			// 選択ボタンが押された時
			(players, limitCurrentCount) =>
			{
				// Copies the chosen players so later edits inside the view do not change the
				// stored list, then moves on to item selection.
				Debug.Log("## TradePlayerSelectView => OnDecide");

				// 選択した選手をしまっておく
				m_viewCommonData.TradePlayers = new List<int>(players);
				m_viewCommonData.LimitCurrentCount_Player = limitCurrentCount;

				// アイテム選択画面に遷移
				ChangeView<TradeItemSelectView>();
			},
			(playerData, players) =>
			{
				// The players shown here are the user's own, so the detail view gets the user's
				// original team id. The flag is set so that detail's back button returns here.
				Debug.Log("## TradePlayerSelectView => OnPlayerDetail");

				m_viewCommonData.DisplayDataForPlayerDetail = playerData;
				m_viewCommonData.TeamIdForPlayerDetail = Singleton<GameStateManager>.Instance.User.Value.original_team_id;
				m_viewCommonData.TradePlayers = new List<int>(players);
				m_viewCommonData.GotoPlayerSelectFromPlayerDetail = true;

				ChangeView<TradePlayerDetailView>();
			},
				m_viewCommonData.TradePlayers,
				m_viewCommonData.LimitCurrentCount_Item,
				// 戻るボタンが押された時
				(players, limitCurrentCount) =>
			{
				// The back button keeps or drops the current selection depending on ProcessFlow.
				Debug.Log("## TradePlayerSelectView => OnBack");

				// When replying, back returns to the confirm view with ConfirmOffered and keeps
				// the partial selection. That flow is neither history nor Replying, so
				// SetupConfirmView re-fetches the trade detail from the server.
				if (m_viewCommonData.ProcessFlow == ProcessFlow.Replying)
				{
					// 申込み中止の確認
					SetProcessFlow(ProcessFlow.ConfirmOffered);

					m_viewCommonData.TradePlayers = new List<int>(players);
					m_viewCommonData.LimitCurrentCount_Player = limitCurrentCount;

					ChangeView<TradeConfirmView>();
				}
				else
				{
					// In any other flow, back goes straight to the top view without saving the
					// selection.
					ChangeView<TradeTopView>();
				}
			}
		));
	}

	// アイテム選択画面初期化
	private IEnumerator SetupItemSelectView(TradeItemSelectView view)
	{
		// The current TradeItems list and a count are passed in. Both callbacks store a fresh copy
		// of the items before leaving.
		yield return StartCoroutine(view.Setup(
			// 選択ボタンが押された時
			(items, limitCurrentCount) =>
		{
			// ProcessFlow is still Replying here, so the confirm view builds the user's exhibit
			// from the stored selections instead of asking the server.
			Debug.Log("## TradeItemSelectView => OnDecide");

			// 選択したアイテムをしまっておく
			m_viewCommonData.TradeItems = new List<Network.TradeItemData>(items);
			m_viewCommonData.LimitCurrentCount_Item = limitCurrentCount;

			// トレード表示処理
			ChangeView<TradeConfirmView>();
		},
				m_viewCommonData.TradeItems,
				m_viewCommonData.LimitCurrentCount_Player,
				// 戻るボタンが押された時
				(items, limitCurrentCount) =>
		{
			Debug.Log("## TradeItemSelectView => OnBack");

			// The selection is saved even on back, so returning to item select later shows the
			// same items.
			m_viewCommonData.TradeItems = new List<Network.TradeItemData>(items);
			m_viewCommonData.LimitCurrentCount_Item = limitCurrentCount;

			// プレイヤー選択画面に戻る
			ChangeView<TradePlayerSelectView>();
		}
		));
	}

	// トレード確認画面初期化
	private IEnumerator SetupConfirmView(TradeConfirmView view)
	{
		// とりあえず成立条件、必用な情報はこちらで用意
		int cost = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("TRADE_SYSTEM_COST_OF_TRADE").intValue;

		// Defaults to the current time. Only the history branch overwrites it, and only the
		// history footer reads it.
		DateTime concludedAt = DateTime.Now;

		// APIで返信依頼してきた友達の交換候補を取得
		string userName = string.Empty;
		// Filled from the server or from cached shared data, then shown as the partner's team on
		// the confirm view.
		int userTeamId = 0;

		// Starts false so that the Replying branch, which sends no request, skips the wait loop.
		// The network branches set it to true right after Send.
		bool isWaitAPI = false;
		bool isError = false;
		// The data comes from one of three sources: the history detail request, the local
		// selections while replying, or the trade detail request for any other flow.
		if (m_viewCommonData.ProcessFlow == ProcessFlow.ConfirmTradeHistory)
		{
			// データ通信
			Network.MessageTradeGetHistoryDetail msgDetail = new Network.MessageTradeGetHistoryDetail((msg) =>
			{
				Network.MessageTradeGetHistoryDetail result = msg as Network.MessageTradeGetHistoryDetail;

				// The user's side is copied as-is. The partner's side is filled in just below
				// before it is stored.
				m_viewCommonData.ListMyExhibit = new List<Network.TradeDisplayData>(result.Trade.displays);

				// 入手アイテムにアイテム情報が入ってないのでここで入れてやる
				foreach (Network.TradeDisplayData data in result.Trade.tenders)
				{
					// Tenders carry only ids. Each player entry gets level 1, exp 0 and its rarity
					// and skills from master data, while item entries are left unchanged.
					if (data.player_id > 0)
					{
						DataBase.PlayerData playerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(data.player_id);
						data.level = 1;
						data.exp = 0;
						data.rarity_id = playerData.rarity_id;
						data.skill_id1 = playerData.skill_id1;
						data.skill_id2 = playerData.skill_id2;
						data.skill_id3 = playerData.skill_id3;
					}
				}
				// Assigned through the setter so that Cost is computed from the filled-in list.
				m_viewCommonData.ListFriendExhibit = new List<Network.TradeDisplayData>(result.Trade.tenders);

				userName = result.Trade.target_user_nickname;
				userTeamId = result.Trade.target_user_original_team_id;
				// The accepted time replaces the default and appears in the history description.
				concludedAt = result.Trade.accept_at_time;
				isWaitAPI = false;
				return true;
			});
			// History detail is looked up by the trade id stored when the entry was picked, not by
			// the partner's user id.
			msgDetail.UserFriendlyTradeId = m_viewCommonData.UserFriendlyTradeId;
			msgDetail.Send();
			isWaitAPI = true;
		}
		// 申し込み中なら自分で選んだデータを使う
		else if (m_viewCommonData.ProcessFlow == ProcessFlow.Replying)
		{
			// プレイヤーデータコピー
			m_viewCommonData.ListMyExhibit = new List<Network.TradeDisplayData>();
			// Builds the user's exhibit from the current selections, with each player id resolved
			// to owned-player data. ListFriendExhibit is not touched, so Cost keeps the value
			// computed when the detail was fetched.
			foreach (var playerPos in m_viewCommonData.TradePlayers)
			{
				// Looks up the selected id in the user's owned players and copies level, exp,
				// skills and rarity into a display entry.
				var userPlayer = PlayerDataUtility.GetUserPlayerData(Singleton<GameStateManager>.Instance.UserPlayers.Value, playerPos);
				m_viewCommonData.ListMyExhibit.Add(new Network.TradeDisplayData()
				{
					player_id = userPlayer.player_id,
					level = userPlayer.level,
					exp = userPlayer.exp,
					skill_id1 = userPlayer.skill_id1,
					skill_id2 = userPlayer.skill_id2,
					skill_id3 = userPlayer.skill_id3,
					rarity_id = userPlayer.rarity_id
				});
			}

			// アイテムデータコピー
			foreach (var item in m_viewCommonData.TradeItems)
			{
				// Item entries carry only item id and count. Player fields stay at their defaults.
				m_viewCommonData.ListMyExhibit.Add(new Network.TradeDisplayData()
				{
					item_id = item.item_id,
					cnt = item.cnt
				});
			}

			// Reuses the partner name and team cached by the last trade detail response, because
			// this branch makes no request.
			userName = m_viewCommonData.TradeTargetName;
			userTeamId = m_viewCommonData.TradeTargetTeamId;
		}
		else
		{
			// データ通信
			Network.MessageTradeGetDetail msgDetail = new Network.MessageTradeGetDetail((msg) =>
			{
				// The detail response either carries no trade, which leads to a dialog and an
				// early end, or it fills the shared data and maps the server state to a flow.
				Network.MessageTradeGetDetail result = msg as Network.MessageTradeGetDetail;

				// もしトレード情報が0件の場合
				if (result.Trade == null)
				{
					// ダイアログ表示を行い、先頭に戻る
					PopupStateChangeDialog();
					// Marks the setup to stop after the wait. The dialog's button is what returns
					// the user to the top view.
					isError = true;
				}
				else
				{
					// フレンドリーIDを保存する
					m_viewCommonData.UserFriendlyTradeId = result.Trade.user_friendly_trade_id;

					// The user's exhibit is copied from the server's displays, replacing any
					// locally built list.
					m_viewCommonData.ListMyExhibit = new List<Network.TradeDisplayData>(result.Trade.displays);

					// 入手アイテムにアイテム情報が入ってないのでここで入れてやる
					foreach (Network.TradeDisplayData data in result.Trade.tenders)
					{
						if (data.player_id > 0)
						{
							DataBase.PlayerData playerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(data.player_id);
							data.level = 1;
							data.exp = 0;
							data.rarity_id = playerData.rarity_id;
							data.skill_id1 = playerData.skill_id1;
							data.skill_id2 = playerData.skill_id2;
							data.skill_id3 = playerData.skill_id3;
						}
					}
					// Assigned through the setter, so Cost is recalculated from the enriched
					// tenders.
					m_viewCommonData.ListFriendExhibit = new List<Network.TradeDisplayData>(result.Trade.tenders);

					// 提示品有効期限切れの対応
					string sDialogMessageAtTradeLost = null;
					// Each expired state selects a text key, and the second argument is the
					// fallback text. A state that is not expired leaves the message null, so no
					// dialog appears.
					if (result.Trade.state == Network.TradeState.TradableLimitOver)
					{
						sDialogMessageAtTradeLost = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_DEADLINE_OVER_CANCELED", "#提示品有効期限切れ");
					}
					// 相手の成立期限切れ
					else if (result.Trade.state == Network.TradeState.ConcludeOver)
					{
						sDialogMessageAtTradeLost = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_PERIOD_OF_INVALID", "#成立期限切れ");
					}
					// 相手の受取期限切れ
					else if (result.Trade.state == Network.TradeState.ReceiveOver)
					{
						sDialogMessageAtTradeLost = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_PERIOD_OF_REMOVED", "#受取期限切れ");
					}

					// どれかひとつでも期限切れ時は以下の通り
					// ダイアログ表示
					if (!string.IsNullOrEmpty(sDialogMessageAtTradeLost))
					{
						// The dialog's single button closes it and returns to the top view. The
						// code still continues into the state mapping below, which sets the flow
						// to None for these states.
						SimpleDialogManager.Instance.PopUp(
							DialogParam.BUTTON_NUM.ONE, sDialogMessageAtTradeLost,
							/*actionLeft*/() =>
							{
								// ダイアログを閉じる
								SimpleDialogManager.Instance.Exit();
								// 先頭画面に遷移
								ChangeView<TradeTopView>();
							});
						// Stops the confirm view from being set up after the wait, because the
						// dialog handles navigation.
						isError = true;
					}

					// トレード表示処理
					m_viewCommonData.State = result.Trade.state;
					// Converts the server trade state into the flow that picks the confirm view's
					// layout below.
					switch (result.Trade.state)
					{
						// 申込み中(依頼者)
					case Network.TradeState.Proposing:
						// The user proposed and the trade is still open, so only the withdraw
						// button is offered.
						SetProcessFlow(ProcessFlow.ConfirmOffering);
						break;

						// 返答中(返答者)
					case Network.TradeState.Replying:
						// The user is the responder in the Replying state, so only a cancel
						// (decline) button is offered.
						SetProcessFlow(ProcessFlow.ConfirmReplying);
						break;

						// 相手からの返答待ち(依頼者)
					case Network.TradeState.Proposed:
						// Someone proposed to this user, who can now decline or start a reply.
						SetProcessFlow(ProcessFlow.ConfirmOffered);
						break;

						// 返答済み(返答者、依頼者に成立、中止のドロップで反映)
					case Network.TradeState.Replied:
						// The other side has replied, and this user can withdraw or accept.
						SetProcessFlow(ProcessFlow.ConfirmReplied);
						break;

						// 成立返信済み(依頼者は未返信で成立が返ってくる)
						// 成立結果表示(返答者)
					case Network.TradeState.Accepted:
						// The trade went through, so the receive footer is shown.
						SetProcessFlow(ProcessFlow.ReceiveAcceptTrade);
						break;

						// 拒否返信済み(依頼者は撤回で拒否が返ってくる)
						// 中止結果確認(依頼者/返答者)
					case Network.TradeState.Aborted:
					case Network.TradeState.Declined:
					case Network.TradeState.Withdrawed:
						// Three ending states share one flow, whose footer lets the user take back
						// the exhibited goods.
						SetProcessFlow(ProcessFlow.ReceiveDeclineTrade);
						break;

						// 期限切れ
					case Network.TradeState.TradableLimitOver:
					case Network.TradeState.ConcludeOver:
					case Network.TradeState.ReceiveOver:
						// 終了した扱いにする
						SetProcessFlow(ProcessFlow.None);
						break;

					default:
						// An unknown state is only logged and leaves ProcessFlow unchanged from
						// its value before this response.
						Debug.LogError("確認画面に入るのに不明なステートです : " + result.Trade.state);
						break;
					}

					// The partner name and team are cached so a later Replying pass can show them
					// without another request.
					userName = result.Trade.target_user_nickname;
					userTeamId = result.Trade.target_user_original_team_id;
					m_viewCommonData.TradeTargetName = userName;
					m_viewCommonData.TradeTargetTeamId = userTeamId;
				}
				// Cleared on both paths, including the empty-trade error, so the wait loop always
				// ends once this callback runs.
				isWaitAPI = false;
				return true;
			});
			// Trade detail is looked up by the partner's user id, not by trade id.
			msgDetail.TargetUserId = m_viewCommonData.UserId;
			msgDetail.Send();
			isWaitAPI = true;
		}

		// 通信待ち
		while (isWaitAPI)
		{
			// Waits one frame at a time until the chosen request's callback clears the flag. The
			// Replying branch never sets the flag, so it passes straight through.
			yield return null;
		}

		// トレードが終了していた場合は中断
		if (isError)
		{
			// Ends early and leaves the view active but not set up. The dialog shown earlier takes
			// the user back to the top view.
			yield break;
		}

		// 初期化用パラメータ
		TradeConfirmView.InitParam initParam = new TradeConfirmView.InitParam();

		// フラグごとの情報
		switch (m_viewCommonData.ProcessFlow)
		{
			// 申込み前の表示確認。中止可。
		case ProcessFlow.ConfirmOffering:
			// The proposer sees only a withdraw button, which opens a two-button dialog. Its left
			// action sends the withdraw and its right action just closes.
			initParam.footerType = TradeConfirmView.FooterType.Button1;
			initParam.button1Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_CANCEL", "#トレード中止");
			initParam.callbackOnButton1 = () =>
			{
				Debug.Log("## TradeConfirmView => OnButton1");

				// トレード依頼取り下げ
				SimpleDialogManager.Instance.PopUp(
					DialogParam.BUTTON_NUM.TWO,
					/*title*/TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_CHECK_NG", "#取り下げ"),
					/*actionLeft*/() =>
					{
						// The dialog is closed before the request is built, so the error dialogs
						// opened by the handler are not replaced by it.
						SimpleDialogManager.Instance.Exit();

						// WebAPI 送信
						Network.MessageTradeWithdraw msgWithdraw = new Network.MessageTradeWithdraw((msg) =>
						{
							Network.MessageTradeWithdraw result = msg as Network.MessageTradeWithdraw;

							// User更新
							Singleton<GameStateManager>.Instance.User.UpdateData(result.User);

							// 所持プレイヤーを更新
							UpdateReceivedUserPlayers(result.UserPlayers);

							// 所持アイテムを更新
							UpdateReceivedUserItemStacks(result.UserItemStacks);

							// 処理成功後、戻る
							ChangeView<TradeTopView>();
							// On success the user, players and items are updated before the view
							// returns to the top.
							return true;
						}, (message, error, status) =>
						{
							// Known statuses each open their matching dialog and return true. Any
							// other status is logged and returns false.
							switch (status)
							{
							case Network.StatusCode.USER_PLAYER_COUNT_FULL:
								PopupPlayerFullDialog();
								return true;
							case Network.StatusCode.USER_ITEM_STACK_COUNT_FULL:
								PopupItemFullDialog();
								return true;
							case Network.StatusCode.TRADE_STATE_CHANGE:
							case Network.StatusCode.INVALID_FRIENDSHIP_STATE:
							case Network.StatusCode.TRADE_STATE_INVALID:
								PopupStateChangeDialog();
								return true;
							case Network.StatusCode.TRADE_ACCEPT_EXPIRES:
								PopupAcceptExpireDialog();
								return true;
							case Network.StatusCode.TRADE_FORBIDDEN_PLAYER:
							case Network.StatusCode.TRADE_FORBIDDEN_ITEM:
								PopupForbiddenPlayerOrItemDialog();
								return true;
							default:
								Debug.LogWarning("MessageTradeWithdraw Error : error=" + error + ", status=" + status);
								return false;
							}
						});
						// Withdraw sends the trade id, partner id, stored state and both exhibit
						// lists as they were last loaded.
						msgWithdraw.UserFriendlyTradeId = m_viewCommonData.UserFriendlyTradeId;
						msgWithdraw.TargetUserId = m_viewCommonData.UserId;
						msgWithdraw.State = m_viewCommonData.State;
						msgWithdraw.Displays = m_viewCommonData.ListMyExhibit;
						msgWithdraw.Tenders = m_viewCommonData.ListFriendExhibit;
						msgWithdraw.Send();
					},
					/*actionRight*/() =>
					{
						// ダイアログを閉じる
						SimpleDialogManager.Instance.Exit();
					}
				);
			};
			// Back from this flow always goes to the top view without sending anything.
			initParam.callbackOnBack = () =>
			{
				Debug.Log("## TradeConfirmView => OnBack");

				ChangeView<TradeTopView>();
			};
			break;

			// 申し込まれたトレードの表示確認。
		case ProcessFlow.ConfirmOffered:
			// Button 1 sends a decline after confirmation. Button 2 begins a reply by going to
			// player selection.
			initParam.footerType = TradeConfirmView.FooterType.Desc_Button1_Button2;
			initParam.description = string.Empty;
			initParam.button1Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_CANCEL", "#トレード中止");
			initParam.callbackOnButton1 = () =>
			{
				Debug.Log("## TradeConfirmView => OnButton1");

				// トレード拒否
				SimpleDialogManager.Instance.PopUp(
					DialogParam.BUTTON_NUM.TWO,
					/*title*/TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_REPLY_NG", "#拒否"),
					/*actionLeft*/() =>
					{
						SimpleDialogManager.Instance.Exit();

						// WebAPI 送信
						Network.MessageTradeDecline msgDecline = new Network.MessageTradeDecline((msg) =>
						{
							Network.MessageTradeDecline result = msg as Network.MessageTradeDecline;

							// User更新
							Singleton<GameStateManager>.Instance.User.UpdateData(result.User);

							// 所持プレイヤーを更新
							UpdateReceivedUserPlayers(result.UserPlayers);

							// 所持アイテムを更新
							UpdateReceivedUserItemStacks(result.UserItemStacks);

							// 処理成功後、戻る
							ChangeView<TradeTopView>();
							return true;
						}, (message, error, status) =>
						{
							switch (status)
							{
								case Network.StatusCode.USER_PLAYER_COUNT_FULL:
								PopupPlayerFullDialog();
								return true;
								case Network.StatusCode.USER_ITEM_STACK_COUNT_FULL:
								PopupItemFullDialog();
								return true;
								case Network.StatusCode.TRADE_STATE_CHANGE:
								case Network.StatusCode.INVALID_FRIENDSHIP_STATE:
								case Network.StatusCode.TRADE_STATE_INVALID:
								PopupStateChangeDialog();
								return true;
								case Network.StatusCode.TRADE_ACCEPT_EXPIRES:
								PopupAcceptExpireDialog();
								return true;
							case Network.StatusCode.TRADE_FORBIDDEN_PLAYER:
							case Network.StatusCode.TRADE_FORBIDDEN_ITEM:
								PopupForbiddenPlayerOrItemDialog();
								return true;
							default:
								Debug.LogWarning("MessageTradeDecline Error : error=" + error + ", status=" + status);
								return false;
							}
						});
						msgDecline.UserFriendlyTradeId = m_viewCommonData.UserFriendlyTradeId;
						msgDecline.TargetUserId = m_viewCommonData.UserId;
						msgDecline.State = m_viewCommonData.State;
						msgDecline.Displays = m_viewCommonData.ListMyExhibit;
						msgDecline.Tenders = m_viewCommonData.ListFriendExhibit;
						msgDecline.Send();
					},
					/*actionRight*/() =>
					{
						// ダイアログを閉じる
						SimpleDialogManager.Instance.Exit();
					});
			};
			initParam.button2Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_REPLY", "#トレード返答");
			initParam.callbackOnButton2 = () =>
			{
				Debug.Log("## TradeConfirmView => OnButton2");

				// The flow must be set before switching. Player select's back button and the next
				// confirm setup both read it.
				SetProcessFlow(ProcessFlow.Replying);

				ChangeView<TradePlayerSelectView>();
			};
			initParam.callbackOnBack = () =>
			{
				Debug.Log("## TradeConfirmView => OnBack");

				ChangeView<TradeTopView>();
			};
			break;

			// 返答する際の確認
		case ProcessFlow.Replying:
			initParam.footerType = TradeConfirmView.FooterType.Desc_Button1_Button2;
			// cost is the team-point constant and Cost is the figure from the partner's exhibit,
			// and the description depends on which is positive. Example: cost 100 and Cost 0 shows
			// only the team-point line, while both at 0 leaves the description unset.
			if (cost > 0)
			{
				if (m_viewCommonData.Cost > 0)
				{
					initParam.description = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_FEEOFTRADE_BOTH", "#消費チームPts：[FF0000]{0}[-]\n#CT Pts：[FF0000]{1}[-]", cost, m_viewCommonData.Cost);
				}
				else
				{
					initParam.description = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_FEEOFTRADE", "#消費チームPts：[FF0000]{0}[-]", cost);
				}
			}
			else
			{
				if (m_viewCommonData.Cost > 0)
				{
					initParam.description = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_FEEOFTRADE_IAP_POINT", "#CT Pts：[FF0000]{0}[-]", m_viewCommonData.Cost);
				}
			}
			// Button 1 goes back to player selection and keeps the current selections.
			initParam.button1Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_RETURN", "#選び直す");
			initParam.callbackOnButton1 = () =>
			{
				Debug.Log("## TradeConfirmView => OnButton1");

				// 交換候補検索に戻る
				ChangeView<TradePlayerSelectView>();
			};
			initParam.button2Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_REPLY", "#トレード返答");
			// Only the team-point cost is compared with the user's team_point. If cost is larger,
			// a single-button notice appears and no request is sent.
			initParam.callbackOnButton2 = () =>
			{
				Debug.Log("## TradeConfirmView => OnButton2");

				// 所持チェック
				if (cost <= Singleton<GameStateManager>.Instance.User.Value.team_point)
				{
					string dialogMessage = string.Empty;
					if (m_viewCommonData.Cost > 0)
					{
						// The confirmation text includes the Cost figure only when Cost is
						// positive.
						dialogMessage = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_REPLY_OK_WITH_IAP_POINT"
								, "#返答\n\nCT Pts：[FF0000]{0}[-]", m_viewCommonData.Cost);
					}
					else
					{
						dialogMessage = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_REPLY_OK", "#返答");
					}
					SimpleDialogManager.Instance.PopUp(
						DialogParam.BUTTON_NUM.TWO, /*dialogMessage*/dialogMessage,
						/*actionLeft*/() =>
						{
							SimpleDialogManager.Instance.Exit();

							// WebAPI 送信
							Network.MessageTradeReply msgReply = new Network.MessageTradeReply((msg) =>
							{
								Network.MessageTradeReply result = msg as Network.MessageTradeReply;

								// User更新
								Singleton<GameStateManager>.Instance.User.UpdateData(result.User);

								// 手放したプレイヤーを所持プレイヤーから削除して更新
								if (result.UserPlayers.Count > 0)
								{
									// A copy of the owned players is edited, and each returned
									// player is removed by user_player_id. Returned ids not found
									// locally are ignored, and the copy is written back once.
									var tempPlayers = new List<Network.UserPlayerData>(Singleton<GameStateManager>.Instance.UserPlayers.Value);
									foreach (var tempPlayer in result.UserPlayers)
									{
										var tempData = PlayerDataUtility.GetUserPlayerData(tempPlayers, tempPlayer.user_player_id);
										if (tempData != null)
										{
											tempPlayers.Remove(tempData);
										}
									}
									Singleton<GameStateManager>.Instance.UserPlayers.UpdateData(tempPlayers);
								}

								// 手放したアイテムを所持アイテムから削除/個数変更して更新
								if (result.UserItemStacks.Count > 0)
								{
									// Matching stacks are found by item id and expiry. If the
									// returned count is positive, the local stack is overwritten
									// with the returned entry; if it is zero or less, the stack is
									// removed. The list is then sorted and stored.
									var tempItems = new List<Network.ItemData>(Singleton<GameStateManager>.Instance.UserItemStacks.Value);
									foreach (var tempItem in result.UserItemStacks)
									{
										var tempData = ItemUtility.GetItemDataByItemIdAndExpire(tempItems, tempItem);
										if (tempData != null)
										{
											if (tempItem.cnt > 0)
											{
												tempData.CopyFrom(tempItem);
											}
											else
											{
												tempItems.Remove(tempData);
											}
										}
									}

									// ソート
									tempItems = ItemUtility.SortByDefault(tempItems).ToList();

									Singleton<GameStateManager>.Instance.UserItemStacks.UpdateData(tempItems);
								}

								// 処理成功後、戻る
								ChangeView<TradeTopView>();
								return true;
							}, (message, error, status) =>
							{
								// The reply handler has no cases for full player or item
								// inventories, so those statuses fall to the logged default.
								switch (status)
								{
								case Network.StatusCode.TRADE_STATE_CHANGE:
								case Network.StatusCode.INVALID_FRIENDSHIP_STATE:
								case Network.StatusCode.TRADE_STATE_INVALID:
									PopupStateChangeDialog();
									return true;
								case Network.StatusCode.TRADE_ACCEPT_EXPIRES:
									PopupAcceptExpireDialog();
									return true;
								case Network.StatusCode.TRADE_FORBIDDEN_PLAYER:
								case Network.StatusCode.TRADE_FORBIDDEN_ITEM:
									PopupForbiddenPlayerOrItemDialog();
									return true;
								default:
									Debug.LogWarning("MessageTradeReply Error : error=" + error + ", status=" + status);
									return false;
								}
							});
							msgReply.UserFriendlyTradeId = m_viewCommonData.UserFriendlyTradeId;
							msgReply.TargetUserId = m_viewCommonData.UserId;
							// The reply sends the team-point constant together with the selected
							// players, the selected items and the partner's tenders.
							msgReply.TeamPoint = cost;
							msgReply.UserPlayerIds = m_viewCommonData.TradePlayers;
							msgReply.Items = m_viewCommonData.TradeItems;
							msgReply.Tenders = m_viewCommonData.ListFriendExhibit;
							msgReply.Send();
						},
						/*actionRight*/() =>
						{
							// ダイアログを閉じる
							SimpleDialogManager.Instance.Exit();
						});
				}
				else
				{
					// Shown when team points are below cost. It only closes and stays on the
					// confirm view.
					SimpleDialogManager.Instance.PopUp(
						DialogParam.BUTTON_NUM.ONE, /*dialogMessage*/TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_REPLY_LACK", "#TP不足で返答できない"),
						/*actionLeft*/() =>
						{
							// ダイアログを閉じる
							SimpleDialogManager.Instance.Exit();
						}
					);
				}
			};
			initParam.callbackOnBack = () =>
			{
				Debug.Log("## TradeConfirmView => OnBack");

				// Back in the Replying flow returns to item selection, which keeps its stored
				// items.
				ChangeView<TradeItemSelectView>();
			};
			break;

			// 交換を中止する際の確認
		case ProcessFlow.ConfirmReplying:
			// The responder's only action sends a decline request, with the same fields and error
			// handling as the offered-trade decline.
			initParam.footerType = TradeConfirmView.FooterType.Button1;
			initParam.button1Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_CANCEL", "#トレード中止");
			initParam.callbackOnButton1 = () =>
			{
				Debug.Log("## TradeConfirmView => OnButton1");

				SimpleDialogManager.Instance.PopUp(
					DialogParam.BUTTON_NUM.TWO,
					/*title*/TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_CHECK_NG", "#取り下げ"),
					/*actionLeft*/() =>
					{
						SimpleDialogManager.Instance.Exit();

						// WebAPI 送信
						Network.MessageTradeDecline msgDecline = new Network.MessageTradeDecline((msg) =>
						{
							Network.MessageTradeDecline result = msg as Network.MessageTradeDecline;

							// User更新
							Singleton<GameStateManager>.Instance.User.UpdateData(result.User);

							// 所持プレイヤーを更新
							UpdateReceivedUserPlayers(result.UserPlayers);

							// 所持アイテムを更新
							UpdateReceivedUserItemStacks(result.UserItemStacks);

							// 処理成功後、戻る
							ChangeView<TradeTopView>();
							return true;
						}, (message, error, status) =>
						{
							switch (status)
							{
								// 所持数のエラー
								case Network.StatusCode.USER_PLAYER_COUNT_FULL:
								PopupPlayerFullDialog();
								return true;
								case Network.StatusCode.USER_ITEM_STACK_COUNT_FULL:
								PopupItemFullDialog();
								return true;
								
								// 他はトレード一覧へ戻る
								case Network.StatusCode.TRADE_STATE_CHANGE:
								case Network.StatusCode.INVALID_FRIENDSHIP_STATE:
								case Network.StatusCode.TRADE_STATE_INVALID:
								PopupStateChangeDialog();
								return true;
								
								case Network.StatusCode.TRADE_ACCEPT_EXPIRES:
								PopupAcceptExpireDialog();
								return true;
							case Network.StatusCode.TRADE_FORBIDDEN_PLAYER:
							case Network.StatusCode.TRADE_FORBIDDEN_ITEM:
								PopupForbiddenPlayerOrItemDialog();
								return true;
							default:
								Debug.LogWarning("MessageTradeDecline Error : error=" + error + ", status=" + status);
								return false;
							}
						});
						msgDecline.UserFriendlyTradeId = m_viewCommonData.UserFriendlyTradeId;
						msgDecline.TargetUserId = m_viewCommonData.UserId;
						msgDecline.State = m_viewCommonData.State;
						msgDecline.Displays = m_viewCommonData.ListMyExhibit;
						msgDecline.Tenders = m_viewCommonData.ListFriendExhibit;
						msgDecline.Send();
					},
					/*actionRight*/() =>
					{
						// ダイアログを閉じる
						SimpleDialogManager.Instance.Exit();
					}
				);
			};
			// Leaves without any request. The trade stays in its server state.
			initParam.callbackOnBack = () =>
			{
				Debug.Log("## TradeConfirmView => OnBack");

				// 何もしないで戻る
				ChangeView<TradeTopView>();
			};
			break;

		case ProcessFlow.ConfirmReplied:
			// The description shows the Cost figure when it is positive and is empty otherwise.
			initParam.footerType = TradeConfirmView.FooterType.Desc_Button1_Button2;
			if (m_viewCommonData.Cost > 0)
			{
				initParam.description = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_FEEOFTRADE_IAP_POINT"
										, "#CT Pts：[FF0000]{0}[-]", m_viewCommonData.Cost);
			}
			else
			{
				initParam.description = string.Empty;
			}
			initParam.button1Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_CANCEL", "#トレード中止");
			// Cancel here sends a withdraw, not a decline, with the stored state and both lists.
			initParam.callbackOnButton1 = () =>
			{
				Debug.Log("## TradeConfirmView => OnButton1");

				SimpleDialogManager.Instance.PopUp(
					DialogParam.BUTTON_NUM.TWO,
					/*title*/TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_FIX_NG", "#返答拒否"),
					/*actionLeft*/() =>
					{
						SimpleDialogManager.Instance.Exit();

						// WebAPI 送信
						Network.MessageTradeWithdraw msgWithdraw = new Network.MessageTradeWithdraw((msg) =>
						{
							Network.MessageTradeWithdraw result = msg as Network.MessageTradeWithdraw;

							// User更新
							Singleton<GameStateManager>.Instance.User.UpdateData(result.User);

							// 所持プレイヤーを更新
							UpdateReceivedUserPlayers(result.UserPlayers);

							// 所持アイテムを更新
							UpdateReceivedUserItemStacks(result.UserItemStacks);

							// 処理成功後、戻る
							ChangeView<TradeTopView>();
							return true;
						}, (message, error, status) =>
						{
							switch (status)
							{
								// 所持数のエラー
								case Network.StatusCode.USER_PLAYER_COUNT_FULL:
								PopupPlayerFullDialog();
								return true;
								case Network.StatusCode.USER_ITEM_STACK_COUNT_FULL:
								PopupItemFullDialog();
								return true;

								// こちらもいつのまにかトレードが変わってることはある
								case Network.StatusCode.TRADE_STATE_CHANGE:
								case Network.StatusCode.INVALID_FRIENDSHIP_STATE:
								case Network.StatusCode.TRADE_STATE_INVALID:
								PopupStateChangeDialog();
								return true;
								case Network.StatusCode.TRADE_ACCEPT_EXPIRES:
								PopupAcceptExpireDialog();
								return true;
							case Network.StatusCode.TRADE_FORBIDDEN_PLAYER:
							case Network.StatusCode.TRADE_FORBIDDEN_ITEM:
								PopupForbiddenPlayerOrItemDialog();
								return true;
							default:
								Debug.LogWarning("MessageTradeWithdraw Error : error=" + error + ", status=" + status);
								return false;
							}
						});
						msgWithdraw.UserFriendlyTradeId = m_viewCommonData.UserFriendlyTradeId;
						msgWithdraw.TargetUserId = m_viewCommonData.UserId;
						msgWithdraw.State = m_viewCommonData.State;
						msgWithdraw.Displays = m_viewCommonData.ListMyExhibit;
						msgWithdraw.Tenders = m_viewCommonData.ListFriendExhibit;
						msgWithdraw.Send();
					},
					/*actionRight*/() =>
					{
						// ダイアログを閉じる
						SimpleDialogManager.Instance.Exit();
					}
				);
			};
			initParam.button2Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_CONSENT", "#トレード成立");
			// Accept shows a confirmation that includes Cost when it is positive, then sends the
			// accept request.
			initParam.callbackOnButton2 = () =>
			{
				Debug.Log("## TradeConfirmView => OnButton2");

				string dialogMessage = string.Empty;
				if (m_viewCommonData.Cost > 0)
				{
					dialogMessage = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_FIX_OK_WITH_IAP_POINT"
							, "#成立\n\nCT Pts：[FF0000]{0}[-]", m_viewCommonData.Cost);
				}
				else
				{
					dialogMessage = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_FIX_OK", "#成立");
				}
				SimpleDialogManager.Instance.PopUp(
					DialogParam.BUTTON_NUM.TWO, /*dialogMessage*/dialogMessage,
					/*actionLeft*/() =>
					{
						SimpleDialogManager.Instance.Exit();

						// WebAPI 送信
						Network.MessageTradeAccept msgAccept = new Network.MessageTradeAccept((msg) =>
						{
							// 交換後は、返信者の受け取り確認画面へ
							SetProcessFlow(ProcessFlow.ReceiveAcceptTrade);
							// On success nothing in inventory is updated. The flow changes to
							// ReceiveAcceptTrade and the same confirm view is set up again, so the
							// user's next step is the receive button.
							ChangeView<TradeConfirmView>();
							return true;
						}, (message, error, status) =>
						{
							switch (status)
							{
								case Network.StatusCode.TRADE_STATE_CHANGE:
								case Network.StatusCode.INVALID_FRIENDSHIP_STATE:
								case Network.StatusCode.TRADE_STATE_INVALID:
									PopupStateChangeDialog();
									return true;
								case Network.StatusCode.TRADE_ACCEPT_EXPIRES:
									PopupAcceptExpireDialog();
									return true;
								case Network.StatusCode.TRADE_FORBIDDEN_PLAYER:
								case Network.StatusCode.TRADE_FORBIDDEN_ITEM:
									PopupForbiddenPlayerOrItemDialog();
									return true;
							default:
								Debug.LogWarning("MessageTradeAccept Error : error=" + error + ", status=" + status);
								return false;
							}
						});
						// Accept sends no state field, only the ids and both exhibit lists.
						msgAccept.UserFriendlyTradeId = m_viewCommonData.UserFriendlyTradeId;
						msgAccept.TargetUserId = m_viewCommonData.UserId;
						msgAccept.Displays = m_viewCommonData.ListMyExhibit;
						msgAccept.Tenders = m_viewCommonData.ListFriendExhibit;
						msgAccept.Send();
					},
					/*actionRight*/() =>
					{
						// ダイアログを閉じる
						SimpleDialogManager.Instance.Exit();
					}
				);
			};
			initParam.callbackOnBack = () =>
			{
				Debug.Log("## TradeConfirmView => OnBack");

				// 何もしないで戻る
				ChangeView<TradeTopView>();
			};
			break;

			// 成立したトレードの受け取り
		case ProcessFlow.ReceiveAcceptTrade:
			// The receive button is drawn red and its confirmation text includes the Cost figure
			// when it is positive.
			initParam.footerType = TradeConfirmView.FooterType.Desc_Button1;
			if (m_viewCommonData.Cost > 0)
			{
				initParam.description = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_DONETRADE_WITH_IAP_POINT"
						, "#トレードが成立しました！\nCT Pts：[FF0000]{0}[-]", m_viewCommonData.Cost);
			}
			else
			{
				initParam.description = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_DONETRADE", "#トレードが成立しました！");
			}
			initParam.button1Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_RECEIVE", "#受け取る");
			initParam.isButton1Red = true;
			initParam.callbackOnButton1 = () =>
			{
				Debug.Log("## TradeConfirmView => OnButton1");

				string dialogMessage = string.Empty;
				if (m_viewCommonData.Cost > 0)
				{
					dialogMessage = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_RECEIVE_OK_WITH_IAP_POINT"
							, "#受け取り確認(成立時)\n\nCT Pts：[FF0000]{0}[-]", m_viewCommonData.Cost);
				}
				else
				{
					dialogMessage = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_RECEIVE_OK", "#受け取り確認(成立時)");
				}

				// 受け取り確認
				SimpleDialogManager.Instance.PopUp(
					DialogParam.BUTTON_NUM.TWO, /*dialogMessage*/dialogMessage,
					/*actionLeft*/() =>
					{
						SimpleDialogManager.Instance.Exit();

						// WebAPI 送信
						Network.MessageTradeReceive msgReceive = new Network.MessageTradeReceive((msg) =>
						{
							// Besides the user, players and items, a successful receive also
							// updates the shared menu's CT point display from the response.
							Network.MessageTradeReceive result = msg as Network.MessageTradeReceive;

							// User更新
							Singleton<GameStateManager>.Instance.User.UpdateData(result.User);

							// 所持プレイヤーを更新
							UpdateReceivedUserPlayers(result.UserPlayers);

							// 所持アイテムを更新
							UpdateReceivedUserItemStacks(result.UserItemStacks);

							// CTポイントを更新
							Singleton<GrandMenuManager>.Instance.UpdateCtPoint(result.IapPoint);

							// 処理成功後、戻る
							ChangeView<TradeTopView>();
							return true;
						}, (message, error, status) =>
						{
							switch (status)
							{
								case Network.StatusCode.USER_PLAYER_COUNT_FULL:
								PopupPlayerFullDialog();
								return true;
								
								case Network.StatusCode.USER_ITEM_STACK_COUNT_FULL:
								PopupItemFullDialog();
								return true;
								
								// 受取期限切れのメッセージ
								case Network.StatusCode.TRADE_RECEIVE_EXPIRES:
								// An expired receive shows a message whose button returns to the
								// top view.
								SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE,
									/*dialogMessage*/DataBase.TextDataManagerBase<DataBase.TextResources>.Change("TRADE_DIALOG_PERIOD_OF_REMOVED"),
									/*actionLeft*/() =>
									{
										// ダイアログを閉じる
										SimpleDialogManager.Instance.Exit();

										// トレードトップ画面に戻る
										ChangeView<TradeTopView>();
									}
								);
								return true;

							// Opens a two-button dialog and then relabels both buttons. The
							// relabel calls must come after PopUp so they apply to this dialog.
							case Network.StatusCode.IAP_POINT_INSUFFICIENCY:
								SimpleDialogManager.Instance.PopUp(
									DialogParam.BUTTON_NUM.TWO,
									/*dialogMessage*/DataBase.TextDataManagerBase<DataBase.TextResources>.Change("DRAFT_ERROR_MESSAGE_NONE_CT_POINT"),
									/*actionLeft*/() =>
									{
										SimpleDialogManager.Instance.Exit();
										// ショップ画面に遷移
										Singleton<GameStateManager>.Instance.GotoScene(GameScene.Shop);
									},
									/*actionRight*/() =>
									{
										SimpleDialogManager.Instance.Exit();
									}
								);
								// ボタン名の変更
								SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT,
									DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_BUTTON_BUY"));
								SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.LEFT,
									DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_BUTTON_CANCEL"));
								return true;
							default:
								Debug.LogWarning("MessageTradeReceive Error : error=" + error + ", status=" + status);
								return false;
							}
						});
						msgReceive.UserFriendlyTradeId = m_viewCommonData.UserFriendlyTradeId;
						msgReceive.TargetUserId = m_viewCommonData.UserId;
						msgReceive.Displays = m_viewCommonData.ListMyExhibit;
						msgReceive.Tenders = m_viewCommonData.ListFriendExhibit;
						msgReceive.Send();
					},
					/*actionRight*/() =>
					{
						// ダイアログを閉じる
						SimpleDialogManager.Instance.Exit();
					}
				);
			};
			initParam.callbackOnBack = () =>
			{
				Debug.Log("## TradeConfirmView => OnBack");

				// 何もしないで戻る
				ChangeView<TradeTopView>();
			};
			break;

			// 中止されたトレードの受け取り
		case ProcessFlow.ReceiveDeclineTrade:
			// For a cancelled trade the description is fixed and the receive button returns the
			// exhibited goods. Arrows are disabled further down.
			initParam.footerType = TradeConfirmView.FooterType.Desc_Button1;
			initParam.description = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_CANCELEDTRADE", "#トレードが中止になりました");
			initParam.button1Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_RECEIVE", "#受け取る");
			initParam.isButton1Red = true;
			initParam.callbackOnButton1 = () =>
			{
				Debug.Log("## TradeConfirmView => OnButton1");

				SimpleDialogManager.Instance.PopUp(
					DialogParam.BUTTON_NUM.TWO,
					/*title*/TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_RECEIVE_NG", "#受け取り確認(中止時)"),
					/*actionLeft*/() =>
					{
						SimpleDialogManager.Instance.Exit();

						// WebAPI 送信
						Network.MessageTradeReceive msgReceive = new Network.MessageTradeReceive((msg) =>
						{
							Network.MessageTradeReceive result = msg as Network.MessageTradeReceive;

							// User更新
							Singleton<GameStateManager>.Instance.User.UpdateData(result.User);

							// 所持プレイヤーを更新
							UpdateReceivedUserPlayers(result.UserPlayers);

							// 所持アイテムを更新
							UpdateReceivedUserItemStacks(result.UserItemStacks);

							// 処理成功後、戻る
							ChangeView<TradeTopView>();
							return true;
						}, (message, error, status) =>
						{
							switch (status)
							{
								case Network.StatusCode.USER_PLAYER_COUNT_FULL:
								PopupPlayerFullDialog();
								return true;
								
								case Network.StatusCode.USER_ITEM_STACK_COUNT_FULL:
								PopupItemFullDialog();
								return true;
								
								// 受取期限切れのメッセージ
								case Network.StatusCode.TRADE_RECEIVE_EXPIRES:
								SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE,
									/*dialogMessage*/DataBase.TextDataManagerBase<DataBase.TextResources>.Change("TRADE_DIALOG_PERIOD_OF_REMOVED"),
									/*actionLeft*/() =>
									{
										// ダイアログを閉じる
										SimpleDialogManager.Instance.Exit();
										
										// トレードトップ画面に戻る
										ChangeView<TradeTopView>();
									}
								);
								return true;
							default:
								Debug.LogWarning("MessageTradeReceive Error : error=" + error + ", status=" + status);
								return false;
							}
						});
						msgReceive.UserFriendlyTradeId = m_viewCommonData.UserFriendlyTradeId;
						msgReceive.TargetUserId = m_viewCommonData.UserId;
						msgReceive.Displays = m_viewCommonData.ListMyExhibit;
						msgReceive.Tenders = m_viewCommonData.ListFriendExhibit;
						msgReceive.Send();
					},
					/*actionRight*/() =>
					{
						// ダイアログを閉じる
						SimpleDialogManager.Instance.Exit();
					}
				);
			};
			initParam.callbackOnBack = () =>
			{
				Debug.Log("## TradeConfirmView => OnBack");
				
				// 何もしないで戻る
				ChangeView<TradeTopView>();
			};
			break;

			// トレード履歴から詳細表示
		case ProcessFlow.ConfirmTradeHistory:
			// History entries are read-only, and both the button and back return to the history
			// list.
			initParam.footerType = TradeConfirmView.FooterType.Desc_Button1;
			// The accepted time is converted to local time and formatted with a date pattern taken
			// from text resources.
			initParam.description = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_REVIEW_EXPLAIN", "#{0} に成立したトレードです", concludedAt.ToLocalTime().ToString(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_DATE_INDICATION")));
			initParam.button1Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_OK", "#OK");
			initParam.isButton1Red = false;
			initParam.callbackOnButton1 = () =>
			{
				Debug.Log("## TradeConfirmView => OnButton1");

				// トレード履歴画面に戻る
				ChangeView<TradeHistoryView>();
			};
			initParam.callbackOnBack = () =>
			{
				Debug.Log("## TradeConfirmView => OnBack");

				// トレード履歴画面に戻る
				ChangeView<TradeHistoryView>();
			};
			break;

		default:
			// An unexpected flow is only logged, and setup continues with the default footer
			// settings.
			Debug.LogError("トレード画面では想定していないフローです");
			break;
		}

		// プレイヤー詳細画面への遷移は全フロー共通
		initParam.callbackOnPlayerDetail = (playerData, teamId) =>
		{
			// Every flow shares this. The flag is set to false so the detail view's back button
			// returns to the confirm view, which then runs setup again for the current flow.
			Debug.Log("## TradeConfirmView => OnPlayerDetail");
			// プレイヤー詳細画面に遷移
			m_viewCommonData.DisplayDataForPlayerDetail = playerData;
			m_viewCommonData.TeamIdForPlayerDetail = teamId;
			m_viewCommonData.GotoPlayerSelectFromPlayerDetail = false;
			ChangeView<TradePlayerDetailView>();
		};

		// データを渡して初期化
		initParam.listMyExhibit = m_viewCommonData.ListMyExhibit;
		// These lists are handed to the view as they are, so later changes to them in the shared
		// data also show up through the view's references.
		initParam.listFriendExhibit = m_viewCommonData.ListFriendExhibit;
		// The user's own name and team come from the game state, and the partner's from the values
		// resolved above.
		initParam.myOwnerName = Singleton<GameStateManager>.Instance.User.Value.nickname;
		initParam.friendOwnerName = userName;
		initParam.myTeamId = Singleton<GameStateManager>.Instance.User.Value.original_team_id;
		initParam.friendTeamId = userTeamId;
		// 中止時は矢印を無効にする
		initParam.enableArrows = m_viewCommonData.ProcessFlow != ProcessFlow.ReceiveDeclineTrade;
		// The confirm view is built last, after all callbacks and data are in place.
		yield return StartCoroutine(view.Setup(initParam));
	}

	// トレード履歴画面初期化
	private IEnumerator SetupHistoryView(TradeHistoryView view)
	{
		// Picking an entry resets the shared data, stores the trade id and moves to the confirm
		// view.
		yield return StartCoroutine(view.Setup(
			// 履歴が選択された時
			(friendlyTradeId) =>
		{
			Debug.Log("## TradeHistoryView => OnGotoConfirm");

			// 共有データをリセット
			m_viewCommonData.Reset();
			// Reset runs before the id and the flow are set. ConfirmTradeHistory then sends
			// SetupConfirmView to the history detail request.
			m_viewCommonData.UserFriendlyTradeId = friendlyTradeId;
			SetProcessFlow(ProcessFlow.ConfirmTradeHistory);

			ChangeView<TradeConfirmView>();
		},
			// 戻るボタンが押された時
			() =>
		{
			Debug.Log("## TradeHistoryView => OnBack");

			ChangeView<TradeTopView>();
		}
		));
	}

	// プレイヤー詳細画面初期化
	private IEnumerator SetupPlayerDetailView(TradePlayerDetailView view)
	{
		// The detail view gets the display data and team id stored by whichever view opened it.
		yield return StartCoroutine(view.Setup(
			m_viewCommonData.DisplayDataForPlayerDetail,
			m_viewCommonData.TeamIdForPlayerDetail,
			// 戻るボタンが押された時
			() =>
		{
			Debug.Log("## TradePlayerDetailView => OnBack");

			// Returns to the view that opened the detail, as recorded by the flag.
			if (m_viewCommonData.GotoPlayerSelectFromPlayerDetail)
			{
				ChangeView<TradePlayerSelectView>();
			}
			else
			{
				ChangeView<TradeConfirmView>();
			}
		}
		));
	}

	// トレード状態が変わっていたときのダイアログ
	private void PopupStateChangeDialog()
	{
		// Opens a one-button dialog whose button closes it and returns to the trade top view.
		SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE,
			/*dialogMessage*/DataBase.TextDataManagerBase<DataBase.TextResources>.Change("TRADE_DIALOG_CHANGE_TRADE_STATUS"),
			/*actionLeft*/() =>
			{
				// ダイアログを閉じる
				SimpleDialogManager.Instance.Exit();
				// トレードトップ画面に遷移する
				ChangeView<TradeTopView>();
			}
		);
	}

	// 成立期限切れだったときのダイアログ
	private void PopupAcceptExpireDialog()
	{
		// Works like the state-change dialog but uses a different message. It also ends on the top
		// view.
		SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE,
			/*dialogMessage*/DataBase.TextDataManagerBase<DataBase.TextResources>.Change("TRADE_DIALOG_PERIOD_OF_INVALID"),
			/*actionLeft*/() =>
			{
				// ダイアログを閉じる
				SimpleDialogManager.Instance.Exit();
				// トレードトップ画面に遷移する
				ChangeView<TradeTopView>();
			}
		);
	}

	// トレードできないプレイヤー・アイテムだったときのダイアログ
	private void PopupForbiddenPlayerOrItemDialog()
	{
		// Shows a one-button message and then returns to the top view, like the other trade-ending
		// dialogs.
		SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE,
			/*dialogMessage*/DataBase.TextDataManagerBase<DataBase.TextResources>.Change("TRADE_DIALOG_DEADLINE_OVER_CANCELED"),
			/*actionLeft*/() =>
			{
				// ダイアログを閉じる
				SimpleDialogManager.Instance.Exit();
				// トレードトップ画面に遷移する
				ChangeView<TradeTopView>();
			}
		);
	}

	/// <summary>
	/// The left button only closes the dialog. The right button closes it and leaves for the
	/// transfer scene.
	/// </summary>
	private void PopupPlayerFullDialog()
	{
		SimpleDialogManager.Instance.PopupForTradeOnPlayerFull(/*actionLeft*/() =>
		{
			SimpleDialogManager.Instance.Exit();
		}, /*actionRight*/() =>
		{
			// ダイアログを閉じる
			SimpleDialogManager.Instance.Exit();
			// 転属画面に遷移する
			Singleton<GameStateManager>.Instance.GotoScene(GameScene.Transfer);
		});
	}

	/// <summary>
	/// Only informs the user. Closing keeps the current view, so the user can free space and try
	/// again.
	/// </summary>
	private void PopupItemFullDialog()
	{
		SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE,
			/*dialogMessage*/DataBase.TextDataManagerBase<DataBase.TextResources>.Change("DELIVERYBOX_POP_FULL_ITEM"),
			/*actionLeft*/() =>
			{
				// ダイアログを閉じる
				SimpleDialogManager.Instance.Exit();
			}
		);
	}

	// 所有プレイヤーを更新する
	// （入手を想定しているのでIDは現時点であり得ない値になるはず）
	private void UpdateReceivedUserPlayers(List<Network.UserPlayerData> receivedPlayers)
	{
		// Received players are appended without any duplicate check. Ids already owned would be
		// listed twice.
		List<Network.UserPlayerData> players = new List<Network.UserPlayerData>(Singleton<GameStateManager>.Instance.UserPlayers.Value);
		players.AddRange(receivedPlayers);
		Singleton<GameStateManager>.Instance.UserPlayers.UpdateData(players);
	}

	// 所有アイテムを更新する(入手と消費)
	private void UpdateReceivedUserItemStacks(List<Network.ItemData> receivedItemStacks)
	{
		// Becomes true for any non-empty input. An empty list leaves the stored stacks untouched
		// and unsorted.
		bool isUpdate = false; // 変更の有無を保持しておく変数

		List<Network.ItemData> itemStacks = new List<Network.ItemData>(Singleton<GameStateManager>.Instance.UserItemStacks.Value);
		foreach (var receivedItemStack in receivedItemStacks)
		{
			// Matches by item id and expiry. A match is overwritten with the returned entry rather
			// than increased, so the returned cnt becomes the stored count.
			Network.ItemData targetData = ItemUtility.GetItemDataByItemIdAndExpire(itemStacks, receivedItemStack);
			// 存在した時
			if (targetData != null)
			{
				// 内容を上書き
				targetData.CopyFrom(receivedItemStack);

				Debug.Log("<color=gray>" + receivedItemStack.name + " " + receivedItemStack.cnt + " 個を追加入手した\n" + receivedItemStack + "</color>");
			}
			// 存在しなかったら新たに追加
			else
			{
				// With no existing match the returned entry is added as a new stack. Sorting
				// happens once after the loop.
				itemStacks.Add(receivedItemStack);

				Debug.Log("<color=gray>" + receivedItemStack.name + " " + receivedItemStack.cnt + " 個を新しく手持ちに加えた\n" + receivedItemStack + "</color>");
			}

			// 一つでも変化していると表示を更新する
			isUpdate = true;
		}

		// The list is sorted and written back only when something changed. It is stored once,
		// however many entries were merged.
		if (isUpdate)
		{
			// ソート
			itemStacks = ItemUtility.SortByDefault(itemStacks).ToList();

			Debug.Log(ItemUtility.ToDebugString(itemStacks));

			// 更新
			Singleton<GameStateManager>.Instance.UserItemStacks.UpdateData(itemStacks);
		}
	}
}
