/*
 * Fills the header of a player detail view from master PlayerData and, optionally, the user's
 * owned copy: name, rarity stars, season, positions, level, awakening toggles and experience bar.
 * Setup chooses one rarity record, the user's when its rarity_id is positive and otherwise the
 * master's. The star width, level cap and awakening count all come from that record.
 * SubPositionSetting shows up to four sub position icons, or a placeholder when all four are zero.
 * Static helpers return the sub position ids and a color per position id.
 */
using UnityEngine;
using DataBase;

public class PlayerDetailNameGroup : MonoBehaviour {

   [SerializeField]
   [Header("---選手名")]
   private UILabel PlayerNameLabel;

   [SerializeField]
   [Header("---レアリティ")]
   private UISprite RaritySprite;

   [SerializeField]
   [Header("---登録シーズン")]
   private UILabel SeasonLabel;

   [SerializeField]
   [Header("---メインポジションアイコン")]
   private UISprite PositionIcon;

   [SerializeField]
   [Header("---サブポジション用配列")]
   private UISprite[] SubPositionIconArray;

   [SerializeField]
   private UILabel SubPositionNonData;

   [SerializeField]
   [Header("---選手レベル")]
   private UILabel LevelLabel;

   [SerializeField]
   [Header("---新規入手アイコン")]
   private UISprite NewIcon;

   [SerializeField]
   [Header("---選手画像？")]
   private UISprite PhotographSprite;

   [SerializeField]
   private UIToggle[] BreakthroughToggle;

   [SerializeField]
   private UISlider ExpBar;

   [SerializeField]
   private UILabel NowExpLabel;

   [SerializeField]
   private UILabel RequierdExpLabel;

   /// <summary>
   /// Reads and sets the active state of the new-acquisition icon's GameObject.
   /// </summary>
   public bool NewIconActive
   {
      get{ return NewIcon.gameObject.activeSelf;}
      set { NewIcon.gameObject.SetActive( value ); }
   }



   // Use this for initialization
   void Start () {
	}

   // Update is called once per frame
   void Update () {
	}

   void OnDestroy()
   {
      // 必ずリセットをかける
      Reset();
   }

   public void Reset()
   {
   }


   //--------------------------------------------
   // 引数：DataBaseにある，playerIDに値するマスターデータ
   // 引数：Userが所持する，その選手のデータ
   //--------------------------------------------
   public void Setup( DataBase.PlayerData in_playerData, Network.UserPlayerData in_userPlayerData = null )
   {
      // 選手名
      PlayerNameLabel.text = DataBase.PlayerNames.ChangeFromSamePlayerId( in_playerData.same_player_id );

      // レアリティ
      DataBase.RarityData rarityData = null;
      // A user rarity_id of 0 or less counts as unset. For example, user rarity_id 0 with master
      // rarity_id 3 uses record 3, while user rarity_id 5 uses record 5.
      if(null == in_userPlayerData ) 
      {
          rarityData = DataBase.ManagerBase<DataBase.Rarities, DataBase.RarityData>.Get( in_playerData.rarity_id );
      }
      else
      {
          if (in_userPlayerData.rarity_id <= 0)
          {
              rarityData = DataBase.ManagerBase<DataBase.Rarities, DataBase.RarityData>.Get(in_playerData.rarity_id);
          }
          else
          {
              rarityData = DataBase.ManagerBase<DataBase.Rarities, DataBase.RarityData>.Get(in_userPlayerData.rarity_id);
          }
      }

      // Width grows by 21 per rarity point at a fixed height of 21; rarity 4 gives 84 by 21.
      RaritySprite.SetDimensions( rarityData.rarity * 21, 21 );


      // 獲得レアリティ色、通常のレアリティ色データが無い為　名前から取得
      RaritySprite.color = PlayerDataUtility.GetPlayerRarityColor(in_playerData.player_id);

      // 登録シーズン
      SeasonLabel.text = in_playerData.season;

      // ポジションアイコン
      PositionIcon.spriteName = PlayerDataUtility.GetPositionIconName( in_playerData.position_id_main );

      // サブポジションアイコン
      SubPositionSetting( in_playerData );

      // 選手レベル
      int lv = (null == in_userPlayerData)? 1 : in_userPlayerData.level;
      // Non-owned players show level 1; the cap comes from the chosen rarity record, giving for
      // example "Lv" text + "12 / 40".
      int maxLv = rarityData.max_level;
      LevelLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_LV" ) + lv.ToString() + " / " + maxLv.ToString();

      // 覚醒回数
      if( null != in_userPlayerData &&
         PlayerDataUtility.GetUserPlayerData(Singleton<GameStateManager>.Instance.UserPlayers.Value,
          in_userPlayerData.user_player_id ) != null )
      {
         // プレイヤーデータがあった(所持している)選手
         int breakthroughNum = rarityData.breakthrough_step;
         
         // Reached only when the user_player_id is also found in GameStateManager's UserPlayers.
         // Toggle i is on while i < breakthrough_step, so step 2 with four toggles gives on, on,
         // off, off.
         for( int i=0; i<BreakthroughToggle.Length; ++i )
         {
            BreakthroughToggle[i].value = i < breakthroughNum;
         }
      }
      else if( TeamUtility.IsOpponentNPC() )
      {
          // 対戦相手は選手レベルで判別
          int breakthroughNum = (lv - maxLv) / 5;
          // Each 5 levels above the cap counts as one awakening. Level 50 with cap 40 gives 2;
          // level 30 with cap 40 gives -10 / 5 = -2, which is clamped to 0.
          if (breakthroughNum <= 0)
          {
              breakthroughNum = 0;
          }

          for (int i = 0; i < BreakthroughToggle.Length; ++i)
          {
              BreakthroughToggle[i].value = i < breakthroughNum;
          }
      }
      else
      {
         // 未所持の選手，レアリティデータマスターから取得
         int breakthroughNum = rarityData.breakthrough_step;
         
         // Neither owned nor an NPC opponent, so this uses the same breakthrough_step rule as the
         // owned branch.
         for( int i=0; i<BreakthroughToggle.Length; ++i )
         {
            BreakthroughToggle[i].value = i < breakthroughNum;
         }
      }

      // 経験値 Bar

      // デフォルト値として   1、入手してほやほやのスライダー
      float expSliderValue = 0;
      int nowExpParam = 0;
      // Defaults for a non-owned player: exp 0, an empty bar and the level 1 requirement for the
      // master rarity.
      int requiredExpParam = DataBase.PlayerLevels.Get( 1, in_playerData.rarity_id ).exp;

      // 次のレベルアップに必要な経験値

      // UserPlayerDataから呼ばれたとき、
      if( null != in_userPlayerData )
      {
         nowExpParam = in_userPlayerData.exp;
         // Uses the same rarity rule as above. The bar is exp divided by the requirement at the
         // current level; for example, 150 of 600 gives 0.25.
         requiredExpParam = DataBase.PlayerLevels.Get( in_userPlayerData.level, (in_userPlayerData.rarity_id <= 0) ? in_playerData.rarity_id : in_userPlayerData.rarity_id ).exp;
         expSliderValue = (float)nowExpParam / (float)requiredExpParam;
      }

      ExpBar.value = expSliderValue ;
      NowExpLabel.text = nowExpParam.ToString();
      RequierdExpLabel.text = requiredExpParam.ToString();
      
   }

