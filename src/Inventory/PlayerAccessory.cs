/*
 * Fills a detail panel for one accessory from an InventoryData and handles the panel's buttons.
 * Setup must run first: it stores the data, parent object and back-key callback that the click
 * handlers read later. It also builds the medal slot, writes rarity, name, up to two rise values,
 * skill and position icons, and configures the large icon. The shared IsClickButton flag makes a
 * handler return early while it is set. Equipping sends a message whose success handler reloads
 * the player list from the server and then asks the parent's PlayerAccessorySet to go back to the
 * list, while OnClose restores the saved back-key callback and destroys the panel.
 */
using UnityEngine;
using System;
using System.Reflection;
using Network;
using DataBase;

namespace Inventory
{
	public class PlayerAccessory : MonoBehaviour
	{
		[SerializeField] GameObject InventryMedalSlotContainer;	//メダルスロットを格納するスロット
		[SerializeField] GameObject MedalSlotPrefab;	//メダルスロットのプレハブ
		GameObject MedalSlot;							//生成したメダルスロット
		MedalSlot MedalSlotScript;
		GameObject MedalInformationContainer;			//生成したメダル情報ウィンドウの格納コンテナ
		[SerializeField] GameObject MedalInformationWindowPrefab;	//生成したメダル情報ウィンドウのプレハブ
		GameObject MedalInformationWindow;				//生成したメダル情報ウィンドウ

		[SerializeField] UISprite AccessoryInformationGroup;
		[SerializeField] UILabel Rarity;				//レアリティ
		[SerializeField] UILabel AccessoryName;			//名前
		[SerializeField] UILabel RiseParameter1;		//上昇値種類1
		[SerializeField] UILabel RiseValue1;			//上昇値1
		[SerializeField] UILabel RiseParameter2;		//上昇値種類2
		[SerializeField] UILabel RiseValue2;			//上昇値2
		[SerializeField] GameObject UpgradeConditionButton;	//強化条件ボタン
		[SerializeField] UILabel AccessorySkill;		//スキル
		[SerializeField] UISprite[] PositionIconGroup;	//ポジションアイコンスプライト
		[SerializeField] InventorySlot AccessorySlot;	//アクセサリーアイコン

		private bool IsClickButton;						//ボタン連打防止フラグ

		private InventoryData ItemData;						//インベントリの選択データ
		private GameObject ParentObject;				//共通化されている親オブジェクト
		[SerializeField] GameObject SellWindow;			//売却ウィンドウ

		[SerializeField] GameObject AccessoryUpgradeConditionWindowPrefab;	//強化条件ウィンドウプレハブ
		private GameObject AccessoryUpgradeConditionWindow;	//強化条件ウィンドウ

		private PlayerDetail PlayerDetailInstance;
		/// <summary>
		/// Back-key handler that was active before this panel opened; OnClose puts it back only
		/// when it is non-null.
		/// </summary>
		private System.Action AndroidBackKeyCallback;

