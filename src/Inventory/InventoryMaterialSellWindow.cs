/*
 * Lets the player pick how many units of a material to sell, starting at 1 and raised no higher
 * than the held amount or 99, then sends the sale. Setup stores the item, scene and return
 * callback, then Initialize fills the labels and slot, SetButtonEvent wires the four hold-press
 * arrows, and SetArrowActive dims arrows at their limits. Each arrow handler changes PressCount,
 * refreshes the count text, arrow states and total price, and clears the hold actions of the other
 * three arrows. The released action of every arrow calls SetButtonEvent again. On a successful
 * sale the result dialog opens, team points are added and this window is destroyed.
 */
using UnityEngine;
using System;
using Network;

namespace Inventory
{
	public class InventoryMaterialSellWindow : MonoBehaviour
	{
		[SerializeField]
		private UIButton RightButton;

		[SerializeField]
		private UIButton RightButton10;

		[SerializeField]
		private UIButton LeftButton;

		[SerializeField]
		private UIButton LeftButton10;

		[SerializeField]
		private InventorySlot MaterialSlot;

		[SerializeField]
		private UILabel SellPrice;

		[SerializeField]
		private UILabel SellCount;

		[SerializeField]
		private UILabel WarningMessage;

		[SerializeField]
		private UILabel SupplementMessage;

		[SerializeField]
		private GameObject ResultDialog;

		/// <summary>
		/// The material being sold. Amount caps PressCount, and SellPrice is the price of one unit.
		/// </summary>
		private InventoryData ItemData;

		private InventoryButtonPress HoldPressRight;

		private InventoryButtonPress HoldPressRight10;

		private InventoryButtonPress HoldPressLeft;

		private InventoryButtonPress HoldPressLeft10;

		private Action BackListCallback;

		/// <summary>
		/// Number of units chosen. Initialize sets it to 1, and the arrow handlers change it.
		/// </summary>
		public int PressCount { get; private set; }

		private InventoryScene InventoryScene;

		public void Setup(InventoryData _itemData, InventoryScene scene, Action _backListCallback)
		{
			ItemData         = _itemData;
			BackListCallback = _backListCallback;
			InventoryScene   = scene;
			
			if (null != InventoryScene)
			{
				InventoryScene.SetupOpenObject(this.gameObject);
			}

			// Initialize must come before SetButtonEvent, because it fetches the
			// InventoryButtonPress components that SetButtonEvent uses.
			this.Initialize();
			this.SetButtonEvent();
			this.SetArrowActive();
		}

		private void Initialize()
		{
			PressCount = 1;
			// The price of one unit is wrapped in a colour tag. "{0:#,0}" adds group separators,
			// so 12500 becomes "12,500".
			SellPrice.text = "[FFB50D]" + string.Format("{0:#,0}", ItemData.SellPrice) + "[-]";

			string text = "INVENTORY_MATERIAL_SELL_MESSAGE";
			string color = string.Empty;
			// ★3以上の場合
			if (3 <= ItemData.Rarity)
			{
				// 注意文言をSuppleMentに変更
				text = "INVENTORY_MATERIAL_SELL_RARITY_MESSAGE";
				// At rarity 3 or higher the warning is prefixed with red and the supplement label
				// is shown. Below 3, color stays empty and the default colour is used.
				color = PlayerDataUtility.GetColorStringWithGameConstants("TEXT_COLOR_RED");

				// 補足文言表示
				SupplementMessage.gameObject.SetActive(true);
			}

			WarningMessage.text = color + DataBase.TextResources.Change(text);
			// 文章の横幅を算出し、センター揃えになるよう位置を調整
			const float BASE_X_POS = 37.0f;
			const float TEXT_WIDTH = 500f;	// UILabelの横幅
			// This must follow the text assignment, because printedSize measures the current text.
			// For a width of 300: 37 + (500 - 300) * 0.5 = 137.
			float localPosX = BASE_X_POS + (TEXT_WIDTH - WarningMessage.printedSize.x) * 0.5f;
			WarningMessage.transform.localPosition = new Vector3(localPosX, 0, 0);

			string color1 = SellCountColor();
			// The count is yellow from the start if the limit is already reached, for example when
			// Amount is 1.
			SellCount.text = color1 + PressCount.ToString();
			
			this.HoldPressRight   = RightButton.GetComponent<InventoryButtonPress>();
			this.HoldPressRight10 = RightButton10.GetComponent<InventoryButtonPress>();
			this.HoldPressLeft    = LeftButton.GetComponent<InventoryButtonPress>();
			this.HoldPressLeft10  = LeftButton10.GetComponent<InventoryButtonPress>();
			
			MaterialSlot.SetIcon(InventoryIconManager.IconType.Spray, ItemData.ImageID);
			MaterialSlot.SetRarity((InventorySlot.RarityType)ItemData.Rarity);
			MaterialSlot.SetMedalSlot(0);
			MaterialSlot.SetMedalCount(0);
			MaterialSlot.SetMedalVisible(false);
			MaterialSlot.SetEnhance(0);
			MaterialSlot.SetCountValue(ItemData.Amount);
			MaterialSlot.SetSlotSize(161, 161);
			MaterialSlot.SetDisable(true);
		}

