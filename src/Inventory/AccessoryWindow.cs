/*
 * Shows an item's name and rarity in a window. SetupAccessoryInfo turns both labels on and fills
 * them from the item data, and SetNoneAccessory hides them for an empty slot.
 */
using DataBase;
using UnityEngine;

namespace Inventory
{
	public class AccessoryWindow : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("装備品名を表示するラベルを指定します。")]
		private UILabel NameLabel;

		int Rarity;

		public UILabel NameLabelIndicator { get { return NameLabel; } set { NameLabel = value; } }

		public bool IsNameEnabled { get { return NameLabel != null; } }

		/// <summary>
		/// With no label assigned, the getter returns an empty string and the setter does nothing.
		/// </summary>
		public string Name { get { return IsNameEnabled ? NameLabel.text : string.Empty; } set { if (IsNameEnabled)NameLabel.text = value; } }

		[Header("レアリティ画像")]
		[Tooltip("レアリティのアイコンとして扱うスプライトを設定します。")]
		[SerializeField]
		private UISprite RaritySprite;

		[SerializeField]
		[Header("レアリティ数字")]
		private UILabel RarityNumber;

		/// レアリティの指定
		public int RaritySetData { set { RarityNumber.text = TextDataManagerBase<TextResources>.Change(TextResources.COMMON_STAR_NUMBER, value); } }


		/// 装備品の情報（基本情報）を設定します。
		public void SetupAccessoryInfo(InventoryData shoesData)
		{
			NameLabel.enabled = true;

			Name = TextDataManagerBase<ShoesNames>.Change(shoesData.ShoesId);

			RarityNumber.enabled = true;

			// RaritySetData is write-only: it formats the rarity number into the common
			// star-number text.
			RaritySetData = shoesData.Rarity;
		}


		/// 装備枠を非表示にします。
		public void SetNoneAccessory()
		{
			NameLabel.enabled = false;
			RarityNumber.enabled = false;
		}
	}
}
