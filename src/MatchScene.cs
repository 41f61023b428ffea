/*
 * Shows the score count-up for a quarter that the game state has already decided, then leaves the
 * scene. Start clears the static skip flag, waits for scene loading to finish and asks
 * GameStateManager to start the game. The callback it passes starts ShowQuarter, which runs both
 * score count-ups and waits m_quarterSeconds unless OnClickSkip sets IsSkip first, then calls
 * Finish to pick the next scene from GameDecision.EndGameCheck. The debug switches are static, so
 * they keep their values across loads of this scene and are read through the public accessors.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using GameDecisions;

/// <summary>
/// 試合シーン。判定済みのクォーターの得点経過を見せ、終わったら（またはスキップで）
/// クォーターの合間ならチーム編成へ、試合終了ならプレイバイプレイ（閉じるとモードのシーン）へ進む。
/// デバッグメニューから切り替える試合のデバッグスイッチも持つ
/// </summary>
public class MatchScene : MonoBehaviour
{
	[SerializeField, Header("得点（自チーム・相手チーム）")]
	private ParameterIntLabel m_ownScore;
	[SerializeField]
	private ParameterIntLabel m_opponentScore;

	[SerializeField, Header("クォーターを見せる秒数")]
	private float m_quarterSeconds = 3f;

	private bool m_isFinished;

	/// <summary>試合の表示をスキップ中か（スキル演出も出さない）</summary>
	public static bool IsSkip { get; private set; }

	#region デバッグスイッチ（引数 true で切り替え、今の状態を返す）

	/// <summary>
	/// Each switch starts false and changes only through its OnOff method.
	/// </summary>
	private static bool s_debugControllSceneMode;
	private static bool s_debugSkillMode;
	private static bool s_debugSkillParamBoard;
	private static bool s_debugMatchType;
	private static bool s_debugOverTime;
	private static bool s_debugTightMatch;
	private static bool s_debugNotComeFromBehind;
	private static bool s_debugFreeThrow;
	private static int s_debugSkillType;

	/// <summary>
	/// Flips the flag only when toggle is true, so passing false just reads the state; a false flag
	/// toggled with true returns true.
	/// </summary>
	private static bool Toggle(ref bool flag, bool toggle)
	{
		if (toggle)
		{
			flag = !flag;
		}
		return flag;
	}

	public static bool DebugControllSceneModeOnOff(bool toggle) { return Toggle(ref s_debugControllSceneMode, toggle); }
	public static bool DebugSkillModeOnOff(bool toggle) { return Toggle(ref s_debugSkillMode, toggle); }
	public static bool DebugSkillParamBoardOnOff(bool toggle) { return Toggle(ref s_debugSkillParamBoard, toggle); }
	public static bool DebugMatchTypeOnOff(bool toggle) { return Toggle(ref s_debugMatchType, toggle); }
	public static bool DebugOverTimeOnOff(bool toggle) { return Toggle(ref s_debugOverTime, toggle); }
	public static bool DebugTightMatchOnOff(bool toggle) { return Toggle(ref s_debugTightMatch, toggle); }
	public static bool DebugNotComeFromBehindOnOff(bool toggle) { return Toggle(ref s_debugNotComeFromBehind, toggle); }
	public static bool DebugFreeThrowOnOff(bool toggle) { return Toggle(ref s_debugFreeThrow, toggle); }

	/// <summary>スキル発動を必ず起こすか</summary>
	public static bool IsDebugSkillOn()
	{
		return s_debugSkillMode;
	}

	/// <summary>接戦でなくてもクラッチタイムにするか</summary>
	public static bool IsDebugClutchTime()
	{
		return s_debugTightMatch;
	}

	/// <summary>デバッグで出すスキルの種類を次へ進め、その表示名を返す（最後の次は None）</summary>
	public static string SetDebugSkillType()
	{
		// Takes each distinct skill_type_id in ascending order, so the cycle order does not depend
		// on the table's row order.
		int[] types = DataBase.Skills.AllData.Select(n => n.skill_type_id).Distinct().OrderBy(n => n).ToArray();
		// Cycles through types.Length + 1 states, where 0 means None: with types {1, 3} the index
		// goes 0, 1, 2, 0, shown as Type 1, Type 3, None. With no skills the index stays 0.
		s_debugSkillType = (s_debugSkillType + 1) % (types.Length + 1);
		return s_debugSkillType == 0 ? "None" : "Type " + types[s_debugSkillType - 1];
	}

	#endregion

	IEnumerator Start()
	{
		IsSkip = false;
		// Polls once per frame so the game starts only after the scene load has finished.
		while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
		{
			yield return null;
		}
		Singleton<GameStateManager>.Instance.StartGame(() => StartCoroutine(ShowQuarter()), false, false);
	}

	private IEnumerator ShowQuarter()
	{
		GameStateManager gameState = Singleton<GameStateManager>.Instance;
		// Both labels count up over the same m_quarterSeconds that the wait loop below uses; the
		// callback stores its to argument in Value.
		m_ownScore.SetValueToCountup(gameState.UserScore, m_quarterSeconds, (from, to) => m_ownScore.Value = to);
		m_opponentScore.SetValueToCountup(gameState.OpponentScore, m_quarterSeconds, (from, to) => m_opponentScore.Value = to);
		Singleton<FadeManager>.Instance.FadeIn(0.5f);

		float time = 0f;
		// Ends early on the first frame after IsSkip is set.
		while (time < m_quarterSeconds && !IsSkip)
		{
			time += Time.deltaTime;
			yield return null;
		}
		Finish();
	}

	/// <summary>スキップボタン</summary>
	public void OnClickSkip()
	{
		IsSkip = true;
		// Ends both count-ups at once; ShowQuarter then sees IsSkip on its next loop check and
		// calls Finish.
		m_ownScore.Countup.ForcedFinish();
		m_opponentScore.Countup.ForcedFinish();
	}

	private void Finish()
	{
		// Guards against a second scene change, so GotoScene runs at most once for each instance.
		if (m_isFinished)
		{
			return;
		}
		m_isFinished = true;
		GameStateManager gameState = Singleton<GameStateManager>.Instance;
		gameState.GotoScene(GameDecision.EndGameCheck() ? GameScene.PlayByPlay : GameScene.Team, true);
	}
}
