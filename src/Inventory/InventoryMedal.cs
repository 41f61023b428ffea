/*
 * Stores the item, scene and return callback for a medal view, and guards its two buttons with
 * IsClickButton. Setup resets the flag. Each handler sets the flag and clears it again straight
 * away, so it is false again when the handler returns.
 */
using System;
using UnityEngine;
using DataTable;
using DataBase;

namespace Inventory
{
	// UIの入れ物
	public class InventoryMedal : MonoBehaviour
	{
		[SerializeField]
		UILabel ItemName;

		private bool IsClickButton;

		private InventoryData ItemData;

		private Action BackListCallback;
		private InventoryScene InventoryScene;

		public void Setup(InventoryData _data, InventoryScene scene, Action _backListCallback)
		{
			this.IsClickButton = false;

			this.ItemData = _data;
			this.InventoryScene = scene;
			this.BackListCallback = _backListCallback;
		}

		// UIボタン用
		public void OnClickEnhanceButton()
		{
			// ２重で叩かないように
			if (this.IsClickButton)
			{
				return;
			}
			this.IsClickButton = true;
			this.IsClickButton = false;
		}

		public void OnClickSellButton()
		{
			// ２重で叩かないように
			if (this.IsClickButton)
			{
				return;
			}
			this.IsClickButton = true;
			this.IsClickButton = false;
		}
	}
}
