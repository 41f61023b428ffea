/*
 * Fills one extra award row shown under an arena ranking award entry, as either a player card or
 * up to eight item cells. InitInventoryIcons or SetInventoryIcons must run before
 * InitializeInventory, because they fill the Slots array it writes to. The first attaches new slot
 * objects under each item sprite. The second reuses slot children named InventoryItem that already
 * sit on a copied row. NotActiveItems clears a copied row before InitializeItem or
 * InitializeInventory write one cell at a given index.
 */
using UnityEngine;
using DataBase;

public class ArenaRankingListAwardAddItem : MonoBehaviour
{
	[SerializeField]	private GameObject PlayerObject;
	[SerializeField]	private UILabel PlayerExposition;
	[SerializeField]	private UISprite player;
	[SerializeField]	private UISprite Position;
	[SerializeField]	private UISprite Rarity;
	[SerializeField]	private GameObject ItemObject;
	[SerializeField]	private UITexture[] ItemSprite;
	[SerializeField]	private UILabel[] CntLabel;
	[SerializeField]	private UILabel[] ItemEffectLabel;
	[SerializeField]	private GameObject InventorySlot; 	//!< インベントリスロットのプレハブ

	//!< インベントリスロット
	private InventorySlot[] Slots = null;

	/// <summary>
	/// Number of item cells per row. ItemSprite, CntLabel and ItemEffectLabel are indexed up to
	/// this, so each needs at least eight entries.
	/// </summary>
	private readonly int ITEM_COUNT = 8;

	public void InitInventoryIcons ()
	{
		Slots = new InventorySlot[ITEM_COUNT];

		for (int i = 0; i < ITEM_COUNT; i++)
		{
			// Each slot is parented under its item sprite and given this name so that
			// SetInventoryIcons can find it by name on a copy of this row.
			GameObject slot = NGUITools.AddChild (ItemSprite[i].gameObject, this.InventorySlot);
			slot.name = "InventoryItem";

			InventorySlot inventory = slot.GetComponent<InventorySlot>();

			inventory.SetSlotSize ( 63, 63 );
			inventory.SetSlotPos ( 0, 0 );
			inventory.SetFrameVisible ( false );
			inventory.SetVisible ( false );
			inventory.SetDisable ( false );
			inventory.SetButtonScale ( false );

			this.Slots[i] = inventory;
		}
	}

	public void SetInventoryIcons ()
	{
		Slots = new InventorySlot[ITEM_COUNT];

		for (int i = 0; i < ITEM_COUNT; i++)
		{
			// Expects the InventoryItem child made by InitInventoryIcons on the object this row
			// was copied from. Its size and position settings come along with the copy, so only
			// frame and visibility are reset here.
			GameObject slot = ItemSprite[i].transform.Find ("InventoryItem").gameObject;

			InventorySlot inventory = slot.GetComponent<InventorySlot>();

			inventory.SetFrameVisible ( false );
			inventory.SetVisible ( false );

			this.Slots[i] = inventory;
		}
	}

