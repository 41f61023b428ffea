/*
 * Fills one row of a gacha result list from a GetTarget record. A zero player_id marks a
 * non-player award, shown only through the item name label; otherwise the player name, rarity bar
 * and position icon are shown instead. Names come from text tables, and a count above one uses the
 * COMMON_ITEM_NUMBER format.
 */
using UnityEngine;
using Network;
using DataBase;

public class GachaAward : MonoBehaviour
{
	[SerializeField]
	UILabel itemName;
	[SerializeField]
	UILabel playerName;
	[SerializeField]
	UISprite rarity;
	[SerializeField]
	UISprite position;
	[SerializeField]
	UISprite background;

	public void Setup(GetTarget _data, bool _bgChange)
	{
		background.spriteName = _bgChange ? "Table_bg01" : "Table_bg02";
		bool item = false;
		bool jewel = false;

		// With no player, category 0 means a plain item and any other category means inventory
		// goods.
		if (_data.player_id == 0) {
			if (_data.inventory_category_id == 0) {
				item = true;
			} else {
				jewel = true;
			}
		}

		// A count of 1 shows the bare name; a count of 3 passes the name and 3 into the numbered
		// format.
		bool isDuplication = _data.cnt > 1;

		// 排出個数がキャンペーン枠内か？
		bool campaign = _data.cnt > _data.normal_cnt;
		
		playerName.gameObject.SetActive(!(item || jewel));
		rarity.gameObject.SetActive(!(item || jewel));
		position.gameObject.SetActive(!(item || jewel));
		itemName.gameObject.SetActive(item || jewel);

		if (item)
		{
			itemName.text = isDuplication ?
				string.Format(TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), TextDataManagerBase<ItemNames>.Change(_data.item_id), _data.cnt)
				: TextDataManagerBase<ItemNames>.Change(_data.item_id);
		}
		else if (jewel)
		{
			// Categories other than 1 and 2 leave the label's previous text unchanged.
			switch (_data.inventory_category_id)
			{
				case 1:
					// Shoes get a star prefix from their rarity, and the name is appended after
					// it.
					itemName.text = TextDataManagerBase<TextResources>.Change("COMMON_STAR_NUMBER", new object[] { ManagerBase<Shoes, ShoesData>.Get(_data.inventory_value_id).rarity });
					itemName.text += isDuplication ?
						string.Format(TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), TextDataManagerBase<ShoesNames>.Change(_data.inventory_value_id), _data.cnt)
						: TextDataManagerBase<ShoesNames>.Change(_data.inventory_value_id);
					break;
				case 2:
					itemName.text = isDuplication ?
						string.Format(TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), TextDataManagerBase<SprayNames>.Change(_data.inventory_value_id), _data.cnt)
						: TextDataManagerBase<SprayNames>.Change(_data.inventory_value_id);
					break;
			}
		}
		else {
			var player = ManagerBase<Players, PlayerData>.Get(_data.player_id);
			var rarityData = ManagerBase<Rarities, RarityData>.Get(player.rarity_id);
			playerName.text = isDuplication ?
				string.Format(TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), PlayerNames.ChangeFromPlayerId(_data.player_id), _data.cnt)
				: PlayerNames.ChangeFromPlayerId(_data.player_id);
			// Each rarity level adds 21 pixels, so rarity 3 gives width 63.
			rarity.width = 21 * rarityData.rarity;
			rarity.color = PlayerDataUtility.GetPlayerRarityColor(_data.player_id);
			position.spriteName = PlayerDataUtility.GetPositionIconName(player.position_id_main);
		}

		// For example, cnt 5 with normal_cnt 3 counts as campaign, so both labels are recolored,
		// including the hidden one.
		if (campaign)
		{
			itemName.text = MatchUtility.GetCampaignColorString(itemName.text);
			playerName.text = MatchUtility.GetCampaignColorString(playerName.text);
		}
	}
}
