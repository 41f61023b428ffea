/*
 * Asks the player to confirm an enhancement and sends the request. Setup registers this popup with
 * the scene data, shows the item's icon, and picks a plain or a red loss warning from the enhance
 * count and the chosen spray. Yes sends the enhance message and deducts the price at once. The
 * response's success flag goes to a newly created enhancement animation, which takes over before
 * this dialog exits. No and the back key destroy the icon and exit.
 */
using UnityEngine;
using DataBase;
using Network;

namespace Inventory
{
	public class EnhanceConfirmationPopup : MonoBehaviour
	{
		private const string WARNING_MESSAGE_UNDER = "強化してもよろしいですか？";
		private const string WARNING_MESSAGE_OVER = "この装備品はロストする可能性があります\n本当に強化してもよろしいですか？";

		private const int SPRAY_TYPE_UNBREAKABLE = 3;

		private const int ENHANCE_COUNT_UNBREAKABLE = 4;

		[SerializeField]
		[Header("メッセージ表示用")]
		UILabel WarningMessage;

		[SerializeField]
		[Header("強化アニメーション")]
		GameObject EnhanceAnimation;

		readonly Vector3 SELECTED_ACCESSORY_POS = new Vector3(0, 100, 0);
		readonly int ICON_SIZE = 180;

		GameObject AccessoryEnhanceInfo;
		GameObject PopupUiRoot;
		InventoryData AccessoryData;
		GameObject AccessoryIcon;
		GameObject IconPrefab;
		int UseSprayId;

		Inventory.AccessoryEnhanceScene AccessoryEnhanceSceneData;

		public void Setup(GameObject _accessoryEnhanceInfo, GameObject _popupUiRoot, InventoryData _accessoryData, bool _checkMaterialIsSpecia, GameObject _iconPrefab, int useSprayId, Inventory.AccessoryEnhanceScene accessoryEnhanceSceneData)
		{
			accessoryEnhanceSceneData.SetPopupOpenObject = this.gameObject;

			AccessoryEnhanceInfo = _accessoryEnhanceInfo;
			PopupUiRoot = _popupUiRoot;
			AccessoryData = _accessoryData;
			UseSprayId = useSprayId;

			IconPrefab = _iconPrefab;

			SprayData sprayData = ManagerBase<Sprays, SprayData>.Get(useSprayId);

			bool SpecialSprayFlag = false;

			// An id with no spray record leaves the flag false, so the enhance count alone decides
			// the warning.
			if (sprayData != null)
			{
				if (sprayData.spray_type == SPRAY_TYPE_UNBREAKABLE)
				{
					SpecialSprayFlag = true;
				}
			}

			ChangeWarningMessage(SpecialSprayFlag);

			AccessoryIcon = NGUITools.AddChild(this.gameObject, IconPrefab);
			AccessoryIcon.transform.localPosition = SELECTED_ACCESSORY_POS;

			//装備品を選んだときのアイコンにその情報を入れる
			InventorySlot slot = AccessoryIcon.GetComponent<InventorySlot>();
			slot.SetIcon(InventoryIconManager.IconType.Shoes, _accessoryData.ImageID);
			slot.SetSlotSize(ICON_SIZE, ICON_SIZE);
			slot.SetRarity((InventorySlot.RarityType)_accessoryData.Rarity);
			slot.SetEnhance(_accessoryData.EnhanceCount);
			slot.SetDisable(true);
			slot.SetMedalVisible(true);
			slot.SetMedalSlot(_accessoryData.MedalSlot);
			slot.SetMedalCount(0);



			AccessoryEnhanceSceneData = accessoryEnhanceSceneData;

		}

		// 靴強化
		public void ShoesEnhance(long _userShoesId, int _sprayId)
		{
			// 強化メッセージ
			var message = new Network.MessageAccessoryShoesEnhance((Network.Message result) =>
			{
				// 成功
				SucceededShoesEnhance(result as Network.MessageAccessoryShoesEnhance);
				return true;
			}, null)
			{
				UserShoesId = _userShoesId,
				SprayId = _sprayId
			};
			message.Send();
		}

		// 成功
		bool SucceededShoesEnhance(Network.MessageAccessoryShoesEnhance _response)
		{
			ShoesEnhanceCallback(_response.IsSuccessful);

			return true;
		}

		// 靴強化処理
		void ShoesEnhanceCallback(bool _isSuccessful)
		{

			// The animation is instantiated without a parent. Its Setup runs before Exit, so it
			// has registered itself as the scene's open popup by the time this dialog goes.
			GameObject statusAnimation = Instantiate(EnhanceAnimation) as GameObject;
			statusAnimation.name = "AnimationUIRoot";

			// アニメーション実行
			statusAnimation.GetComponent<AnimationUIRoot>().Setup(AccessoryEnhanceInfo, PopupUiRoot, AccessoryData, IconPrefab, _isSuccessful, UseSprayId, AccessoryEnhanceSceneData);
			// 確認ポップアップと強化スプレー選択枠を削除
			GetComponent<Dialog>().Exit();
		}

		// 「はい」を押した時の処理
		public void OnClickYesButton()
		{
			Inventory.AccessoryEnhanceScene accessoryEnhanceSceneData
				= AccessoryEnhanceInfo.GetComponent<Inventory.AccessoryEnhanceScene>();

			Debug.Log("スプレーのID:" + accessoryEnhanceSceneData.SelectedMaterialId);

			// The spray id sent is read from the scene component at click time, not taken from the
			// UseSprayId stored in Setup.
			ShoesEnhance(AccessoryData.UserShoesId,
				accessoryEnhanceSceneData.SelectedMaterialId);

			// Runs right after Send returns, without waiting for the response or looking at its
			// outcome.
			AccessoryEnhanceSceneData.TeamPointCalculation(AccessoryData.EnhancePrice);
		}

		// 「いいえ」を押した時の処理
		public void OnClickNoButton()
		{
			// The icon was added as a child in Setup and is destroyed at once, before the dialog
			// exits.
			DestroyImmediate(AccessoryIcon);
			GetComponent<Dialog>().Exit();
		}

		public void ChangeWarningMessage(bool checkMaterialIsUnbreakble)
		{
			// Shows the red loss warning when the item has 4 or more enhancements and the spray is
			// not of type 3. Count 4 with another spray gives red, count 3 gives white, and count
			// 6 with a type 3 spray gives white.
			if (ENHANCE_COUNT_UNBREAKABLE <= AccessoryData.EnhanceCount && 
				!checkMaterialIsUnbreakble)
			{
				WarningMessage.text = TextDataManagerBase<TextResources>.Change(DataBase.TextResources.ENHANCE_CONFIRM_IF_LOST);
				WarningMessage.color = Color.red;
			}
			else
			{
				WarningMessage.text = TextDataManagerBase<TextResources>.Change(DataBase.TextResources.ENHANCE_CONFIRM_CAN_I_ENHANCE);
				WarningMessage.color = Color.white;
			}
		}

		/// <summary>
		/// AndroidのBackキーでダイアログを終了させるメソッド
		/// </summary>
		/// <returns>常に true を返します。</returns>
		public bool AndroidBack()
		{
			OnClickNoButton();
			return true;
		}
	}
}
