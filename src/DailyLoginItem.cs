/*
 * Drives one day cell of the monthly login calendar. Initial is called by the parent
 * DailyLoginBonus with a zero-based index. It finds the bonus record for that day in the parent's
 * year and month and chooses what to show: an item icon, a shoes or spray inventory slot, or a
 * generic player illustration. It dims cells for days before today and enlarges special days. For
 * today's cell, StartGetItemAnimation resets the global bonus id and plays the get tween.
 * TweenFinished then dims the cell and sets IsFinishAnimation, which the parent's coroutine polls.
 */
using System;
using UnityEngine;

/// <summary>
/// ログインボーナスのロジック制御クラス
/// </summary>
public class DailyLoginItem : MonoBehaviour 
{
	// 何番目の褒賞かの番号
	[SerializeField, Header("--- 何番目の褒賞かの番号 ---"),]
	private UILabel dailyNumber;

	// アイテムを囲むフレーム
	[SerializeField, Header("--- アイテムを囲むフレーム ---"),]

	private UISprite frameSprite;
	// 褒賞アイテム
	[SerializeField, Header("--- 褒賞アイテム ---"),] 
	private UITexture itemSprite;

	// 装備品	
	[SerializeField, Header("--- 装備品 ---"),] 
	private InventorySlot InventorySlot;

	// ゲットスプライト
	[SerializeField, Header("--- ゲットスプライト ---")]
	private GameObject getSprite;

	// 日付のラベルのUIWidget
	[SerializeField, Header("--- 日付のラベルのUIWidget ---")]
	private UIWidget DailyNumberWidget;

	// 日付の背景のスプライトのUIWidget
	[SerializeField, Header("--- 日付の背景のスプライトのUIWidget ---")]
	private UIWidget DailyNumberBackgroundWidget;

	// ゲットスプライトのUIWidget
	[SerializeField, Header("--- ゲットスプライトのUIWidget ---")]
	private UIWidget GetSpriteWidget;


	// ログインボーナスクラス
	private DailyLoginBonus loginBonus;
	// アニメーション終了かのフラグ
	private bool mIsFinishAnimation;

	// ログインボーナス情報
	private DataBase.DailyLoginBonusData data;

