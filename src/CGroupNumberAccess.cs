/*
 * Writes team scores and a minutes:seconds timer to arrays of digit renderers, one renderer per
 * digit from the units upward. The static SetNumber is also used by the shot clock.
 */
using UnityEngine;

/// <summary>
/// スタジアムの得点ボード（A・B チームの得点と残り時間）。
/// 各桁は数字を横に並べたテクスチャを貼ったレンダラーで、マテリアルのオフセットで数字を選ぶ
/// </summary>
public class CGroupNumberAccess : MonoBehaviour
{
	// 数字テクスチャに並んでいる数字の数
	private const float DIGIT_COUNT = 10f;

	[SerializeField, Header("Aチーム得点の桁（一の位から）")]
	private Renderer[] mAGroupDigits;

	[SerializeField, Header("Bチーム得点の桁（一の位から）")]
	private Renderer[] mBGroupDigits;

	[SerializeField, Header("残り時間 分の桁（一の位から）")]
	private Renderer[] mMinuteDigits;

	[SerializeField, Header("残り時間 秒の桁（一の位から）")]
	private Renderer[] mSecondDigits;

	/// <summary>
	/// AGROUP・BGROUP は得点 _score を、TIMER は残り時間 _seconds を表示する
	/// </summary>
	public void changeScoreTime(ESCORETIME_TYPE _type, int _score, float _seconds)
	{
		switch (_type)
		{
		case ESCORETIME_TYPE.AGROUP:
			SetNumber(mAGroupDigits, _score, false);
			break;
		case ESCORETIME_TYPE.BGROUP:
			SetNumber(mBGroupDigits, _score, false);
			break;
		case ESCORETIME_TYPE.TIMER:
			// A total of 125.3 seconds rounds up to 126, which shows 2 minutes and 06 seconds.
			// Seconds are zero-filled; minutes are not.
			int total = Mathf.Max(0, Mathf.CeilToInt(_seconds));
			SetNumber(mMinuteDigits, total / 60, false);
			SetNumber(mSecondDigits, total % 60, true);
			break;
		}
	}

	/// <summary>
	/// 桁のレンダラーに数値を出す。_zeroFill でなければ上位の 0 は消す
	/// </summary>
	public static void SetNumber(Renderer[] _digits, int _value, bool _zeroFill)
	{
		if (_digits == null)
		{
			return;
		}
		for (int i = 0; i < _digits.Length; i++)
		{
			if (_digits[i] == null)
			{
				continue;
			}
			// Each pass takes the lowest remaining digit. Digits above the array's length are
			// dropped, and null renderers are skipped without breaking the place order.
			int digit = _value % 10;
			// 一の位は常に表示する
			_digits[i].gameObject.SetActive(_zeroFill || i == 0 || _value > 0);
			CreateNumberTexture.SetTexInfo(_digits[i].material, 1f, 1f, DIGIT_COUNT, 1f, digit, 0f);
			_value /= 10;
		}
	}
}
