/*
 * Maps position IDs to slots in the players' arrangement.
 */
using UnityEngine;

/// <summary>
/// 一つのカットシーン（CutScenePatternDataMono と同じオブジェクトに付く）。
/// 選手は配置順に並んでいて、ポジション ID から並びの位置を引ける
/// </summary>
[RequireComponent(typeof(CutScenePatternDataMono))]
public class CutScene : MonoBehaviour
{
	[SerializeField, Tooltip("ポジション ID ごとの、選手の並びの位置（範囲外の ID はそのまま位置になる）")]
	private int[] m_arrangePositionIds = { 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

	/// <summary>ポジション ID に配置された選手の、並びの位置</summary>
	public int GetArrangePositionId(int positionId)
	{
		// With the defaults, IDs 0 and 1 both map to slot 0 and ID 2 maps to 1. A negative ID, or
		// one such as 15, is returned unchanged.
		if (0 <= positionId && positionId < m_arrangePositionIds.Length)
		{
			return m_arrangePositionIds[positionId];
		}
		return positionId;
	}
}
