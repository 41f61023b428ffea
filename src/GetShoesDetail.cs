/*
 * Fills a shoes detail panel from a ShoesData record: a rarity-colored name, up to two rise
 * abilities with their values, and the recommended positions as icons. Setup does all the work and
 * calls CalculateRiseParameter with an enhance count of 0, so the values shown are the base
 * values. Each ability row is hidden when its type is not a defined ParamType or is UNDEFINED.
 */
using UnityEngine;
using System;
using DataBase;

public class GetShoesDetail : MonoBehaviour
{
	#region SerializeField
	//スパイクの名前
	[SerializeField]
	private UILabel ShoesName = null;

	//スパイクの装備可能場所
	[SerializeField]
	private UISprite[] PositionIconGroup = null;

	//スパイクの上昇能力1の名前
	[SerializeField]
	private UILabel RiseParameter1 = null;

	//スパイクの上昇能力1の値
	[SerializeField]
	private UILabel RiseValue1 = null;

	//スパイクの上昇能力2の名前
	[SerializeField]
	private UILabel RiseParameter2 = null;

	//スパイクの上昇能力2の値
	[SerializeField]
	private UILabel RiseValue2 = null;
	#endregion SerializeField

	#region Public Method
	//渡されたスパイクの情報を表示する
	public void Setup(ShoesData shoesData)
	{
		// A null record leaves every label and icon as it was.
		if (shoesData == null)
		{
			return;
		}

		// The rarity text is wrapped in an NGUI color tag, then the shoes name is appended to the
		// same label.
		ShoesName.text = "[ffd515]" + TextResources.Change("COMMON_STAR_NUMBER", shoesData.rarity) + "[-]";
		ShoesName.text += ShoesNames.Change(shoesData.shoes_id);

		//スパイクの上昇能力1を表示する
		if (Enum.IsDefined(typeof(ParamType), shoesData.rise_type1) && shoesData.rise_type1 != (int)ParamType.UNDEFINED)
		{
			RiseParameter1.enabled = true;
			RiseValue1.enabled = true;

			//表示するスパイクの能力の名前をセットする
			RiseParameter1.text = PlayerDataUtility.AbilityParameterName(shoesData.rise_type1);

			//スパイクが強化された時の値を計算して、セットする
			int value = CalculateRiseParameter(shoesData.rise_init_value1, shoesData.rise_scale_value1, shoesData.rise_bottomup_enhance_count1, shoesData.rise_bottomup_value1, 0);
			// With an enhance count of 0 the result is the initial value; for example, initial 5
			// and scale 2 give +5. The bottom-up bonus is skipped unless its threshold count is
			// negative.
			RiseValue1.text = "+" + value.ToString();
		}
		else
		{
			RiseParameter1.enabled = false;
			RiseValue1.enabled = false;
		}

		//スパイクの上昇能力2を表示する
		if (Enum.IsDefined(typeof(ParamType), shoesData.rise_type2) && shoesData.rise_type2 != (int)ParamType.UNDEFINED)
		{
			RiseParameter2.enabled = true;
			RiseValue2.enabled = true;

			//表示するスパイクの能力の名前をセットする
			RiseParameter2.text = PlayerDataUtility.AbilityParameterName(shoesData.rise_type2);

			//スパイクが強化された時の値を計算して、セットする
			int value = CalculateRiseParameter(shoesData.rise_init_value2, shoesData.rise_scale_value2, shoesData.rise_bottomup_enhance_count2, shoesData.rise_bottomup_value2, 0);
			RiseValue2.text = "+" + value.ToString();
		}
		else
		{
			RiseParameter2.enabled = false;
			RiseValue2.enabled = false;
		}

		// おすすめのポジションを表示する
		{
			// Recommended positions fill the icon slots from slot 0 in the order C, PF, PG, SF,
			// SG, so a slot holds no fixed position. The array needs as many slots as there are
			// recommended positions, up to five.
			int IconChangeCount = 0;

			//C
			if (shoesData.is_equip_center == (int)ShoesRecommend.RECOMMEND)
			{
				PositionIconGroup[IconChangeCount].enabled = true;
				PositionIconGroup[IconChangeCount].spriteName = PlayerDataUtility.GetPositionIconName(5);
				IconChangeCount++;
			}

			//PF
			if (shoesData.is_equip_power_forward == (int)ShoesRecommend.RECOMMEND)
			{
				PositionIconGroup[IconChangeCount].enabled = true;
				PositionIconGroup[IconChangeCount].spriteName = PlayerDataUtility.GetPositionIconName(4);
				IconChangeCount++;
			}

			//PG
			if (shoesData.is_equip_point_guard == (int)ShoesRecommend.RECOMMEND)
			{
				PositionIconGroup[IconChangeCount].enabled = true;
				PositionIconGroup[IconChangeCount].spriteName = PlayerDataUtility.GetPositionIconName(1);
				IconChangeCount++;
			}

			//SF
			if (shoesData.is_equip_small_forward == (int)ShoesRecommend.RECOMMEND)
			{
				PositionIconGroup[IconChangeCount].enabled = true;
				PositionIconGroup[IconChangeCount].spriteName = PlayerDataUtility.GetPositionIconName(3);
				IconChangeCount++;
			}

			//SG
			if (shoesData.is_equip_shooting_guard == (int)ShoesRecommend.RECOMMEND)
			{
				PositionIconGroup[IconChangeCount].enabled = true;
				PositionIconGroup[IconChangeCount].spriteName = PlayerDataUtility.GetPositionIconName(2);
				IconChangeCount++;
			}

			//使用しなかったPositionIconGroupを見えなくする
			for (int i = IconChangeCount; i < PositionIconGroup.Length; i++)
			{
				// Slots past the last filled one are hidden, which clears icons left from an
				// earlier Setup.
				PositionIconGroup[i].enabled = false;
			}
		}
	}
	#endregion Public Method

	#region Private Method

	/// <summary>
	/// ギアの能力上昇値計算
	/// </summary>
	/// <param name="RiseInitValue"> 最初に表示する値</param>
	/// <param name="RiseScaleValue"> 一回強化した時の、増える値</param>
	/// <param name="RiseBottomupEnhanceCount"> ボトムアップが始まる回数</param>
	/// <param name="RiseBottomupValue"> ボトムアップで増える値</param>
	/// 
	/// <param name="EnhanceCount"> 現在強化した回数</param>
	/// 
	/// <returns> 計算した値</returns>
	int CalculateRiseParameter(int RiseInitValue, int RiseScaleValue, int RiseBottomupEnhanceCount, int RiseBottomupValue, int EnhanceCount)
	{
		//最初に表示する値の初期化
		int RiseValue = RiseInitValue;

		//鍛えた時の値を計算する
		RiseValue += RiseScaleValue * EnhanceCount;

		//ボトムアップタイミング以上なら、ボトムアップ分の値を加算
		if (RiseBottomupEnhanceCount != 0 && RiseBottomupEnhanceCount <= EnhanceCount)
		{
			// Example: initial 5, scale 2, threshold 3, bonus 4 and enhance count 3 give 5 + 2*3 +
			// 4 = 15. A threshold of 0 means the bonus is never added.
			RiseValue += RiseBottomupValue;
		}

		return RiseValue;
	}

	#endregion Private Method
}
