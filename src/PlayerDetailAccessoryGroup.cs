/*
 * Shows the player's shoes as an equipment icon on a player detail panel, and opens an accessory
 * selection prefab when that icon is tapped. Setup clears earlier state and picks a left button
 * from the first non-null scene among team, inventory and accessory enhance. Outside the allowed
 * scenes it hides the panel; otherwise it looks up the master shoes record and creates one slot
 * under ShoesPosition. A tap opens the prefab once and routes the left button and the Android back
 * key to AccessorySetBackStep. That method closes the prefab and points the back key at
 * BackCallback, which returns to the stored scene.
 */
using UnityEngine;
using DataBase;

public class PlayerDetailAccessoryGroup : MonoBehaviour
{
   [SerializeField]
   [Header( "---InventorySlotの位置を決め,格納するオブジェクト" )]
   private GameObject ShoesPosition;

   [SerializeField]
   private GameObject WristBandPosition;

   [SerializeField]
   [Header("---装備品を表示するフレームオブジェクト")]
   private GameObject Frame;

   [SerializeField]
   [Header( "---装備アイコンのプレハブ" )]
   private GameObject InventorySlotPrefab;

   [SerializeField]
   [Header( "---装備選択画面のプレハブ" )]
   private GameObject PlayerAccessorySetPrefab;

   private GameObject PlayerAccessorySetInstance;

   private GameObject InventorySlotShoes;
   private GameObject InventorySlotWristBand;

   private Network.UserPlayerData SelectedUserPlayerData;
   private Network.UserShoesData SelectedUserShoesData;

   private DataBase.ShoesData SelectedMasterShoesData;

   private TweenButtonCustom LeftButton;
   private PlayerDetail PlayerDetailInstance;
   private TeamScene TeamSceneInstance;
   private Inventory.InventoryScene InventorySceneInstance;
   private Inventory.AccessoryEnhanceScene AccessoryEnhanceScene;

   private bool InIsUser = true;

   public void Setup( Network.UserPlayerData userPlayerData, bool inIsUser, PlayerDetail playerDetail, TeamScene teamScene, Inventory.InventoryScene inventoryScene , Inventory.AccessoryEnhanceScene accessoryScene)
   {
       // Runs first so a repeated Setup destroys the previous slot. It also re-enables the frame
       // and positions that an earlier call in another scene may have hidden.
       ResetData();

       InIsUser = inIsUser;

       PlayerDetailInstance = playerDetail;
       TeamSceneInstance = teamScene;
       InventorySceneInstance = inventoryScene;
       AccessoryEnhanceScene = accessoryScene;

      // ボタンコールバック用情報取得
      LeftButton = null;
      // Priority is team scene, then inventory, then accessory enhance. BackCallback uses the same
      // order, so the button and the back navigation come from the same scene.
      if( null != teamScene )
      {
         LeftButton = teamScene.GetLeftButton();
      }
      else if( null != InventorySceneInstance )
      {
         LeftButton = InventorySceneInstance.GetLeftButton();
      }else if(null != AccessoryEnhanceScene )
      {
          LeftButton = AccessoryEnhanceScene.GetLeftButton();
      }

      // control on/off
      switch( Singleton<GameStateManager>.Instance.Scene )
      {
      case GameScene.Inventory:
      case GameScene.AccessoryEnhance:
      case GameScene.Team:
      // PlayOff still displays the icon, but OnShoesIconClicked rejects PlayOff, so the icon only
      // displays there.
      case GameScene.PlayOff:
         break;
      // Returns before any data is stored, so SelectedUserPlayerData and the shoes fields stay
      // null from ResetData.
      default:
         Frame.SetActive( false );
         ShoesPosition.SetActive( false );
         WristBandPosition.SetActive( false );
         return;
      }

      // IconSet
      if( null != userPlayerData )
      {
         SelectedUserPlayerData = userPlayerData;

         // Shoes
         if( null != userPlayerData.shoes_data )
         {
            SelectedUserShoesData = userPlayerData.shoes_data;
            // Master shoes record looked up by the user's shoes_id; SetInventorySlot reads its
            // image, rarity and medal slot.
            SelectedMasterShoesData = DataBase.ManagerBase<DataBase.Shoes, DataBase.ShoesData>.Get( SelectedUserShoesData.shoes_id );

            if( null == InventorySlotShoes )
            {
               InventorySlotShoes = NGUITools.AddChild( ShoesPosition, InventorySlotPrefab );
            }
         }
         // Runs even when shoes_data is null. In that case InventorySlotShoes is still null and
         // SetInventorySlot returns at once, so no icon appears.
         SetInventorySlot( InventorySlotShoes, AccessoryType.Shoes );
      }
      else
      {
         Debug.Log( "UserPlayerDataが入っていません." );
      }
   }

