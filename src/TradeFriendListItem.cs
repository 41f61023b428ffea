/*
 * Renders one row of a trade friend list, showing the friend's team logo, nickname, last login and
 * current trade state. setUpListData takes a Content holding the friend data, row index and
 * trade-button callback. It stores the user id, state and callback, then styles the row from
 * trade_state. OnClickTradeButton later reports the stored user id and state through that
 * callback.
 */
using System;
using Network;
using UnityEngine;

/// <summary>
/// フレンドリスト用のアイテム
/// </summary>
public class TradeFriendListItem : CListBaseObj
{
	public class Content
	{
		public FriendData Friend { get; private set; }

		public int ListIndex { get; private set; }
		/// <summary>
		/// Called with the friend's user_id and the trade_state recorded when the row was set up.
		/// </summary>
		public Action<int, Network.TradeState> TradeButtonCallback { get; private set; }

		public Content(FriendData friend, int listIndex, Action<int, Network.TradeState> callbackOnTrade)
		{
			Friend = friend;
			ListIndex = listIndex;
			TradeButtonCallback = callbackOnTrade;
		}
	}

	/// <summary> 背景スプライト </summary>
	[SerializeField] UISprite m_bg;

	/// <summary> チームロゴ </summary>
	[SerializeField] UISprite m_logo;
	
	/// <summary>
	/// Tinted by trade state with one of the colours declared at the bottom of the class.
	/// </summary>
	[SerializeField] UISprite m_stateBg;

	[SerializeField] UILabel m_tradeState;

	/// <summary> 監督名テキスト </summary>
	[SerializeField] UILabel m_ownerName;

	/// <summary> 有効期限 </summary>
	[SerializeField] UILabel m_expiredAt;

	/// <summary> ログイン時間 </summary>
	[SerializeField] UILabel m_loggedInAt;

	/// <summary> ボタンテキスト </summary>
	[SerializeField] UILabel m_buttonCaption;
	
	int m_friendlyTradeId;
	int m_userId;
	Network.TradeState m_state;
	Action<int, Network.TradeState> m_buttonCallback;

	static readonly string SPRITE_BG_NAME_EVEN = "Table_bg01";
	static readonly string SPRITE_BG_NAME_ODD = "Table_bg02";
	/// <summary>
	/// The yellow variants are used only for rows whose state is Proposed.
	/// </summary>
	static readonly string SPRITE_BG_NAME_EVEN_YELLOW = "Table_bg01_Y";
	static readonly string SPRITE_BG_NAME_ODD_YELLOW = "Table_bg02_Y";

