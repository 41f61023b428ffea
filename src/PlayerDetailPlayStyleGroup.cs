/*
 * Shows the player's play style name, or a fixed opponent tactics text when the player is not the
 * user's; it skips the update while the parent is inactive.
 */
using UnityEngine;
using DataBase;

public class PlayerDetailPlayStyleGroup : MonoBehaviour 
{
   [SerializeField]
   [Header("---選手の所持チームスキル")]
   private UILabel PlayStyleNameLabel;

   // Use this for initialization
   void Start () 
   {
   }
   
   // Update is called once per frame
   void Update () 
   {
   }

//---------------------------------------------------
// 引数：Userが所持している，選手個別のマスター情報
// 引数：ユーザーの選手かどうか
//---------------------------------------------------
   public void Setup( DataBase.PlayerData in_playerData, bool in_isUser = true )
   {
      // Control on/off
      if(!transform.parent.gameObject.activeSelf ) { return; }

      // For non-user players, player_type_id is ignored and the same "TEAM_OPPONENT_TACTICS" text
      // appears for everyone.
      PlayStyleNameLabel.text = (in_isUser) ? DataBase.TextDataManagerBase<DataBase.PlayerTypeNames>.Change( in_playerData.player_type_id ) : DataBase.TextDataManagerBase<DataBase.TextResources>.Change("TEAM_OPPONENT_TACTICS");
   }
}
