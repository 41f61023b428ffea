/*
 * Shows the details of one player in a trade. Setup converts the TradeDisplayData into a
 * UserPlayerData and runs the PlayerDetail init coroutine at the width of the enclosing panel,
 * keeping IsBusy set until it has finished. Back calls the stored callback only when the view is
 * not busy and a callback is present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataBase;
using Network;

public class TradePlayerDetailView : TradeView
{
  [SerializeField] private PlayerDetail m_playerDetail;

  private UIPanel m_rootPanel;
  private System.Action m_callbackOnBack;

  public IEnumerator Setup(TradeDisplayData tradePlayerData, int teamId, System.Action callbackOnBack)
  {
    IsBusy = true;
    if(m_rootPanel == null)
    {
      // The parent panel is looked up once and reused on later Setup calls.
      m_rootPanel = GetComponentInParent<UIPanel>();
    }

    m_callbackOnBack = callbackOnBack;

    m_playerDetail.NewIconActive = false;

    //流石にTradeDataからじゃ足りないからUserPlayerDataに変更
    UserPlayerData user = ConvToUserPlayerData(tradePlayerData);

    m_playerDetail.Reset();
    yield return StartCoroutine(m_playerDetail.Init((int)m_rootPanel.width,
                                                    null,
                                                    user,false,true,teamId,null,null));
    IsBusy = false;
  }

    //TradeDisplayDataをUserPlayerDataに変換
    private UserPlayerData ConvToUserPlayerData(TradeDisplayData tradedata){
        PlayerData pdata = Players.Get(tradedata.player_id);
        // Only id, level, rarity, exp and the three skills are carried over; other UserPlayerData
        // fields keep their defaults.
        UserPlayerData ret = new UserPlayerData
        {
            player_id   = tradedata.player_id,
            level       = tradedata.level,
            rarity_id   = tradedata.rarity_id,
            exp         = tradedata.exp,
            skill_id1   = tradedata.skill_id1,
            skill_id2   = tradedata.skill_id2,
            skill_id3   = tradedata.skill_id3
        };
        return ret;
    }

  public override void Back()
  {
    if(IsBusy == true
       || m_callbackOnBack == null)
    {
      return;
    }
    m_callbackOnBack();
  }
}
