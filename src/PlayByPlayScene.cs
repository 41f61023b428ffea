/*
 * Waits for the scene load flag, asks GameStateManager to start with ShowPlays as its callback,
 * builds one row per recorded play of the current quarter, then fades in.
 */
using System.Collections;
using UnityEngine;
using GameDecisions;
using GameDecisions.StateTypes;
using Network;

/// <summary>
/// プレイバイプレイ。直前のクォーター（CurrentQuaterNumber）の得点とプレイを試合判定が残した対戦データから一覧で見せる。
/// 閉じると、クォーターの合間（チーム編成から来た）ならクォーター番号を戻してチーム編成へ、
/// 試合終了後（試合シーンや結果画面から来た）ならモードのシーンへ戻る。
/// </summary>
public class PlayByPlayScene : MonoBehaviour
{
	/// <summary>
	/// Indexed by CurrentQuaterNumber, so 0 is the first quarter and 4 is overtime; a larger number
	/// is outside the array.
	/// </summary>
	private static readonly string[] QuarterKeys = { "COMMON_FIRST_QUATER", "COMMON_SECOND_QUATER", "COMMON_THIRD_QUATER", "COMMON_FORTH_QUATER", "COMMON_OVERTIME" };

	[SerializeField, Header("クォーター名とその得点（自チーム - 相手チーム）")]
	private UILabel m_quarterLabel;
	[SerializeField]
	private UILabel m_scoreLabel;

	[SerializeField, Header("プレイの行（プレハブ）と並べるグリッド")]
	private UILabel m_playPrefab;
	[SerializeField]
	private UIGrid m_grid;

	IEnumerator Start()
	{
		// Yields one frame at a time until IsFinishSceneLoad is set, so StartGame runs only after
		// loading.
		while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
		{
			yield return null;
		}
		Singleton<GameStateManager>.Instance.StartGame(ShowPlays, false, false);
	}

	private void ShowPlays()
	{
		GameStateManager gameState = Singleton<GameStateManager>.Instance;
		int quarter = gameState.CurrentQuaterNumber;
		m_quarterLabel.text = DataBase.TextResources.Change(QuarterKeys[quarter]);
		m_scoreLabel.text = gameState.UserQuarterPoint[quarter] + " - " + gameState.OpponentQuarterPoint[quarter];
		foreach (MatchData play in gameState.MatchDatas[quarter])
		{
			// 勝ち選手はそのプレイを取った側の選手
			UserPlayerData player = play.Result == ResultType.User ? PlayerDataUtility.GetUserPlayerData(play.pointPlayerId) : PlayerDataUtility.GetOpponentPlayerData(play.pointPlayerId);
			UILabel row = NGUITools.AddChild(m_grid.gameObject, m_playPrefab.gameObject).GetComponent<UILabel>();
			// Row format is minutes:seconds, scorer name, points gained, running score; for
			// example time 125.7 becomes 2:05.
			row.text = string.Format("{0}:{1:00}  {2}  +{3}  {4} - {5}", (int)play.time / 60, (int)play.time % 60,
				DataBase.PlayerNames.ChangeFromPlayerId(player.player_id), (int)play.Point, play.UserPoint, play.RaivalPoint);
		}
		// Repositioning lays out all added rows before the fade-in reveals them.
		m_grid.Reposition();
		Singleton<FadeManager>.Instance.FadeIn(0.5f);
	}

	/// <summary>閉じるボタン</summary>
	public void OnClickClose()
	{
		GameStateManager gameState = Singleton<GameStateManager>.Instance;
		if (gameState.PrevScene == GameScene.Team)
		{
			// チーム編成が見せるために下げたクォーター番号を次のクォーターに戻す
			gameState.CurrentQuaterNumber += 1;
			gameState.GotoScene(GameScene.Team);
		}
		else
		{
			// Any previous scene other than Team goes back to the scene for the current match
			// type.
			gameState.GotoScene(MatchGame.Instance.GetModeScene(TeamUtility._MatchType));
		}
	}
}
