/*
 * Fills one drop list row for a shoes or spray entry. It picks header or centre-line styling, sets
 * the icon slot and name from the database, and writes the count.
 */
using UnityEngine;

/// <summary>
/// キットインベントリ情報
/// </summary>
public class NormalMatchDropInfoInventory : MonoBehaviour
{
	[Header("ヘッド部分")]
	[SerializeField]
	private GameObject Header;

	[Header("2番目以降のセンターライン")]
	[SerializeField]
	private GameObject centerLine;

	[SerializeField]
	GameObject InventoryObject;

	[SerializeField]
	private InventorySlot InventorySlot;

	[SerializeField]
	private UILabel InventoryCntLabel;
	[SerializeField]
	private UILabel InventoryName;

	/// <summary>
	/// 初期化処理（スペシャルマッチ）
	/// </summary>
	public void InitialInventory(int InventoryCategoryId , int InventoryValueId , int cnt ,bool isOne)
	{
		// アイテム一つなのでヘッドをセンターラインにする、
		if (isOne)
		{
			Header.SetActive(true);
			centerLine.SetActive(false);
		}

		// 複数なのでヘッドを消す
		if (!isOne)
		{
			Header.SetActive(false);
			centerLine.SetActive(true);
		}

		// Category 1 reads shoes data and category 2 reads spray data. Any other value leaves the
		// slot and name unchanged, but the count is still written.
		switch (InventoryCategoryId)
		{
			case 1:
				var ShoesData = DataBase.Shoes.Get(InventoryValueId);
				InventorySlot.SetIcon(InventoryIconManager.IconType.Shoes, ShoesData.image_id);
				InventorySlot.SetRarity((InventorySlot.RarityType)ShoesData.rarity);
				InventorySlot.SetMedalSlot(ShoesData.medal_slot);
				InventorySlot.SetMedalCount(0);
				InventorySlot.SetMedalVisible(false);
				InventorySlot.SetEquipIconFlag(false);
				// Both branches place and size the slot the same way: offset (10, -10), 65 by 65,
				// and disabled.
				InventorySlot.SetSlotPos(10, -10);
				InventorySlot.SetSlotSize(65, 65);
				InventorySlot.SetCallBack(null);
				InventorySlot.SetDisable(true);
				// The name is the rarity star text followed by the shoe name.
				InventoryName.text = DataBase.TextResources.Change("COMMON_STAR_NUMBER", ShoesData.rarity);
				InventoryName.text += DataBase.ShoesNames.Change(ShoesData.shoes_id);
				break;

			case 2:
				var SprayData = DataBase.Sprays.Get(InventoryValueId);
				int imageId;
				// icon_file is parsed as the numeric image id, and a non-numeric value falls back
				// to image 0.
				if (!int.TryParse(SprayData.icon_file, out imageId))
				{
					imageId = 0;
				}

				InventorySlot.SetIcon(InventoryIconManager.IconType.Spray, imageId);
				InventorySlot.SetRarity((InventorySlot.RarityType)SprayData.rarity);
				InventorySlot.SetMedalSlot(0);
				InventorySlot.SetMedalCount(0);
				InventorySlot.SetMedalVisible(false);
				InventorySlot.SetEnhance(0);
				InventorySlot.SetSlotPos(10, -10);
				InventorySlot.SetSlotSize(65, 65);
				InventorySlot.SetDisable(true);
				InventoryName.text = DataBase.SprayNames.Change(SprayData.spray_id);
				break;
		}
		// The format's first argument is an empty string and its second is the count.
		InventoryCntLabel.text = string.Format(DataBase.TextResources.Change("COMMON_ITEM_NUMBER"), string.Empty, cnt.ToString());
	}
}
