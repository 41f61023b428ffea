/*
 * Shows one owned player as a row in a pooled trade list. setUpListData fills the labels and
 * sprites from UserPlayerData and master data, and builds a TradeDisplayData copy for the detail
 * screen. It asks the parent TradePlayerSelectView's status analyzer whether the player can be
 * chosen. A player with an entry, starter, bench or team status is covered by an overlay labeled
 * with the first such status. A tap reports the row index to the list creator, and the detail
 * button hands the display data and the parent's trade item list to the parent's detail callback.
 */
using System.Collections.Generic;
using UnityEngine;
using DataBase;
using Network;

public class TradePlayerListItem : CListBaseObj
{
  [SerializeField] private UILabel m_name;
  [SerializeField] private UILabel m_season;
  [SerializeField] private UILabel m_level;
  [SerializeField] private UISprite m_icon;
  [SerializeField] private UISprite m_position;
  [SerializeField] private UISprite m_rarity;
  [SerializeField] private UISprite[] m_breakthrough;
  [SerializeField] private UISprite m_bg;
  [SerializeField] private UISprite m_light;
  [SerializeField] private UISprite m_checkMark;

  [SerializeField] private GameObject isSelectObj;
  [SerializeField] private UILabel m_selectText;
  [SerializeField] private UIButton m_detail;
  [SerializeField] private TradePlayerDetailView tradePlayerDetailView;

  /// <summary>
  /// Order of precedence for the status label: a player who is both InTeam and StarterMember shows
  /// the StarterMember text.
  /// </summary>
  private static readonly UserPlayerStatus[] s_userPlayerStatusOrder =
  {
    UserPlayerStatus.InEntry,
    UserPlayerStatus.StarterMember,
    UserPlayerStatus.BenchMember,
    UserPlayerStatus.InTeam,
  };

  public bool isSelect { get; private set; }
  public int m_playerId { get; private set; }

  private TradeDisplayData tradePlayerData;
  private System.Action<TradeDisplayData, List<int> > m_callbackPlayerDetail;
  private TradePlayerSelectView tradePlayerSelectView;
  private Network.UserPlayerData m_userPlayerData;

  public bool isTrade { get; set; }

  public Network.UserPlayerData UserPlayerData {
    get { return m_userPlayerData; }
  }

    /// <summary>
    /// True only when none of the four statuses is set.
    /// </summary>
    private bool CanSelect(int userPlayerId){
        UserPlayerStatus u_status = tradePlayerSelectView.PlayerAnalyzer.GetStatus(userPlayerId);
        // note　編成入りしていない、パーティ入りしていない、リザーブ入りしていない、スカウト入りしていない
        return !u_status.HasFlag(UserPlayerStatus.InTeam) && !u_status.HasFlag(UserPlayerStatus.StarterMember)&& !u_status.HasFlag(UserPlayerStatus.BenchMember)&& !u_status.HasFlag(UserPlayerStatus.InEntry);
    }

    void Update()
    {
        if(moveCheck()){
            checkVisibilty();
        }
    }

  private void OnClick()
  {
    // The row holds no selection logic; it only reports its index.
    m_listCreator.itemClicked(ItemDataIndex);
  }

