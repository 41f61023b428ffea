/*
 * Base for the raid ranking tab panels: subclasses build content in the Setup coroutine and flag
 * loading through IsBusy.
 */
using UnityEngine;
using System.Collections;

/**
 * ランキングのマスタデータを構築していくクラス
 **/
public abstract class RaidRankingSubView : MonoBehaviour {

    [SerializeField] 
	protected RaidRankingView m_parentView;

    public bool IsBusy { get; protected set; }
    public abstract IEnumerator Setup(int raidGroupId);
}
