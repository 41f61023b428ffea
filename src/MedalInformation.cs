/*
 * Fills one medal entry. Setup writes the text and then hides everything, and SetLabelsAlpha is
 * how the information window later shows or hides the entry.
 */
using UnityEngine;

public class MedalInformation : MonoBehaviour {

    #region SerializeField
    [SerializeField]
    private UISprite RarityImageSprite;

    [SerializeField]
    private UILabel RarityLabel;

    [SerializeField]
    private UILabel MedalNameLabel;

    [SerializeField]
    private UILabel MedalParameterLabel;

    [SerializeField]
    private UILabel MedalSkillLabel;
    #endregion

    #region プロパティ
    /// <summary>
    /// MedalInformationWindow treats this skill label as the entry's lowest element and anchors its
    /// background below it.
    /// </summary>
    public UILabel GetBottomLabel() { return this.MedalSkillLabel; }
    #endregion

    /// <summary>
    /// セットアップ関数
    /// </summary>
    /// <param name="Rarity">メダルレアリティ</param>
    /// <param name="MedalName">メダル名</param>
    /// <param name="MedalParameter">メダル補正能力</param>
    /// <param name="MedalSkill">メダルスキル</param>
    public void Setup(int Rarity, string MedalName, string MedalParameter, string MedalSkill)
    {
        // The rarity sprite is never changed here; only its alpha moves, along with the labels.
        this.RarityLabel.text = Rarity.ToString();
        this.MedalNameLabel.text = MedalName;
        this.MedalParameterLabel.text = MedalParameter;
        this.MedalSkillLabel.text = MedalSkill;

        // Starting transparent lets the window reveal the entry with full alpha once its
        // background has opened.
        SetLabelsAlpha(0.0f);
    }

    /// <summary>
    /// ラベル類のAlpha値をセットする
    /// </summary>
    public void SetLabelsAlpha(float Alpha)
    {
        this.RarityImageSprite.alpha = Alpha;
        this.RarityLabel.alpha = Alpha;
        this.MedalNameLabel.alpha = Alpha;
        this.MedalParameterLabel.alpha = Alpha;
        this.MedalSkillLabel.alpha = Alpha;
    }
}
