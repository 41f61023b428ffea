/*
 * Shows one ability as a label, a text value and up to three stacked fill gauges. Setup scales the
 * current, skill and tactics sums against a fixed 300. SetupForStamina instead shows current over
 * maximum, colours the bar by ratio, greys the skill gauge and hides the tactics gauge.
 */
using UnityEngine;

/// <summary>
/// 選手のステータス（能力値）を表示するオブジェクトスクリプト
/// </summary>
public class ParamObject : MonoBehaviour
{
	//=========================================================================
	// 定数
	//=========================================================================

	private const int MAX_PARAM	= 300;	// ゲージ上限値


	//=========================================================================
	// インスペクタ調整項目
	//=========================================================================

	[SerializeField] private UILabel mParamName = null;		//パラメータ名
	[SerializeField] private UILabel mParamValue = null;	//パラメータの数値表示枠

	//ゲージ表示
	[SerializeField] private UISprite mCurrentGauge = null;		//現在値のゲージ
	[SerializeField] private UISprite mSkillGauge = null;		//スキルを加味した時のゲージ
	[SerializeField] private UISprite mTacticsGauge = null;		//アクティベートを加味した時のゲージ


	//=========================================================================
	// メソッド
	//=========================================================================

	/// <summary>
	/// ステータスの登録（スキル・アクティベート込み）
	/// </summary>
	public void Setup( string paramName, int currentValue, int skillValue, int tacticsValue ) {
		mParamName.text = paramName;
		// Setup does not reactivate mTacticsGauge or reset mSkillGauge's alpha, both of which
		// SetupForStamina changes.
		mParamValue.gameObject.SetActive( true );
		mParamValue.text = string.Format( "cur : {0} skill : {1} tactics : {2}", currentValue, skillValue, tacticsValue );
		mParamValue.color = Color.red;
        mParamValue.depth = 5;

		int total = currentValue;
		// Gauges stack cumulatively; current 150, skill 30 and tactics 60 give fills of 0.5, 0.6
		// and 0.7 of MAX_PARAM.
		mCurrentGauge.fillAmount = ( float )total / MAX_PARAM;
		mCurrentGauge.color = Color.yellow;

		total = ( currentValue + skillValue );
		mSkillGauge.fillAmount = ( float )total / MAX_PARAM;
		mSkillGauge.color = Color.green;

		total = ( currentValue + skillValue + tacticsValue );
		mTacticsGauge.fillAmount = ( float )total / MAX_PARAM;
		mTacticsGauge.color = Color.magenta;
	}

	/// <summary>
	/// ステータスの登録（スタミナ用）
	/// </summary>
	public void SetupForStamina( string paramName, int maxValue, int currentValue ) {
		mParamName.text = paramName;
		mParamValue.text = string.Format( "{0} / {1}", currentValue, maxValue );
		mParamValue.color = Color.red;

		// Float division; a maxValue of 0 yields infinity, or NaN when currentValue is also 0.
		float ratio = ( float )currentValue / ( float )maxValue;
		mCurrentGauge.fillAmount = ratio;
		mCurrentGauge.color = GetStaminaColor( ratio );

		//スタミナには関係ないゲージは薄く表示、または非表示にする
		mSkillGauge.fillAmount = 1.0f;
		mSkillGauge.color = Color.gray;
		mSkillGauge.alpha = 0.3f;
		mTacticsGauge.gameObject.SetActive( false );
	}

	//スタミナの色取得
	private Color GetStaminaColor( float ratio ) {
		Color OkCol = new Color(138f/255,236f/255,72f/255);
		Color MidCol = new Color(216f/255,169f/255,14f/255);
		Color NgCol = new Color(202f/255,36f/255,36f/255);
		
		Color retColor;

		// Thresholds are strict: a ratio of exactly 0.5 gets MidCol and exactly 0.25 gets NgCol;
		// 60 of 100 gives 0.6 and OkCol.
		if ( ratio > 0.5f ) {
			retColor = OkCol;
		}
		else if ( ratio > 0.25f ) {
			retColor = MidCol;
		}
		else {
			retColor = NgCol;
		}
		
		return retColor;
	}

}