		public void Setup( InventoryData _data, GameObject _parentObject, PlayerDetail playerDetail, System.Action _androidBackKeyCallBack = null )
		{
			this.ParentObject = _parentObject;
			this.IsClickButton = false;
			this.ItemData = _data;
			this.PlayerDetailInstance = playerDetail;
			this.AndroidBackKeyCallback = _androidBackKeyCallBack;

			//メダルスロットを生成
			this.MedalSlot = NGUITools.AddChild( InventryMedalSlotContainer, MedalSlotPrefab );
			this.MedalSlot.transform.localPosition = new Vector3( -131.0f, -30.0f, 0.0f );
			this.MedalSlotScript = this.MedalSlot.GetComponent<MedalSlot>();
			this.MedalSlotScript.SetUp( _data );
			// The medal slot and the large icon both lead to the same medal information window
			// through OnclickAccessoryIcon.
			this.MedalSlotScript.SetCallBack( new EventDelegate( this.OnclickAccessoryIcon ) );
			// The container comes from the medal slot, so the information window is created and
			// anchored under the slot rather than under this panel.
			this.MedalInformationContainer = this.MedalSlotScript.GetMedalInformationContainer();

			//レアリティを設定
			this.Rarity.text = TextResources.Change( "COMMON_STAR_NUMBER", _data.Rarity );

			//アクセサリー名称を設定
			this.AccessoryName.text = ShoesNames.Change( _data.ShoesId );

			//アクセサリー名称欄の長さを調整
			var accessoryNameMaxWidth = this.AccessoryInformationGroup.width - this.Rarity.width;
			// The name may use only the width left beside the rarity label: a 400-wide group with
			// a 100-wide rarity label allows 300, so a 350-wide name is set to shrink into 300.
			// Shorter names keep their own width.
			if( accessoryNameMaxWidth < this.AccessoryName.width )
			{
				this.AccessoryName.overflowMethod = UILabel.Overflow.ShrinkContent;
				this.AccessoryName.width = accessoryNameMaxWidth;
			}

			//上昇値1
			if ( Enum.IsDefined( typeof(ParamType), _data.RiseType1 ) && _data.RiseType1 != 0 )
			{
				this.RiseParameter1.text = PlayerDataUtility.AbilityParameterName( _data.RiseType1 );
				// The shown value includes the bottom-up bonus once EnhanceCount reaches
				// RiseBottomupEnhanceCount1; see CalculateRiseParameter.
				var Amount = this.CalculateRiseParameter( _data.RiseInitValue1, _data.RiseScaleValue1, _data.RiseBottomupEnhanceCount1, _data.RiseBottomupValue1, _data.EnhanceCount );
				this.RiseValue1.text = "+" + Amount.ToString();
			}
			else
			{
				// Reached when RiseType1 is 0 or not a defined ParamType; both labels of this line
				// are hidden.
				this.RiseParameter1.enabled = false;
				this.RiseValue1.enabled = false;
			}

			//上昇値2
			if ( Enum.IsDefined( typeof(ParamType), _data.RiseType2 ) && _data.RiseType2 != 0 )
			{
				this.RiseParameter2.text = PlayerDataUtility.AbilityParameterName( _data.RiseType2 );
				var Amount = this.CalculateRiseParameter( _data.RiseInitValue2, _data.RiseScaleValue2, _data.RiseBottomupEnhanceCount2, _data.RiseBottomupValue2, _data.EnhanceCount );
				this.RiseValue2.text = "+" + Amount.ToString();
			}
			else
			{
				// Same rule as the first line, applied to RiseType2.
				this.RiseParameter2.enabled = false;
				this.RiseValue2.enabled = false;
			}

			//強化条件が無い場合は強化条件ボタンを非表示にしておく。
			if( _data.RiseBottomupEnhanceCount1 == 0 && _data.RiseBottomupValue2 == 0 && _data.SkillUpgradeEnhanceCount == 0 )
			{
				// The button is hidden only when RiseBottomupEnhanceCount1, RiseBottomupValue2 and
				// SkillUpgradeEnhanceCount are all 0; any nonzero one leaves it as the prefab has
				// it.
				this.UpgradeConditionButton.SetActive( false );
			}

			//スキル表示
			var skillId = this.GetValidAccessorySkillId( _data );
			// A skill id of 0 means no skill, so the COMMON_NO_DATA text is shown instead of a
			// name.
			this.AccessorySkill.text = skillId != 0 ? SkillNames.Change( skillId ) : TextResources.Change( "COMMON_NO_DATA" );


			//ポジション設定
			int Count = 0;
			// Icons are packed from index 0 in the fixed order center, power forward, point guard,
			// small forward, shooting guard. An item for power forward and small forward uses
			// indexes 0 and 1. PositionIconGroup needs at least as many entries as there are set
			// flags.
			if ( _data.IsEquipCenter )
			{
				this.PositionIconGroup[Count].enabled = true;
				this.PositionIconGroup[Count].spriteName = PlayerDataUtility.GetPositionIconName( ( int )Position.Center );
				Count++;
			}
			if ( _data.IsEquipPowerForward )
			{
				this.PositionIconGroup[Count].enabled = true;
				this.PositionIconGroup[Count].spriteName = PlayerDataUtility.GetPositionIconName( ( int )Position.PowerForward );
				Count++;
			}
			if ( _data.IsEquipPointGuard )
			{
				this.PositionIconGroup[Count].enabled = true;
				this.PositionIconGroup[Count].spriteName = PlayerDataUtility.GetPositionIconName( ( int )Position.PointGuard );
				Count++;
			}
			if ( _data.IsEquipSmallForward )
			{
				this.PositionIconGroup[Count].enabled = true;
				this.PositionIconGroup[Count].spriteName = PlayerDataUtility.GetPositionIconName( ( int )Position.SmallForward );
				Count++;
			}
			if ( _data.IsEquipShootingGuard )
			{
				this.PositionIconGroup[Count].enabled = true;
				this.PositionIconGroup[Count].spriteName = PlayerDataUtility.GetPositionIconName( ( int )Position.ShootingGuard );
				Count++;
			}
			// Every icon past the last one used is disabled, so only the item's own positions
			// show.
			for ( int i = Count; i < this.PositionIconGroup.Length; i++ )
			{
				this.PositionIconGroup[i].enabled = false;
			}

			//スロットの各ウィジットを設定

			// アイコン設定
			var icon = this.AccessorySlot;
			// Types other than these three leave the icon unset.
			switch( _data.Type )
			{
			case DataType.Accessory:	icon.SetIcon( InventoryIconManager.IconType.Shoes,	_data.ImageID );	break;
			case DataType.Material:		icon.SetIcon( InventoryIconManager.IconType.Spray,	_data.ImageID );	break;
			case DataType.Medal:		icon.SetIcon( InventoryIconManager.IconType.Medal,	_data.ImageID );	break;
			}

			// パラメータ設定
			icon.SetButtonScale( false );
			// Rarity is cast directly, so its integer value picks the RarityType member.
			icon.SetRarity( ( InventorySlot.RarityType )_data.Rarity );
			icon.SetMedalSlot( _data.MedalSlot );
			icon.SetMedalCount( 0 );
			// Unlike the list row, this large icon keeps its medal display hidden.
			icon.SetMedalVisible( false );
			icon.SetEnhance( _data.EnhanceCount );
			icon.SetCountValue( _data.Amount );
			// A nonzero EquipPlayerId marks the item as equipped.
			icon.SetEquipIconFlag( _data.EquipPlayerId != 0 );
			icon.SetSlotSize( 198, 198 );
			icon.SetCallBack( delegate( InventorySlot.CallbackParam param )
							 {
								// Opens the window only when it doesn't exist yet or is hidden, so
								// a tap while it is shown does nothing.
								if ( null == this.MedalInformationWindow )
								{
									this.OnclickAccessoryIcon();
								}
								else if ( !this.MedalInformationWindow.activeSelf )
								{
									this.OnclickAccessoryIcon();
								}
							} );
		}

