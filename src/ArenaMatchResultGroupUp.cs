/*
 * Plays the group promotion screen. It builds a message from the previous and new grade names,
 * loads the new group's logo and back-panel images, and starts the wave title and the fade and
 * scale tweens. On click it runs the caller's callback and then destroys itself.
 */
using UnityEngine;
using System;

/// <summary>
/// 昇格画面.
/// </summary>
public class ArenaMatchResultGroupUp : MonoBehaviour
{
    [SerializeField]
    [Header("--- Tween ---")]
    TweenScale GroupLogoScale;
    [SerializeField]
    TweenAlpha GroupLogoAlpha;
    [SerializeField]
    TweenAlpha GroupBackPlateAlpha;
    [SerializeField]
    TweenAlpha GroupBackGlowAlpha;
    [SerializeField]
    TweenAlpha LabelAlpha;

    /// <summary>
    /// グループの画像ロゴ.
    /// </summary>
    [SerializeField]
    [Header("--- グループの画像ロゴ ---")]
    UITexture GroupLogo;

    [SerializeField]
    UITexture GroupBackPanel;

    [SerializeField]
    [Header("--- グループ昇格のメッセージ ---")]
    UILabel GroupUpMessage;

    [SerializeField]
    [Header("--- Waveアニメーション ---")]
    TextWaveAnimation GroupUpLogoAnimation;

    Action EndCallback;

    void OnClick()
    {
        Close();
    }

    public void SetUp(int _prevGroup, int _currentGroup, Action _endCallback)
    {
        // 終了時のコールバック
        EndCallback = _endCallback;

        // メッセージのセットアップ
        var prev = DataBase.ArenaGradeNames.Change(_prevGroup);
        var current = DataBase.ArenaGradeNames.Change(_currentGroup);
        // The message text takes the previous grade name and then the new one as its two format
        // arguments.
        GroupUpMessage.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("ARENA_MATCH_RESULT_GROUP_UP_MESSAGE", prev, current);

        // グループのロゴのロードとセットアップ
        ArenaImageLoader.LoadImage(ArenaScene.GetGroupLogoImage(_currentGroup), (Texture2D tex) =>
        {
            GroupLogo.mainTexture = tex;
            GroupLogo.MakePixelPerfect();

            // Play is called below, possibly before the texture arrives, so the scale tween is
            // reset here to start over once the loaded image is in place.
            GroupLogoScale.ResetToBeginning();
        });

        ArenaImageLoader.LoadImage(ArenaScene.GetGroupBackPanelImage(_currentGroup), (Texture2D tex) =>
        {
            GroupBackPanel.mainTexture = tex;
        });


        // 波状アニメーションのセットアップ
        GroupUpLogoAnimation.Setup(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("ARENA_MATCH_RESULT_GROUP_UP"), 0);

        // アニメーションスタート
        GroupLogoScale.Play();
        GroupLogoAlpha.Play();
        GroupBackPlateAlpha.Play();
        GroupBackGlowAlpha.Play();
        LabelAlpha.Play();
    }

    public void Close()
    {
        // The callback runs before Destroy, while this object still exists.
        if (EndCallback != null)
        {
            EndCallback();
        }

        Destroy(gameObject);
    }
}
