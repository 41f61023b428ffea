/*
 * Shows a popup listing an accessory's upgrade conditions and animates the ones the item's enhance
 * count already meets. Setup records the back button's resting position, lets SetWords fill the
 * three fixed condition slots and the visible row texts, resets each row and then starts
 * PlayAnimation. The slot lists ConditionExist and MeetCondition are state shared between the
 * methods: PlayAnimation reads them to map each visible row back to its slot. Closing hides the
 * rows, plays the frame and back button tweens in reverse, and destroys the window once the frame
 * has shrunk.
 */
using System.Collections.Generic;
using UnityEngine;
using DataBase;

namespace Inventory
{
	public class AccessoryUpgradeConditionWindow : MonoBehaviour
	{

		[Header("Tweenで動かすオブジェクト")]
		[SerializeField]
		private TweenScale FrameBackground;
		/// <summary>
		/// Rows are filled in the order of existing conditions, so row i is the i-th present
		/// condition, not slot i. CheckMark, Bomb and ConditionLabel use the same row index.
		/// </summary>
		[SerializeField]
		private GameObject[] Condition; //条件
		[SerializeField]
		private TweenColor[] ConditionLabel;
		[SerializeField]
		private GameObject[] CheckMark;
		[SerializeField]
		private GameObject[] Bomb;
		[SerializeField]
		private TweenPosition BackButton;
		private readonly Vector3 BACKGROUND_START_SCALE = Vector3.zero;
		private readonly Vector3 BACKGROUND_END_SCALE = Vector3.one;
		private readonly float BACKGROUND_TWEEN_TIME = 0.2f;
		private Vector3 BackbuttonEndPosition = Vector3.zero;
		private Vector3 BackbuttonStartPosition = Vector3.zero;
		private readonly float BACKBUTTON_TWEEN_TIME = 0.2f;
		/// <summary>
		/// Added to the button's resting position to get its start position, so the button slides
		/// in from 200 units to the right and slides back out on close.
		/// </summary>
		private readonly Vector3 BACKBUTTON_MIGRATION_LENGTH = new Vector3(200, 0, 0);
		private readonly float CONDITION_START_ALPHA = 0f;
		private readonly float CONDITION_END_ALPHA = 1f;
		private readonly float CONDITION_DISPLAY_TIME = 0.2f;
		private readonly Vector3 CHECKMARK_START_SCALE = new Vector3(3, 3, 3);
		private readonly Vector3 CHECKMARK_END_SCALE = Vector3.one;
		private readonly float CHECKMARK_TWEEN_TIME = 0.3f;
		private readonly Color LABEL_COLOR_START = Color.white;
		private readonly Color LABEL_COLOR_END = new Color32(255, 204, 51, 255);
		private readonly float LABEL_COLOR_TWEEN_TIME = 0.3f;
		private readonly float BOMB_START_ALPHA = 1f;
		private readonly float BOMB_END_ALPHA = 0f;
		private readonly float BOMB_TWEEN_TIME = 0.3f;

		/// <summary>
		/// After SetWords both lists always hold exactly three entries, one per slot in the order
		/// bottom-up 1, bottom-up 2, skill. An absent slot holds false in both lists.
		/// </summary>
		private List<bool> ConditionExist = new List<bool>();
		private List<bool> MeetCondition = new List<bool>();

		private System.Action AndroidBackKeyCallback = null;