	/// <summary>
	/// アニメーションが終了したか
	/// </summary>
	public bool IsFinishAnimation { get { return mIsFinishAnimation; } }

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="index"></param>
	public void Initial(int index)
	{
		// Turns the zero-based slot into the 1-based day number used for the label and the record
		// match.
		++index;

		// Cleared so that the parent keeps waiting until TweenFinished sets it.
		mIsFinishAnimation = false;

		// ログインボーナスの番号部分に褒賞の数値
		dailyNumber.text = index.ToString();

		// ダイアログのログインボーナスクラスを取得する
		loginBonus = GetComponentInParent<DailyLoginBonus>();

		// 現在のログインボーナス情報の月を取得
		int iYear = loginBonus.iYear;
		// These come from the parent, which must have assigned them before calling Initial.
		int iMonth = loginBonus.iMonth;

		DateTime dt = new DateTime(iYear, iMonth, DateTime.DaysInMonth(iYear, iMonth));

		// ログインボーナスの件数
		int DayCount = DataBase.DailyLoginBonuses.Count;

		// 今月と同じ月数を取得するためDBから取得
		for (int iNext = 0; iNext < DayCount; iNext++ )
		{
			// 現在のログインボーナス情報の情報取得
			data = DataBase.DailyLoginBonuses.Get(iNext + 1);

			// ログインボーナスの年月日
			if (data.year == iYear && data.month == iMonth && data.day == index)
			{
				// If no record matches, data keeps the last record read (id Count), so the cell
				// shows that record.
				break;
			}
		}

		// Parallel arrays: index k holds reward slot k+1 of the record.
		int[] item_ids = 
		{
			data.item_id1, data.item_id2, data.item_id3, data.item_id4,
		};
		int[] player_ids = 
		{
			data.player_id1, data.player_id2, data.player_id3, data.player_id4,
		};
		int[] cnt = 
		{ 
			data.cnt1, data.cnt2, data.cnt3, data.cnt4,
		};
		int[] category_ids = 
		{
			data.inventory_category_id1, data.inventory_category_id2, data.inventory_category_id3, data.inventory_category_id4,
		};
		int[] value_ids = 
		{
			data.inventory_value_id1, data.inventory_value_id2, data.inventory_value_id3, data.inventory_value_id4,
		};

		// アイテムスプライトの変更
		// アイテムIDが零以外であれば処理
		for (int iItemId = 0; iItemId < item_ids.Length; iItemId++)
		{
			// Only the first non-zero item id is shown.
			if (item_ids[iItemId] != 0)
			{
				// アイテムスプライトを表示
				itemSprite.gameObject.SetActive(true);
				InventorySlot.gameObject.SetActive(false);

				// アイテムスプライト取得
				ItemUtility.UpdateItemIcon(itemSprite, DataBase.Items.Get(item_ids[iItemId]).icon);
				break;
			}
		}

		// Runs after the item check, so a non-zero inventory category replaces an item icon chosen
		// above.
		for (int iCategoryId = 0; iCategoryId < category_ids.Length; iCategoryId++)
		{
			// カテゴリIDが零以外であれば処理
			if (category_ids[iCategoryId] != 0)
			{
				// アイテムスプライトを非表示
				itemSprite.gameObject.SetActive(false);
				InventorySlot.gameObject.SetActive(true);

				// Only shoes and sprays fill the slot. Any other category leaves the slot visible
				// but unconfigured.
				switch (category_ids[iCategoryId])
				{
					case (int)ConstantData.InventoryCategory.s_shoes:
						DataBase.ShoesData shoe = DataBase.Shoes.Get(value_ids[iCategoryId]);
						InventorySlot.SetIcon(InventoryIconManager.IconType.Shoes, shoe.image_id);
						InventorySlot.SetRarity((InventorySlot.RarityType)shoe.rarity);
						InventorySlot.SetMedalSlot(shoe.medal_slot);
						InventorySlot.SetMedalCount(0);			// メダル数 : 0
						InventorySlot.SetMedalVisible(false);	// メダル表示 : 無
						InventorySlot.SetEquipIconFlag(false);	// 装備アイコン : 無
						InventorySlot.SetSlotSize(50, 50);
						InventorySlot.SetCallBack(null);		// コールバック : 無						
						InventorySlot.SetDisable(true);			// 選択禁止 : 有
						break;
					case (int)ConstantData.InventoryCategory.s_sprays:
						DataBase.SprayData spray = DataBase.Sprays.Get(value_ids[iCategoryId]);
						int sprayImageId;
						// The spray icon is stored as text. A non-numeric value falls back to
						// image id 0.
						if( false == int.TryParse(spray.icon_file, out sprayImageId))
						{
							sprayImageId = 0;
						}
						InventorySlot.SetIcon(InventoryIconManager.IconType.Spray, sprayImageId);
						InventorySlot.SetRarity((InventorySlot.RarityType)spray.rarity);
						InventorySlot.SetMedalSlot(0);			// メダル装着可能数
						InventorySlot.SetMedalCount(0);			// メダル数 : 0
						InventorySlot.SetMedalVisible(false);	// メダル表示 : 無
						InventorySlot.SetEnhance(0);			
						InventorySlot.SetSlotSize(50, 50);								
						InventorySlot.SetDisable(true);			// 選択禁止 : 有
						break;
					default:
						break;
				}
				// レイヤー調整、 +140 
				DailyNumberWidget.depth += 140;
				DailyNumberBackgroundWidget.depth += 140;
				GetSpriteWidget.depth += 140;

				break;
			}

		}

		// プレイヤーIDが零以外であれば処理
		for (int i = 0; i < player_ids.Length; i++)
		{
			// Checked last, so a player reward overrides both the item icon and the inventory
			// slot.
			if (player_ids[i] != 0)
			{
				// アイテムスプライトを表示
				itemSprite.gameObject.SetActive(true);
				InventorySlot.gameObject.SetActive(false);

				// 選手のイラストはitem_icon00_player_2を表示
				ItemUtility.UpdateItemIcon(itemSprite, "item_icon00_player_2");
				break;
			}
		}

		// 既にログインボーナスを受取っているのかチェック
		// 受取っていたらゲットスプライトを表示
		// 受取っていなかったら明るい状態でアイテムスプライトを表示
		// ログインボーナスを更新した時が「一番最近のログインボーナス情報」となる
		int today = DataBase.DailyLoginBonuses.Get(Singleton<GameStateManager>.Instance.DailyLoginBonusId).day;

		// Days before today count as already received. For today, getSprite stays hidden until
		// StartGetItemAnimation.
		if (index < today)
		{
			// 受取っている場合
			// ゲットスプライトを表示
			getSprite.SetActive(true);

			// アイテムスプライトを暗く表示
			itemSprite.color = new Color(0.5f, 0.5f, 0.5f, 1);

			// 枠スプライトを暗く表示
			frameSprite.color = new Color(0.5f, 0.5f, 0.5f, 1);

			// 日付のラベルを暗く表示
			dailyNumber.color = new Color(0.5f, 0.5f, 0.5f, 1);

			// 装備アイテムの画像をグレーアウト
			InventorySlot.SetGrayout(true);
		}
		else
		{
			// 受取っていない場合
			// ゲットスプライトを非表示
			getSprite.SetActive(false);

			// アイテムスプライトを明るく表示
			itemSprite.color = new Color(1, 1, 1, 1);

			// 日付のラベルを明るく表示
			dailyNumber.color = new Color(1, 1, 1, 1);

			// 装備アイテムの画像をグレーアウト解除
			InventorySlot.SetGrayout(false);
		}

		// スペシャルのアイテムは見た目を変える
		// 位置をずらし、サイズを少し大きくする
		// 枠の色も変える
		if (data.special_flg == (int)DataBase.DailyLoginBonusData.SpecialFlag.ON)
		{
			// Special days move to x 320, scale to 1.3 and get an orange frame (255,175,0). This
			// runs after the dimming, so it overrides a grey frame.
			this.gameObject.transform.localPosition = new Vector3(320, this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
			this.gameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
			frameSprite.color = new Color(255.0f / 255.0f, 175.0f / 255.0f, 000.0f / 255.0f);
		}
	}

	/// <summary>
	/// ゲットアニメーションを開始する
	/// </summary>
	public void StartGetItemAnimation()
	{
		// ログインボーナスのアニメーションが終了したら
		// 通常のログインボーナスのメニューに飛ぶようにする
		Singleton<GameStateManager>.Instance.DailyLoginBonusId = (int)DailyLoginBonusMenu.HomeToGame;

		// ゲットスプライトを表示
		getSprite.SetActive(true);

		// ゲットスプライトをスケールアニメーション
		TweenScale tweenScale = getSprite.GetComponent<TweenScale>();
		// getSprite must carry a TweenScale component, or this throws.
		tweenScale.PlayForward();
	}

	/// <summary>
	/// スケールアニメーションが終わったら
	/// </summary>
	public void TweenFinished()
	{
		// 枠スプライトを暗く表示
		frameSprite.color = new Color(0.5f, 0.5f, 0.5f, 1);

		// 日付のラベルを暗く表示
		dailyNumber.color = new Color(0.5f, 0.5f, 0.5f, 1);

		// 装備アイテムの画像をグレーアウト
		InventorySlot.SetGrayout(true);

		// アイテムスプライトを暗く表示
		itemSprite.color = new Color(0.5f, 0.5f, 0.5f, 1);

		// アニメーションのフラグ
		mIsFinishAnimation = true;
	}
}
