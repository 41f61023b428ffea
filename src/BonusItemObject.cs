/*
 * Fills one reward slot in one of three ways: a database item with its icon, a fixed player icon,
 * or an inventory slot for shoes or sprays. The first two show the sprite and hide the
 * InventorySlot, and the inventory route does the reverse, so each call leaves one of the two
 * visible. Every path rewrites the count label with the COMMON_COUNT text format.
 */
using UnityEngine;

public class BonusItemObject : MonoBehaviour
{
	//============================
	// メンバ変数
	//============================
	[SerializeField] private UITexture		mItemSprite;		// アイテム画像
	[SerializeField] private UILabel		mItemEffectValueLabel;		// アイテムの効果値	※現状exp用のみ
	[SerializeField] private UILabel		mItemCountLabel;	// アイテムの個数
	[SerializeField] private InventorySlot InventorySlot;//インベントリアイテム表示枠


	// 初期化
	public void SetupItem(int itemId, int getCount)
	{
		mItemSprite.gameObject.SetActive(true);//念のためにセットアップ時に必ず有効化し、
		// The disabled state is cleared here because InventoryItem sets it to true on the same
		// slot.
		InventorySlot.SetDisable(false);
		InventorySlot.gameObject.SetActive(false);//念のために切っておく

		DataBase.ItemData itemData = DataBase.Items.Get(itemId);
		mItemCountLabel.text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_COUNT"), getCount);

		// The server constant picks the icon style, and any value other than "0" takes the
		// effect-based branch below.
		string useFlag = DataBase.GameConstants.Get( "ITEM_ICON_CHANGE" ).stringValue;//サーバーからアイコンを変更するか取得

		if( useFlag == "0")															//0ならいつものアイコン
		{
			// スプライト関連の初期化
			ItemUtility.UpdateItemIcon(mItemSprite, DataBase.Items.Get(itemId).icon);
			mItemEffectValueLabel.enabled = false;
		}
		else																//1なら経験値・ランクアップアイテムのみ
		{
			// Effect ids 60 and 70 replace the item's own icon with a generic one and show
			// effect_value through the COMMON_COUNT_PLUS format. Any other effect id falls back to
			// the item's icon and hides the value label.
			switch (itemData.effect_id)
			{
				// UP
				case 60 : 
					ItemUtility.UpdateItemIcon(mItemSprite, "item_icon12_exp0");
					mItemEffectValueLabel.enabled = true;
					mItemEffectValueLabel.text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_COUNT_PLUS"), itemData.effect_value);
					break;
				// UP
				case 70 : 
					ItemUtility.UpdateItemIcon(mItemSprite, "item_icon13_lv0");
					mItemEffectValueLabel.enabled = true;
					mItemEffectValueLabel.text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_COUNT_PLUS"), itemData.effect_value);
					break;
				default:
					ItemUtility.UpdateItemIcon(mItemSprite, DataBase.Items.Get(itemId).icon);
					mItemEffectValueLabel.enabled = false;
					break;

			}
		}
	}

	public void PlayerItem(int playerId, int getCount)
	{
		mItemSprite.gameObject.SetActive(true);//念のためにセットアップ時に必ず有効化し、
		InventorySlot.SetDisable(false);
		InventorySlot.gameObject.SetActive(false);//念のために切っておく

		// Every player reward shows the same fixed icon with the effect label hidden, so only the
		// count differs.
		ItemUtility.UpdateItemIcon(mItemSprite, "item_icon00_player_2");
		mItemEffectValueLabel.enabled = false;
		mItemCountLabel.text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_COUNT"), getCount);
	}

	public void InventoryItem( int InventoryCategoryId, int InventoryValueId, int getCount)
	{
		mItemSprite.gameObject.SetActive(false);
		InventorySlot.gameObject.SetActive(true);

		
		// Category 1 reads the shoes table and 2 reads the sprays table. Any other category leaves
		// the slot visible but unset, and only the count label is updated.
		switch( InventoryCategoryId)
		{
			case 1:
			{
				DataBase.ShoesData data =  DataBase.Shoes.Get(InventoryValueId);

				InventorySlot.SetIcon(InventoryIconManager.IconType.Shoes, data.image_id );
				InventorySlot.SetRarity( (InventorySlot.RarityType)data.rarity);
				InventorySlot.SetMedalSlot(data.medal_slot);
				InventorySlot.SetMedalCount(0);
				InventorySlot.SetMedalVisible(false);
				InventorySlot.SetEquipIconFlag(false);
				InventorySlot.SetSlotSize(100,100);
				// Clearing the callback keeps a reward slot from acting as an interactive
				// inventory slot.
				InventorySlot.SetCallBack(null);
				InventorySlot.SetDisable(true);
			}
				break;
			case 2:
			{
				DataBase.SprayData data = DataBase.Sprays.Get(InventoryValueId);

				int image_id;
				// A non-numeric icon_file falls back to image 0, so "15" gives 15 and "abc" gives
				// 0.
				if(int.TryParse( data.icon_file, out image_id) == false)
					image_id = 0;

				InventorySlot.SetIcon(InventoryIconManager.IconType.Spray, image_id );
				InventorySlot.SetRarity( (InventorySlot.RarityType)data.rarity);
				InventorySlot.SetMedalSlot(0);
				InventorySlot.SetMedalCount(0);
				InventorySlot.SetMedalVisible(false);
				InventorySlot.SetEnhance(0);
				InventorySlot.SetSlotSize(100,100);
				InventorySlot.SetDisable(true);
			}
			break;
		}
		mItemCountLabel.text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_COUNT"), getCount);

	}

}