   /// <summary>
   /// Reads the Selected*ShoesData fields rather than parameters, so it needs Setup to have filled
   /// them first. The accessory type only chooses which click handler the callback calls.
   /// </summary>
   public void SetInventorySlot( GameObject inventorySlotObject, AccessoryType SelectedAccessoryType )
   {
      if( null == inventorySlotObject )
      {
         return;
      }

      InventorySlot inventorySlot = inventorySlotObject.GetComponent<InventorySlot>();

      inventorySlot.SetIcon( InventoryIconManager.IconType.Shoes, SelectedMasterShoesData.image_id );
      inventorySlot.SetRarity( (InventorySlot.RarityType)SelectedMasterShoesData.rarity );
      inventorySlot.SetMedalSlot( SelectedMasterShoesData.medal_slot );
      inventorySlot.SetMedalCount( 0 );
      inventorySlot.SetMedalVisible( true );
      inventorySlot.SetEnhance( SelectedUserShoesData.enhance_count );

      inventorySlot.SetEquipIconFlag( false );
      // Forces a 75 by 75 slot regardless of the prefab's own size.
      inventorySlot.SetSlotSize( 75, 75 );

      // The lambda captures SelectedAccessoryType; both the Shoes and WristBand branches end in
      // OnShoesIconClicked.
      inventorySlot.SetCallBack( ( InventorySlot.CallbackParam param ) =>
         {
            switch( SelectedAccessoryType )
            {
            case AccessoryType.Shoes:
               OnShoesIconClicked();
               break;
            case AccessoryType.WristBand:
               OnWristBandIconClicked();
               break;
            default:
               break;
            }
         } );
   }

   /// <summary>
   /// Restores the frame and both positions to active, destroys the slot objects and clears the
   /// data references. It leaves PlayerAccessorySetInstance, the left button and the back-key
   /// callback untouched.
   /// </summary>
   public void ResetData()
   {
      Frame.SetActive( true );
      ShoesPosition.SetActive( true );
      WristBandPosition.SetActive( true );

      Destroy( InventorySlotShoes );
      Destroy( InventorySlotWristBand );

      InventorySlotShoes = null;
      InventorySlotWristBand = null;

      // 選手Data
      SelectedUserPlayerData = null;

      // Data
      SelectedUserShoesData = null;

      // Master
      SelectedMasterShoesData = null;
   }


   public void OnShoesIconClicked()
   {
      Debug.Log( "ShoesIcon was pushed." );

      // 既に開いていれば，そのプレハブは反応しないように
      if( null != PlayerAccessorySetInstance )
      {
         // After Destroy, Unity's overloaded null check treats the destroyed instance as null, so
         // a new prefab can open once the previous one has been closed.
         return;
      }

      // control on/off
      switch( Singleton<GameStateManager>.Instance.Scene )
      {
      // The current scene must be Inventory, AccessoryEnhance or Team.
      case GameScene.Inventory:
      case GameScene.AccessoryEnhance:
      case GameScene.Team:
         break;
      default:
         return;
      }

      // control on/off
      switch( Singleton<GameStateManager>.Instance.PrevScene )
      {
      // The previous scene must also be Inventory, AccessoryEnhance or Top. For example, Team
      // entered from Top passes, while Team entered from any other scene does nothing.
      case GameScene.Inventory:
      case GameScene.AccessoryEnhance:
      case GameScene.Top:
         break;
      default:
         return;
      }

      // 相手のプレイヤー画面の場合，何もしない
      if( false == InIsUser )
      {
         return;
      }

      // インスタンス生成
      PlayerAccessorySetInstance = Instantiate( PlayerAccessorySetPrefab ) as GameObject;

      // Setup
      PlayerAccessorySetInstance.GetComponent<PlayerAccessorySet>().Setup( SelectedUserPlayerData, SelectedUserShoesData, PlayerDetailInstance, Singleton<GameStateManager>.Instance.CallBackAndroidKey );

      // ボタンにコールバック登録
      if( null != LeftButton )
      {
         // NGUI's EventDelegate.Set replaces the button's existing onFinish delegates, so the left
         // button now only closes the selection prefab.
         EventDelegate.Set( LeftButton.onFinish, new EventDelegate.Callback( AccessorySetBackStep ) );
      }

      // 各画面のCallbackを変更
      Singleton<GameStateManager>.Instance.CallBackAndroidKey = () => AccessorySetBackStep();
   }

   public void OnWristBandIconClicked()
   {
      Debug.Log( "WristBandIcon was pushed." );

      // Shoes版と同じでいい
       OnShoesIconClicked();
   }

   /// <summary>
   /// When the prefab is open, this method destroys it and points the back key at BackCallback,
   /// while the left button keeps calling this method. On the next left-button press the instance
   /// reads as null, so that press only rebinds the button to BackCallback.
   /// </summary>
   public void AccessorySetBackStep()
   {
      // androidの戻るボタンに登録コールバック
      Singleton<GameStateManager>.Instance.CallBackAndroidKey = () => BackCallback();

      if( null != PlayerAccessorySetInstance )
      {
         // インスタンスを消す.
         Destroy( PlayerAccessorySetInstance );

         // backの登録し直し
         Singleton<GameStateManager>.Instance.CallBackAndroidKey = () => BackCallback();
      }
      else if( null != LeftButton )
      {
         EventDelegate.Set( LeftButton.onFinish, () => BackCallback() );
      }
   }

   private void BackCallback()
   {
      // Same team, inventory, enhance priority as in Setup; nothing happens if all three are null.
      if( null != TeamSceneInstance )
      {
         TeamSceneInstance.BackStep( true );
      }
      else if( null != InventorySceneInstance )
      {
         InventorySceneInstance.BackToInventoryFromPlayerDetail();
      }else if(null != AccessoryEnhanceScene )
      {
          AccessoryEnhanceScene.BackToFromPlayerDetail();
      }
   }


   /// <summary>
   /// Selects which icon handler a slot's callback invokes.
   /// </summary>
   public enum AccessoryType
   {
      Shoes,
      WristBand,
   }
};
