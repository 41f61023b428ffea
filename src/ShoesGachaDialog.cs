/*
 * Shows the result dialog for a shoe gacha draw. Initial sets the message and sizes every frame
 * sprite: tall when a bonus item is given, short when none is. It also fills the single inventory
 * slot from the master data of the bonus shoe or spray and marks the slot unusable.
 * PlayForwardScale and PlayReverseScale drive the TweenScale that opens and closes the dialog.
 * ShoesGachaWindow calls Initial, then PlayForwardScale, then activates the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShoesGachaDialog : MonoBehaviour
{	
	// 画面サイズ
	private static readonly int WINDOW_NORMAL_HEIGHT	= 400;
	private static readonly Vector3 WINDOW_NORMAL_MESSAGE = new Vector3( 0f, -125f, 0f );

	private static readonly int WINDOW_SMALL_HEIGHT		= 280;
	private static readonly Vector3 WINDOW_SMALL_MESSAGE = new Vector3( 0f, -30f, 0f );

	[SerializeField]
	private TweenScale TweenScale;

	[SerializeField]
	private UILabel MessageLabel;
	[SerializeField]
	private UISprite DisalbeArea;
	[SerializeField]
	private UISprite[] Frames;
	[SerializeField]
	private InventorySlot InventorySlotScript;

	private Action mOnClickScreenCallback = null;
	private bool IsClickScreen = false;

	public void Initial(List<BonusItemData> bonusDatas, string title, string message)
	{
		IsClickScreen = false;
		MessageLabel.text = message;

		// A null or empty list takes the else branch, which only shrinks the frames and leaves the
		// slot as it was.
		if( bonusDatas != null && 0 < bonusDatas.Count )
		{
			// More than one bonus is logged as an error but still processed. Every entry writes to
			// the same single slot, so the last entry with category 1 or 2 decides what is shown.
			if( 1 < bonusDatas.Count )
			{
				Debug.LogError( "2つ以上のボーナスが渡されています : BonusItem最大数="+ 1 +", 今回の入手数="+ bonusDatas.Count );
			}

			// フレームサイズを変更
			foreach( UISprite frame in Frames )
			{
				frame.height = WINDOW_NORMAL_HEIGHT;
			}
			for( int i = 0; i < bonusDatas.Count; i++ )
			{
				// Categories other than 1 and 2 skip the slot, leaving whatever an earlier call
				// put there.
				switch( bonusDatas[i].InventoryCategoryId )
				{
					case 1://シューズ
					{
						// インベントリー採番でマスターから設定値を読み込んで、棚に設定する
						DataBase.ShoesData shoesData = DataBase.Shoes.Get( bonusDatas[i].InventoryValueId );
						InventorySlotScript.SetIcon( InventoryIconManager.IconType.Shoes, shoesData.image_id );
						InventorySlotScript.SetRarity( (InventorySlot.RarityType)shoesData.rarity );
						InventorySlotScript.SetMedalSlot( shoesData.medal_slot );
						InventorySlotScript.SetMedalCount( 0 );
						InventorySlotScript.SetMedalVisible( false );
						InventorySlotScript.SetEquipIconFlag(false);

						InventorySlotScript.SetSlotSize( 198, 198 );

						// ガチャ所得品なので使用不可能にする
						InventorySlotScript.SetDisable( true );
						break;
					}

					case 2://スプレー
					{
						// インベントリー採番でマスターから設定値を読み込んで、棚に設定する
						DataBase.SprayData sprayData = DataBase.Sprays.Get( bonusDatas[i].InventoryValueId );
						int iconId = 0;
						// Spray icons are stored as text. A value that parses gives that id, e.g.
						// "12" gives 12; anything that does not parse falls back to icon id 0.
						if( !int.TryParse( sprayData.icon_file, out iconId ) )
						{
							iconId = 0;
						}
						InventorySlotScript.SetIcon( InventoryIconManager.IconType.Spray, iconId );
						InventorySlotScript.SetRarity( (InventorySlot.RarityType)sprayData.rarity );
						// Sprays have no medal slots, so slot and count are zeroed; the shoe
						// branch instead takes medal_slot from master data.
						InventorySlotScript.SetMedalSlot( 0 );
						InventorySlotScript.SetMedalCount( 0 );
						InventorySlotScript.SetMedalVisible( false );
						InventorySlotScript.SetEnhance( 0 );

						InventorySlotScript.SetSlotSize( 198, 198 );

						// ガチャ所得品なので使用不可能にする
						InventorySlotScript.SetDisable( true );
						break;
					}
				}
			}
		}
		else
		{
			foreach( UISprite frame in Frames )
			{
				frame.height = WINDOW_SMALL_HEIGHT;
			}
		}
	}

	public void PlayForwardScale()
	{
		// Opening plays the scale tween forward; closing plays the same tween in reverse.
		TweenScale.PlayForward();
	}

	public void PlayReverseScale()
	{
		TweenScale.PlayReverse();
	}
}
