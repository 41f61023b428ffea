/*
 * Lets the player pick a tactic from a pooled list. Init loads all tactics, binds them to the
 * list, subscribes to item clicks and slides the panel in from the right. A click writes that
 * tactic's id into the team data at once and re-marks the rows. Cancel slides the panel out and
 * then runs its callback, and Kill unsubscribes and releases the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 戦術設定ウィンドウ。画面の右から滑り込み、戦術の一覧から選んだ戦術をすぐ
/// TeamUtility._UserTeamData に入れる。閉じる時（Cancel）は右へ滑り出る。
/// </summary>
public class TacticsSetting : MonoBehaviour
{
    private const float SLIDE_TIME = 0.3f;

    [SerializeField]
    private CListPoolCreator m_tacticsList = null;

    private List<DataBase.TacticData> m_tactics;
    private Action m_onBack;
    private float m_viewWidth;

    /// <summary>
    /// 開く。onBack は戻るボタンで呼ぶ。viewWidth は滑り込む距離（画面の幅）
    /// </summary>
    public void Init(Action onBack, float viewWidth)
    {
        m_onBack = onBack;
        m_viewWidth = viewWidth;
        m_tactics = DataBase.Tactics.AllData;
        m_tacticsList.initTableView(new ArrayList(m_tactics));
        // Each Init adds one more subscription, so Kill has to run before Init is called again, or
        // one click is handled twice.
        m_tacticsList.InfiniteItemItemIsClickedEvent += OnSelectTactics;
        RefreshSelect();

        // The panel starts one view width to the right and tweens to the origin over 0.3 s; e.g.
        // width 720 moves it from x 720 to 0.
        transform.localPosition = new Vector3(m_viewWidth, 0f, 0f);
        TweenPosition.Begin(gameObject, SLIDE_TIME, Vector3.zero);
    }

    /// <summary>戻るボタン</summary>
    public void OnClickBack()
    {
        if (m_onBack != null)
        {
            m_onBack();
        }
    }

    /// <summary>
    /// 閉じる（滑り出てから onFinished）
    /// </summary>
    public void Cancel(Action onFinished)
    {
        TweenPosition tween = TweenPosition.Begin(gameObject, SLIDE_TIME, new Vector3(m_viewWidth, 0f, 0f));
        // The last argument makes the handler one-shot, so repeated Cancel calls do not stack old
        // callbacks on the tween.
        EventDelegate.Add(tween.onFinished, () =>
        {
            if (onFinished != null)
            {
                onFinished();
            }
        }, true);
    }

    public void Kill()
    {
        m_tacticsList.InfiniteItemItemIsClickedEvent -= OnSelectTactics;
        m_tacticsList.kill();
    }

    private void OnSelectTactics(int index)
    {
        // index is the row's position in the list built from m_tactics, so the two must keep the
        // same order.
        TeamUtility._UserTeamData.tactics_id = m_tactics[index].tactics_id;
        RefreshSelect();
    }

    /// <summary>
    /// 選んでいる戦術の行を光らせる
    /// </summary>
    private void RefreshSelect()
    {
        // Pooled rows without a TacticsListItem are skipped.
        foreach (Transform item in m_tacticsList.ItemPool)
        {
            TacticsListItem listItem = item.GetComponent<TacticsListItem>();
            if (listItem != null)
            {
                listItem.checkTacticesId(TeamUtility._UserTeamData.tactics_id);
            }
        }
    }
}
