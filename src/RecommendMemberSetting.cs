/*
 * Wraps a Recommendation in a window. Init stores the close callback and shows the object. The
 * confirm button runs the recommendation and reports true, and the back button reports false
 * without touching the team.
 */
using System;
using UnityEngine;

/// <summary>
/// おすすめ編成ウィンドウ。決定でおすすめ編成を TeamUtility._UserTeamData に入れ、閉じる時に
/// 呼び出し元へ編成が変わったかを返す。
/// </summary>
public class RecommendMemberSetting : MonoBehaviour
{
    private Recommendation m_recommendation;
    private Action<bool> m_onClose;

    public Recommendation RecommendClass
    {
        // Created on first access and reused after that, so later calls share one search object.
        get { return m_recommendation ?? (m_recommendation = new Recommendation()); }
    }

    /// <summary>
    /// ウィンドウを開く。onClose は閉じる時に（編成を変えたなら true で）呼ばれる
    /// </summary>
    public void Init(Action<bool> onClose)
    {
        m_onClose = onClose;
        gameObject.SetActive(true);
    }

    /// <summary>決定ボタン</summary>
    public void OnClickRecommend()
    {
        // Quarter number 0 counts as before the match, so stamina is left out of power; in any
        // other quarter, remaining stamina lowers each player's value.
        RecommendClass.Recommend(Singleton<GameStateManager>.Instance.CurrentQuaterNumber == 0);
        Close(true);
    }

    /// <summary>戻るボタン</summary>
    public void OnClickBack()
    {
        Close(false);
    }

    /// <summary>
    /// This only notifies the caller and does not deactivate the window, so hiding it is up to the
    /// close callback.
    /// </summary>
    private void Close(bool isChanged)
    {
        if (m_onClose != null)
        {
            m_onClose(isChanged);
        }
    }
}
