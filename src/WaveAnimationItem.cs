/*
 * One character of the wave: it sets its label text and font size, reports the label width for the
 * row layout, and sets up a position tween that lifts it from y 0 to y 20 at a fixed x, starting
 * later for each index.
 */
using UnityEngine;

/// <summary>
/// Wave Animation Item.
/// </summary>
public class WaveAnimationItem : MonoBehaviour
{
    #region constant variable

    const float ANIMATION_FROM_Y = 0;
    const float ANIMATION_TO_Y = 20;
    /// <summary>
    /// Start delay is 2 s plus 0.2 s per index; for example, index 3 starts at 2.6 s.
    /// </summary>
    const float DEFAULT_START_DELAY = 2f;
    const float ADDITIONAL_START_DELAY = 0.2f;
    const int NORMAL_FONT_SIZE_70 = 70;
    const int EXCEPTION_LARGE_FONT_SIZE_90 = 90;

    #endregion

    #region filed

    /// <summary>
    /// 文字表示ラベル
    /// </summary>
    [SerializeField]
    [Header("--- Label ---")]
    UILabel Label;

    /// <summary>
    /// 位置トゥイーン
    /// </summary>
    [SerializeField]
    [Header("--- Tween ---")]
    private TweenPosition TweenPosition;

    #endregion

    /// <summary>
    /// 文字情報をセットする
    /// </summary>
    public void SetLabel(string _string)
    {
        //文字をセットして
        this.Label.text = _string;
        SetFortSize(_string);
    }

    private void SetFortSize(string _string)
    {
        // Every string gets font size 70, before TextWaveAnimation reads the width.
        this.Label.fontSize = NORMAL_FONT_SIZE_70;
    }

    /// <summary>
    /// 文字情報をセットした後の幅を報告
    /// </summary>
    public float GetWidth()
    {
        // Width of the label widget, used to space the next character.
        return Label.width;
    }

    /// <summary>
    /// アニメーション座標を初期化
    /// </summary>
    /// <param name="_horizontalPosition"></param>
    public void SetAnimation(int index, float _horizontalPosition)
    {
        //初期化位置
        this.transform.localPosition = new Vector3(_horizontalPosition, ANIMATION_FROM_Y, 0);

        //トゥイーン初期化
        this.TweenPosition.from = new Vector3(_horizontalPosition, ANIMATION_FROM_Y, 0);
        // Start and end share the same x, so the character only moves vertically.
        this.TweenPosition.to = new Vector3(_horizontalPosition, ANIMATION_TO_Y, 0);

        //文字ごとに開始を遅らせる
        this.TweenPosition.delay = DEFAULT_START_DELAY + ADDITIONAL_START_DELAY * index;

    }
}
