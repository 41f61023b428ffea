/*
 * Fills a row of ParamObject slots, one per ability, each labelled by converting its slot index to
 * a ParamType. Stamina uses a separate setup that shows current and maximum values.
 */
using UnityEngine;

/// <summary>
/// 選手のステータス（能力値）を表示するオブジェクトスクリプト
/// </summary>
public class ParamBoardObject : MonoBehaviour
{
	//=========================================================================
	// インスペクタ調整項目
	//=========================================================================

	[SerializeField] private ParamObject[] mParameterObjects;


	//=========================================================================
	// メソッド
	//=========================================================================

	/// <summary>
	/// ステータス値の登録（スキル・アクティベート情報込み）
	/// </summary>
	/// <param name="index">表示対象のスロット番号</param>
	public void Setup( int index, int curValue, int skillValue, int tacticsValue ) {
        // Slot index maps to ParamType value index + 1; the index must also be within
        // mParameterObjects or the access throws.
        ParamType type = (ParamType)(index + 1);
		mParameterObjects[index].Setup( GetParamName( type ), curValue, skillValue, tacticsValue );
	}

    /// <summary>
    /// ステータス値の登録（スタミナ用）
    /// </summary>
	public void SetupForStamina( int index, int maxValue, int curValue ) {
        ParamType type = (ParamType)(index + 1);
		mParameterObjects[index].SetupForStamina( GetParamName( type ), maxValue, curValue );
	}

	/// <summary>
	/// ステータスタイプからステータス名を取得
	/// </summary>
	private string GetParamName( ParamType type ) {
		switch ( type ) {
			case ParamType.OutsideShoot: return "Outside Shoot : ";
			case ParamType.InsideShoot: return "Inside Shoot : ";
			case ParamType.Dribble: return "Dribble : ";
			case ParamType.Pass: return "Pass : ";
			case ParamType.Rebound: return "Rebound : ";
			case ParamType.Block: return "Block : ";
			case ParamType.Steal: return "Steal : ";
			case ParamType.Passcut: return "Passcut : ";
			case ParamType.Stamina: return "Stamina : ";
		}
		// Types without a case get an empty label.
		return string.Empty;
	}
}
