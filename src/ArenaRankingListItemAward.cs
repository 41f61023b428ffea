/*
 * Shows one rank bracket of arena ranking rewards. Initialize orders the bracket's awards as
 * players, then items, then equipment, and writes the rank range label. It then lays the awards
 * out: the main row holds one player or up to eight item cells. Each overflow goes into an extra
 * row cloned from AddListObject, placed 96.5 units lower each time, while the box collider grows
 * to cover it. The first award in the ordered list decides what the main row holds.
 */
using UnityEngine;
using System.Collections.Generic;
using DataBase;

[RequireComponent(typeof(BoxCollider), typeof(UIDragScrollView))]
public class ArenaRankingListItemAward : MonoBehaviour 
{
	[SerializeField]	private UILabel RankingRange;
	[SerializeField]	private GameObject PlayerObject;
	[SerializeField]	private UILabel PlayerExposition;
	[SerializeField]	private UISprite Player;
	[SerializeField]	private UISprite Position;
	[SerializeField]	private UISprite Rarity;
	[SerializeField]	private GameObject ItemObject;
	[SerializeField]	private UITexture[] ItemSprite;
	[SerializeField]	private UILabel[] CntLabel;
	[SerializeField]	private UILabel[] ItemEffectLabel;
	[SerializeField]	private GameObject InventorySlot; 	//!< インベントリスロットのプレハブ

	[Header("--- 可変対応用 ---")]
	[SerializeField]	private GameObject AddListObject;

	private readonly int ITEM_COUNT = 8;
	private readonly int PLAYER_COUNT = 1;

	/// <summary>
	/// Vertical step between extra rows: the first goes at -96.5, the next at -193, then -289.5.
	/// </summary>
	private readonly float ADD_LIST_POSITION_Y = -96.5f;
	private readonly float BOXCOLLIDER_SIZE_X = 750f;
	private readonly float BOXCOLLIDER_CENTER_X = 20f;
	private readonly float BOXCOLLIDER_SIZEUP_NUM = 140f;

	/// <summary>
	/// Both values are changed by ColliderReSize for each extra row, so after two rows the size is
	/// 484 and the center is -50.
	/// </summary>
	private float BoxColliderSizeY = 204f;
	private float BoxColliderCenterY = 50f;

	private List<ArenaRanking.AwardData> Sortedlist = new List<ArenaRanking.AwardData>();

	/// <summary>
	/// Stays true until the first extra item row is set up. Later rows are clones of the previous
	/// extra row and already carry its slot children, so they only look them up.
	/// </summary>
	private bool IsInitInventories = true;

	public void Initialize(ArenaRanking.RankingAwardData _data)
	{
		ItemObject.SetActive (false);
		PlayerObject.SetActive (false);

		ListSort (_data);

		RankRangeTextChange (_data);

		// An empty list is skipped because CreateList reads the first entry to choose the layout.
		if (Sortedlist.Count > 0) 
		{
		CreateList (Sortedlist);
		}
	}

	/// <summary>
	/// Makes three passes so that player awards come first, then item awards, then shoes and spray
	/// awards, each keeping its original order. Entries that match none of these, such as an
	/// inventory category other than 1 or 2, are left out. It appends to Sortedlist without
	/// clearing it first.
	/// </summary>
	public void ListSort(ArenaRanking.RankingAwardData _data)
	{

		for (int i = 0; i < _data.Awards.Count; i++) 
		{
			if(_data.Awards[i].player_id != 0)
			{

				Sortedlist.Add(_data.Awards[i]);
			}

		}

		for (int i = 0; i < _data.Awards.Count; i++) 
		{
			if(_data.Awards[i].item_id != 0)
			{
				Sortedlist.Add(_data.Awards[i]);
			}

		}
		
		for (int i = 0; i < _data.Awards.Count; i++) 
		{
			if(_data.Awards[i].inventory_category_id == 1 || _data.Awards[i].inventory_category_id == 2)
			{
				Sortedlist.Add(_data.Awards[i]);
			}

		}
		
	}