	public override void setUpListData(object in_listOneData)
	{
		Content content = in_listOneData as Content;
		if (content == null)
		{
			Debug.LogError("Contentが見つかりません");
			return;
		}

		m_friendlyTradeId = content.Friend.user_id;
		// These values are captured now, so a later click reports the state as of this setup, not
		// any newer state.
		m_userId = content.Friend.user_id;
		m_state = content.Friend.trade_state;
		m_buttonCallback = content.TradeButtonCallback;

		if (content.Friend.trade_state == TradeState.Proposed)
		{
			// Index parity picks the stripe: in the Proposed state, index 4 gets the even yellow
			// sprite and index 5 the odd one.
			m_bg.spriteName = (content.ListIndex % 2 == 0) ? SPRITE_BG_NAME_EVEN_YELLOW : SPRITE_BG_NAME_ODD_YELLOW;
		}
		else
		{
			m_bg.spriteName = (content.ListIndex % 2 == 0) ? SPRITE_BG_NAME_EVEN : SPRITE_BG_NAME_ODD;
		}
		// The team's team_logo_id is used directly as the sprite name, and the lookup result is
		// dereferenced without a check.
		m_logo.spriteName = DataBase.OriginalTeams.Get(content.Friend.original_team_id).team_logo_id;
		m_ownerName.text = content.Friend.nickname;
		m_loggedInAt.text = DataBase.TextResources.Change("COMMON_LAST_LOGIN") + Utility.GetLoggedInTime(content.Friend.logged_in_at_time, true);

		// Proposing and Replying get a blue state tint, Proposed and Replied red, Accepted yellow,
		// and the listed ended states gray. The four in-progress states show the auto-cancel
		// expiry. Accepted and the ended states hide the expiry label even though its text is
		// still set.
		switch (content.Friend.trade_state)
		{
			case TradeState.Proposing:
				m_tradeState.gameObject.SetActive(true);
				m_tradeState.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_STATUS_REQUEST", "#トレード申込中");
                m_expiredAt.gameObject.SetActive(true);
                m_expiredAt.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_SPAN_OF_AUTO_CANCELED", "#有効期限") + Utility.GetTimeLimitText(content.Friend.trade_expires_time);
				m_buttonCaption.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_CHECK", "#トレード確認");
				m_stateBg.color = TRADE_BG_COLOR_BLUE;
				break;
			case TradeState.Proposed:
				m_tradeState.gameObject.SetActive(true);
				m_tradeState.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_STATUS_REQUESTED", "#トレード申込有");
                m_expiredAt.gameObject.SetActive(true);
                m_expiredAt.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_SPAN_OF_AUTO_CANCELED", "#有効期限") + Utility.GetTimeLimitText(content.Friend.trade_expires_time);
				m_buttonCaption.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_CHECK", "#トレード確認");
				m_stateBg.color = TRADE_BG_COLOR_RED;
				break;
			case TradeState.Replying:
				m_tradeState.gameObject.SetActive(true);
				m_tradeState.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_STATUS_REPLY", "#トレード返答済み");
                m_expiredAt.gameObject.SetActive(true);
                m_expiredAt.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_SPAN_OF_AUTO_CANCELED", "#有効期限") + Utility.GetTimeLimitText(content.Friend.trade_expires_time);
				m_buttonCaption.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_CHECK", "#トレード確認");
				m_stateBg.color = TRADE_BG_COLOR_BLUE;
				break;
			case TradeState.Replied:
				m_tradeState.gameObject.SetActive(true);
				m_tradeState.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_STATUS_REPLIED", "#トレード返答有");
                m_expiredAt.gameObject.SetActive(true);
                m_expiredAt.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_SPAN_OF_AUTO_CANCELED", "#有効期限") + Utility.GetTimeLimitText(content.Friend.trade_expires_time);
				m_buttonCaption.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_CHECK", "#トレード確認");
				m_stateBg.color = TRADE_BG_COLOR_RED;
				break;
			case TradeState.Accepted:
				m_tradeState.gameObject.SetActive(true);
				m_tradeState.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_STATUS_DONE", "#トレード成立");
				m_expiredAt.gameObject.SetActive(false);
				m_expiredAt.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_SPAN_OF_REMOVED", "#受取期限") + Utility.GetTimeLimitText(content.Friend.trade_expires_time);
				m_buttonCaption.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_CHECK", "#トレード確認");
				m_stateBg.color = TRADE_BG_COLOR_YELLOW;
				break;
			// These five end states share one label, caption and tint.
			case TradeState.Aborted:
			case TradeState.Declined:
			case TradeState.Withdrawed:
			case TradeState.TradableLimitOver:
			case TradeState.ConcludeOver:
				m_tradeState.gameObject.SetActive(true);
				m_tradeState.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_STATUS_CANCEL", "#トレード中止");
				m_expiredAt.gameObject.SetActive(false);
				m_expiredAt.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_SPAN_OF_REMOVED", "#受取期限") + Utility.GetTimeLimitText(content.Friend.trade_expires_time);
				m_buttonCaption.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_BUTTON_CHECK", "#トレード確認");
				m_stateBg.color = TRADE_BG_COLOR_GRAY;
				break;
			default:
				// Any other state leaves the state label, expiry label, caption and tint as they
				// were before this call.
				Debug.LogError("想定していないトレード状態です : " + content.Friend.trade_state);
				break;
		}
	}

	public void OnClickTradeButton()
	{
		// Does nothing until setUpListData has stored a callback.
		if (m_buttonCallback != null)
		{
			m_buttonCallback(m_userId, m_state);
		}
	}

	/// <summary>
	/// Static readonly fields are initialised with the type, so declaring them after the methods
	/// does not change their values when used.
	/// </summary>
	static readonly Color TRADE_BG_COLOR_RED = new Color(1.0f, 0.0f, 0.0f);
	static readonly Color TRADE_BG_COLOR_BLUE = new Color(0.164f, 0.023f, 0.988f);
	static readonly Color TRADE_BG_COLOR_YELLOW = new Color(1f, 0.541f, 0f);
	static readonly Color TRADE_BG_COLOR_GRAY = new Color(0.494f, 0.494f, 0.494f);
}