		/// <summary>
		/// 表示を破棄する。
		/// </summary>
		public void OnClose()
		{
			// Hands the back key back to the handler saved in Setup before destroying the panel;
			// with none saved, the global callback is left as it is.
			if( AndroidBackKeyCallback != null )
			{
				GameStateManager.Instance.CallBackAndroidKey = AndroidBackKeyCallback;
			}

			DestroyObject( gameObject );
		}

		//--------------------------
		// 装備変更メッセージ
		public void ShoesEquip( int _userPlayerId, long _userShoesId, bool _equipFlg )
		{
			//サーバ送信
			MessageAccessoryShoesEquip msg = new MessageAccessoryShoesEquip( ( ( Network.Message result ) => { return SucceededAccessoryShoesEquip( result as MessageAccessoryShoesEquip ); } ) );
			// The message's completion lambda passes the response on to
			// SucceededAccessoryShoesEquip.
			msg.UserPlayerId = _userPlayerId;
			msg.UserShoesId = _userShoesId;
			msg.EquipFlg = _equipFlg;
			msg.Send();
		}

		//正常通信
		private bool SucceededAccessoryShoesEquip( MessageAccessoryShoesEquip _response )
		{
			// The parent goes back to the list only after GetServer calls back, whatever its bool
			// result.
			GameStateManager.Instance.UserPlayers.GetServer( ( bool param ) => { this.ShoesEquipCallback(); }, true );
			return true;
		}

		private void ShoesEquipCallback()
		{
			// ParentObject must carry a PlayerAccessorySet component.
			this.ParentObject.GetComponent<PlayerAccessorySet>().BackDetailToList();
		}

		//装備するボタン
		public void OnClickEquipButton()
		{
			if ( this.IsClickButton == true )
			{
				return;
			}
			this.IsClickButton = true;
			Debug.Log( "装備ボタンを押した" );
			// Equips this item to the player id stored in its inventory data; true selects
			// equipping.
			this.ShoesEquip( this.ItemData.UserPlayerId, this.ItemData.UserShoesId, true );
			this.IsClickButton = false;
		}

		//キャンセルボタン
		public void OnClickCancelButton()
		{
			if ( this.IsClickButton == true )
			{
				return;
			}
			this.IsClickButton = true;
			Debug.Log( "キャンセルボタンを押した" );
			this.IsClickButton = false;
			// Closes the whole panel through OnClose, which also restores the back key.
			this.Destoroy();
		}

