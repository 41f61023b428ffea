/*
 * Copies the inspector-set team IDs, names and effect switches into static properties in Awake, so
 * other code can read them without a reference to this object, and raises IsPvScene. OnDestroy
 * lowers only IsPvScene, so the other static values keep their last settings after the scene is
 * gone.
 */
using UnityEngine;

/// <summary>
/// PV 撮影用のシーン。試合の演出（スタジアム、スコアボード、スキル演出）はここで決めたチームと名前で出す。
/// シーンがある間だけ IsPvScene が立つ
/// </summary>
public class PvScene : MonoBehaviour
{
	[SerializeField, Header("自チーム・相手チームのチーム ID と名前")]
	private int m_ownTeamId = 1;
	[SerializeField]
	private string m_ownName = string.Empty;
	[SerializeField]
	private int m_opponentTeamId = 2;
	[SerializeField]
	private string m_opponentName = string.Empty;

	[SerializeField, Header("スキル演出を出すか")]
	private bool m_useSkillEffect = true;

	[SerializeField, Header("PV 用のコートを使うか")]
	private bool m_usePvCourt = true;

	public static bool IsPvScene { get; private set; }
	public static int OwnTeamId { get; private set; }
	public static string OwnName { get; private set; }
	public static int OpponentTeamId { get; private set; }
	public static string OpponentName { get; private set; }
	public static bool IsUseSkillEffect { get; private set; }
	public static bool IsUsePvCourt { get; private set; }

	void Awake()
	{
		OwnTeamId = m_ownTeamId;
		OwnName = m_ownName;
		OpponentTeamId = m_opponentTeamId;
		OpponentName = m_opponentName;
		IsUseSkillEffect = m_useSkillEffect;
		IsUsePvCourt = m_usePvCourt;
		IsPvScene = true;
	}

	void OnDestroy()
	{
		// Only the flag is cleared, so readers should check IsPvScene before relying on the other
		// static values.
		IsPvScene = false;
	}
}