   //--------------------------------------------
   // サブポジションアイコン2~5
   //--------------------------------------------
   private void SubPositionSetting( DataBase.PlayerData in_playerData )
   {
      // Always four ids, so SubPositionIconArray needs at least four entries.
      int[] subPositionId = GetSubPositonNumber( in_playerData );

      // 非表示にしておく
      SubPositionNonData.gameObject.SetActive( false );

      int subPositionCount = 0;

      for( int i = 0; i < subPositionId.Length; i++ )
      {
         // An id of 0 means that sub position is empty, and its icon is disabled rather than
         // deactivated.
         if( subPositionId[i] != 0 )
         {
            subPositionCount++;

            // 表示してスプライト差し返す
            SubPositionIconArray[i].enabled = true;
            SubPositionIconArray[i].spriteName = PlayerDataUtility.GetPositionIconName( subPositionId[i] );
         }
         else
         {
            // Sprite非表示
            SubPositionIconArray[i].enabled = false;
         }
      }

      // SubPositioがなにも表示無いとき
      if( 0 == subPositionCount )
      {
         // なしプレハブ表示
         SubPositionNonData.gameObject.SetActive( true );
      }
   }

   /// <summary>
   /// Returns sub1 to sub4 in order, so each index maps directly to the icon slot with the same
   /// index.
   /// </summary>
   public static int[] GetSubPositonNumber( DataBase.PlayerData in_playerData )
   {
      int[] subPositionId = new int[]
      { 
        in_playerData.position_id_sub1 ,  
        in_playerData.position_id_sub2 ,  
        in_playerData.position_id_sub3 ,  
        in_playerData.position_id_sub4 , 
      };

      return subPositionId;
   }

   // ポジションごとの色テスト
   public static Color GetSubPositionColor( int in_subPositionId )
   {
      // Ids 1 to 5 return fixed RGB values scaled from 0 to 255 into Unity's 0 to 1 range; any
      // other id returns white.
      switch( in_subPositionId )
      {
      case 1: return new Color( 10.0f / 255.0f, 155.0f / 255.0f, 34.0f / 255.0f, 1.0f );
      case 2: return new Color( 0.0f / 255.0f, 100.0f / 255.0f, 202.0f / 255.0f, 1.0f );
      case 3: return new Color( 238.0f / 255.0f, 0.0f / 255.0f,  0.0f / 255.0f, 1.0f );
      case 4: return new Color( 159.0f / 255.0f, 28.0f / 255.0f, 164.0f / 255.0f, 1.0f );
      case 5: return new Color( 255.0f / 255.0f, 192.0f / 255.0f,  0.0f / 255.0f, 1.0f );
      default: return Color.white;
      }
   }
}
