/*
 * Shows a row of medal slots whose active count comes from InventoryData, with one button covering
 * the whole row. SetUp must run before SetCallBack, because the tap sound is attached only when
 * ActiveSlot is nonzero.
 */
using UnityEngine;

namespace Inventory
{
	/// <summary>
	/// メダルスロットクラス
	/// </summary>
	public class MedalSlot : MonoBehaviour
	{
		[SerializeField]
		UISprite[] Slots;
		[SerializeField]
		UIButton Button;//スロット全体としてのボタンを作成
		[SerializeField]
		GameObject	MedalInformationContainer;//メダルページ表示用のオブジェクト
		[SerializeField]
		private CTPlaySound TapSound;

		int ActiveSlot;
		int EquipSlot;
		bool SoundFlag = true;

		readonly string		MedalSpriteName = "slot_medal";
		readonly string		SlotSpriteName = "slot_depression";

		public void	SetUp( InventoryData _data)
		{
			ActiveSlot = _data.MedalSlot;
			EquipSlot = 0;

			// Slots below ActiveSlot show the empty slot sprite and the rest are hidden. For
			// example, five sprites with MedalSlot 3 leave indices 3 and 4 disabled.
			for(int i = 0; i < Slots.Length; i ++)
			{
				Slots[i].enabled = true;

				if( i < EquipSlot)
				{
					Slots[i].spriteName = MedalSpriteName;
					Slots[i].MakePixelPerfect();
				}
				else if( i < ActiveSlot)
				{
					Slots[i].spriteName = SlotSpriteName;
					Slots[i].MakePixelPerfect();
				}
				else
				{
					Slots[i].enabled = false;
				}
			}
		}

		public void SetCallBack(EventDelegate Callback)
		{
			// Set replaces every earlier handler, so the sound is added again on each call.
			// SoundFlag must be changed before this call for the change to apply.
			EventDelegate.Set( Button.onClick, Callback );

			if( ActiveSlot != 0 && Callback != null && SoundFlag)
			{
				EventDelegate.Add( Button.onClick, TapSound.Play );
			}
		}

		public void SetTapSound(bool flag)
		{
			SoundFlag = flag;
		}
		public bool IsTapSound()
		{
			return SoundFlag;
		}

		public GameObject GetMedalInformationContainer()
		{
			return MedalInformationContainer;
		}
	}
}
