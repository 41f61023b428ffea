/*
 * Fills ten status labels: nine parameters, then total power at index 9. The non-owned overload
 * builds a level-1 record and shows equipment-aware values. The owned overload shows those values
 * with a colored total, or with isBonusView forwards to the bonus overload. The bonus overload
 * compares position-adjusted values from PositilonCheck with values computed with the shoes flag
 * false, and appends the colored difference. Each overload returns at once while the parent
 * GameObject is inactive.
 */
using UnityEngine;
using DataBase;

public class PlayerDetailStatusGroup : MonoBehaviour 
{
   [Header("---各パラメータ操作用")]
   [SerializeField]
   UILabel[] StatusValueLabelArray;

   // Use this for initialization
   void Start () 
   {
   }
   
   // Update is called once per frame
   void Update () 
   {
	}

   /// <summary>
   /// Builds a level 1 record with exp 0 and exp_total set to the level 1 requirement for the
   /// master rarity; user_player_id keeps its default.
   /// </summary>
   private Network.UserPlayerData CopyUserPlayerData( DataBase.PlayerData in_playerData )
   {
      Network.UserPlayerData userPlayerData = new Network.UserPlayerData();
      userPlayerData.player_id = in_playerData.player_id;
      userPlayerData.level = 1;
      userPlayerData.rarity_id = in_playerData.rarity_id;
      userPlayerData.exp = 0;
      userPlayerData.exp_total = DataBase.PlayerLevels.Get(userPlayerData.level, userPlayerData.rarity_id).exp;

      return userPlayerData;
   }

   // 詳細画面（未所持）用
   public void Setup( DataBase.PlayerData in_playerData )
   {
      // Control on/off
      if(!transform.parent.gameObject.activeSelf ) { return; }
      // The record is never null, so GetPlayerParametor always takes the GetOneParamEquip path
      // here.
      Network.UserPlayerData userPlayerData = CopyUserPlayerData( in_playerData );

      // 使いづらいが率直な書き方にした・・・
      int[] paramArray = GetPlayerParametor( in_playerData, true, userPlayerData );

      // Writes all ten values as plain numbers with no total color; StatusValueLabelArray needs at
      // least ten labels.
      for( int i=0; i<10; ++i )
      {
         StatusValueLabelArray[i].text = paramArray[i].ToString();
      }
   }

   // 詳細画面（所持）用
   public void Setup( DataBase.PlayerData in_playerData, Network.UserPlayerData in_userPlayerData , bool isBonusView, Network.UserTeamData in_team = null, bool in_isUser = true )
   {
      // Control on/off
      if(!transform.parent.gameObject.activeSelf ) { return; }

       if (isBonusView)
       {
           // Forwards team and user flag to the bonus overload, which repeats the parent-active
           // check.
           Setup(in_playerData,in_userPlayerData,in_team, in_isUser);
       }
       else
       {
           // 使いづらいが率直な書き方にした・・・
           int[] paramArray = GetPlayerParametor(in_playerData, true, in_userPlayerData);

           for (int i = 0; i < 9; ++i)
           {
               StatusValueLabelArray[i].text = paramArray[i].ToString();
           }

           // Only the total gets the total-power color prefix; the other nine labels are plain.
           StatusValueLabelArray[9].text = PlayerDataUtility.GetColorOfTotalPowerString(paramArray[9])
                         + paramArray[9].ToString();
       }

   }

