/*
 * Shows the outcome of an enhancement. On success it shows the item icon with the new enhance
 * count and a flash effect. When the new count reaches any of the item's upgrade thresholds, it
 * also shows a condition banner that steps through each reached upgrade with chained tweens. On
 * failure it shows the failure text and a loss warning unless a type 3 spray was used, shifts the
 * layout, and clears the scene's selected item, materials and enhance method. OK or the back key
 * refreshes the scene's list and exits the dialog.
 */
using UnityEngine;
using System.Collections;
using DataBase;
using System.Collections.Generic;

namespace Inventory
{
	public class EnhanceResultPopup : MonoBehaviour
	{
		private const int SPRAY_TYPE_UNBREAKABLE = 3;

		private const string SUCCESS_MESSAGE = "強化に成功しました！";
		private const string FAILURE_MESSAGE = "強化に失敗しました・・・";

		[SerializeField]
		[Header("メッセージ表示用")]
		UILabel ResultMessage;

		[SerializeField]
		[Header("失敗時メッセージ表示用")]
		GameObject WaringMessage;

		[SerializeField]
		[Header("文字背景")]
		UISprite TextBG;

		[Header("オレンジのライトアイコン")]
		[SerializeField]
		GameObject OrangeLight;

		[SerializeField]
		[Header("ボタン")]
		UIAnchor YesButton;

		readonly Vector3 FAILURE_TEXT_POS = new Vector3(0.0f, 80.0f, 0.0f);
		//失敗した場合のボタンのY
		readonly float FAILURE_BUTTON_POS = 140.0f;
		readonly int ICON_SIZE = 180;
		readonly Vector3 SELECTED_ACCESSORY_POS = new Vector3(0, 100, 0);

		//覚醒条件がある場合のメッセージのY
		int RESULT_MESSAGE_BOTTOM_ANCHOR = 80;

		[Header("覚醒条件表示オブジェクト")]
		[SerializeField]
		GameObject Condition;
		[SerializeField]
		TweenPosition ConditionTweenPosition;
		[SerializeField]
		UILabel ConditionLabel;

		[SerializeField]
		TweenColor LabelTweenColor;

		[SerializeField]
		GameObject CheckMark;
		[SerializeField]
		TweenScale CheckMarkTweenScale;

		[SerializeField]
		GameObject Bomb;
		[SerializeField]
		UISprite BombSprite;
		[SerializeField]
		TweenScale BombTweenScale;
		[SerializeField]
		TweenAlpha BombTweenAlpha;

		/// <summary>
		/// Texts of the upgrades reached by this enhancement. UpgradeIndex counts how many of them
		/// have been loaded into ConditionLabel so far.
		/// </summary>
		List<string> Upgrades = new List<string>();

		readonly float WAIT_FIRST_ANIMATION_TIME = 0.5f;

		readonly Vector3 BACKGROUND_START_SCALE = Vector3.zero;
		readonly Vector3 BACKGROUND_END_SCALE = Vector3.one;

		readonly Vector3 CONDITION_START_POSITION = new Vector3(0.0f, -20.0f, 0.0f);
		readonly Vector3 CONDITION_END_POSITION = new Vector3(-600.0f, -20.0f, 0.0f);
		readonly float CONDITION_TWEEN_TIME = 0.1f;
		readonly float CONDITION_TWEEN_START_DELAY = 0.6f;
		readonly float CONDITION_TWEEN_END_DELAY = 0;

		readonly Vector3 CHECKMARK_START_SCALE = new Vector3(3.0f, 3.0f, 3.0f);
		readonly Vector3 CHECKMARK_END_SCALE = Vector3.one;
		readonly float CHECKMARK_TWEEN_TIME = 0.3f;

		readonly Color LABEL_COLOR_START = Color.white;
		readonly Color LABEL_COLOR_END = new Color32(255, 204, 051, 255);
		readonly float LABEL_COLOR_TWEEN_TIME = 0.3f;

		readonly float BOMB_START_ALPHA = 1.0f;
		readonly float BOMB_END_ALPHA = 0.0f;
		readonly float BOMB_TWEEN_TIME = 0.3f;

		[Header("成功時のエフェクト")]
		[SerializeField]
		GameObject FlashEffect;

		GameObject ParentObject;
		GameObject AccessoryEnhanceInfo;

		int UpgradeIndex;