	private void RankRangeTextChange(ArenaRanking.RankingAwardData _data)
	{

		string rank = TextDataManagerBase<TextResources>.Change("COMMON_PLACE");
		// Cases: 1 to 10 uses the range format, and 5 to 5 shows 5 followed by the place suffix. A
		// start above the end with an end of 0, such as 101 to 0, uses the final format with only
		// the start. Any other start above the end leaves the label as it was.
		if (_data.RankStart < _data.RankEnd) 
		{
			RankingRange.text = string.Format(TextDataManagerBase<TextResources>.Change("COMMON_RANK_RANGE_DISPLAY_NORMAL"),_data.RankStart.ToString(),_data.RankEnd.ToString());
		}
		else if(_data.RankStart == _data.RankEnd)
		{
			RankingRange.text = _data.RankStart.ToString() + rank;
		}
		else if(_data.RankEnd == 0)
		{
			RankingRange.text = string.Format(TextDataManagerBase<TextResources>.Change("COMMON_RANK_RANGE_DISPLAY_FINAL"),_data.RankStart.ToString());

		}


	}

	/// <summary>
	/// Fills the main row with the same player card layout that
	/// ArenaRankingListAwardAddItem.InitializePlayer writes into an extra row, including the rarity
	/// bar width of 168 * rarity / 8.
	/// </summary>
	private void SetPlayer(int _playerId, int _cnt)
	{
		PlayerObject.SetActive (true);

		Player.spriteName = "item_icon00_player_2";
		PlayerData players = Players.Get(_playerId);
		
		RarityData rarity =  Rarities.Get(players.rarity_id);
		Rarity.color = PlayerDataUtility.GetPlayerRarityColor(players.player_id);
		Rarity.SetDimensions(168 * rarity.rarity / 8, 21);
		
		Position.spriteName = PlayerDataUtility.GetPositionIconName (players.position_id_main);
		
		PlayerExposition.text = PlayerNames.ChangeFromPlayerId (players.player_id);
        PlayerExposition.text += string.Format(
            TextDataManagerBase<TextResources>.Change("COMMON_PLAYERS_SEASON"),
            players.season
        );
		if (1 < _cnt) 
		{
			PlayerExposition.text += string.Format (TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), string.Empty, _cnt.ToString());
		}

	}

	/// <summary>
	/// Grows the size for the row just added and then applies it, so the collider covers that
	/// row; 204 is the height with no added rows.
	/// </summary>
	private void ColliderReSize()
	{
		BoxCollider boxcol = gameObject.GetComponent<BoxCollider>();

		// Each call adds 140 to the height and moves the center down by 50: 204 and 50 become 344
		// and 0, then 484 and -50.
		BoxColliderSizeY += BOXCOLLIDER_SIZEUP_NUM;
		BoxColliderCenterY -= 50f;

		boxcol.size = new Vector3 (BOXCOLLIDER_SIZE_X, BoxColliderSizeY, 0f);
		boxcol.center = new Vector3 (BOXCOLLIDER_CENTER_X, BoxColliderCenterY, 0f);

	}

	private void CreateList(List<ArenaRanking.AwardData> _list)
	{
		int item_cnt = 0;
		int player_cnt = 0;
		bool ItemExtension = false;

		float Position_y = ADD_LIST_POSITION_Y;

		// If the list starts with an item, there are no players, and player_cnt is set to 1 to
		// switch off the branch that puts a player in the main row. If it starts with a player,
		// item_cnt is set to the full 8, so the first item opens an extra row instead of using the
		// main row's cells. If it starts with equipment, both counters stay 0 and equipment fills
		// the main row.
		if (_list [0].item_id != 0) 
		{
			player_cnt = PLAYER_COUNT;
		}
		else if (_list [0].player_id != 0)
		{
			item_cnt = ITEM_COUNT;
			ItemExtension = true;
		}

		// Slot objects are added under all eight of the main row's item sprites on every call.
		// Only equipment placed in the main row uses them.
		InventorySlot[] Slots = new InventorySlot[ITEM_COUNT];

		for (int i = 0; i < ITEM_COUNT; i++)
		{
			GameObject slot = NGUITools.AddChild (ItemSprite[i].gameObject, this.InventorySlot);
			slot.name = "InventoryItem";
			
			InventorySlot inventory = slot.GetComponent<InventorySlot>();
			
			inventory.SetSlotSize ( 63, 63 );
			inventory.SetSlotPos ( 0, 0 );
			inventory.SetFrameVisible ( false );
			inventory.SetVisible ( false );
			inventory.SetDisable ( false );
			inventory.SetButtonScale ( false );
			
			Slots[i] = inventory;
		}

		for(int i = 0; _list.Count > i; i++)
		{

			// Once the main row holds a player, each further player gets its own extra row.
			if(_list[i].player_id != 0 && PLAYER_COUNT == player_cnt)
			{

					// AddListObject is replaced by the new copy. The next extra row is therefore
					// cloned from this one, with its children and whatever it displays, rather
					// than from the original template.
					AddListObject = (GameObject)Object.Instantiate(AddListObject);
					AddListObject.SetActive(true);
					ArenaRankingListAwardAddItem add_script = AddListObject.GetComponent <ArenaRankingListAwardAddItem>();

					add_script.InitializePlayer(_list[i].player_id, _list[i].count);

					AddListObject.transform.parent = this.gameObject.transform;
					AddListObject.transform.localPosition = new Vector3(0f, Position_y, 0f);
					AddListObject.transform.localScale = Vector3.one;
					Position_y += ADD_LIST_POSITION_Y;
					ColliderReSize();
					continue;
			}

			// When the current row is full (item_cnt at 8), a new extra row is cloned, its counter
			// restarts, this award goes into cell 0, and item_cnt becomes 1. Example: with one
			// player and ten items, the player fills the main row, items 1 to 8 the first extra
			// row, and items 9 and 10 a second one.
			if((_list[i].item_id != 0 || _list[i].inventory_category_id != 0) && ITEM_COUNT == item_cnt)
			{
					 	AddListObject = (GameObject)Object.Instantiate(AddListObject);
						AddListObject.SetActive(true);


				ItemExtension = true;
					    item_cnt = 0;
						ArenaRankingListAwardAddItem add_script = AddListObject.GetComponent <ArenaRankingListAwardAddItem>();
					// Clears what the clone carried over from the previous row: sprites 1 to 7 and
					// every count and effect label are hidden.
					add_script.NotActiveItems(item_cnt);

						if(IsInitInventories){
						add_script.InitInventoryIcons();
							IsInitInventories = false;
						}else{
						add_script.SetInventoryIcons();
						}

						if(_list[i].item_id != 0)
						{
							add_script.InitializeItem(_list[i], item_cnt);

						}else if(_list[i].inventory_category_id != 0)
						{
							add_script.InitializeInventory(_list[i], item_cnt);

						}

						AddListObject.transform.parent = this.gameObject.transform;
						AddListObject.transform.localPosition = new Vector3(0f, Position_y, 0f);
						AddListObject.transform.localScale = Vector3.one;
						Position_y += ADD_LIST_POSITION_Y;
						ColliderReSize();
						item_cnt++;
						continue;
			}

			 
			if(_list[i].item_id != 0 && ITEM_COUNT != item_cnt)
			{

				// With ItemExtension set, items go into the newest extra row at the current cell
				// instead of the main row.
				if(ItemExtension)
				{

					ArenaRankingListAwardAddItem add_script = AddListObject.GetComponent <ArenaRankingListAwardAddItem>();

						if(_list[i].item_id != 0)
						{
							add_script.InitializeItem(_list[i], item_cnt);

						}else if(_list[i].inventory_category_id != 0)
						{
							add_script.InitializeInventory(_list[i], item_cnt);

						}
				}
				else
				{
			// Fills main-row cell item_cnt the same way
			// ArenaRankingListAwardAddItem.InitializeItem fills a cell of an extra row.
			ItemObject.SetActive (true);
					ItemSprite [item_cnt].enabled = true;
					CntLabel[item_cnt].enabled = true;

			//!< アイテム
			ItemData itemData = Items.Get (_list [i].item_id);

					CntLabel [item_cnt].text = string.Format (TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), string.Empty, _list[i].count.ToString());

			string iconchange = GameConstants.Get ("ITEM_ICON_CHANGE").stringValue;
					
					if (iconchange == "0") 
					{
				ItemUtility.UpdateItemIcon (ItemSprite [item_cnt], Items.Get (_list [i].item_id).icon);
						ItemEffectLabel [item_cnt].enabled = false;
					}
					else 
					{
						
						switch (itemData.effect_id) {
							
							case 60:
                    ItemUtility.UpdateItemIcon(ItemSprite[item_cnt], "item_icon12_exp0");
                    ItemEffectLabel[item_cnt].enabled = true;
                    ItemEffectLabel[item_cnt].text = string.Format(TextDataManagerBase<TextResources>.Change("COMMON_COUNT_PLUS"), itemData.effect_value);
								break;
							
							case 70:
                    ItemUtility.UpdateItemIcon(ItemSprite[item_cnt], "item_icon13_lv0");
                    ItemEffectLabel[item_cnt].enabled = true;
                    ItemEffectLabel[item_cnt].text = string.Format(TextDataManagerBase<TextResources>.Change("COMMON_COUNT_PLUS"), itemData.effect_value);
								break;
							
							default : 
                   ItemUtility.UpdateItemIcon(ItemSprite[item_cnt], Items.Get(_list[i].item_id).icon);
                        ItemEffectLabel[item_cnt].enabled = false;
								break;
						}
					}
				}
					// The cell counter advances in both the main row and an extra row. Reaching 8
					// makes the next item or equipment open a new extra row.
					item_cnt++;
			}else if(_list[i].inventory_category_id != 0 && ITEM_COUNT != item_cnt)
			{
				// Equipment follows the same routing as items: into the newest extra row when
				// ItemExtension is set, otherwise into the main row.
				if(ItemExtension)
				{
					
					ArenaRankingListAwardAddItem add_script = AddListObject.GetComponent <ArenaRankingListAwardAddItem>();
					
					if(_list[i].item_id != 0)
					{
						add_script.InitializeItem(_list[i], item_cnt);
						
					}else if(_list[i].inventory_category_id != 0)
					{
						add_script.InitializeInventory(_list[i], item_cnt);
						
					}
				}
				else
				{
				ItemObject.SetActive (true);
					// The sprite is hidden so that the equipment shows through the inventory slot
					// created under it earlier in this method.
					ItemSprite [item_cnt].enabled = false;
					CntLabel[item_cnt].enabled = true;

				//!< アイテム
				CntLabel [item_cnt].text = string.Format (TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), string.Empty, _list[i].count.ToString());
					
					switch (_list [i].inventory_category_id) {
						case 1:			// シューズ
							ShoesData shoesData = Shoes.Get(_list[i].inventory_value_id);
							if(shoesData == null){
								Debug.LogWarning("<color=yellow>該当するシューズデータが存在しない。（inventory_value_id : " + _list[i].inventory_value_id + "）</color>");
							}else{
								Slots[item_cnt].SetIcon (InventoryIconManager.IconType.Shoes, shoesData.image_id );
								Slots[item_cnt].SetRarity ((InventorySlot.RarityType)shoesData.rarity);
								Slots[item_cnt].SetFrameVisible ( true );
								Slots[item_cnt].SetVisible (true);
								
							}
							break;
							
						case 2:			// スプレー
							SprayData sprayData = Sprays.Get(_list[i].inventory_value_id);
							if(sprayData == null){
								Debug.LogWarning("<color=yellow>該当するスプレーデータが存在しない。（inventory_value_id : " + _list[i].inventory_value_id + "）</color>");
							}else{
								int iconId;
								if (!int.TryParse(sprayData.icon_file, out iconId)) {
									iconId = 0;
								}
								Slots[item_cnt].SetIcon (InventoryIconManager.IconType.Spray, iconId);
								Slots[item_cnt].SetRarity ((InventorySlot.RarityType)sprayData.rarity);
								Slots[item_cnt].SetFrameVisible ( true );
								Slots[item_cnt].SetVisible (true);
								
							}
							break;
							
						default:
							Debug.Log ("<color=red>装備品カテゴリが存在しません(" + _list[i].inventory_category_id + ")</color>");
							break;
					}
				}
					
					item_cnt++;
			}
		else if(_list[i].player_id != 0 && player_cnt == 0)
		{
				player_cnt = PLAYER_COUNT;
				SetPlayer(_list[0].player_id, _list[0].count);
			}
		}
	}
}
