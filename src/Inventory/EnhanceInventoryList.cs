/*
 * Fills one row of a scrolling list with up to six item slots. On its first setUpListData call the
 * row creates six slots under Table and pools them by index. Every call then refills all six from
 * the row's item list, hides slots past the list's end, and alternates the row background by index
 * parity. Each slot shows the item's icon, rarity, medal slot, enhance count and amount, greys out
 * equipped items, and forwards clicks to the callback set through SetCallback.
 */
using UnityEngine;
using System.Collections.Generic;
using Inventory;
using DataBase;

namespace Inventory
{
	public class EnhanceInventoryList : CListBaseObj
	{


		[SerializeField]
		[Header("--- プレハブ ---")]
		private GameObject InventoryItem;

		[SerializeField]
		[Header("--- UI ---")]
		private UISprite Bg;

		[SerializeField]
		private GameObject Table;

		/// <summary>
		/// 毎回破棄するもんじゃないのでプーリングしておく
		/// </summary>
		private SortedList<int, GameObject> PoolData = new SortedList<int, GameObject>();

		// 装備枠サイズ
		private const int ACCESSORY_ICON_SIZE = 99;

		// リストの行の数
		private const int LIST_ROW_COUNT = 6;

		private bool FirstViewFlag = true;

		private ButtonCallBack OnClick;

		public delegate void ButtonCallBack(InventoryData _data);


		private void Start()
		{
			init();
		}

		private void Update()
		{
			// Refreshes visibility only on frames where the base list reports movement.
			if (moveCheck())
			{
				checkVisibilty();
			}
		}

		private void OnDestroy()
		{
			kill();
		}

		public override void setUpListData(object _listRowData)
		{
			//初回自分でOBJを生成しておく
			if (FirstViewFlag)
			{
				for (int count = 0; count < LIST_ROW_COUNT; ++count)
				{
					//こいつは表示はしない
					GameObject obj = NGUITools.AddChild(Table, InventoryItem);
					obj.name = "Item_" + count;
					//データをプーリングしておく
					PoolData.Add(count, obj);
				}
				FirstViewFlag = false;
			}

			List<InventoryData> data = (List<InventoryData>)_listRowData;
			for (int i = 0; i < LIST_ROW_COUNT; ++i)
			{
				Setup(data, i);
			}
			//いちいちアニメーで変わるほどでもない気がする

			string bgImageSpriteName = string.Format("Table_bg{0:D2}", (this.itemDataIndex % 2) + 1);
			Bg.spriteName = bgImageSpriteName;

		}

		//親から装備の情報を貰い受けるやーつ
		public void Setup(List<InventoryData> _items, int _rowIndex)
		{
			//プーリングから取り出す
			InventorySlot slot = PoolData[_rowIndex].GetComponent<InventorySlot>();

			//リストから指定してるリストを越えていた場合指定はしすない
			if (_items.Count <= _rowIndex)
			{
				slot.SetVisible(false);
				return;
			}
			if (!slot.IsVisible())
			{
				slot.SetVisible(true);
			}

			//参照渡し
			InventoryData ItemData = _items[_rowIndex];

			if (ItemData == null)
			{
				return;
			}

			slot.SetIcon(InventoryIconManager.IconType.Shoes, ItemData.ImageID);

			slot.SetDragScrollView(m_listCreator.ScrollView);

			//レア度を入れる
			slot.SetRarity((InventorySlot.RarityType)ItemData.Rarity);

			//メダル数を入れる
			slot.SetMedalCount(0);

			//メダル枠の種類を入れる
			slot.SetMedalSlot(ItemData.MedalSlot);

			//強化回数を入れる
			slot.SetEnhance(ItemData.EnhanceCount);

			slot.SetCountValue(ItemData.Amount);

			slot.SetSlotSize(ACCESSORY_ICON_SIZE, ACCESSORY_ICON_SIZE);

			//装備中かどうかをセットする

			bool equipmentFlag = false;

			//装備中だったらtrue
			if (ItemData.EquipPlayerId != 0)
			{
				equipmentFlag = true;
			}

			//装備中のフラグ立てる
			slot.SetEquipIconFlag(equipmentFlag);


			//装備中はグレーアウトしておく
			if (equipmentFlag)
			{
				slot.SetState(InventorySlot.StateType.Equip);
				slot.SetDisable(false);

				//GrayOut化
				slot.SetGrayout(true);

			}
			else
			{
				slot.SetState(InventorySlot.StateType.Normal);

				slot.SetDisable(false);

				//GrayOut化
				slot.SetGrayout(false);
			}

			//クリックしたときのイベントを登録しておく
			slot.SetCallBack((InventorySlot.CallbackParam param) =>
				{
					//コールバックが登録されてたら呼んでおく
					if (OnClick != null)
					{
						Debug.Log("<color=gray>On Click Item</color>（Name: " + ItemData.Name + " + Item Type: " + ItemData.Type + "）");
						OnClick(ItemData);
					}

				});
		}

		public void SetCallback(ButtonCallBack _callback)
		{
			OnClick = _callback;
		}
	}
}
