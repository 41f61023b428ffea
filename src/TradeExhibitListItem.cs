/*
 * Renders one row of a trade exhibit list, showing either a player or an item depending on which
 * id the row's data carries. A Content bundles the exhibit, the side's team id, the row index and
 * a detail callback. setUpListData unpacks it, picks an alternating background from the index and
 * fills the matching info group. Player rows keep the exhibit, team id and callback so that
 * OnClickPlayerDetail can hand them back to the owning view.
 */
using System;
using Network;
using UnityEngine;

/// <summary>
/// 出品リスト用のアイテム
/// </summary>
public class TradeExhibitListItem : CListBaseObj
{
	// ------------------------------------------------------------
	// クラス
	// ------------------------------------------------------------
	public class Content
	{
		public TradeDisplayData Exhibit { get; private set; }
		public int TeamId { get; private set; }

		/// <summary>
		/// Only its parity is used: even indices get the first background sprite and odd indices
		/// the second.
		/// </summary>
		public int ListIndex { get; private set; }
		public Action<TradeDisplayData, int> DetailButtonCallback { get; private set; }

		public Content(TradeDisplayData exhibit, int teamId, int listIndex, Action<TradeDisplayData, int> callbackOnPlayerDetail)
		{
			Exhibit = exhibit;
			TeamId = teamId;
			ListIndex = listIndex;
			DetailButtonCallback = callbackOnPlayerDetail;
		}
	}

	// ------------------------------------------------------------
	// 共通
	// ------------------------------------------------------------
	/// <summary> 背景スプライト </summary>
	[SerializeField] UISprite m_bg;

	/// <summary> 選手情報表示グループ </summary>
	[SerializeField] GameObject	m_groupPlayerInfo;
	
	/// <summary> アイテム情報表示グループ </summary>
	[SerializeField] GameObject	m_groupItemInfo;

	
	// ------------------------------------------------------------
	// 選手用の情報
	// ------------------------------------------------------------
	/// <summary> ポジションのスプライト </summary>
	[Header("選手用の項目")]
	[SerializeField] UISprite m_playerPosition;

	/// <summary> レアリティテキスト </summary>
	[SerializeField] UILabel m_playerRarity;

	/// <summary> 選手名テキスト </summary>
	[SerializeField] UILabel m_playerName;

	/// <summary> シーズンテキスト </summary>
	[SerializeField] UILabel m_playerSeason;

	/// <summary> レベルテキスト </summary>
	[SerializeField] UILabel m_playerLevel;

	/// <summary> 限界突破ランプ </summary>
	[SerializeField] UISprite[] m_playerLimitbreaks;

	// ------------------------------------------------------------
	// アイテム用の情報
	// ------------------------------------------------------------
	/// <summary> アイテムのアイコン </summary>
	[Header("アイテム用の項目")]
	[SerializeField] UITexture m_itemIcon;

	/// <summary> アイテムの名称テキスト </summary>
	[SerializeField] UILabel m_itemName;

	/// <summary> アイテムの所持数 </summary>
	[SerializeField] UILabel m_itemCount;

	// ------------------------------------------------------------
	// 変数
	// ------------------------------------------------------------
	TradeDisplayData		m_displayData;
	int						m_teamId;
	Action<TradeDisplayData, int>	m_callbackPlayerDetail;
	
	// ------------------------------------------------------------
	// 定数
	// ------------------------------------------------------------
	static readonly string SPRITE_BG_NAME_EVEN = "Table_bg01";
	static readonly string SPRITE_BG_NAME_ODD = "Table_bg02";
	static readonly string SPRITE_NAME_LIMITBREAK_NOTMAX = "light_05";
	static readonly string SPRITE_NAME_LIMITBREAK_MAX = "light_03GOOD";