		public void Setup(GameObject _accessoryEnhanceInfo, InventoryData _accessoryData, GameObject _iconPrefab, bool _isSuccess, int useSprayId, AccessoryEnhanceScene accessoryEnhanceSceneData)
		{
			accessoryEnhanceSceneData.SetPopupOpenObject = this.gameObject;

			SprayData sprayData = ManagerBase<Sprays, SprayData>.Get(useSprayId);

			AccessoryEnhanceInfo = _accessoryEnhanceInfo;

			//成功したとき
			if (_isSuccess)
			{
				//成功メッセージをセット
				ResultMessage.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.ENHANCE_RESULT_SUCCESS);

				WaringMessage.SetActive(false);

				GameObject IconObj = NGUITools.AddChild(this.gameObject, _iconPrefab);
				IconObj.transform.localPosition = SELECTED_ACCESSORY_POS;

				//装備品を選んだときのアイコンにその情報を入れる
				InventorySlot slot = IconObj.GetComponent<InventorySlot>();
				slot.SetIcon(InventoryIconManager.IconType.Shoes, _accessoryData.ImageID);
				slot.SetSlotSize(ICON_SIZE, ICON_SIZE);
				slot.SetRarity(((InventorySlot.RarityType)_accessoryData.Rarity));
				// The item data still holds the count from before the enhancement, so the icon
				// shows one more.
				slot.SetEnhance(_accessoryData.EnhanceCount + 1);
				slot.SetDisable(true);
				slot.SetMedalSlot(_accessoryData.MedalSlot);
				slot.SetMedalVisible(true);

				FlashEffect.SetActive(true);

				//回復能力が変化するかどうかの判定
				Upgrades = CheckUpgrade(_accessoryData);
				UpgradeIndex = 0;

				//強化後の回数が変化する条件値なら変化
				//二つ以上のアイテムが変化する可能性もあるのでListで情報を貰う
				if (0 != Upgrades.Count)
				{
					ResultMessage.bottomAnchor.absolute = RESULT_MESSAGE_BOTTOM_ANCHOR;

					Condition.SetActive(true);

					// Loads the first condition now; each later one is loaded by the tween chain
					// after the previous checkmark and colour animations end.
					SetUpdateCondition();

					// Half a second later the checkmark tween starts the chain: checkmark, then
					// bomb and label colour, then, if more conditions remain, slide out, load the
					// next and slide back.
					StartCoroutine(WaitFirstAnimation());
				}
			}
			//失敗したとき
			else
			{
				ResultMessage.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.ENHANCE_RESULT_FAILURE);
				ResultMessage.color = Color.white;

				// Spray id 0 shows the warning, a spray of type 3 hides it, and any other id,
				// including one with no spray record, shows it.
				if (useSprayId == 0)
				{
					WaringMessage.SetActive(true);
				}
				else if (sprayData != null && sprayData.spray_type == SPRAY_TYPE_UNBREAKABLE)
				{
					WaringMessage.SetActive(false);
				}
				else
				{
					WaringMessage.SetActive(true);
				}
				
				//失敗メッセージの座標をゆがめる(
				TextBG.enabled = false;
				TextBG.transform.localPosition = FAILURE_TEXT_POS;
				// On failure the OK button moves to a Y pixel offset of 140.
				YesButton.pixelOffset.y = FAILURE_BUTTON_POS;

				OrangeLight.SetActive(false);

				Condition.SetActive(false);

				FlashEffect.SetActive(false);