   // ステータスボーナスの反映
   // 引数: 詳細画面に表示する選手の個別データ、Userが所持している選手の個別データ、交代要員を含め、動く可能性のあるチーム
   public void Setup( DataBase.PlayerData in_playerData, Network.UserPlayerData in_userPlayerData , Network.UserTeamData in_team = null, bool in_isUser = true )
   {
      // Control on/off
      if(!transform.parent.gameObject.activeSelf ) { return; }

      // ボーナスを加算しないパラメータ
      int[] OriginalParam = GetPlayerParametor( in_playerData, false, in_userPlayerData );
      int[] BonusParam = PositilonCheck( in_team, in_playerData, in_userPlayerData );

      // ボーナスの反映
      int diffBonusParam = 0;

      string prefixColorRed = PlayerDataUtility.GetColorStringWithGameConstants("TEXT_COLOR_RED");
      string prefixColorBlue = PlayerDataUtility.GetColorStringWithGameConstants("TEXT_COLOR_BLUE");
       
      for( int i=0; i<9; ++i )
      {
         // For example, bonus 55 against original 50 appends red "+5"; 48 against 50 appends blue
         // "-2", where the minus comes from ToString. A zero difference appends only the space.
         diffBonusParam = BonusParam[i] - OriginalParam[i];

         StatusValueLabelArray[i].text = BonusParam[i].ToString();
         // Opponents see only the adjusted value, with no difference.
         if( in_isUser )
         {
            StatusValueLabelArray[i].text += " " + ((diffBonusParam != 0 )? ((diffBonusParam < 0) ? prefixColorBlue : prefixColorRed + "+" )
                                                                           + diffBonusParam.ToString() + "[-]" : string.Empty);
         }
      }

      diffBonusParam = BonusParam[9] - OriginalParam[9];

      // The adjusted total is wrapped in its total-power color and closed with "[-]".
      StatusValueLabelArray[9].text = PlayerDataUtility.GetColorOfTotalPowerString(BonusParam[9])
                                    + BonusParam[9].ToString() + "[-]";
      if( in_isUser )
      {
         StatusValueLabelArray[9].text +=  " " + ((diffBonusParam != 0 )? ((diffBonusParam < 0) ? prefixColorBlue : prefixColorRed + "+" ) 
                                                                          + diffBonusParam.ToString() + "[-]" : string.Empty);
      }
   }

// Dataの持っている値を取得し，10個分の配列に格納，返す関数
   private int[] GetPlayerParametor( DataBase.PlayerData in_playerData, bool _is_shoes,Network.UserPlayerData in_userPlayerData = null)
   {
       // ParamType values 1 to 9 fill indices 0 to 8; index 9 holds total power.
       int[] cintPlayerParametor = new int[10];
       int[] playerParam = PlayerDataUtility.ToParameterArray(in_playerData);
      for( int paramType = 1; paramType <= 9; ++paramType )
      {
         // With no user data, the raw master values from ToParameterArray are used; otherwise each
         // value is the equipment-aware value for that parameter.
         cintPlayerParametor[paramType-1] =  ( null == in_userPlayerData )? playerParam[paramType-1] : PlayerDataUtility.GetOneParamEquip( in_userPlayerData, (ParamType)paramType, _is_shoes, false );
      }

      // The total comes from TotalPowerEquip rather than from summing the nine entries above.
      cintPlayerParametor[9] = TeamUtility.TotalPowerEquip(_is_shoes, in_userPlayerData);

      return cintPlayerParametor;
   }

   public int[] PositilonCheck(Network.UserTeamData in_team, DataBase.PlayerData in_playerData, Network.UserPlayerData in_userPlayer)
   {
      // 該当選手がPlayerDetailダイアログから呼び出されている選手じゃない場合
      if( null == in_userPlayer )
      {
         // Ten zeros, so the bonus overload's comparison has no position data for a missing user
         // player.
         return new int[10];
      }

      // Position lookup runs on a new UserTeamData filled by CopyFrom, either from the team passed
      // in or from the first entry of UserTeams.
      Network.UserTeamData userTeamData = new Network.UserTeamData();
      if (null == in_team)
      {
         // チーム情報が指定されていない場合、デフォルトチームを呼び出す
         userTeamData.CopyFrom( Singleton<GameStateManager>.Instance.UserTeams.Value[0] );
      }else {
         // チームが選択されている場合は、そのチームを参照する
         userTeamData.CopyFrom( in_team );
      }


      // Positionを入れるInt
      PositionId positionId = PositionId.None;

      // スタメン内のポジション
      positionId = CheckStamenPositionId( userTeamData, in_userPlayer.user_player_id );


      // positionId stays None when the player is not in the starting lineup.
      int[] userStats = new int[10];

      // 各ポジションごとのステータスを取って配列に入れる
      // TOTALParamは最後に入れる
      for ( int paramType = 1; paramType < 9; ++paramType )
      {
         // Indices 0 to 7 use position-dependent values for ParamType 1 to 8.
         userStats[paramType-1] = PlayerDataUtility.GetOneParam( in_userPlayer, (ParamType)paramType, positionId, false );
      }

      // 体力値だけポジションによって変わらない
      userStats[8] = PlayerDataUtility.GetOneParam(in_userPlayer, ParamType.Stamina, false) ;

      // TOTALパワー部分
      userStats[9] = GetTotalParam( userStats );

      return userStats;
   }


   /// <summary>
   /// Sums every entry except the last. For a ten-entry array that is indices 0 to 8, leaving out
   /// the total slot at index 9, which is still 0 at this point.
   /// </summary>
   private int GetTotalParam( int[] in_paramArray )
   {
      // Int array size - 1(total) で加算回数が行える
      int total = 0;

      for( int i=0; i < in_paramArray.Length-1; ++i)
      {
         total += in_paramArray[i];
      }

      return total;
   }

   // FormationSettingから引張込んだ関数
   private PositionId CheckStamenPositionId ( Network.UserTeamData in_team, int in_userPlayerId )
   {
      // The starter slot index sets the position: a match at index 0 gives PositionId 1, index 4
      // gives 5, and no match gives None.
      int[] stamenArray = TeamUtility.GetTeamMemberArray( in_team, UserTeamCategory.StartingMember );

      for( int i=0; i<stamenArray.Length;++i)
      {
         if(stamenArray[i] == in_userPlayerId )
         {
            return (PositionId)(i+1);
         }
      }

      return PositionId.None;
   }


   
}
