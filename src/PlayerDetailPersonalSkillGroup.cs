/*
 * Writes the names of three personal skills into three labels. It prefers the owned player's skill
 * ids and falls back to the master PlayerData ids when no owned data is passed. A skill id of 0
 * shows the "COMMON_NO_DATA" text instead of a name. Nothing is written while the parent
 * GameObject is inactive.
 */
using UnityEngine;
using DataBase;

public class PlayerDetailPersonalSkillGroup : MonoBehaviour 
{
   [SerializeField]
   [Header("---スキル 1")]
   private UILabel PersonalSkill1_Label;

   [SerializeField]
   [Header("---スキル 2")]
   private UILabel PersonalSkill2_Label;

   [SerializeField]
   [Header("---スキル 3")]
   private UILabel PersonalSkill3_Label;

   // Use this for initialization
   void Start () 
   {
   }
   
   // Update is called once per frame
   void Update () 
   {
   }

   //-------------------------------------------------------
   // 引数 userが所持している選手の個別ID
   //-------------------------------------------------------
   public void Setup( DataBase.PlayerData in_playerData, Network.UserPlayerData in_userPlayerData )
   {
      // Control on/off
      if(!transform.parent.gameObject.activeSelf ) { return; }

      // 個性スキル名のラベルを書き換え
      if( null != in_userPlayerData )
      {
         // 所持選手のデータを反映
         PersonalSkill1_Label.text = (0 != in_userPlayerData.skill_id1) ? DataBase.TextDataManagerBase<DataBase.SkillNames>.Change( in_userPlayerData.skill_id1 ) : DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_NO_DATA" );
         // The owned copy's ids are used even where they differ from the master record.
         PersonalSkill2_Label.text = (0 != in_userPlayerData.skill_id2) ? DataBase.TextDataManagerBase<DataBase.SkillNames>.Change( in_userPlayerData.skill_id2 ) : DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_NO_DATA" );
         PersonalSkill3_Label.text = (0 != in_userPlayerData.skill_id3) ? DataBase.TextDataManagerBase<DataBase.SkillNames>.Change( in_userPlayerData.skill_id3 ) : DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_NO_DATA" );
         
      }
      else
      {
         // 所持していない選手
         PersonalSkill1_Label.text = (0 != in_playerData.skill_id1) ? DataBase.TextDataManagerBase<DataBase.SkillNames>.Change( in_playerData.skill_id1 ) : DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_NO_DATA" );
         // Master ids are used for players the user does not own, with the same zero-means-none
         // rule.
         PersonalSkill2_Label.text = (0 != in_playerData.skill_id2) ? DataBase.TextDataManagerBase<DataBase.SkillNames>.Change( in_playerData.skill_id2 ) : DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_NO_DATA" );
         PersonalSkill3_Label.text = (0 != in_playerData.skill_id3) ? DataBase.TextDataManagerBase<DataBase.SkillNames>.Change( in_playerData.skill_id3 ) : DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_NO_DATA" );
      }
   }
}