				// Clears the scene's selected item, materials and enhance method button.
				accessoryEnhanceSceneData.SetSelectedAccessoryData = null;
				accessoryEnhanceSceneData.IndicateMaterialsUpdate(null);
				accessoryEnhanceSceneData.IndicateEnhanceMethodChangeButton(0);
			}
		}

		//強化によって獲得できる回復能力かを判定して変化するかどうかの判定
		List<string> CheckUpgrade(InventoryData _accessoryData)
		{
			List<string> upgrades = new List<string>();

			//強化した後の回数と等しい場合に条件達成値
			int enhanceCount = _accessoryData.EnhanceCount + 1;

			// Thresholds are compared with the count after this enhancement. With EnhanceCount 2,
			// a RiseBottomupEnhanceCount1 of 3 and a SkillUpgradeEnhanceCount of 3, both match and
			// the list holds two texts, bottom-up first. There are at most three entries, in this
			// fixed order.
			if (enhanceCount == _accessoryData.RiseBottomupEnhanceCount1)
			{
				upgrades.Add(DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.ACCESSORY_UPGRADE_CONDITION_BOTTOMUP, _accessoryData.RiseBottomupEnhanceCount1, _accessoryData.RiseAbilityName1, _accessoryData.RiseBottomupValue1));
			}

			if (enhanceCount == _accessoryData.RiseBottomupEnhanceCount2)
			{
				upgrades.Add(DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.ACCESSORY_UPGRADE_CONDITION_BOTTOMUP, _accessoryData.RiseBottomupEnhanceCount2, _accessoryData.RiseAbilityName2, _accessoryData.RiseBottomupValue2));
			}

			if (enhanceCount == _accessoryData.SkillUpgradeEnhanceCount)
			{
				upgrades.Add(DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.ACCESSORY_UPGRADE_CONDITION_SKILL, _accessoryData.SkillUpgradeEnhanceCount, _accessoryData.SkillNameUpgrade));
			}

			return upgrades;
		}


		IEnumerator WaitFirstAnimation()
		{
			yield return new WaitForSeconds(WAIT_FIRST_ANIMATION_TIME);

			PlayCheckMarkAnimation();
		}


		void SetUpdateCondition()
		{
			// Requires UpgradeIndex to be below Upgrades.Count: Setup only calls this when the
			// list is not empty, and CheckAnimation compares first. Resetting the checkmark scale,
			// bomb alpha and label colour gives each condition the same starting look.
			ConditionLabel.text = Upgrades[UpgradeIndex];
			CheckMark.transform.localScale = Vector3.zero;
			BombSprite.alpha = 0;
			ConditionLabel.color = LABEL_COLOR_START;

			++UpgradeIndex;
		}

		//チェックマークのアニメーション
		void PlayCheckMarkAnimation()
		{
			CheckMarkTweenScale.duration = CHECKMARK_TWEEN_TIME;
			CheckMarkTweenScale.from = CHECKMARK_START_SCALE;
			CheckMarkTweenScale.to = CHECKMARK_END_SCALE;

			CheckMarkTweenScale.ResetToBeginning();
			// Clearing before adding keeps handlers from piling up, because this tween is replayed
			// once for each condition.
			CheckMarkTweenScale.onFinished.Clear();
			CheckMarkTweenScale.onFinished.Add(new EventDelegate(PlayTextColorAnimation));
			CheckMarkTweenScale.PlayForward();
		}

		//テキストの色
		void PlayTextColorAnimation()
		{
			// The bomb grows from zero to full scale while fading from opaque to clear, both over
			// 0.3 seconds, as the label turns from white to the colour 255, 204, 51.
			BombTweenScale.duration = BOMB_TWEEN_TIME;
			BombTweenScale.from = BACKGROUND_START_SCALE;
			BombTweenScale.to = BACKGROUND_END_SCALE;

			BombTweenScale.ResetToBeginning();
			BombTweenScale.PlayForward();

			BombTweenAlpha.duration = BOMB_TWEEN_TIME;
			BombTweenAlpha.from = BOMB_START_ALPHA;
			BombTweenAlpha.to = BOMB_END_ALPHA;

			BombTweenAlpha.ResetToBeginning();
			BombTweenAlpha.PlayForward();


			LabelTweenColor.duration = LABEL_COLOR_TWEEN_TIME;
			LabelTweenColor.from = LABEL_COLOR_START;
			LabelTweenColor.to = LABEL_COLOR_END;

			LabelTweenColor.ResetToBeginning();

			LabelTweenColor.onFinished.Clear();
			LabelTweenColor.onFinished.Add(new EventDelegate(CheckAnimation));
			LabelTweenColor.PlayForward();
		}

		//切り替えるべき条件があったら切り替え
		void CheckAnimation()
		{
			// Ends the chain once every condition has been shown. With two upgrades, Setup loads
			// the first (index 1) and the first pass moves on because 2 > 1. After the second load
			// the index is 2, so the chain stops with the last condition on screen.
			if (Upgrades.Count > UpgradeIndex)
			{
				ChangeConditionStart();
			}
		}

		void ChangeConditionStart()
		{
			ConditionTweenPosition.onFinished.Clear();
			
			// After a 0.6 second delay, slides the banner left from x 0 to x -600 in 0.1 seconds.
			ConditionTweenPosition.delay = CONDITION_TWEEN_START_DELAY;
			ConditionTweenPosition.duration = CONDITION_TWEEN_TIME;
			ConditionTweenPosition.from = CONDITION_START_POSITION;
			ConditionTweenPosition.to = CONDITION_END_POSITION;

			ConditionTweenPosition.ResetToBeginning();
			ConditionTweenPosition.onFinished.Add(new EventDelegate(ChangeConditionFinish));
			ConditionTweenPosition.PlayForward();
		}

		//delayを掛けるためのコルーチンコール
		void ChangeConditionFinish()
		{
			// This runs inside onFinished of the tween that it goes on to restart, so the restart
			// is moved into a coroutine.
			StartCoroutine(DelayedChangeConditionFinish());
		}

		//変更を掛けるための遅延
		IEnumerator DelayedChangeConditionFinish()
		{
			// Waits one frame, then loads the next text while the banner is off to the left. It
			// slides the banner back to x 0 with no delay and replays the checkmark animation when
			// it arrives.
			yield return 0;
			SetUpdateCondition();

			ConditionTweenPosition.onFinished.Clear();

			ConditionTweenPosition.delay = CONDITION_TWEEN_END_DELAY;
			ConditionTweenPosition.duration = CONDITION_TWEEN_TIME;
			ConditionTweenPosition.from = CONDITION_END_POSITION;
			ConditionTweenPosition.to = CONDITION_START_POSITION;

			ConditionTweenPosition.ResetToBeginning();
			ConditionTweenPosition.onFinished.Add(new EventDelegate(PlayCheckMarkAnimation));
			ConditionTweenPosition.PlayForward();
		}

		//OKボタン
		public void OnClickOK()
		{
			AccessoryEnhanceScene accessoryEnhanceSceneData
				= AccessoryEnhanceInfo.GetComponent<AccessoryEnhanceScene>();
			// Refreshes the scene's list before the dialog exits.
			accessoryEnhanceSceneData.RefreshList();

			GetComponent<Dialog>().Exit();
		}

		/// <summary>
		/// AndroidのBackキーでダイアログを終了させるメソッド
		/// </summary>
		/// <returns>常に true を返します。</returns>
		public bool AndroidBack()
		{
			OnClickOK();
			return true;
		}
	}
}
