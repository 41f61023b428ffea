/*
 * Fills one row of a history list from either a gacha history record or a draft history record,
 * choosing the layout by the record's runtime type. setUpListData hides the inventory slot, then
 * hands gacha records to GachaSetup and fills draft records itself. GachaSetup picks one of three
 * layouts: a player, an inventory piece, or a plain item. Both paths alternate the row background
 * by index and split a localized timestamp into separate day and time labels. Lifecycle hooks
 * route through the base list object, and destroying the component also destroys its GameObject.
 */
using System;
using Network;
using UnityEngine;

public class DraftHistoryItem : CListBaseObj
{
	[SerializeField]
	[Header("---背景")]
	private UISprite m_backGroundSprite;

	[Header("---メインポジション")]
	[SerializeField]
	private UISprite m_positionSprite;

	[Header("---メインポジション"), SerializeField]
	private UITexture m_ItemSprite;

	[Header("---レアリティ"), SerializeField]
	private UISprite m_rarity;

	[Header("---ドラフトの種類"), SerializeField]
	private UILabel m_draftType;

	[Header("---ドラフトの種類(主に消費した画像タイプ)"), SerializeField]
	private UISprite m_usePointSprite;

	[SerializeField]
	[Header("---消費タイプ")]
	private UILabel m_usePointLabel;

	[SerializeField]
	private UISprite m_specialSprite;

	[Header("---日付"), SerializeField]
	private UILabel m_dayLabel;

	[SerializeField]
	[Header("---時間")]
	private UILabel m_timeLabel;

	[SerializeField]
	[Header("---時間")]
	private UILabel m_levelLabel;

	[Header("--インベントリスロット"), SerializeField]
	private InventorySlot InventorySlotScript;

	protected override void init()
	{
		base.init();
	}

	private void Start()
	{
		init();
	}

	private void OnDestroy()
	{
		kill();
	}

