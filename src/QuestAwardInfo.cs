/*
 * Builds a reward window from quest or match award lists. Each award is turned into an
 * ArenaAwardData, and one ArenaMatchAwardItem prefab is spawned per award under a grid. Create
 * clears the old rows, lays out the new ones, shrinks the window to zero scale and reports
 * completion. StartScale then shows the root and plays the scale tween forward. OnClickButton
 * plays it in reverse, and OnClosed hides the root and fires endCallback once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;

/// <summary>
/// クエスト・スペシャルマッチ・通常マッチの報酬ウィンドウ。報酬の並べ方はアリーナの報酬の項目を使う
/// </summary>
public class QuestAwardInfo : MonoBehaviour
{
	[SerializeField, Header("--- 褒賞ウィンドウRootオブジェクト ---")]
	private GameObject m_awardRoot;

	[SerializeField, Header("--- ウィンドウのTweenScale ---")]
	private TweenScale m_windowTweenScale;

	[SerializeField, Header("--- 褒賞表示用（ArenaMatchAwardItem） ---")]
	private GameObject m_gridItemPrefab;

	[SerializeField, Header("--- 褒賞を並べるGrid ---")]
	private UIGrid m_grid;

	/// <summary>報酬を並べ終えて表示中なら true</summary>
	public bool m_isCreateEnd;

	/// <summary>ウィンドウを閉じ終わった時に呼ぶ</summary>
	public Action endCallback;

	/// <summary>報酬を並べ、並べ終わったら onCreated を呼ぶ</summary>
	public void SetAwardWindow(List<AwardData> awards, Action onCreated)
	{
		Create(awards, onCreated);
	}

	/// <summary>通常マッチの報酬を並べ、並べ終わったら onCreated を呼ぶ</summary>
	public void SetAwardWindowInNormalMatch(int teamId, List<AwardDataWithLevel> awards, Action onCreated)
	{
		Create(awards.ConvertAll(n => (AwardData)n), onCreated);
	}

	public void StartScale()
	{
		m_awardRoot.SetActive(true);
		m_windowTweenScale.PlayForward();
	}

	/// <summary>閉じるボタン</summary>
	public void OnClickButton()
	{
		m_isCreateEnd = false;
		// The last argument makes the handler one-shot, so repeated closes don't stack OnClosed
		// calls on the tween.
		EventDelegate.Add(m_windowTweenScale.onFinished, OnClosed, true);
		m_windowTweenScale.PlayReverse();
	}

	private void Create(List<AwardData> awards, Action onCreated)
	{
		foreach (Transform child in m_grid.transform)
		{
			Destroy(child.gameObject);
		}
		foreach (AwardData award in awards)
		{
			var data = new ArenaAwardData { item_count = award.cnt };
			// A player id takes priority over an item id. An award is treated as an inventory
			// entry, with its category and id, only when both are zero or below.
			if (award.player_id > 0)
			{
				data.item_type = (int)ArenaScene.AwardTypes.Player;
				data.item_id = award.player_id;
			}
			else if (award.item_id > 0)
			{
				data.item_type = (int)ArenaScene.AwardTypes.Item;
				data.item_id = award.item_id;
			}
			else
			{
				data.item_type = (int)ArenaScene.AwardTypes.Inventory;
				data.item_category = award.inventory_type;
				data.item_id = award.inventory_id;
			}
			NGUITools.AddChild(m_grid.gameObject, m_gridItemPrefab).GetComponent<ArenaMatchAwardItem>().SetUp(data);
		}
		m_grid.Reposition();
		// Scale is zeroed after layout, so the window stays shrunk until the scale tween is
		// played.
		transform.localScale = Vector3.zero;
		m_isCreateEnd = true;
		if (onCreated != null)
		{
			onCreated();
		}
	}

	private void OnClosed()
	{
		m_awardRoot.SetActive(false);
		// endCallback is cleared before it runs, so it fires once per close, and a callback that
		// sets a new endCallback keeps it.
		Action callback = endCallback;
		endCallback = null;
		if (callback != null)
		{
			callback();
		}
	}
}
