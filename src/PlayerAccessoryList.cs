/*
 * One row of a scrolling inventory grid that shows up to six items from a List<InventoryData>. The
 * first setUpListData call creates six slot objects under Table and keeps them in PoolData. Every
 * call, including later ones for recycled rows, reconfigures those same slots by column index. A
 * click on a slot passes its item to the callback given to SetCallback, and Update hides rows out
 * of view once the base class reports movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Inventory;

/// <summary>
/// 選手、アイテム装備セット画面管理
/// </summary>
public class PlayerAccessoryList : CListBaseObj
{
	/// <summary>
	/// Also the pool size, so a row shows at most the first six items of its data.
	/// </summary>
	private const int LIST_ROW_COUNT = 6; // 一行に表示するアイテム数

	public delegate void ButtonCallBack( InventoryData _data );

	//==================================================
	// Member Variable
	//==================================================
	private bool FirstViewFlag = true;

	[SerializeField, Header("--- プレハブ ---")]
	private GameObject InventoryIcon;//インベントリのアイコン

	[SerializeField, Header("--- UI ---")]
	private UISprite Bg;			// 背景
	[SerializeField]
	private GameObject Table;

	ButtonCallBack OnClick;			// ボタン呼び出しコールバック


	/// <summary>
	/// Pooled slot objects keyed by column 0 to 5; they are filled once and never replaced.
	/// </summary>
	private SortedList<int, GameObject> PoolData = new SortedList<int, GameObject>();

	//==================================================
	// Unity Methods
	//==================================================

	private void Start()
	{
		init();
	}

	/// <summary>
	/// アップデート
	/// </summary>
	private void Update()
	{
		//移動チェック
		if ( moveCheck() )
		{
			//見えない行は隠す
			this.checkVisibilty();
		}
	}

	private void OnDestroy()
	{
		kill();
	}

	/// <summary>
	/// リストの行表示/更新
	/// </summary>
	/// <param name="_listRowData">リスト行データ</param>
	public override void setUpListData( object _listRowData )
	{

		if ( FirstViewFlag == true )
		{
			for ( int Count = 0; Count < LIST_ROW_COUNT; Count++ )
			{
				GameObject ItemObject = NGUITools.AddChild( this.Table, this.InventoryIcon );
				ItemObject.name = "Item_" + Count;
				this.PoolData.Add( Count, ItemObject );
			}
			this.FirstViewFlag = false;
		}

		//アイテムのデータ
		List<InventoryData> itemData = ( List<InventoryData> )_listRowData;
		for ( int index = 0; index < LIST_ROW_COUNT; index++ )
		{
			Setup( itemData, index );
		}

		//テーブル背景の画像変更
		string bgName = string.Format( "Table_bg{0:D2}", ( itemDataIndex % 2 + 1 ) );
		Bg.spriteName = bgName;
	}

	/// <summary>
	/// 情報をセット
	/// </summary>
	public void Setup( List<InventoryData> _items, int _rowIndex )
	{
		//スロット設定処理
		InventorySlot Slot = PoolData[_rowIndex].GetComponent<InventorySlot>();

		// Columns past the end of a short row are hidden. With 4 items, columns 4 and 5 are
		// hidden, and they are shown again when a later row fills them.
		if ( _items.Count <= _rowIndex )
		{
			Slot.SetVisible( false );
			return;
		}
		else
		{
			if ( Slot.IsVisible() == false )
			{
				Slot.SetVisible( true );
			}
		}

		InventoryData ItemData = _items[_rowIndex];
		// A null entry returns with the slot visible and its earlier settings unchanged.
		if ( ItemData == null )
		{
			return;
		}

		//アイコン設定
		switch ( ItemData.Type )
		{
		case DataType.Accessory:		Slot.SetIcon( InventoryIconManager.IconType.Shoes, ItemData.ImageID );		break;
		case DataType.Material:			Slot.SetIcon( InventoryIconManager.IconType.Spray, ItemData.ImageID );		break;
		case DataType.Medal:			Slot.SetIcon( InventoryIconManager.IconType.Medal, ItemData.ImageID );		break;
		}

		//パラメータ設定
		Slot.SetDragScrollView( this.m_listCreator.ScrollView );
		Slot.SetRarity( ( InventorySlot.RarityType )ItemData.Rarity );
		Slot.SetMedalCount( 0 );
		Slot.SetMedalSlot( ItemData.MedalSlot );
		Slot.SetMedalVisible( true );
		Slot.SetEnhance( ItemData.EnhanceCount );
		Slot.SetSlotSize( 99, 99 );

		//装備状態
		bool Equip = ( ItemData.EquipPlayerId != 0 ? true : false );
		Slot.SetEquipIconFlag( Equip );
		if ( Equip == true )
		{
			Slot.SetState( InventorySlot.StateType.Equip );
			Slot.SetDisable( true );
			Slot.SetGrayout( true );
		}
		else if ( ItemData.CantEquip )
		{
			Slot.SetState( InventorySlot.StateType.CantEquip );
			Slot.SetDisable( true );
			Slot.SetGrayout( true );
		}
		else
		{
			Slot.SetState( InventorySlot.StateType.Normal );
			Slot.SetDisable( false );
			Slot.SetGrayout( false );
		}

		// The delegate captures this column's ItemData and reads OnClick at click time, so
		// SetCallback may come after the rows are filled. With no callback set, a click does
		// nothing.
		Slot.SetCallBack( delegate( InventorySlot.CallbackParam param )
				 {
					if ( null != this.OnClick )
					{
						Debug.Log( "<color=gray>On Click Item</color>（Name: " + ItemData.Name + " + Item Type: " + ItemData.Type + "）" );
						this.OnClick( ItemData );
					}
				} );
	}

	//==================================================
	// Public Methods
	//==================================================

	/// <summary>
	/// コールバックを設定
	/// </summary>
	public void SetCallback( ButtonCallBack _callback )
	{
		this.OnClick = _callback;
	}



}