	public void InitializePlayer(int _playerId, int _cnt)
	{
		PlayerObject.SetActive(true);
		ItemObject.SetActive(false);

		player.spriteName = "item_icon00_player_2";
		PlayerData players = Players.Get(_playerId);
		
		RarityData rarity =  Rarities.Get(players.rarity_id);
		Rarity.color = PlayerDataUtility.GetPlayerRarityColor(players.player_id);
		// The bar width scales with rarity out of 8 in integer math: a rarity of 5 gives 168*5/8 =
		// 105 pixels, and 8 gives the full 168.
		Rarity.SetDimensions(168 * rarity.rarity / 8, 21);
		 
		Position.spriteName = PlayerDataUtility.GetPositionIconName (players.position_id_main);
		
		PlayerExposition.text = PlayerNames.ChangeFromPlayerId (players.player_id);
        PlayerExposition.text += string.Format(
            TextDataManagerBase<TextResources>.Change("COMMON_PLAYERS_SEASON"),
            players.season
        );
		// The count suffix is added only for more than one copy, so a count of 1 shows just the
		// name and season.
		if (1 < _cnt) 
		{
			PlayerExposition.text += string.Format (TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), string.Empty, _cnt.ToString());
		}

	}

	public void NotActiveItems(int _itemCount)
	{
		for (int i = 0; i < ItemSprite.Length; i++) 
		{

			// Only sprites above the given index are hidden. With 0, sprites 1 to 7 are hidden and
			// sprite 0 keeps its state for the cell about to be filled. Count and effect labels
			// are hidden at every index.
			if (_itemCount < i) 
			{
				ItemSprite [i].enabled = false;
			}
			CntLabel [i].enabled = false;
			ItemEffectLabel [i].enabled = false;
		}
	}

	public void InitializeItem(ArenaRanking.AwardData _data, int _itemCount)
	{
		ItemObject.SetActive(true);
		PlayerObject.SetActive(false);

		ItemSprite [_itemCount].enabled = true;
		CntLabel [_itemCount].enabled = true;
		
		//!< アイテム
		ItemData itemData = Items.Get(_data.item_id);

		CntLabel [_itemCount].text = string.Format (TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), string.Empty, _data.count.ToString());

		// An ITEM_ICON_CHANGE value of "0" always shows the item's own icon. Any other value swaps
		// in fixed icons plus a plus-value label for effect ids 60 and 70, and other effects keep
		// the item's icon.
		string iconchange = GameConstants.Get ("ITEM_ICON_CHANGE").stringValue;
		if(iconchange == "0")
		{
            ItemUtility.UpdateItemIcon (ItemSprite [_itemCount], Items.Get (_data.item_id).icon);
			ItemEffectLabel [_itemCount].enabled = false;
		}
		else
		{

			switch (itemData.effect_id) 
			{

			case 60:
                ItemUtility.UpdateItemIcon(ItemSprite[_itemCount], "item_icon12_exp0");
				ItemEffectLabel [_itemCount].enabled = true;
				ItemEffectLabel[_itemCount].text = string.Format(TextDataManagerBase<TextResources>.Change("COMMON_COUNT_PLUS"), itemData.effect_value);
				break;

			case 70:
                ItemUtility.UpdateItemIcon(ItemSprite[_itemCount], "item_icon13_lv0");
                ItemEffectLabel[_itemCount].enabled = true;
				ItemEffectLabel[_itemCount].text = string.Format(TextDataManagerBase<TextResources>.Change("COMMON_COUNT_PLUS"), itemData.effect_value);
				break;

			default : 
                ItemUtility.UpdateItemIcon(ItemSprite[_itemCount], Items.Get(_data.item_id).icon);
                ItemEffectLabel[_itemCount].enabled = false;
				break;
			}
		}


	}

	public void InitializeInventory(ArenaRanking.AwardData _data, int _itemCount)
	{
		ItemObject.SetActive(true);
		PlayerObject.SetActive(false);

		// The item sprite is hidden because equipment is drawn by the inventory slot under it
		// instead.
		ItemSprite [_itemCount].enabled = false;
		CntLabel [_itemCount].enabled = true;

		//!< アイテム
		CntLabel [_itemCount].text = string.Format (TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), string.Empty, _data.count.ToString());

		switch (_data.inventory_category_id) {
			case 1:			// シューズ
				ShoesData shoesData = Shoes.Get(_data.inventory_value_id);
				if(shoesData == null){
					Debug.LogWarning("<color=yellow>該当するシューズデータが存在しない。（inventory_value_id : " + _data.inventory_value_id + "）</color>");
				}else{
					// Slots must already be filled by InitInventoryIcons or SetInventoryIcons, and
					// _itemCount must be below 8.
					Slots[_itemCount].SetIcon (InventoryIconManager.IconType.Shoes, shoesData.image_id );
					Slots[_itemCount].SetRarity ((InventorySlot.RarityType)shoesData.rarity);
					Slots[_itemCount].SetFrameVisible ( true );
					Slots[_itemCount].SetVisible (true);

				}
				break;
			
			case 2:			// スプレー
				SprayData sprayData = Sprays.Get(_data.inventory_value_id);
				if(sprayData == null){
					Debug.LogWarning("<color=yellow>該当するスプレーデータが存在しない。（inventory_value_id : " + _data.inventory_value_id + "）</color>");
				}else{
					int iconId;
					// A spray icon file name that is not an integer falls back to icon id 0.
					if (!int.TryParse(sprayData.icon_file, out iconId)) {
						iconId = 0;
					}
					Slots[_itemCount].SetIcon (InventoryIconManager.IconType.Spray, iconId);
					Slots[_itemCount].SetRarity ((InventorySlot.RarityType)sprayData.rarity);
					Slots[_itemCount].SetFrameVisible ( true );
					Slots[_itemCount].SetVisible (true);

				}
				break;
			
			default:
				// For categories other than 1 and 2 the slot stays hidden and only a log is
				// written, though the count label has already been set and shown.
				Debug.Log ("<color=red>装備品カテゴリが存在しません(" + _data.inventory_category_id + ")</color>");
				break;
		}

	}

}