  public override void setUpListData(object in_listOneData)
  {
    m_userPlayerData = in_listOneData as Network.UserPlayerData;
    m_playerId = m_userPlayerData.user_player_id;
    m_icon.spriteName = "item_icon00_player_2";

    PlayerData pdata = Players.Get(m_userPlayerData.player_id);
    RarityData rarity = Rarities.Get (m_userPlayerData.rarity_id);

    // Width is 21 per rarity step, so rarity 3 gives 63 by 21.
    m_rarity.SetDimensions(21 * rarity.rarity, 21);
    m_rarity.color = PlayerDataUtility.GetPlayerRarityColor(pdata.player_id);
    m_position.spriteName = PlayerDataUtility.GetPositionIconName(pdata.position_id_main);
    m_name.text = PlayerNames.ChangeFromSamePlayerId(pdata.same_player_id);
    m_season.text = string.Format(TextDataManagerBase<TextResources>.Change("COMMON_PLAYERS_SEASON"), pdata.season);
    m_level.text = TextDataManagerBase<TextResources>.Change("COMMON_LV") + m_userPlayerData.level.ToString();

    for (int i = 0; i < m_breakthrough.Length; ++i)
    {
      // Shows the first breakthrough_step sprites; their style depends on whether the rarity has a
      // next rarity (0 means none).
      m_breakthrough[i].gameObject.SetActive(i < rarity.breakthrough_step ? true: false);
      if(rarity.next_rarity_id == 0)
      {
          m_breakthrough[i].spriteName = "light_03GOOD";
      }
      else {
          m_breakthrough[i].spriteName = "light_05";
      }
    }

    m_light.enabled = false;
    m_checkMark.enabled = false;
    tradePlayerSelectView = this.gameObject.GetComponentInParent<TradePlayerSelectView>();

    tradePlayerData = new TradeDisplayData();
    tradePlayerData.player_id = m_userPlayerData.player_id;
    tradePlayerData.level = m_userPlayerData.level;
    tradePlayerData.rarity_id = m_userPlayerData.rarity_id;
    tradePlayerData.skill_id1 = m_userPlayerData.skill_id1;
    tradePlayerData.skill_id2 = m_userPlayerData.skill_id2;
    tradePlayerData.skill_id3 = m_userPlayerData.skill_id3;
    tradePlayerData.exp = m_userPlayerData.exp;
    tradePlayerData.item_id = 0;
    tradePlayerData.cnt = 0;

    // The parent's callback is captured now, so a later change to that field is not seen by this
    // row.
    m_callbackPlayerDetail = tradePlayerSelectView.m_callbackOnPlayerDetail;

        // 偶数なら明るくしておく
    if( itemDataIndex % 2 == 0)
    {
        m_bg.spriteName = "Table_bg01";
    }
    else
    {
        m_bg.spriteName = "Table_bg02";
    }

    isSelect = CanSelect(m_userPlayerData.user_player_id);
    // The overlay appears only for players that cannot be selected.
    isSelectObj.gameObject.SetActive(!isSelect);
    UserPlayerStatus u_status = tradePlayerSelectView.PlayerAnalyzer.GetStatus(m_userPlayerData.user_player_id);
    string m_text = string.Empty;
    foreach(var status in s_userPlayerStatusOrder){
        if(u_status.HasFlag(status)){
            m_text = TextDataManagerBase<TextResources>.Change(status.GetTextResourceKey());
            break;
        }
    }
    m_selectText.text = m_text;
  }

  public void SelectLight(bool active)
  {
    m_light.enabled = active;
  }

  public void OnDetailButton()
  {
    Debug.Log("OnDetailButton");

    // 取引管理クラスに取引テーブル取得命令を掛けて交換素材の一覧を取得させておく
    var tradeItemList = tradePlayerSelectView.GetTradeItemList();
    if( m_callbackPlayerDetail != null )
        m_callbackPlayerDetail(tradePlayerData, tradeItemList);
  }

  public bool SelectCheckMark()
{
    // When all slots are used, a checked mark is cleared and true is returned, while an unchecked
    // mark stays off and false is returned. Otherwise the mark toggles and its new state is
    // returned.
    if(tradePlayerSelectView.NowCount == tradePlayerSelectView.LimitCount && m_checkMark.enabled)
    {
        m_checkMark.enabled = false;
        return true;
    }
    m_checkMark.enabled = !m_checkMark.enabled;
    if(tradePlayerSelectView.NowCount == tradePlayerSelectView.LimitCount)
    {
        m_checkMark.enabled = false;
    }
    return m_checkMark.enabled;
  }
}