		//アクセサリーアイコンが押された
		public void OnclickAccessoryIcon()
		{
			if ( this.IsClickButton == true )
			{
				return;
			}

			// An item without medal slots can't show medal information: the icon is disabled, the
			// medal slot's tap sound is turned off, and no window opens.
			if( 0 == this.ItemData.MedalSlot )
			{
				this.AccessorySlot.SetDisable( true );
				this.MedalSlotScript.SetTapSound( false );
				return;
			}

			this.IsClickButton = true;
			if ( null == this.MedalInformationWindow )
			{
				// Created on the first tap and reused afterwards; later taps only reactivate it
				// and fill it again.
				this.MedalInformationWindow = NGUITools.AddChild( this.MedalInformationContainer, this.MedalInformationWindowPrefab );
			}
			this.MedalInformationWindow.SetActive( true );
			// Re-anchored and set up again with the current data each time it opens.
			this.MedalInformationWindow.GetComponent<UIAnchor>().container = this.MedalInformationContainer;
			this.MedalInformationWindow.GetComponent<MedalInformationWindow>().Setup( this.ItemData );
			// Raises the window's widget depth by 100 so it draws above this panel.
			NGUITools.AdjustDepth( this.MedalInformationWindow.gameObject, 100 );
			this.IsClickButton = false;
		}

		//強化条件詳細を見るボタンが押された
		public void OnclickAccessoryUpgradeConditionWindow()
		{
			if ( this.IsClickButton == true )
			{
				return;
			}
			this.IsClickButton = true;

			if ( null == this.AccessoryUpgradeConditionWindow )
			{
				// Instantiated once without a parent and kept for later presses. Its Setup
				// receives the current back-key handler before the global one is replaced with the
				// window's close method. Swapping these steps would hand the window its own close
				// call as the handler to restore.
				this.AccessoryUpgradeConditionWindow = Instantiate( this.AccessoryUpgradeConditionWindowPrefab ) as GameObject;
			}

			//強化条件ウィンドウControllerスクリプト取得
			var accessoryUpgradeConditionWindowScript = this.AccessoryUpgradeConditionWindow.GetComponent<AccessoryUpgradeConditionWindow>();

			//強化条件ウィンドウController初期化
			accessoryUpgradeConditionWindowScript.Setup( this.ItemData, GameStateManager.Instance.CallBackAndroidKey );

			//端末の戻るボタン処理を置き換えて、強化条件ウィンドウを閉じるメソッド呼ぶ様に変更。
			GameStateManager.Instance.CallBackAndroidKey = () => accessoryUpgradeConditionWindowScript.OnCloseAccessoryUpgradeConditionWindow();

			this.IsClickButton = false;
		}


		/// <summary>
		/// 上昇値を計算する。
		/// </summary>
		/// <description>
		/// 上昇値 = 初期値 + 成長値 × 強化値
		/// 底上げ強化値に到達している場合…　上昇値 = 初期値 + 成長値 × 強化値 + 底上げ値
		/// </description>
		/// <param name="RiseInitValue"></param>	初期値
		/// <param name="RiseScaleValue"></param>	成長値
		/// <param name="RiseBottomupEnhanceCount"></param>	底上げ強化値
		/// <param name="RiseBottomupValue"></param>	底上げ値
		/// <param name="EnhanceCount"></param>		強化値
		/// <returns></returns>
		private int CalculateRiseParameter( int RiseInitValue, int RiseScaleValue, int RiseBottomupEnhanceCount, int RiseBottomupValue, int EnhanceCount )
		{
			// With init 10, scale 2 and enhance 5 the value is 20. With a bottom-up count of 5 and
			// value 7 the bonus applies because 5 <= 5, giving 27, while enhance 4 gives 18 with
			// no bonus. A bottom-up count of 0 turns the bonus off.
			var RiseValue = RiseInitValue + RiseScaleValue * EnhanceCount;

			//底上げ強化値が0でなく且つ、強化値が底上げ強化値以上の場合のみ加算
			if ( RiseBottomupEnhanceCount != 0 && RiseBottomupEnhanceCount <= EnhanceCount )
			{
				RiseValue += RiseBottomupValue;
			}

			return RiseValue;
		}

		/// <summary>
		/// 有効なアクセサリースキルIDを取得する。
		/// </summary>
		/// <returns>スキルID</returns>
		/// <param name="_data">インベントリーデータ</param>
		private int GetValidAccessorySkillId( InventoryData _data )
		{
			// A SkillUpgradeEnhanceCount of 0 always yields the initial skill. Otherwise the
			// upgrade applies from that enhance level on: with 3, enhance 2 gives SkillIdInit and
			// enhance 3 gives SkillIdUpgrade.
			if( _data.SkillUpgradeEnhanceCount == 0 || _data.EnhanceCount < _data.SkillUpgradeEnhanceCount )
			{
				return _data.SkillIdInit;
			}
			else
			{
				return _data.SkillIdUpgrade;
			}
		}


		// detail close button,destory
		private void Destoroy()
		{
			// Close-button path; it does the same as OnClose.
			this.OnClose();
		}
	}
}
