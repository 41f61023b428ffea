/*
 * Drives a popup that shows medal details or a no-data notice over an animated background. Setup
 * anchors the background below the lowest label and starts a 0.1 s scale tween that unfolds it
 * sideways. DrawContent then makes the content visible. OnClose hides the content and starts the
 * background alpha tween, and OnFinishedClose folds the background and deactivates the window.
 * Setup and OnClose set AnimatingFlag and refuse to run while it is set; only DrawContent and
 * OnFinishedClose clear it.
 */
using UnityEngine;

// 自作クラス
using Inventory;

namespace Inventory
{
public class MedalInformationWindow : MonoBehaviour {

    #region SerializeField
    #region 背景
    [SerializeField]
    private GameObject Back;
    [SerializeField]
    private UISprite BackSprite;
    [SerializeField]
    private TweenScale BackTweenScale;
    [SerializeField]
    private TweenAlpha BackTweenAlpha;
    #endregion

    #region Noデータ
    // SerializedFieldがついてないバグが出てるので、インスペクタに表示されていなくても
    // SerializeFieldをつけておきましょう＞＜
    [SerializeField]
    private UILabel NoDataLabel;
    /// <summary>
    /// Picks which content Setup, DrawContent and OnClose work on: true means NoDataLabel, false
    /// means the entries in MedalInformation.
    /// </summary>
    private bool NoDataFlag = false;
    #endregion

    #region メダル情報
    [SerializeField]
    private GameObject MedalInformationPrefab;
    /// <summary>
    /// Three fixed slots; DrawContent and OnClose skip null slots, while Setup's data branch reads
    /// slot 0 directly.
    /// </summary>
    private GameObject[] MedalInformation = new GameObject[3];
    #endregion

    #endregion

    #region 定数
    #region 背景
    // OPEN
    readonly Vector3 OPEN_SCALE = new Vector3(1.0f, 1.0f, 1.0f);
    readonly float OPEN_ALPHA = 1.0f;
    // CLOSE
    readonly Vector3 CLOSE_SCALE = new Vector3(0.0f, 1.0f, 1.0f);
    readonly float CLOSE_ALPHA = 0.0f;
    #endregion

    #region アニメーション時間
    readonly float OPEN_ANIME_DURATION = 0.1f;
    readonly float CLOSE_ANIME_DURATION = 0.1f;
    #endregion
    #endregion

    #region フラグ
    private bool AnimatingFlag = false;
    #endregion

    #region 関数
    /// <summary>
    /// セットアップを行う
    /// </summary>
    public void Setup(InventoryData _data)
    {

        // A second Setup during an open or close animation is ignored; the flag stays set until
        // DrawContent runs.
        if (this.AnimatingFlag == true) return;
        this.AnimatingFlag = true;

        NoDataLabel.enabled = false;
        NoDataFlag = true;


        // 存在しないばあい
        if (NoDataFlag == true)
        {
            NoDataLabel.enabled = true;
            // The label is enabled but transparent, so it can serve as the anchor target now and
            // be revealed later by DrawContent.
            NoDataLabel.alpha = CLOSE_ALPHA;
            BackSprite.bottomAnchor.target = NoDataLabel.transform;
            // Relative 0 takes the target's bottom edge and -10 puts the background's bottom 10
            // units below it; ResetAnchors and UpdateAnchors apply the new target at once.
            BackSprite.bottomAnchor.Set(0.0f, -10.0f);
            BackSprite.ResetAnchors();
            BackSprite.UpdateAnchors();
        }
        // 存在するなら
        else
        {
            // 一番したのラベルを取得
            int i = 0;
            MedalInformation MedalInformation_script = this.MedalInformation[i].GetComponent<MedalInformation>();
            UILabel BottomLabel = MedalInformation_script.GetBottomLabel();

            this.BackSprite.bottomAnchor.target = BottomLabel.transform;
            this.BackSprite.bottomAnchor.Set(0.0f, -10.0f);
            this.BackSprite.ResetAnchors();
            this.BackSprite.UpdateAnchors();
        }

        // 背景表示
        this.BackSprite.alpha = OPEN_ALPHA;
        // Setting from and to before Begin makes the background grow from zero width to full size
        // over OPEN_ANIME_DURATION.
        this.BackTweenScale.from = this.CLOSE_SCALE;
        this.BackTweenScale.to = this.OPEN_SCALE;
        this.BackTweenScale = UITweener.Begin<TweenScale>(this.BackTweenScale.gameObject, this.OPEN_ANIME_DURATION);
    }

    /// <summary>
    /// コンテンツ描画と、終了時に呼ばれる
    /// </summary>
    public void DrawContent()
    {
        // 存在しないなら表示する
        if (NoDataFlag == true)
        {
            NoDataLabel.alpha = OPEN_ALPHA;
        }
        // 存在するなら、メダル情報を表示する
        else
        {
            MedalInformation MedalInformation_script;
            for (int i = 0; i < this.MedalInformation.Length; i++)
            {
                if (this.MedalInformation[i] != null)
                {
                    MedalInformation_script = this.MedalInformation[i].GetComponent<MedalInformation>();
                    MedalInformation_script.SetLabelsAlpha(OPEN_ALPHA);
                }
            }
        }
        // Clearing the flag here is what lets OnClose or a new Setup run again.
        this.AnimatingFlag = false;
    }

    /// <summary>
    /// バツボタンを押した時に呼ばれる
    /// </summary>
    public void OnClose()
    {
        if (AnimatingFlag == true) return;
        AnimatingFlag = true;
        Debug.Log("OnClose", null);

        // 情報が存在しないなら
        if (NoDataFlag == true)
        {
            // カンバン系のラベルを非表示に
            NoDataLabel.alpha = CLOSE_ALPHA;
        }
        // 存在するなら
        else
        {
            // メダル情報系のラベルを非表示に
            MedalInformation MedalInformation_script;
            for (int i = 0; i < this.MedalInformation.Length; i++)
            {
                if (this.MedalInformation[i] != null)
                {
                    MedalInformation_script = this.MedalInformation[i].GetComponent<MedalInformation>();
                    MedalInformation_script.SetLabelsAlpha(CLOSE_ALPHA);
                }
            }
        }

        // 背景非表示
        this.BackTweenAlpha = UITweener.Begin<TweenAlpha>(this.BackTweenAlpha.gameObject, this.CLOSE_ANIME_DURATION);
        // ○○Tween.cs を UITweener.Beginでよんであげないと機能しない
    }

    /// <summary>
    /// バツを押した時のTWEEN終了時に自動で呼ばれる
    /// </summary>
    public void OnFinishedClose()
    {
        // 左右に閉じる
        this.BackSprite.transform.localScale = CLOSE_SCALE;

        // 表示終了
        AnimatingFlag = false;
        this.gameObject.SetActive(false);
    }
    #endregion
}
}
