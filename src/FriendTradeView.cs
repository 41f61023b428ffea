/*
 * Runs a step-by-step trade proposal to a friend by switching among child TradeView panels for
 * player selection, item selection, confirmation and player detail. StartTrade gathers and hides
 * the panels, resets the shared TradeRequestData and opens player selection. Each panel's
 * callbacks write their choices into that shared data and call ChangeView to move to another
 * panel. SetupView shows a short loading indicator around each panel's setup coroutine. The
 * confirm panel sends a MessageTradePropose and, on success, updates the cached user, player and
 * item data before reporting back through the finished callback.
 */
using DataBase;
using Network;
using ItemData = Network.ItemData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FriendTradeView : MonoBehaviour
{
	/// <summary>
	/// Container whose TradeView children are the steps; they must be active when StartTrade runs,
	/// because the parameterless GetComponentsInChildren skips inactive objects.
	/// </summary>
	[SerializeField]
	private GameObject m_viewParent;

	/// <summary>
	/// Panel now shown; null until the first ChangeView, in which case Back does nothing.
	/// </summary>
	private TradeView m_currentView;

	/// <summary>
	/// Filled by StartTrade, so StartTrade must run before any ChangeView, which searches only this
	/// list.
	/// </summary>
	private List<TradeView> m_views = new List<TradeView>();

	/// <summary>
	/// Receives true after a sent proposal or after a friendship or trade-state rejection, and
	/// false when the user backs out of player selection.
	/// </summary>
	private Action<bool> m_callbackOnFinished;

	/// <summary>
	/// Carries selections between panels, so returning to a step hands its earlier choices back to
	/// it.
	/// </summary>
	private FriendTradeView.TradeRequestData m_tradeRequestData = new FriendTradeView.TradeRequestData();

	/// <summary>
	/// Order matters: panels are collected and hidden first, then the request is reset so the first
	/// player-select setup receives null player and item lists, and only then is player selection
	/// opened.
	/// </summary>
	public void StartTrade(int tradeUserId, string tradeUserName, Action<bool> callbackOnFinished)
	{
		foreach (TradeView tradeView in this.m_viewParent.GetComponentsInChildren<TradeView>())
		{
			tradeView.gameObject.SetActive(false);
			this.m_views.Add(tradeView);
		}
		this.m_callbackOnFinished = callbackOnFinished;
		this.m_tradeRequestData.Reset();
		this.m_tradeRequestData.UserId = tradeUserId;
		this.m_tradeRequestData.UserName = tradeUserName;
		this.ChangeView<TradePlayerSelectView>();
	}

	/// <summary>
	/// Forwards to the shown panel's own Back handling.
	/// </summary>
	public void Back()
	{
		if (this.m_currentView != null)
		{
			this.m_currentView.Back();
		}
	}

	/// <summary>
	/// Takes the first registered panel assignable to T. If none matches, nothing is hidden or
	/// shown. Otherwise the old panel is hidden before the new one is shown and set up; for
	/// example, ChangeView&lt;TradeConfirmView&gt;() from item selection hides the item panel and
	/// runs SetupConfirmView.
	/// </summary>
	public void ChangeView<T>() where T : TradeView
	{
		// The as-cast matches T or any subclass of T.
		TradeView tradeView = this.m_views.Find((TradeView x) => x as T != null);
		if (tradeView != null)
		{
			if (this.m_currentView != null)
			{
				this.m_currentView.gameObject.SetActive(false);
			}
			this.m_currentView = tradeView;
			this.m_currentView.gameObject.SetActive(true);
			base.StartCoroutine(this.SetupView(this.m_currentView));
		}
	}

	/// <summary>
	/// Dispatches on the type of m_currentView. A panel of none of the four types still gets the
	/// loading indicator shown and removed at once.
	/// </summary>
	private IEnumerator SetupView(TradeView view)
	{
		LoadingManager.Instance.ShortLoadingDraw(true);
		if (this.m_currentView is TradePlayerSelectView)
		{
			yield return base.StartCoroutine(this.SetupPlayerSelectView(this.m_currentView as TradePlayerSelectView));
		}
		else if (this.m_currentView is TradeItemSelectView)
		{
			yield return base.StartCoroutine(this.SetupItemSelectView(this.m_currentView as TradeItemSelectView));
		}
		else if (this.m_currentView is TradeConfirmView)
		{
			yield return base.StartCoroutine(this.SetupConfirmView(this.m_currentView as TradeConfirmView));
		}
		else if (this.m_currentView is TradePlayerDetailView)
		{
			yield return base.StartCoroutine(this.SetupPlayerDetailView(this.m_currentView as TradePlayerDetailView));
		}
		LoadingManager.Instance.DestroyForceObj();
		yield break;
	}

	/// <summary>
	/// Passes the stored players and a stored count into the view and wires three callbacks: decide
	/// moves on to item selection, detail opens the player detail, and back ends the flow with
	/// false.
	/// </summary>
	private IEnumerator SetupPlayerSelectView(TradePlayerSelectView view)
	{
		yield return base.StartCoroutine(view.Setup(delegate(List<int> players, int limitCurrentCount)
		{
			Debug.Log("## TradePlayerSelectView => OnDecide");
			// Stores a copy, so later edits the view makes to its own list do not change the saved
			// selection.
			this.m_tradeRequestData.TradePlayers = new List<int>(players);
			this.m_tradeRequestData.m_limitCurrentCount_player = limitCurrentCount;
			this.ChangeView<TradeItemSelectView>();
		}, delegate(TradeDisplayData displayData, List<int> players)
		{
			Debug.Log("## TradePlayerSelectView => OnPlayerDetail");
			this.m_tradeRequestData.DisplayDataForPlayerDetail = displayData;
			// The user's own team is used here because the detail is opened for one of the user's
			// own players.
			this.m_tradeRequestData.TeamIdForPlayerDetail = Singleton<GameStateManager>.Instance.User.Value.original_team_id;
			this.m_tradeRequestData.TradePlayers = new List<int>(players);
			// Makes the detail panel's back return to player selection instead of confirmation.
			this.m_tradeRequestData.GotoPlayerSelectFromPlayerDetail = true;
			this.ChangeView<TradePlayerDetailView>();
		}, this.m_tradeRequestData.TradePlayers, this.m_tradeRequestData.m_limitCurrentCount_item, delegate(List<int> players, int limitCurrentCount)
		{
			Debug.Log("## TradePlayerSelectView => OnBack");
			this.m_tradeRequestData.TradePlayers = new List<int>(players);
			this.m_tradeRequestData.m_limitCurrentCount_player = limitCurrentCount;
			if (this.m_callbackOnFinished != null)
			{
				this.m_callbackOnFinished(false);
			}
		}));
		yield break;
	}

	/// <summary>
	/// Decide stores the items and opens confirmation; back also keeps the items, so reopening item
	/// selection shows them again.
	/// </summary>
	private IEnumerator SetupItemSelectView(TradeItemSelectView view)
	{
		yield return base.StartCoroutine(view.Setup(delegate(List<TradeItemData> items, int limitCurrentCount)
		{
			Debug.Log("## TradeItemSelectView => OnDecide");
			this.m_tradeRequestData.TradeItems = new List<TradeItemData>(items);
			this.m_tradeRequestData.m_limitCurrentCount_item = limitCurrentCount;
			this.ChangeView<TradeConfirmView>();
		}, this.m_tradeRequestData.TradeItems, this.m_tradeRequestData.m_limitCurrentCount_player, delegate(List<TradeItemData> items, int limitCurrentCount)
		{
			Debug.Log("## TradeItemSelectView => OnBack");
			this.m_tradeRequestData.TradeItems = new List<TradeItemData>(items);
			this.m_tradeRequestData.m_limitCurrentCount_item = limitCurrentCount;
			this.ChangeView<TradePlayerSelectView>();
		}));
		yield break;
	}

	/// <summary>
	/// Builds the confirm panel's parameters: the team-point cost read from game constants, a
	/// footer with a description and two buttons, the user's offered players and items, and an
	/// empty friend side.
	/// </summary>
	private IEnumerator SetupConfirmView(TradeConfirmView view)
	{
		TradeConfirmView.InitParam param = new TradeConfirmView.InitParam();
		int cost = ManagerBase<GameConstants, GameConstantData>.Get("TRADE_SYSTEM_COST_OF_TRADE").intValue;
		param.footerType = TradeConfirmView.FooterType.Desc_Button1_Button2;
		// A cost of zero or less leaves the description empty.
		if (cost > 0)
		{
			param.description = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_FEEOFTRADE", "#消費チームPts{0}", new object[]
			{
				cost
			});
		}
		else
		{
			param.description = string.Empty;
		}
		param.button1Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_RETURN", "#やり直す");
		// Restarts from player selection with the current selections kept.
		param.callbackOnButton1 = delegate
		{
			Debug.Log("## TradeConfirmView => OnButton1");
			this.ChangeView<TradePlayerSelectView>();
		};
		param.button2Caption = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_REQUEST", "#トレード申込");
		param.callbackOnButton2 = delegate
		{
			Debug.Log("## TradeConfirmView => OnButton2");
			// Local check before any dialog: with a cost of 100 and a team_point of 80, the
			// shortage dialog opens and nothing is sent.
			if (cost > Singleton<GameStateManager>.Instance.User.Value.team_point)
			{
				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, TextRecouceCheckKey.CheckTextResourcesKey("TRADE_DIALOG_CONTACT_LACK", "#TP不足で申込できない"), delegate
				{
					SimpleDialogManager.Instance.Exit();
				}, null);
				return;
			}
			// Yes closes the dialog and sends the proposal; no only closes it.
			SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO, TextDataManagerBase<TextResources>.Change("TRADE_DIALOG_CONTACT_VERIFY"), delegate
			{
				SimpleDialogManager.Instance.Exit();
				// Success path: applies the returned user, then removes traded players and updates
				// item stacks in the local caches before reporting true.
				new MessageTradePropose(delegate(Message msg)
				{
					MessageTradePropose messageTradePropose = msg as MessageTradePropose;
					Singleton<GameStateManager>.Instance.User.UpdateData(messageTradePropose.User);
					// Each returned player is matched by user_player_id and removed from a copy of
					// the cache; ids not found are skipped.
					if (messageTradePropose.UserPlayers.Count > 0)
					{
						List<UserPlayerData> list = new List<UserPlayerData>(Singleton<GameStateManager>.Instance.UserPlayers.Value);
						using (List<UserPlayerData>.Enumerator enumerator = messageTradePropose.UserPlayers.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								UserPlayerData userPlayerData = enumerator.Current;
								UserPlayerData userPlayerData2 = PlayerDataUtility.GetUserPlayerData(list, userPlayerData.user_player_id);
								if (userPlayerData2 != null)
								{
									list.Remove(userPlayerData2);
								}
							}
						}
						Singleton<GameStateManager>.Instance.UserPlayers.UpdateData(list);
					}
					// Stacks are matched by item id and expiry: a positive cnt overwrites the
					// cached stack, a cnt of zero or less removes it, and unmatched entries are
					// ignored; the list is then re-sorted ascending.
					if (messageTradePropose.UserItemStacks.Count > 0)
					{
						List<ItemData> list2 = new List<ItemData>(Singleton<GameStateManager>.Instance.UserItemStacks.Value);
						foreach (ItemData item_data in messageTradePropose.UserItemStacks)
						{
							ItemData itemDataByItemIdAndExpire = ItemUtility.GetItemDataByItemIdAndExpire(list2, item_data);
							if (itemDataByItemIdAndExpire != null)
							{
								if (item_data.cnt > 0)
								{
									itemDataByItemIdAndExpire.CopyFrom(item_data);
								}
								else
								{
									list2.Remove(itemDataByItemIdAndExpire);
								}
							}
						}
						list2 = ItemUtility.SortByDefault(list2, SortOrder.Ascending).ToList<ItemData>();
						Singleton<GameStateManager>.Instance.UserItemStacks.UpdateData(list2);
					}
					if (this.m_callbackOnFinished != null)
					{
						this.m_callbackOnFinished(true);
					}
					return true;
				}, delegate(Message message, ErrorType error, StatusCode status)
				{
					// Each listed status shows a one-button dialog and returns true; any other
					// status is only logged and returns false.
					switch (status)
					{
					// A changed friendship or trade state ends the flow with true once the dialog
					// is closed.
					case StatusCode.INVALID_FRIENDSHIP_STATE:
					case StatusCode.TRADE_STATE_REVERSE_INVALID:
					{
						SimpleDialogManager instance = SimpleDialogManager.Instance;
						DialogParam.BUTTON_NUM button_NUM = DialogParam.BUTTON_NUM.ONE;
						string message2 = TextDataManagerBase<TextResources>.Change("TRADE_DIALOG_CHANGE_TRADE_STATUS");
						Action callbackButton = delegate
						{
							SimpleDialogManager.Instance.Exit();
							if (this.m_callbackOnFinished != null)
							{
								this.m_callbackOnFinished(true);
							}
						};
						instance.PopUp(button_NUM, message2, callbackButton, null);
						return true;
					}
					// Forbidden players or items clear all selections and return to player
					// selection, which then gets null lists.
					case StatusCode.TRADE_FORBIDDEN_PLAYER:
					case StatusCode.TRADE_FORBIDDEN_ITEM:
					{
						SimpleDialogManager instance2 = SimpleDialogManager.Instance;
						DialogParam.BUTTON_NUM button_NUM2 = DialogParam.BUTTON_NUM.ONE;
						string message3 = TextDataManagerBase<TextResources>.Change("TRADE_DIALOG_DEADLINE_OVER_REQUEST");
						Action callbackButton2 = delegate
						{
							SimpleDialogManager.Instance.Exit();
							this.m_tradeRequestData.Reset_SelectItem();
							this.ChangeView<TradePlayerSelectView>();
						};
						instance2.PopUp(button_NUM2, message3, callbackButton2, null);
						return true;
					}
					// The login-day and level cases only close the dialog and leave the confirm
					// panel open.
					case StatusCode.TRADE_LOGIN_DAYS_NOT_ENOUGH:
					{
						SimpleDialogManager instance3 = SimpleDialogManager.Instance;
						DialogParam.BUTTON_NUM button_NUM3 = DialogParam.BUTTON_NUM.ONE;
						string message4 = TextDataManagerBase<TextResources>.Change("TRADE_DIALOG_LOGIN_DAYS_NOT_ENOUGH");
						Action callbackButton3 = delegate
						{
							SimpleDialogManager.Instance.Exit();
						};
						instance3.PopUp(button_NUM3, message4, callbackButton3, null);
						return true;
					}
					case StatusCode.TRADE_TARGET_USER_LOGIN_DAYS_NOT_ENOUGH:
					{
						SimpleDialogManager instance4 = SimpleDialogManager.Instance;
						DialogParam.BUTTON_NUM button_NUM4 = DialogParam.BUTTON_NUM.ONE;
						string message5 = TextDataManagerBase<TextResources>.Change("TRADE_DIALOG_TARGET_USER_LOGIN_DAYS_NOT_ENOUGH");
						Action callbackButton4 = delegate
						{
							SimpleDialogManager.Instance.Exit();
						};
						instance4.PopUp(button_NUM4, message5, callbackButton4, null);
						return true;
					}
					case StatusCode.TRADE_LEVEL_TOO_LOW:
					{
						SimpleDialogManager instance5 = SimpleDialogManager.Instance;
						DialogParam.BUTTON_NUM button_NUM5 = DialogParam.BUTTON_NUM.ONE;
						string message6 = TextDataManagerBase<TextResources>.Change("TRADE_DIALOG_LEVEL_TOO_LOW");
						Action callbackButton5 = delegate
						{
							SimpleDialogManager.Instance.Exit();
						};
						instance5.PopUp(button_NUM5, message6, callbackButton5, null);
						return true;
					}
					case StatusCode.TRADE_TARGET_USER_LEVEL_TOO_LOW:
					{
						SimpleDialogManager instance6 = SimpleDialogManager.Instance;
						DialogParam.BUTTON_NUM button_NUM6 = DialogParam.BUTTON_NUM.ONE;
						string message7 = TextDataManagerBase<TextResources>.Change("TRADE_DIALOG_TARGET_USER_LEVEL_TOO_LOW");
						Action callbackButton6 = delegate
						{
							SimpleDialogManager.Instance.Exit();
						};
						instance6.PopUp(button_NUM6, message7, callbackButton6, null);
						return true;
					}
					}
					Debug.LogWarning("MessageTradePropose Error : error=" + error + ", status=" + status);
					return false;
				})
				{
					// Sends copies of the lists, and TeamPoint is the cost read when this panel
					// was set up.
					TargetUserId = this.m_tradeRequestData.UserId,
					TeamPoint = cost,
					UserPlayerIds = new List<int>(this.m_tradeRequestData.TradePlayers),
					Items = new List<TradeItemData>(this.m_tradeRequestData.TradeItems)
				}.Send();
			}, delegate
			{
				SimpleDialogManager.Instance.Exit();
			});
		};
		param.isButton2Red = true;
		param.callbackOnBack = delegate()
		{
			Debug.Log("## TradeConfirmView => OnBack");
			this.ChangeView<TradeItemSelectView>();
		};
		// Clearing the flag makes the detail panel's back return here to confirmation.
		param.callbackOnPlayerDetail = delegate(TradeDisplayData displayData, int teamId)
		{
			Debug.Log("## TradeConfirmView => OnPlayerDetail");
			this.m_tradeRequestData.DisplayDataForPlayerDetail = displayData;
			this.m_tradeRequestData.TeamIdForPlayerDetail = teamId;
			this.m_tradeRequestData.GotoPlayerSelectFromPlayerDetail = false;
			this.ChangeView<TradePlayerDetailView>();
		};
		param.myOwnerName = Singleton<GameStateManager>.Instance.User.Value.nickname;
		param.myTeamId = Singleton<GameStateManager>.Instance.User.Value.original_team_id;
		param.listMyExhibit = new List<TradeDisplayData>();
		// Players are listed before items. Each player id is looked up in the cached UserPlayers
		// for its display stats, and each item contributes only its id and count.
		using (List<int>.Enumerator enumerator = this.m_tradeRequestData.TradePlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				int user_player_id = enumerator.Current;
				UserPlayerData userPlayerData = PlayerDataUtility.GetUserPlayerData(Singleton<GameStateManager>.Instance.UserPlayers.Value, user_player_id);
				param.listMyExhibit.Add(new TradeDisplayData
				{
					player_id = userPlayerData.player_id,
					level = userPlayerData.level,
					exp = userPlayerData.exp,
					skill_id1 = userPlayerData.skill_id1,
					skill_id2 = userPlayerData.skill_id2,
					skill_id3 = userPlayerData.skill_id3,
					rarity_id = userPlayerData.rarity_id
				});
			}
		}
		using (List<TradeItemData>.Enumerator enumerator2 = this.m_tradeRequestData.TradeItems.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				TradeItemData tradeItemData = enumerator2.Current;
				param.listMyExhibit.Add(new TradeDisplayData
				{
					item_id = tradeItemData.item_id,
					cnt = tradeItemData.cnt
				});
			}
		}
		param.friendOwnerName = this.m_tradeRequestData.UserName;
		// The friend column shows only the name, with team id 0 and an empty exhibit list.
		param.friendTeamId = 0;
		param.listFriendExhibit = new List<TradeDisplayData>();
		param.enableArrows = true;
		yield return base.StartCoroutine(view.Setup(param));
		yield break;
	}

	/// <summary>
	/// Shows the stored display data and team; back chooses the return panel from
	/// GotoPlayerSelectFromPlayerDetail.
	/// </summary>
	private IEnumerator SetupPlayerDetailView(TradePlayerDetailView view)
	{
		yield return base.StartCoroutine(view.Setup(this.m_tradeRequestData.DisplayDataForPlayerDetail, this.m_tradeRequestData.TeamIdForPlayerDetail, delegate()
		{
			Debug.Log("## TradePlayerDetailView => OnBack");
			if (this.m_tradeRequestData.GotoPlayerSelectFromPlayerDetail)
			{
				this.ChangeView<TradePlayerSelectView>();
			}
			else
			{
				this.ChangeView<TradeConfirmView>();
			}
		}));
		yield break;
	}

	/// <summary>
	/// State shared by all steps; lists are null after either reset until a step stores a copy.
	/// </summary>
	private class TradeRequestData
	{
		public bool GotoPlayerSelectFromPlayerDetail;

		public int UserId
		{
			get;
			set;
		}

		public string UserName
		{
			get;
			set;
		}

		public List<int> TradePlayers
		{
			get;
			set;
		}

		public List<TradeItemData> TradeItems
		{
			get;
			set;
		}

		public TradeDisplayData DisplayDataForPlayerDetail
		{
			get;
			set;
		}

		public int TeamIdForPlayerDetail
		{
			get;
			set;
		}

		public int m_limitCurrentCount_player
		{
			get;
			set;
		}

		public int m_limitCurrentCount_item
		{
			get;
			set;
		}

		/// <summary>
		/// Clears everything, including the target user.
		/// </summary>
		public void Reset()
		{
			this.UserId = 0;
			this.UserName = string.Empty;
			this.TradePlayers = null;
			this.TradeItems = null;
			this.DisplayDataForPlayerDetail = null;
			this.TeamIdForPlayerDetail = 0;
			this.GotoPlayerSelectFromPlayerDetail = false;
			this.m_limitCurrentCount_player = 0;
			this.m_limitCurrentCount_item = 0;
		}

		/// <summary>
		/// Clears only the selections and their counts, keeping the target user and detail fields.
		/// </summary>
		public void Reset_SelectItem()
		{
			this.TradePlayers = null;
			this.TradeItems = null;
			this.m_limitCurrentCount_player = 0;
			this.m_limitCurrentCount_item = 0;
		}
	}
}
