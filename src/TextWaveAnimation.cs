/*
 * Builds one child item per character of a string in a row, each with a delayed rise tween by
 * index, then shifts this object left by half the row width so the row centres on its old x.
 */
using UnityEngine;

/// <summary>
/// 文字を波のように表示します。
/// 文字の数だけ生成する
/// </summary>
public class TextWaveAnimation : MonoBehaviour
{
    [Header("--- アニメーション文字オブジェクト ---")]
    [SerializeField]
    private GameObject ItemPrefab;

    /// <summary>
    /// 子ノードアイテムの配列
    /// </summary>
    WaveAnimationItem[] ItemArray;

    /// <summary>
    /// ひとつ目の文字から２文字目の文字との間隔
    /// </summary>
    float Margine = 0;

    /// <summary>
    /// アイテムの幅
    /// </summary>
    float ItemsWidth = 0f;


    /// <summary>
    /// コンポーネント初期化処理
    /// </summary>
    public void Setup(string _text, int _margine)
    {
        //余白幅
        this.Margine = _margine;

        //文字アイテム数文のコンポーネントにしてね
        this.ItemArray = new WaveAnimationItem[_text.Length];
        // Each item starts at the running width; its label width plus the margin then moves the
        // next one along.
        for (int i = 0; i < _text.Length; i++)
        {
            //表示物追加
            this.ItemArray[i] = NGUITools.AddChild(gameObject, ItemPrefab).GetComponent<WaveAnimationItem>();

            //文字セット
            this.ItemArray[i].SetLabel(_text[i].ToString());

            //表示アニメーション初期化処理
            this.ItemArray[i].SetAnimation(i, ItemsWidth);

            //次の文字幅
            ItemsWidth += ItemArray[i].GetWidth() + Margine;
        }

        // The loop also adds a margin after the last character. For example, three 40-wide
        // characters with margin 5 reach 135, then 130; an empty string ends at minus the margin.
        ItemsWidth -= Margine;

        //親をずらす 
        float localPosition = this.transform.localPosition.x - (ItemsWidth / 2);

        // Only x changes; y and z keep their current values.
        transform.localPosition = new Vector3(localPosition, this.transform.localPosition.y, this.transform.localPosition.z);
    }
}
