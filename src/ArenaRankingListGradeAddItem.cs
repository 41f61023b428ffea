/*
 * Fills one extra row under a grade's award list with either a single player award or up to eight
 * item and equipment cells. The owning list item clones this row, prepares its slots with
 * InitInventoryIcons or SetInventoryIcons, and then fills cells by index with InitializeItem or
 * InitializeInventory. InitializePlayer and the item methods switch PlayerObject and ItemObject
 * against each other, so a row shows one kind only.
 */
using UnityEngine;
using System.Collections;public class ArenaRankingListGradeAddItem : MonoBehaviour
{
	[SerializeField]
	private GameObject		PlayerObject;
	
	[SerializeField]
	private UILabel			PlayerExposition;
	
	[SerializeField]
	private UISprite		player;
	
	[SerializeField]
	private UISprite		Position;
	
	[SerializeField]
	private UISprite		Rarity;
	
	[SerializeField]
	private GameObject		ItemObject;
	
	[SerializeField]
	private UITexture[]		ItemSprite; 
	
	[SerializeField]
	private UILabel[]		CntLabel;
	
	[SerializeField]
	private UILabel[]		ItemEffectLabel;
	
	[SerializeField]
	private GameObject	InventorySlot;
	
	/// <summary>
	/// One slot per cell, indexed like ItemSprite; it stays null until InitInventoryIcons or
	/// SetInventoryIcons runs, and InitializeInventory indexes it directly.
	/// </summary>
	private InventorySlot[]	Slots;
	
	private readonly int ITEM_COUNT = 8;
	
	
	/// <summary>
	/// インベントリスロットアイコン初期化.
	/// </summary>
	public void InitInventoryIcons ()
	{
		Slots = new InventorySlot[ITEM_COUNT];
		
		// 汎用品8こアイコン作成
		for( int i = 0; i < ITEM_COUNT; ++i )
		{
			// The slot is parented under the cell's sprite object and given a fixed name, so
			// SetInventoryIcons can find it again in a cloned row; it starts hidden.
			var obj = NGUITools. AddChild( ItemSprite[ i ].gameObject, InventorySlot ) ;
			obj.name = "InventoryItem";
			InventorySlot slot = obj.GetComponent<InventorySlot>();
			slot.SetSlotSize(63, 63);
			slot.SetSlotPos(0, 0);
			slot.SetFrameVisible(false);
			slot.SetVisible(false);
			slot.SetDisable(false);
			slot.SetButtonScale(false);
			
			Slots[i] = slot;
		}
	}
	
	
	/// <summary>
	/// インベントリスロットアイコン更新設定.
	/// </summary>
	public void SetInventoryIcons ()
	{
		Slots = new InventorySlot[ITEM_COUNT];
		
		// 汎用品8こアイコン作成
		for( int i = 0; i < ITEM_COUNT; ++i )
		{
			// Used on rows cloned from one that already has slots: the clone carries them, so they
			// are looked up by name rather than added again. Hiding them clears equipment left
			// from the source row.
			GameObject obj = ItemSprite[i].transform.Find ("InventoryItem").gameObject;
			InventorySlot slot = obj.GetComponent<InventorySlot>();
			slot.SetFrameVisible(false);
			slot.SetVisible(false);
			
			Slots[i] = slot;
		}
	}
	
	public void InitializePlayer(int _playerId , int _cnt)
	{
		PlayerObject.SetActive( true );
		ItemObject.SetActive( false );
		
		player.spriteName = "item_icon00_player_2";
		
		DataBase.PlayerData tmpPlayerData = DataBase.Players.Get( _playerId );
		DataBase.RarityData tmpRarityData = DataBase.Rarities.Get( tmpPlayerData.rarity_id );
		
		Rarity.color      = PlayerDataUtility.GetPlayerRarityColor( tmpPlayerData.player_id );
		// Width grows 21 units per rarity step, e.g. rarity 3 gives a 63 by 21 sprite.
		Rarity.SetDimensions( 21 * tmpRarityData.rarity, 21);
		Position.spriteName = PlayerDataUtility.GetPositionIconName( tmpPlayerData.position_id_main );
		PlayerExposition.text =  DataBase.PlayerNames.ChangeFromPlayerId( tmpPlayerData.player_id );
		PlayerExposition.text += string.Format(DataBase.TextResources.Change("COMMON_PLAYERS_SEASON"), tmpPlayerData.season );
		// 1個以上持っている場合所持数を描画
		if ( 1 < _cnt ) {
			PlayerExposition.text += string.Format(DataBase.TextResources.Change("COMMON_ITEM_NUMBER"),string.Empty, _cnt.ToString() );
		}
	}
	
	/// <summary>
	/// Clears cells carried over from a cloned row. Sprites are disabled only above _itemCount, so
	/// with 0 cell 0 keeps its sprite for the caller's next Initialize call, while every count and
	/// effect label is disabled.
	/// </summary>
	public void NotActiveItems(int _itemCount)
	{
		for (int i = 0; i < ItemSprite.Length; i++) {
			if(_itemCount < i){
				ItemSprite[i].enabled = false;
			}
			CntLabel[i].enabled = false;
			ItemEffectLabel[i].enabled  = false;
		}
	}
	
	/// <summary>
	/// When the ITEM_ICON_CHANGE constant is "0" the item's own icon is used; otherwise Exp and
	/// Recovery_Energy items get a fixed icon plus a label with their effect value, and other
	/// effects fall back to the item's own icon.
	/// </summary>
	public void InitializeItem(ArenaRanking.AwardData _data , int _itemCount)
	{
		ItemObject.SetActive( true );
		PlayerObject.SetActive( false );
		
		ItemSprite[_itemCount].enabled = true;
		CntLabel[_itemCount].enabled = true;
		
		DataBase.ItemData tmpItemData = DataBase.Items.Get( _data.item_id );
		
		CntLabel[_itemCount].text = string.Format(DataBase.TextResources.Change("COMMON_ITEM_NUMBER"),string.Empty,  _data.count.ToString());
		
		string strConst = DataBase.GameConstants.Get ("ITEM_ICON_CHANGE").stringValue;
		if( "0" == strConst ) {
			ItemUtility.UpdateItemIcon(ItemSprite[_itemCount], DataBase.Items.Get( _data.item_id ).icon);
			ItemEffectLabel[_itemCount].enabled = false;
		} else {
			switch( tmpItemData.effect_id ) {
			case	ItemUtility.ActEffectId.Exp:					// 管理画面でEXPで絞り込んだ場合
				ItemUtility.UpdateItemIcon(ItemSprite[_itemCount], "item_icon12_exp0");
				ItemEffectLabel[_itemCount].enabled = true;
				ItemEffectLabel[_itemCount].text = string.Format(DataBase.TextResources.Change("COMMON_COUNT_PLUS"),tmpItemData.effect_value);
				break;
			case	ItemUtility.ActEffectId.Recovery_Energy:		// 管理画面でビタミンで絞り込んだ場合
				ItemUtility.UpdateItemIcon(ItemSprite[_itemCount], "item_icon13_lv0");
				ItemEffectLabel[_itemCount].enabled = true;
				ItemEffectLabel[_itemCount].text = string.Format(DataBase.TextResources.Change("COMMON_COUNT_PLUS"),tmpItemData.effect_value);
				break;
			default:
				ItemUtility.UpdateItemIcon(ItemSprite[_itemCount], DataBase.Items.Get( _data.item_id ).icon);
				ItemEffectLabel[_itemCount].enabled = false;
				break;
			}
		}
	}
	
	/// <summary>
	/// Equipment is drawn by the cell's child slot, so the cell texture is disabled. A missing shoe
	/// or spray record, or any other category, only logs and leaves the slot hidden.
	/// </summary>
	public void InitializeInventory(ArenaRanking.AwardData _data , int _itemCount)
	{
		ItemObject.SetActive(true);
		PlayerObject.SetActive(false);
		
		ItemSprite[_itemCount].enabled = false; 
		CntLabel[_itemCount].enabled = true;
			
		CntLabel[_itemCount].text = string.Format(DataBase.TextResources.Change("COMMON_ITEM_NUMBER"), string.Empty, _data.count.ToString());
		
		switch(_data.inventory_category_id)
		{
		case 1: // 装備：シューズ
			DataBase.ShoesData shoesData = DataBase.Shoes.Get( _data.inventory_value_id );
			if( shoesData == null ) {
				Debug.LogWarning( "<color=yellow>該当するシューズデータが存在しない。（inventory_value_id : " + _data.inventory_value_id + "）</color>" );
				break;
			}
			
			Slots[_itemCount].SetIcon( InventoryIconManager.IconType.Shoes, shoesData.image_id);
			Slots[_itemCount].SetRarity( (InventorySlot.RarityType)shoesData.rarity );
			Slots[_itemCount].SetFrameVisible( true ) ;
			Slots[_itemCount].SetVisible( true ) ;
			break;
		
		case 2: // 装備：スプレー
			DataBase.SprayData sprayData = DataBase.Sprays.Get( _data.inventory_value_id );
			if( sprayData == null ) {
				Debug.LogWarning( "<color=yellow>該当するスプレーデータが存在しない。（inventory_value_id : " + _data.inventory_value_id + "）</color>" );
				break;
			}
			
			int sprayIconNo;
			// The icon number is stored as text; text that does not parse falls back to icon 0.
			if( int.TryParse( sprayData.icon_file, out sprayIconNo ) == false ) {
				sprayIconNo = 0;
			}

			Slots[_itemCount].SetIcon( InventoryIconManager.IconType.Spray, sprayIconNo);
			Slots[_itemCount].SetRarity( (InventorySlot.RarityType)sprayData.rarity );
			Slots[_itemCount].SetFrameVisible( true ) ;
			Slots[_itemCount].SetVisible( true ) ;
			break;
		default :
			Debug.Log("<color=red>装備品カテゴリが存在しません(" + _data.inventory_category_id + ")</color>");
			break;
		}
	}
}
