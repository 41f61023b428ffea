/*
 * Opens a reward window for reaching a total-point threshold, filling a grid with one
 * ArenaMatchAwardItem per award and showing the required point count. The window appears when
 * WindowTweenScale plays forward and closes when it plays in reverse. When that reverse finishes,
 * the root is hidden, the caller's callback runs once, and the parent object is destroyed.
 * CreateEndFlag is true from the end of setup until the close button is pressed.
 */
using UnityEngine;
using System;

public class ArenaMatchResultAward : MonoBehaviour
{
    [SerializeField]
    [Header("--- 褒賞ウィンドウRootオブジェクト ---")]
    GameObject AwardRoot;

    [Header("--- ウィンドウのTweenScale ---")]
    [SerializeField]
    TweenScale WindowTweenScale;

    [SerializeField]
    [Header("--- 褒賞表示用 ---")]
    GameObject GridItemPrefab;

    /// <summary>
    /// 生成した褒賞UIのリスト.
    /// </summary>
    ArenaMatchAwardItem[] AwardItems;

    /// <summary>
    /// 生成が終わったらTrue.
    /// </summary>
    public bool CreateEndFlag { get; private set; }

    [SerializeField]
    [Header("--- 表示ラベル ---")]
    UILabel TitleLabel;
    [SerializeField]
    UILabel ClearPointLabel;

    [SerializeField]
    [Header("--- 褒賞を並べるNGUIGrid ---")]
    UIGrid Grid;

    Action EndCallback;

    public void SetAwardWindow(Network.ArenaTotalPointAwardData _data, Action _endCallback)
    {
        AwardRoot.SetActive(true);
        CreateEndFlag = false;
        EndCallback = _endCallback;

        // データ配列をActive & サイズを取得
        var awards = _data.award.ToArray();
        AwardItems = new ArenaMatchAwardItem[awards.Length];

        for (int i = 0; i < awards.Length; i++)
        {
            AwardItems[i] = NGUITools.AddChild(Grid.gameObject, GridItemPrefab).GetComponent<ArenaMatchAwardItem>();
            AwardItems[i].SetUp((awards[i]));
        }

        // require_point is shown with thousands separators, so 12345 becomes "12,345".
        ClearPointLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("ARENA_MATCH_RESULT_AWARD_POINT_CLEAR", _data.require_point.ToString("#,0"));

        Grid.Reposition();

        // Collapses this object to zero scale before StartScale plays the window tween forward.
        gameObject.transform.localScale = new Vector3(0f, 0f, 0f);

        CreateEndFlag = true;

        StartScale();
    }

    public void OnClickButton()
    {
        // The finish handler is registered as one-shot, so it fires for this reverse play only.
        EventDelegate.Add(WindowTweenScale.onFinished, MoveEndAwardWindow, true);
        WindowTweenScale.PlayReverse();
        CreateEndFlag = false;
    }

    public void StartScale()
    {
        if (!AwardRoot.activeSelf)
        {
            AwardRoot.SetActive(true);
        }

        WindowTweenScale.PlayForward();
    }

    /// <summary>
    /// UIを削除する.
    /// </summary>
    private void MoveEndAwardWindow()
    {
        AwardRoot.SetActive(false);

        if (EndCallback != null)
        {
            EndCallback();
            // The callback is cleared after use so that a later finish cannot call it again.
            EndCallback = null;
        }

        // 削除は最後の最後!!
        // UIをoffにしてから、褒賞削除の時のコールバック、その後褒賞を消せるようにしました.
        Destroy(transform.parent.gameObject);
    }
}