		public void Setup(InventoryData _data, System.Action _androidBackKeyCallBack = null)
		{
			// This must run before PlayAnimation, which tweens the button from the start position
			// to this end position.
			BackbuttonEndPosition = BackButton.transform.localPosition;
			BackbuttonStartPosition = (BackbuttonEndPosition + BACKBUTTON_MIGRATION_LENGTH);
			AndroidBackKeyCallback = _androidBackKeyCallBack;
			int i;

			List<string> ConditionWords = new List<string>();
			// SetWords appends text only for existing conditions, so ConditionWords has zero to
			// three entries and only that many rows are activated.
			SetWords(ConditionWords, _data);
			for (i = 0; i < ConditionWords.Count; i++)
			{
				Condition[i].SetActive(true);
				Condition[i].GetComponentInChildren<UILabel>().text = ConditionWords[i];
				Condition[i].GetComponent<UISprite>().alpha = CONDITION_START_ALPHA;
				// The check mark stays hidden until PlayAnimation grows it for a met condition.
				// Unmet rows keep scale zero, so no mark shows.
				CheckMark[i].transform.localScale = Vector3.zero;
				Bomb[i].GetComponent<UISprite>().alpha = 0f;
			}
			PlayAnimation();
		}

		/// <summary>
		/// A slot counts only when its threshold is nonzero. Example: EnhanceCount 5 with
		/// thresholds 3, 0 and 10 gives ConditionExist true,false,true, MeetCondition
		/// true,false,false, and two texts.
		/// </summary>
		public void SetWords(List<string> Skill, InventoryData _data)
		{
			ConditionExist.Clear();
			MeetCondition.Clear();
			//底上げ条件1
			if (_data.RiseBottomupEnhanceCount1 != 0)
			{
				ConditionExist.Add(true);
				Skill.Add(TextDataManagerBase<TextResources>.Change("ACCESSORY_UPGRADE_CONDITION_BOTTOMUP", _data.RiseBottomupEnhanceCount1,
					_data.RiseAbilityName1, _data.RiseBottomupValue1));
				// The condition is met once EnhanceCount has reached the threshold, and equality
				// counts as met.
				MeetCondition.Add(_data.EnhanceCount >= _data.RiseBottomupEnhanceCount1 ? true : false);
			}
			else
			{
				ConditionExist.Add(false);
				// The placeholders keep the three slot indexes fixed, which the row-to-slot
				// mapping in PlayAnimation relies on.
				MeetCondition.Add(false);
			}
			//底上げ条件2
			if (_data.RiseBottomupEnhanceCount2 != 0)
			{
				ConditionExist.Add(true);
				Skill.Add(TextDataManagerBase<TextResources>.Change("ACCESSORY_UPGRADE_CONDITION_BOTTOMUP", _data.RiseBottomupEnhanceCount2,
					_data.RiseAbilityName2, _data.RiseBottomupValue2));
				MeetCondition.Add(_data.EnhanceCount >= _data.RiseBottomupEnhanceCount2 ? true : false);
			}
			else
			{
				ConditionExist.Add(false);
				MeetCondition.Add(false);
			}
			//スキル強化条件
			if (_data.SkillUpgradeEnhanceCount != 0)
			{
				ConditionExist.Add(true);
				Skill.Add(TextDataManagerBase<TextResources>.Change("ACCESSORY_UPGRADE_CONDITION_SKILL", _data.SkillUpgradeEnhanceCount,
					_data.SkillNameUpgrade));
				MeetCondition.Add(_data.EnhanceCount >= _data.SkillUpgradeEnhanceCount ? true : false);
			}
			else
			{
				ConditionExist.Add(false);
				MeetCondition.Add(false);
			}
		}

		public void OnCloseAccessoryUpgradeConditionWindow()
		{
			for (int i = 0; i < Condition.Length; i++)
			{
				if (Condition[i].activeSelf)
				{
					Condition[i].SetActive(false);
				}
			}
			// Set replaces any earlier finish handlers on the frame tween, so the window is
			// destroyed only after the reverse scale from one to zero ends.
			EventDelegate.Set(FrameBackground.onFinished, () =>
			{
				Destroy(this.gameObject);
			});
			FrameBackground.PlayReverse();
			BackButton.PlayReverse();

			if( AndroidBackKeyCallback != null ){
				Singleton<GameStateManager>.Instance.CallBackAndroidKey = AndroidBackKeyCallback;
			}
		}