		public void SetButtonEvent()
		{
			this.HoldPressRight.SetActionHoldPress(() => OnClickArrowRight());
			this.HoldPressRight10.SetActionHoldPress(() => OnClickArrowRight10());
			this.HoldPressLeft.SetActionHoldPress(() => OnClickArrowLeft());
			this.HoldPressLeft10.SetActionHoldPress(() => OnClickArrowLeft10());
			this.HoldPressRight.SetActionReleased(() => SetButtonEvent());
			this.HoldPressRight10.SetActionReleased(() => SetButtonEvent());
			this.HoldPressLeft.SetActionReleased(() => SetButtonEvent());
			this.HoldPressLeft10.SetActionReleased(() => SetButtonEvent());
		}
		
		public void OnTuchScreen()
		{
			// Removes the window at once, unlike Destoroy, whose Destroy waits until the end of
			// the frame.
			UnityEngine.Object.DestroyImmediate(this.gameObject);
		}

		public void OnClickArrowRight()
		{
			// The right arrow stops at Amount or at 99, whichever comes first.
			if (IsMaxValue() || PressCount == ItemData.Amount)
			{
				return;
			}
			
			PressCount++;

			if (ItemData.Amount < PressCount)
			{
				PressCount = ItemData.Amount;
			}

			string textColor = SellCountColor();
			SellCount.text = textColor + PressCount.ToString();

			SetArrowActive();
			
			// Until release rewires them, the other three arrows do nothing while held.
			this.HoldPressRight10.SetActionHoldPress(null);
			this.HoldPressLeft.SetActionHoldPress(null);
			this.HoldPressLeft10.SetActionHoldPress(null);

			SellPriceUpdate();
		}

		public void OnClickArrowLeft()
		{
			PressCount--;

			// Never goes below 1.
			if (PressCount < 1)
			{
				PressCount = 1;
			}

			string textColor = SellCountColor();
			SellCount.text = textColor + PressCount.ToString();

			SetArrowActive();

			this.HoldPressRight.SetActionHoldPress(null);
			this.HoldPressRight10.SetActionHoldPress(null);
			this.HoldPressLeft10.SetActionHoldPress(null);
			
			SellPriceUpdate();
		}

		public void OnClickArrowRight10()
		{
			if (IsMaxValue() || PressCount == ItemData.Amount)
			{
				return;
			}
			
			// Stepping one unit at a time stops at the cap. From 95 with Amount 200, the loop
			// breaks at 99 after four steps.
			for (int i = 0; i < 10; i++)
			{
				PressCount++;

				if (ItemData.Amount < PressCount)
				{
					PressCount = ItemData.Amount;
				}

				if (IsMaxValue())
				{
					break;
				}
			}

			string textColor = SellCountColor();
			SellCount.text = textColor + PressCount.ToString();

			SetArrowActive();
			
			this.HoldPressRight.SetActionHoldPress(null);
			this.HoldPressLeft.SetActionHoldPress(null);
			this.HoldPressLeft10.SetActionHoldPress(null);

			SellPriceUpdate();
		}

