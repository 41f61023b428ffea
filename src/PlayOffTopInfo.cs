/*
 * Fills the play-off top labels from the current championship's active phase, or with a not-open
 * message when there is no schedule or active phase, and builds a 3D player model under a parent.
 * ModelCreate is a coroutine that must be started with StartCoroutine and replaces any model it
 * made before.
 */
using System.Collections;
using UnityEngine;
using DataBase;
using Network;
using Utility = Network.Utility;

/// <summary>
/// プレイオフ画面のトップ（大会名・今のフェーズの期間・自チームの成績と、第一チームの先頭の選手のモデル）
/// </summary>
public class PlayOffTopInfo : MonoBehaviour
{
	[SerializeField] private UILabel m_title;
	[SerializeField] private UILabel m_period;
	[SerializeField] private UILabel m_userRanking;
	[SerializeField] private UILabel m_userRecord;
	[SerializeField, Tooltip("選手モデルを置く親")]
	private GameObject m_modelParent;

	private GameObject m_model;

	/// <summary>今の日程と自チームの成績を出す</summary>
	public void InitTopInfo()
	{
		ChampionshipCurrentScheduleData schedule = GameStateManager.Instance.CurrentChampionship;
		ChampionshipPhaseScheduleData phase = schedule == null ? null : schedule.GetNowPhaseData();
		if (phase == null)
		{
			InitNotOpenTopInfo();
			return;
		}
		m_title.text = ChampionshipNames.Change(schedule.open_number);
		m_period.text = Utility.ToDateTimeString(phase.start_at) + "~" + Utility.ToDateTimeString(phase.end_at);
		ChampionshipUserResultData result = phase.user_result;
		// A missing result or rank 0 shows the out-of-ranking text; otherwise rank 3, for example,
		// becomes "3" followed by the place suffix.
		m_userRanking.text = (result == null || result.rank == 0) ?
			TextDataManagerBase<TextResources>.Change("CHAMPIONSHIP_RANK_ORDER_RANK_OUTSIDE") :
			result.rank + TextDataManagerBase<TextResources>.Change("COMMON_PLACE");
		m_userRecord.text = result == null ? string.Empty : PlayerDataUtility.GetRecordText(result.win, result.lose);
	}

	/// <summary>大会が開催されていない時の表示</summary>
	public void InitNotOpenTopInfo()
	{
		m_title.text = TextDataManagerBase<TextResources>.Change("CHAMPIONSHIP_NOT_START_POP");
		m_period.text = string.Empty;
		m_userRanking.text = string.Empty;
		m_userRecord.text = string.Empty;
	}

	/// <summary>第一チームの先頭の選手をチームのユニフォームで作って置く</summary>
	public IEnumerator ModelCreate()
	{
		if (m_model != null)
		{
			// The old model is destroyed first so repeated calls keep at most one model under the
			// parent.
			Destroy(m_model);
			m_model = null;
		}
		GameStateManager gameState = GameStateManager.Instance;
		// The first player slot of the first user team chooses the model; if that player is not
		// found nothing is created.
		UserPlayerData userPlayer = PlayerDataUtility.GetUserPlayerData(gameState.UserTeams.Value[0].user_player_id1);
		if (userPlayer == null)
		{
			yield break;
		}
		int teamId = gameState.User.Value.original_team_id;
		int shoesImageId = PlayerDataUtility.GetUserPlayerFromShoesImageID(userPlayer);
		// Waits for CheckModelData to finish before Generate, so the model data are ready when the
		// model is built.
		yield return StartCoroutine(CT_ModelManager.Instance.CheckModelData(userPlayer.player_id, teamId, shoesImageId));
		m_model = CT_ModelManager.Generate(userPlayer.player_id, teamId, shoesImageId, Players.Get(userPlayer.player_id).uniform_number, true);
		if (m_model != null)
		{
			m_model.transform.parent = m_modelParent.transform;
			m_model.transform.localPosition = Vector3.zero;
			m_model.transform.localRotation = Quaternion.identity;
		}
	}
}
