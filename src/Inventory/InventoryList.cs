/**
 * InventoryList.cs
 * インベントリシーン リストスクリプト
 * 2017/09/26
 **/
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataTable;
using DataBase;
using Network;

namespace Inventory
{
	// リストを表示する
	public class InventoryList : CListBaseObj
	{
		// prefab
		[Header("--- プレハブ ---")]
		[SerializeField]
		private GameObject	InventoryItem;

		[SerializeField]
		[Header("--- UI ---")]
		private UISprite	Bg;

		[SerializeField]
		private GameObject	Table;

		// １行に表示する項目数
		private const int LIST_ROW_COUNT = 6;

		// 表示用
		public delegate void ButtonCallBack(InventoryData _data);

		/// <summary>
		/// Handler given the clicked row's data. While null, slot clicks do nothing here.
		/// </summary>
		private ButtonCallBack OnClick;

		// 初回生成フラグ
		private bool FirstViewFlag = true;

		// プール
		private SortedList<int, GameObject> PoolData = new SortedList<int, GameObject>();

		void Start()
		{
			init();
		}

		void Update()
		{
			// Visibility is rechecked only on frames where moveCheck returns true.
			if (moveCheck())
			{
				checkVisibilty();
			}
		}

		void OnDestroy()
		{
			kill();
		}

		/// <summary>
		/// 継承したクラスのセットアップ用
		/// </summary>
		/// <param name="_listRowData"></param>
		public override void setUpListData(object _listRowData)
		{
			// 初回時アイテム生成
			if (this.FirstViewFlag)
			{
				// The first call creates six slot objects under Table, keyed 0 to 5 in PoolData.
				// Later calls reuse them, so each row always holds the same six slots.
				for (int i = 0; i < LIST_ROW_COUNT; ++i)
				{
					var obj = NGUITools.AddChild(this.Table, this.InventoryItem);
					obj.name = "Item_" + i;
					this.PoolData.Add(i, obj);
				}

				this.FirstViewFlag = false;
			}

			// _listRowData must be a List<InventoryData>. Any other type makes the cast throw
			// InvalidCastException.
			List<InventoryData> items = (List<InventoryData>)_listRowData;

			// Every pool position is refreshed, so positions past the end of the list are hidden
			// instead of keeping stale data.
			for (int i = 0; i < LIST_ROW_COUNT; ++i)
			{
				this.Setup(items, i);
			}
			
			// 下地
			string tableBgSpriteName = string.Format("Table_bg{0:D2}", this.itemDataIndex % 2 + 1);
			// Index parity picks the background: 3 % 2 + 1 = 2 gives "Table_bg02", and an even
			// index gives "Table_bg01", so alternate rows are striped.
			Bg.spriteName = tableBgSpriteName;
		}

		/// <summary>
		/// リストに表示するパネルを各データで表示
		/// </summary>
		/// <param name="_items"></param>
		/// <param name="_rowIndex"></param>
		public void Setup(List<InventoryData> _items, int _rowIndex)
		{
			// InventorySlotを確認
			InventorySlot slot = this.PoolData[_rowIndex].GetComponent<InventorySlot>();

			// With 4 items, positions 4 and 5 are hidden and return here.
			if (_items.Count <= _rowIndex)
			{
				slot.SetVisible(false);
				return;
			}

			// 見えるようにする
			if( slot.IsVisible() == false )
			{
				slot.SetVisible(true);
			}

			// データを取得
			InventoryData ItemData = _items[_rowIndex];

			// オブジェクトだけ作りますよ
			if (ItemData == null)
			{
				// The slot stays visible and keeps whatever it showed before.
				return;
			}
			
			slot.SetSlotSize(99, 99);
			slot.SetDragScrollView(this.m_listCreator.ScrollView);

			// Noneの場合
			if( ItemData.Type == DataType.None )
			{
				// A None entry becomes an empty, disabled, greyed slot with no medal, count or
				// equip mark, and it gets no click callback.
				slot.SetIcon(InventoryIconManager.IconType.None,0);
				slot.SetDisable(true);
				slot.SetRarity(InventorySlot.RarityType.None);
				slot.SetMedalVisible(false);
				slot.SetEnhance(0);
				slot.SetCountValue(0);
				slot.SetEquipIconFlag(false);
				slot.SetState(InventorySlot.StateType.Normal);
				slot.SetGrayout(true);
				return;
			}

			// Types outside these three cases keep the icon the slot had before.
			switch( ItemData.Type )
			{
				// アクセサリの場合
				case DataType.Accessory:
					// カードの画像をセット
					slot.SetIcon(InventoryIconManager.IconType.Shoes,ItemData.ImageID);
				break;

				// マテリアルの場合
				case DataType.Material:
					// スプレーの画像をセット
					slot.SetIcon(InventoryIconManager.IconType.Spray,ItemData.ImageID);
				break;

				// メダルの場合
				case DataType.Medal:
					// メダルの画像をセット
					slot.SetIcon(InventoryIconManager.IconType.Medal,ItemData.ImageID);
				break;
			}

			// レアリティ
			slot.SetRarity((InventorySlot.RarityType)ItemData.Rarity);

			slot.SetMedalCount(0);
			slot.SetMedalSlot(ItemData.MedalSlot);
			slot.SetMedalVisible(true);
			slot.SetEnhance(ItemData.EnhanceCount);
			slot.SetCountValue(ItemData.Amount);
			// A non-zero EquipPlayerId marks the item as equipped. An equipped item stays enabled
			// but is greyed out and put in the Equip state.
			var equip = ItemData.EquipPlayerId != 0 ? true : false;
			slot.SetEquipIconFlag(equip);

			// 装備中か
			if( equip == true )
			{
				slot.SetState(InventorySlot.StateType.Equip);
				slot.SetDisable(false);
				slot.SetGrayout(true);
			}
			else
			{
				slot.SetState(InventorySlot.StateType.Normal);
				slot.SetDisable(false);
				slot.SetGrayout(false);
			}

			// コールバック設定
			slot.SetCallBack
			(
				(_param) =>
				{
					// The lambda captures this row's ItemData, and it reads OnClick at click time,
					// so a handler set later through SetCallback still applies.
					if (this.OnClick != null)
					{
						// @Debug
						Debug.Log(
							 "<color=gray>On Click Item</color>（Name: " + ItemData.Name
							+ " + Item Type: " + ItemData.Type
							+ "）"
						);

						this.OnClick(ItemData);
					}
				}
			);
		}

		public void SetCallback(ButtonCallBack _callback)
		{
			// Replaces any earlier handler. Passing null turns clicks off.
			this.OnClick = _callback;
		}
	}
}