		public void OnClickArrowLeft10()
		{
			PressCount -= 10;

			// 7 - 10 = -3, which is raised to 1.
			if (PressCount < 1)
			{
				PressCount = 1;
			}

			string textColor = SellCountColor();
			SellCount.text = textColor + PressCount.ToString();

			SetArrowActive();
			
			this.HoldPressRight.SetActionHoldPress(null);
			this.HoldPressRight10.SetActionHoldPress(null);
			this.HoldPressLeft.SetActionHoldPress(null);

			SellPriceUpdate();
		}

		public void OnClickYes()
		{
			SpraySell(ItemData.SprayId, PressCount);
		}

		public void SpraySell(int _sprayId, int _sellCount)
		{
			// Success goes through SucceededSpraySell. The second argument is passed as null.
			MessageMaterialSpraySell message = new MessageMaterialSpraySell(
				(Message result) => { return this.SucceededSpraySell(result as MessageMaterialSpraySell); }
				, null)
			{
				SprayId = _sprayId,
				SellCount = _sellCount,
			};

			message.Send();
		}

		private bool SucceededSpraySell(MessageMaterialSpraySell _response)
		{
			// Result
			this.SpraySellCallback(_response.GetTeamPoint);
			return true;
		}

		private void SpraySellCallback(int _getTeamPoint)
		{
			string resultText = DataBase.TextResources.Change("INVENTORY_MATERIAL_SOLD_MESSAGE", DataBase.SprayNames.Change(ItemData.SprayId));

			// The dialog is attached to this window's parent, so it outlives the Destoroy call
			// below.
			GameObject obj = NGUITools.AddChild(this.transform.parent.gameObject, ResultDialog);

			obj.GetComponent<InventoryResultDialog>().Setup(resultText, InventoryScene, BackListCallback);
			// Adds the team points from the response to the locally held user data.
			Singleton<GameStateManager>.Instance.User.Value.team_point += _getTeamPoint;

			this.Destoroy();
		}

		private void SetArrowActive()
		{
			bool activeRight = true;
			Color colorRight = new Color(1, 1, 1, 1);
			// At the limit the right arrows are disabled and drawn at half alpha. At a count of 1
			// the left arrows are treated the same way.
			if (ItemData.Amount == PressCount || IsMaxValue())
			{
				activeRight = false;
				colorRight = new Color(1, 1, 1, 0.5f);
			}
			this.RightButton.enabled = activeRight;
			this.RightButton.GetComponent<UISprite>().color = colorRight;
			this.RightButton10.enabled = activeRight;
			this.RightButton10.GetComponent<UISprite>().color = colorRight;

			bool activeLeft = true;
			Color colorLeft = new Color(1, 1, 1, 1);
			if (PressCount == 1)
			{
				activeLeft = false;
				colorLeft = new Color(1, 1, 1, 0.5f);
			}
			this.LeftButton.enabled = activeLeft;
			this.LeftButton.GetComponent<UISprite>().color = colorLeft;
			this.LeftButton10.enabled = activeLeft;
			this.LeftButton10.GetComponent<UISprite>().color = colorLeft;
		}

		public bool IsMaxValue()
		{
			// This 99 cap applies whatever the held Amount is.
			if (99 <= PressCount)
			{
				return true;
			}

			return false;
		}

		private string SellCountColor()
		{
			string color = string.Empty;
			// Yellow marks the limit. Otherwise the empty string keeps the default colour.
			if (PressCount == ItemData.Amount || IsMaxValue())
			{
				color = PlayerDataUtility.GetColorStringWithGameConstants("TEXT_COLOR_YELLOW");
			}

			return color;
		}

		private void SellPriceUpdate()
		{
			// The total is unit price times count, so 150 × 12 gives "1,800".
			SellPrice.text = "[FFB50D]" + string.Format("{0:#,0}", ItemData.SellPrice * PressCount) + "[-]";
		}

		private void Destoroy()
		{
			Destroy(gameObject);
		}

        public bool OnBack()
        {
			// Closes through a Dialog component when one is attached, and returns true either way.
			var dialog = this.GetComponent<Dialog>();

            if (null != dialog)
            {
				dialog.Exit();
            }
            
            return true;
        }
    }
}