	/// <summary>
	/// Runs from OnDestroy, and after the base cleanup it also destroys the whole GameObject, not
	/// just this component.
	/// </summary>
	protected override void kill()
	{
		base.kill();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The visibility check only runs on frames where the base class reports that the item moved.
	/// </summary>
	private void Update()
	{
		if (moveCheck())
		{
			checkVisibilty();
		}
	}

	protected override void checkVisibilty()
	{
		base.checkVisibilty();
	}

	protected override bool moveCheck()
	{
		return base.moveCheck();
	}

	public override bool verifyVisibility()
	{
		return base.verifyVisibility();
	}

	/// <summary>
	/// A null record leaves the row unchanged. A record that is neither a gacha nor a draft history
	/// entry is logged with its index and also leaves the row unchanged, apart from the inventory
	/// slot already being hidden.
	/// </summary>
	public override void setUpListData(object in_listOneData)
	{
		if (in_listOneData == null)
		{
			return;
		}
		// Hidden before branching, so only the inventory branch of GachaSetup turns the slot back
		// on; every other layout keeps it hidden.
		InventorySlotScript.gameObject.SetActive(false);
		MessageGachaGetHistories.GachaHistoryData gachaHistoryData = in_listOneData as MessageGachaGetHistories.GachaHistoryData;
		if (gachaHistoryData != null)
		{
			GachaSetup(gachaHistoryData);
			return;
		}
		MessageDraftGetHistories.DraftHistoryData draftHistoryData = in_listOneData as MessageDraftGetHistories.DraftHistoryData;
		if (draftHistoryData == null)
		{
			Debug.LogError("Null Data drafthistory + " + itemDataIndex);
			return;
		}
		// Rows alternate backgrounds by index: even indexes use Table_bg01 and odd ones use
		// Table_bg02, so index 3 gets Table_bg02.
		if (itemDataIndex % 2 == 0)
		{
			m_backGroundSprite.spriteName = "Table_bg01";
		}
		else
		{
			m_backGroundSprite.spriteName = "Table_bg02";
		}
		int player_id = draftHistoryData.player_id;
		DataBase.PlayerData playerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(player_id);
		// The name comes from the player's same_player_id and is followed by the season in
		// brackets.
		m_baseLabel.text = DataBase.PlayerNames.ChangeFromSamePlayerId(playerData.same_player_id) + " [" + playerData.season + "]";
		DataBase.RarityData rarityData = DataBase.ManagerBase<DataBase.Rarities, DataBase.RarityData>.Get(playerData.rarity_id);
		m_levelLabel.gameObject.SetActive(true);
		m_levelLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_LV") + draftHistoryData.level + " / " + rarityData.max_level;
		int num = 1;
		num = DataBase.ManagerBase<DataBase.Rarities, DataBase.RarityData>.Get(playerData.rarity_id).rarity;
		// The rarity sprite is 21 pixels high and 21 pixels wide per rarity step, so rarity 3
		// gives 63 by 21.
		m_rarity.SetDimensions(21 * num, 21);
		m_rarity.color = PlayerDataUtility.GetPlayerRarityColor(playerData.player_id);
		// Draft rows always describe a player, so the item texture is hidden and the position icon
		// is shown.
		m_ItemSprite.gameObject.SetActive(false);
		m_positionSprite.gameObject.SetActive(true);
		m_positionSprite.spriteName = PlayerDataUtility.GetPositionIconName(playerData.position_id_main);
		m_usePointSprite.spriteName = DraftUtility.getPointIcon(draftHistoryData.payment_type);
		m_specialSprite.gameObject.SetActive(false);
		// The sprite is resized to the atlas entry's native size, because icons for different
		// payment types can differ in size.
		UISpriteData sprite = m_usePointSprite.atlas.GetSprite(DraftUtility.getPointIcon(draftHistoryData.payment_type));
		m_usePointSprite.SetDimensions(sprite.width, sprite.height);
		m_draftType.text = DataBase.TextDataManagerBase<DataBase.DraftNames>.Change(draftHistoryData.name_key);
		m_usePointLabel.text = draftHistoryData.price.ToString();
		DateTime dateTime = draftHistoryData.played_at_time.ToLocalTime();
		// The localized date format must contain a space between the date and time parts. The
		// first piece of the split goes to the day label and the second to the time label, and a
		// format with no space leaves no second piece.
		string[] array = dateTime.ToString(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_DATE_INDICATION")).Split(' ');
		m_dayLabel.text = array[0];
		m_timeLabel.text = array[1];
	}

	/// <summary>
	/// Picks a layout by checking the fields in order: a positive player_id shows a player,
	/// otherwise a nonzero inventory_category_id shows an inventory slot, otherwise the record is
	/// shown as an item by item_id.
	/// </summary>
	public void GachaSetup(MessageGachaGetHistories.GachaHistoryData _data)
	{
		if (itemDataIndex % 2 == 0)
		{
			m_backGroundSprite.spriteName = "Table_bg01";
		}
		else
		{
			m_backGroundSprite.spriteName = "Table_bg02";
		}
		bool flag = _data.player_id > 0;
		bool flag2 = false;
		if (_data.inventory_category_id != 0)
		{
			flag2 = true;
		}
		// Only counts above one add a quantity to the name, so a count of exactly one shows the
		// bare name.
		bool flag3 = _data.cnt > 1;
		m_rarity.gameObject.SetActive(flag);
		m_positionSprite.gameObject.SetActive(flag);
		if (flag)
		{
			m_levelLabel.gameObject.SetActive(true);
			m_positionSprite.gameObject.SetActive(true);
			m_ItemSprite.gameObject.SetActive(false);
			DataBase.PlayerData playerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(_data.player_id);
			m_baseLabel.text = DataBase.PlayerNames.ChangeFromSamePlayerId(playerData.same_player_id) + " [" + playerData.season + "]";
			DataBase.RarityData rarityData = DataBase.ManagerBase<DataBase.Rarities, DataBase.RarityData>.Get(playerData.rarity_id);
			m_rarity.SetDimensions(21 * rarityData.rarity, 21);
			m_rarity.color = PlayerDataUtility.GetPlayerRarityColor(playerData.player_id);
			m_levelLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_LV") + _data.level + " / " + rarityData.max_level;
			m_positionSprite.spriteName = PlayerDataUtility.GetPositionIconName(playerData.position_id_main);
		}
		else if (flag2)
		{
			m_levelLabel.gameObject.SetActive(false);
			m_positionSprite.gameObject.SetActive(false);
			m_ItemSprite.gameObject.SetActive(false);
			InventorySlotScript.gameObject.SetActive(true);
			// Category 1 loads a shoes record and category 2 a spray record; both put the slot at
			// 60 by 60 at x -364 and disable it.
			switch (_data.inventory_category_id)
			{
			case 1:
			{
				DataBase.ShoesData shoesData = DataBase.ManagerBase<DataBase.Shoes, DataBase.ShoesData>.Get(_data.inventory_value_id);
				InventorySlotScript.SetIcon(InventoryIconManager.IconType.Shoes, shoesData.image_id);
				InventorySlotScript.SetRarity((InventorySlot.RarityType)shoesData.rarity);
				InventorySlotScript.SetMedalSlot(shoesData.medal_slot);
				InventorySlotScript.SetMedalCount(0);
				InventorySlotScript.SetMedalVisible(false);
				InventorySlotScript.SetEquipIconFlag(false);
				InventorySlotScript.SetSlotSize(60, 60);
				InventorySlotScript.SetSlotPos(-364, 0);
				InventorySlotScript.SetDisable(true);
				// The shoes label starts with the localized star-number text for the rarity and
				// then has the shoes name appended to it.
				m_baseLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_STAR_NUMBER", shoesData.rarity);
				m_baseLabel.text += DataBase.TextDataManagerBase<DataBase.ShoesNames>.Change(shoesData.shoes_id);
				break;
			}
			case 2:
			{
				DataBase.SprayData sprayData = DataBase.ManagerBase<DataBase.Sprays, DataBase.SprayData>.Get(_data.inventory_value_id);
				int icon_file;
				// The spray's icon_file is text; if it does not parse as an integer, icon 0 is
				// used.
				if (!int.TryParse(sprayData.icon_file, out icon_file))
				{
					icon_file = 0;
				}
				InventorySlotScript.SetIcon(InventoryIconManager.IconType.Spray, icon_file);
				InventorySlotScript.SetRarity((InventorySlot.RarityType)sprayData.rarity);
				InventorySlotScript.SetMedalSlot(0);
				InventorySlotScript.SetMedalCount(0);
				InventorySlotScript.SetMedalVisible(false);
				InventorySlotScript.SetEnhance(0);
				InventorySlotScript.SetSlotSize(60, 60);
				InventorySlotScript.SetSlotPos(-364, 0);
				InventorySlotScript.SetDisable(true);
				m_baseLabel.text = DataBase.TextDataManagerBase<DataBase.SprayNames>.Change(sprayData.spray_id);
				break;
			}
			}
		}
		else
		{
			m_levelLabel.gameObject.SetActive(false);
			m_positionSprite.gameObject.SetActive(false);
			m_ItemSprite.gameObject.SetActive(true);
			m_baseLabel.text = DataBase.TextDataManagerBase<DataBase.ItemNames>.Change(_data.item_id);
			ItemUtility.UpdateItemIcon(m_ItemSprite, DataBase.ManagerBase<DataBase.Items, DataBase.ItemData>.Get(_data.item_id).icon);
		}
		// Player rows raise the name label to y 15, while the other layouts center it at y 0; x
		// and z are kept.
		m_baseLabel.transform.localPosition = new UnityEngine.Vector3(m_baseLabel.transform.localPosition.x, flag ? 15 : 0, m_baseLabel.transform.localPosition.z);
		if (flag3)
		{
			// Wraps the name from whichever branch ran together with the count, using the
			// COMMON_ITEM_NUMBER format string with the name as the first argument and the count
			// as the second.
			m_baseLabel.text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_ITEM_NUMBER"), m_baseLabel.text, _data.cnt);
		}
		// Gacha rows always show the gacha ticket icon, whatever the price type.
		m_usePointSprite.spriteName = "Icon_tickt_gacha";
		UISpriteData sprite = m_usePointSprite.atlas.GetSprite("Icon_tickt_gacha");
		m_usePointSprite.SetDimensions(sprite.width, sprite.height);
		m_draftType.text = DataBase.TextDataManagerBase<DataBase.GachaNames>.Change(_data.name_key);
		m_usePointLabel.text = _data.price.ToString();
		// The special marker is shown only when price_type is 2; draft rows always hide it.
		m_specialSprite.gameObject.SetActive(_data.price_type == 2);
		DateTime dateTime = _data.played_at_time.ToLocalTime();
		string[] array = dateTime.ToString(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_DATE_INDICATION")).Split(' ');
		m_dayLabel.text = array[0];
		m_timeLabel.text = array[1];
	}
}