		public void PlayAnimation()
		{
			// Timeline in seconds: the frame grows from 0 to 0.2, the rows fade in from 0.2 to
			// 0.4, the check marks shrink from triple size from 0.4 to 0.7, and the bomb and label
			// colour run from 0.7 to 1.0.
			FrameBackground.from = BACKGROUND_START_SCALE;
			FrameBackground.to = BACKGROUND_END_SCALE;
			FrameBackground.duration = BACKGROUND_TWEEN_TIME;
			FrameBackground.PlayForward();

			BackButton.duration = BACKBUTTON_TWEEN_TIME;
			BackButton.from = BackbuttonStartPosition;
			BackButton.to = BackbuttonEndPosition;
			BackButton.PlayForward();
			for (int i = 0; i < Condition.Length; i++)
			{
				if (Condition[i].activeSelf)
				{
					int j;
					TweenAlpha ConditionAlpha = Condition[i].GetComponent<TweenAlpha>();
					ConditionAlpha.duration = CONDITION_DISPLAY_TIME;
					ConditionAlpha.delay = BACKGROUND_TWEEN_TIME;
					ConditionAlpha.from = CONDITION_START_ALPHA;
					ConditionAlpha.to = CONDITION_END_ALPHA;
					ConditionAlpha.PlayForward();

					// Maps visible row i to its entry in the fixed three-slot lists by taking the
					// (i+1)-th existing slot. With slots absent, present, present, row
					// 0 maps to slot 1 and row 1 to slot 2.
					int k = -1;
					for (j = 0; j < ConditionExist.Count; j++)
					{
						if (ConditionExist[j] && ++k == i) //j番目に条件が存在する。条件を解放したかどうかはMeetConditionを見て
						{
							break;
						}
					}
					// j is the slot index found above. Unmet conditions keep only the fade-in,
					// with no check mark, bomb or colour change.
					if (MeetCondition[j])
					{
						TweenScale CheckMarkScale = CheckMark[i].GetComponent<TweenScale>();
						CheckMarkScale.delay = BACKGROUND_TWEEN_TIME + CONDITION_DISPLAY_TIME;
						CheckMarkScale.duration = CHECKMARK_TWEEN_TIME;
						CheckMarkScale.from = CHECKMARK_START_SCALE;
						CheckMarkScale.to = CHECKMARK_END_SCALE;
						CheckMarkScale.PlayForward();

						TweenScale BombScale = Bomb[i].GetComponent<TweenScale>();
						BombScale.delay = BACKGROUND_TWEEN_TIME + CONDITION_DISPLAY_TIME + CHECKMARK_TWEEN_TIME;
						BombScale.duration = BOMB_TWEEN_TIME;
						// The bomb reuses the frame's zero-to-one scale range, so it grows while
						// its alpha fades from one to zero over the same 0.3 seconds.
						BombScale.from = BACKGROUND_START_SCALE;
						BombScale.to = BACKGROUND_END_SCALE;
						BombScale.PlayForward();
						TweenAlpha BombAlpha = Bomb[i].GetComponent<TweenAlpha>();
						BombAlpha.delay = BACKGROUND_TWEEN_TIME + CONDITION_DISPLAY_TIME + CHECKMARK_TWEEN_TIME;
						BombAlpha.duration = BOMB_TWEEN_TIME;
						BombAlpha.from = BOMB_START_ALPHA;
						BombAlpha.to = BOMB_END_ALPHA;
						BombAlpha.PlayForward();

						ConditionLabel[i].delay = BACKGROUND_TWEEN_TIME + CONDITION_DISPLAY_TIME + CHECKMARK_TWEEN_TIME;
						ConditionLabel[i].duration = LABEL_COLOR_TWEEN_TIME;
						ConditionLabel[i].from = LABEL_COLOR_START;
						ConditionLabel[i].to = LABEL_COLOR_END;
						ConditionLabel[i].PlayForward();
					}
				}
			}
		}

		/// <summary>
		/// Always starts closing the window and returns true.
		/// </summary>
		public bool AndroidBack(){
			OnCloseAccessoryUpgradeConditionWindow();
			return true;
		}

	}
}
