/*
 * Shows one reward entry in an arena award window: an icon chosen by the award's type, plus a
 * formatted count. Player and item rewards draw into the ItemIcon texture, while equipment rewards
 * instantiate an InventorySlot prefab as a child and configure it from the shoes or spray database
 * row.
 */
using UnityEngine;


public class ArenaMatchAwardItem : MonoBehaviour
{
    [SerializeField]
    [Header("個数表示用のLabel")]
    UILabel CountLabel;

    [SerializeField]
    [Header("装備品関連の表示用Prefab")]
    GameObject InventorySlotPrefab;

    InventorySlot InventorySlot;

    [SerializeField]
    [Header("アイテムの表示用スプライト")]

    UITexture ItemIcon;

    readonly string PLAYER_ICON = "item_icon00_player_2";

    /// <summary>
    /// UIをセットアップ.
    /// </summary>
    public void SetUp(Network.ArenaAwardData _data)
    {
        // The icon starts hidden and is re-enabled only for player and item rewards; inventory
        // rewards and any unlisted type leave it off.
        ItemIcon.enabled = false;

        switch (_data.item_type)
        {
            case (int) ArenaScene.AwardTypes.Player:
                ItemIcon.enabled = true;
                // Player rewards have no per-entry icon and use the fixed PLAYER_ICON sprite name.
                ItemUtility.UpdateItemIcon(ItemIcon, PLAYER_ICON);
                break;

            case (int) ArenaScene.AwardTypes.Item:
                ItemIcon.enabled = true;
                ItemUtility.UpdateItemIcon(ItemIcon, DataBase.Items.Get(_data.item_id).icon);
                break;

            case (int) ArenaScene.AwardTypes.Inventory:
                InventorySetUp(_data);
                break;
        }

        // The count is set for every award type, including ones the switch does not handle, by
        // formatting item_count into the COMMON_COUNT text.
        CountLabel.text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_COUNT"), _data.item_count);
    }

    /// <summary>
    /// 装備品のUI初期化.
    /// </summary>
    private void InventorySetUp(Network.ArenaAwardData _data)
    {
        // Only the Shoes and Spray categories create a slot; any other category adds nothing to
        // the row.
        switch ((ArenaScene.AwardInventoryCategory)_data.item_category)
        {
            case ArenaScene.AwardInventoryCategory.Shoes:
                {
                    // Each call adds a new slot child under this object, and the InventorySlot
                    // field keeps only the latest one.
                    InventorySlot = NGUITools.AddChild(gameObject, InventorySlotPrefab).GetComponent<InventorySlot>();
                    var shoes = DataBase.Shoes.Get(_data.item_id);
                    InventorySlot.SetIcon(InventoryIconManager.IconType.Shoes, shoes.image_id);
                    InventorySlot.SetRarity((InventorySlot.RarityType)shoes.rarity);
                    InventorySlot.SetMedalSlot(shoes.medal_slot);
                    InventorySlot.SetMedalCount(0);
                    InventorySlot.SetMedalVisible(false);
                    InventorySlot.SetEquipIconFlag(false);
                    InventorySlot.SetSlotSize(110, 110);
                    InventorySlot.SetCallBack(null);
                    InventorySlot.SetDisable(true);
                }
                break;

            case ArenaScene.AwardInventoryCategory.Spray:
                {
                    InventorySlot = NGUITools.AddChild(gameObject, InventorySlotPrefab).GetComponent<InventorySlot>();
                    var spray = DataBase.Sprays.Get(_data.item_id);
                    int outInt;
                    // Spray icons are stored as a string, and a value that does not parse as an
                    // integer falls back to icon 0.
                    if (!int.TryParse(spray.icon_file, out outInt))
                    {
                        outInt = 0;
                    }
                    InventorySlot.SetIcon(InventoryIconManager.IconType.Spray, outInt);
                    InventorySlot.SetRarity((InventorySlot.RarityType)spray.rarity);
                    // Unlike shoes, sprays get no medal slots and an explicit enhance level of 0,
                    // and no equip flag or callback is set.
                    InventorySlot.SetMedalSlot(0);
                    InventorySlot.SetMedalCount(0);
                    InventorySlot.SetMedalVisible(false);
                    InventorySlot.SetEnhance(0);
                    InventorySlot.SetSlotSize(110, 110);
                    InventorySlot.SetDisable(true);
                }
                break;
        }
    }
}