	// ------------------------------------------------------------
	// CListBaseObj
	// ------------------------------------------------------------
	/// <summary>
	/// リストデータの作成
	/// </summary>
	/// <param name="in_listOneData">In list one data.</param>
	public override void setUpListData(object in_listOneData)
	{
		// Any argument that is not a Content, including null, logs an error and leaves the row
		// unchanged.
		Content content = in_listOneData as Content;
		if (content == null)
		{
			Debug.LogError("Contentが見つかりません");
			return;
		}

		// 背景セット
		m_bg.spriteName = (content.ListIndex % 2 == 0) ? SPRITE_BG_NAME_EVEN : SPRITE_BG_NAME_ODD;

		// 出品データに応じて表示の切り替え
		if (content.Exhibit.player_id != 0)
		{
			// 選手情報
			m_groupItemInfo.SetActive(false);
			// A non-zero player_id takes priority even when item_id is also set; the item branch
			// is reached only when player_id is 0.
			m_groupPlayerInfo.SetActive(true);
			
			// Both records are used without null checks, so player_id and rarity_id must exist in
			// the database.
			var playerData = DataBase.Players.Get(content.Exhibit.player_id);
			var rarityData = DataBase.Rarities.Get(content.Exhibit.rarity_id);

			m_playerPosition.spriteName = PlayerDataUtility.GetPositionIconName(playerData.position_id_main);

			string rarityStr = string.Empty;
			{
				// The prefix from GetPlayerRarityColorString is closed by the trailing [-], which
				// is NGUI markup that ends the latest colour. The middle uses a key built from the
				// rarity, so rarity 3 gives COMMON_PLAYER_RARITY_LV3.
				rarityStr = PlayerDataUtility.GetPlayerRarityColorString(content.Exhibit.player_id);
				rarityStr += DataBase.TextResources.Change("COMMON_PLAYER_RARITY_LV" + rarityData.rarity);
				rarityStr += "[-]";
			}
			m_playerRarity.text = rarityStr;
			m_playerName.text = DataBase.PlayerNames.ChangeFromSamePlayerId(playerData.same_player_id);
			m_playerSeason.text = string.Format(DataBase.TextResources.Change("COMMON_PLAYERS_SEASON"), playerData.season);
			m_playerLevel.text = DataBase.TextResources.Change("COMMON_LV") + content.Exhibit.level;

			// Lamp visibility comes from breakthrough_step: with a step of 2, lamps 0 and 1 show
			// and the rest hide. Every lamp gets the same sprite: the max sprite when
			// next_rarity_id is 0, and the not-max sprite otherwise.
			for (int ii = 0; ii < m_playerLimitbreaks.Length; ++ii)
			{
				m_playerLimitbreaks[ii].gameObject.SetActive((ii < rarityData.breakthrough_step) ? true : false);
				if (rarityData.next_rarity_id == 0)
				{
					m_playerLimitbreaks[ii].spriteName = SPRITE_NAME_LIMITBREAK_MAX;
				}
				else
				{
					m_playerLimitbreaks[ii].spriteName = SPRITE_NAME_LIMITBREAK_NOTMAX;
				}
			}

			// These three fields are set only for player entries, so OnClickPlayerDetail uses the
			// last player data this row was given.
			m_displayData = content.Exhibit;
			m_teamId = content.TeamId;
			m_callbackPlayerDetail = content.DetailButtonCallback;
		}
		else if (content.Exhibit.item_id != 0)
		{
			// アイテム情報
			m_groupPlayerInfo.SetActive(false);
			m_groupItemInfo.SetActive(true);

			// The item record is used without a null check, so item_id must exist in the database.
			var itemData = DataBase.Items.Get(content.Exhibit.item_id);
			ItemUtility.UpdateItemIcon(m_itemIcon, itemData.icon);

			m_itemName.text = DataBase.ItemNames.Change(itemData.item_id);
			// cnt fills the placeholder in the COMMON_COUNT format string.
			m_itemCount.text = string.Format(DataBase.TextResources.Change("COMMON_COUNT"), content.Exhibit.cnt);
		}
		else
		{
			// When both ids are zero, the groups and labels keep whatever they last showed.
			Debug.LogError("選手ID、アイテムIDが共に未セット");
		}
	}

	public void OnClickPlayerDetail()
	{
		// Does nothing until a player entry has supplied a callback.
		if (m_callbackPlayerDetail != null)
		{
			m_callbackPlayerDetail(m_displayData, m_teamId);
		}
	}
}
