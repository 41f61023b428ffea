/*
 * Lays out a reward dialog. Initial writes the title and message, fills up to
 * mBonusItemObjects.Length slots from the bonus list, and picks the normal or compact frame layout
 * depending on whether any bonus exists. The other public methods adjust the backdrop alpha,
 * dialog scale, grid sorting and scale tween. A screen tap runs the stored callback at most once
 * per Initial call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemBonusDialog : MonoBehaviour
{
	//============================
	// 定数
	//============================
	private static readonly int 		WINDOW_NORMAL_HEIGHT   = 400;			// 通常時のウィンドウの高さ
	private static readonly Vector3 	WINDOW_NORMAL_TITLE    = new Vector3(0f, 145f, 0f);		// 通常時のタイトル位置
	private static readonly Vector3 	WINDOW_NORMAL_MESSAGE  = new Vector3(0f, -125f, 0f);	// 通常時のメッセージ位置
	private static readonly int 		WINDOW_SMALL_HEIGHT    = 280;			// 小時のウィンドウの高さ
	private static readonly Vector3 	WINDOW_SMALL_TITLE     = new Vector3(0f, 85f, 0f);		// 小時のタイトル位置
	private static readonly Vector3 	WINDOW_SMALL_MESSAGE   = new Vector3(0f, -30f, 0f);		// 小時のメッセージ位置

	//============================
	// メンバ変数
	//============================
	[SerializeField] private UIGrid					mGrid;
	[SerializeField] private TweenScale				mTweenScale;
	[SerializeField] private UILabel				mTitleLabel;
	[SerializeField] private UILabel				mMessageLabel;
	[SerializeField] private BonusItemObject[]		mBonusItemObjects;			// ボーナスアイテム
	[SerializeField] private GameObject				mDialogObject;				// 大きさ調整用に保持しているダイアログのオブジェクト
	[SerializeField] private UISprite				mDisalbeArea;				// ダイアログ外のタッチを禁止エリアのスプライト
	[SerializeField] private GameObject				mItemGroup;					// アイテム所持上限達成時の処置用グループ
	[SerializeField] private GameObject				mTitleGroup;				// タイトルグループ
	[SerializeField] private GameObject				mMessageGroup;				// メッセージグループ
	[SerializeField] private UISprite[]				mFrames;					// 枠
	Action	mOnClickScreenCallback;
	private bool mIsClickScreen = false;

	// 初期化
	public void Initial(List<BonusItemData> bonusDatas, string title, string message, Action clickScreenCallback)
	{
		// Resetting the flag lets the first tap after each Initial fire the callback again.
		mIsClickScreen = false;
		
		// コールバックアクションのセット
		mOnClickScreenCallback = clickScreenCallback;

		mTitleLabel.text   = title;
		mMessageLabel.text = message;

		// A null list and an empty list both take the compact layout below, with the item group
		// hidden.
		if (bonusDatas != null && bonusDatas.Count > 0)
		{
			// Extra entries are only logged. The loop below stops at the slot count, so bonuses
			// past it are not shown.
			if( mBonusItemObjects.Length < bonusDatas.Count)
			{
				Debug.LogError("ダイアログの表示可能数より多いボーナスが渡されています : BonusItem最大数=" + mBonusItemObjects.Length + ", 今回の入手数=" + bonusDatas.Count);
			}

			// ボーナスアイテムを表示するグループ表示
			mItemGroup.SetActive(true);

			// 枠を通常表示
			foreach (var item in mFrames)
			{
				item.height = WINDOW_NORMAL_HEIGHT;
			}
			mTitleGroup.transform.localPosition   = WINDOW_NORMAL_TITLE;
			mMessageGroup.transform.localPosition = WINDOW_NORMAL_MESSAGE;
			
			// ボーナスアイテム初期化
			for (int i = 0; i < mBonusItemObjects.Length; i++)
			{
				if (mBonusItemObjects[i] != null)
				{
					if (i < bonusDatas.Count)
					{
						mBonusItemObjects[i].gameObject.SetActive(true);
						// The first nonzero field among itemId, playeId and InventoryCategoryId
						// picks the display. An entry with all three at zero hides its slot, as do
						// slots beyond the list.
						if (bonusDatas[i].itemId != 0)
						{
							mBonusItemObjects[i].SetupItem(bonusDatas[i].itemId, bonusDatas[i].count);
						}
						else if (bonusDatas[i].playeId != 0)
						{
							// itemId is 0 in this branch, so the player id is passed.
							mBonusItemObjects[i].PlayerItem(bonusDatas[i].playeId, bonusDatas[i].count);
						}
						else if (bonusDatas[i].InventoryCategoryId != 0)
						{
							mBonusItemObjects[i].InventoryItem(bonusDatas[i].InventoryCategoryId, bonusDatas[i].InventoryValueId, bonusDatas[i].count);
						} 
						else
						{
							mBonusItemObjects[i].gameObject.SetActive(false);
						}
					}
					else
					{
						mBonusItemObjects[i].gameObject.SetActive(false);
					}
				}
			}
			// Reposition runs after every slot has been shown or hidden, so the grid lays out the
			// final set.
			mGrid.Reposition();
		}
		else
		{
			// ボーナスアイテムを表示するグループを非表示
			mItemGroup.SetActive(false);

			// アイテムがないので、枠を小時表示にする
			foreach (var item in mFrames)
			{
				// With no items, the frames shrink from 400 to 280, and the title and message move
				// inward from 145 and -125 to 85 and -30.
				item.height = WINDOW_SMALL_HEIGHT;
			}
			mTitleGroup.transform.localPosition   = WINDOW_SMALL_TITLE;
			mMessageGroup.transform.localPosition = WINDOW_SMALL_MESSAGE;
		}
	}
	
	/// <summary>
	/// ダイアログの外のアルファ設定
	/// </summary>
	/// <param name="alpha">The alpha.</param>
	public void SetAlphaDisableArea(float alpha)
	{
		mDisalbeArea.alpha = alpha;
	}

	/// <summary>
	/// ダイアログの大きさ
	/// </summary>
	/// <param name="scale"></param>
	public void SetDailogTransformScale(Vector3 scale)
	{
		mDialogObject.transform.localScale = scale;
	}
	
	/// <summary>
	/// ボーナスアイテム配置設定
	/// </summary>
	/// <param name="sortType">Sort type.</param>
	public void SetGridSorting(UIGrid.Sorting sortType)
	{
		// The new order is applied by the grid's next Reposition, and Initial calls Reposition
		// only when bonuses are present.
		mGrid.sorting = sortType;
	}
	
	/// <summary>
	/// ダイアログのアニメーション再生
	/// </summary>
	public void PlayForwardScale()
	{
		mTweenScale.PlayForward();
	}
	
	/// <summary>
	/// ダイアログのアニメーション再生（元に戻す）
	/// </summary>
	public void PlayReverseScale()
	{
		mTweenScale.PlayReverse();
	}
	
	/// <summary>
	/// 画面タッチリスナー
	/// </summary>
	private void OnClickScreen()
	{
		// The flag blocks repeated taps until Initial resets it. A null callback still sets the
		// flag.
		if (mIsClickScreen) return;
		else mIsClickScreen = true;

		if (mOnClickScreenCallback != null) mOnClickScreenCallback();
	}
}
