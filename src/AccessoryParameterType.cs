using UnityEngine;

/// <summary>
/// Shoe parameters come in two parallel slots; keep slot 1 and slot 2 members in matching order.
/// </summary>
public enum AccessoryParameterType
{
	None,

	ShoesRarity,

	// 靴①
	ShoesRiseType1,			// 上昇タイプ
	ShoesRiseInitValue1,		// 基礎値
	ShoesRiseScaleValue1,		// 幅
	ShoesRiseButtomupEnhanceCount1,		// 強化ボトムアップ回数
	ShoesRiseButtomupValue1,	// ボトムアップ値

	// 靴②
	ShoesRiseType2,			// 上昇タイプ
	ShoesRiseInitValue2,		// 基礎値
	ShoesRiseScaleValue2,		// 幅
	ShoesRiseButtomupEnhanceCount2,		// 強化ボトムアップ回数
	ShoesRiseButtomupValue2,	// ボトムアップ値

	// 靴強化回数
	ShoesEnhanceCount,


}
