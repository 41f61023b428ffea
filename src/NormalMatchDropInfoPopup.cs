/*
 * Wraps the drop list in a popup that shows a team title and opens and closes with scale and alpha
 * tweens. Initialize fills it, and Open and Close only act when the open state differs. The
 * callback is run on close.
 */
using UnityEngine;
using Network;
using System.Collections.Generic;
using DataBase;

[RequireComponent(typeof(CTPlaySound))]
public class NormalMatchDropInfoPopup : MonoBehaviour
{
    [SerializeField]
    NormalMatchDropInfoList normalMatchDropInfoList;

    [SerializeField]
    UILabel title;

    [SerializeField]
    private TweenScale tweenScale;

    [SerializeField]
    private TweenAlpha tweenAlpha;

    private System.Action m_OnDecideCallback;

    public bool IsOpened { get; set; }

    public void Initialize(int teamId, List<NormalMatchAwardData> award, System.Action onDecideCallback = null)
    {
        gameObject.SetActive(true);

        title.text = TextDataManagerBase<OriginalTeamNames>.Change(teamId);
        title.gameObject.transform.localScale = Vector3.one;

        m_OnDecideCallback = onDecideCallback;
        // Resets the open state without playing any tween, so Open is expected to follow.
        IsOpened = false;

        normalMatchDropInfoList.Initialize(teamId, award);
    }

    public void Open()
    {
        if (IsOpened)
            return;

        normalMatchDropInfoList.scrollBar.gameObject.SetActive(true);
        tweenScale.PlayForward();
        tweenAlpha.PlayForward();
        IsOpened = true;
    }

    public void Close()
    {
        if (!IsOpened)
            return;

        // The callback runs before the closing tweens start.
        if (m_OnDecideCallback != null)
            m_OnDecideCallback();

        tweenScale.PlayReverse();
        tweenAlpha.PlayReverse();
        normalMatchDropInfoList.scrollBar.gameObject.SetActive(false);
        IsOpened = false;
    }

    public void OnClickOKButton()
    {
        Close();
    }

}
