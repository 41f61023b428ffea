/*
 * Renders one completed-trade row with the partner's name, team logo and accept date. The row
 * reports its friendly-trade id through the confirm callback supplied in its Content.
 */
using UnityEngine;
using Network;
using System;

/// <summary>
/// 履歴リスト用のアイテム
/// </summary>
public class TradeHistoryListItem : CListBaseObj 
{
	public class Content
	{
		public TradeDetailData Trade{ get; private set; }
		
		public Action<int> ConfirmButtonCallback { get; private set; }
		
		public Content(TradeDetailData trade, Action<int> callbackOnConfirm)
		{
			Trade = trade;
			ConfirmButtonCallback = callbackOnConfirm;
		}
	}
	
	/// <summary> 背景スプライト </summary>
	[SerializeField] UISprite m_bg;

	/// <summary> トレード相手の名前 </summary>
	[SerializeField] UILabel m_name;
	
	[SerializeField] UISprite m_logo;
	
	[SerializeField] UILabel m_logged;
	
	int m_friendlyTradeId;
	
	Action<int> m_buttonCallback;

	public override void setUpListData(object in_listOneData)
	{
		var content = in_listOneData as Content;
		if (content == null)
		{
			Debug.LogError("TradeDetailDataが見つかりません");
			return;
		}

		m_name.text = content.Trade.target_user_nickname;
		m_logo.spriteName = DataBase.OriginalTeams.Get(content.Trade.target_user_original_team_id).team_logo_id;
		// accept_at_time is converted to local time and formatted with the COMMON_DATE_INDICATION
		// pattern, then placed into the TRADE_TEXT_REVIEW_DATE format.
		m_logged.text = string.Format(DataBase.TextResources.Change("TRADE_TEXT_REVIEW_DATE"), content.Trade.accept_at_time.ToLocalTime().ToString(DataBase.TextResources.Change("COMMON_DATE_INDICATION")));

		// The stripe parity comes from the inherited itemDataIndex, not from a value in Content.
		if (itemDataIndex % 2 == 0)
		{
			m_bg.spriteName = "Table_bg01";
		}
		else
		{
			m_bg.spriteName = "Table_bg02";
		}
		m_friendlyTradeId = content.Trade.user_friendly_trade_id;
		m_buttonCallback = content.ConfirmButtonCallback;
	}

	public void OnClickConfirmButton()
	{
		if (m_buttonCallback != null)
		{
			m_buttonCallback(m_friendlyTradeId);
		}
	}

}
