/*
 * Fills the quest match screen with the quest title, the user's team and, only when game state
 * holds one, the opponent's team.
 */
using Network;

/// <summary>
/// クエストの試合準備画面。自チームとクエストの相手チームを並べて見せる
/// </summary>
public class QuestMatchInfo : MatchInfoBase
{
	/// <summary>クエストの試合情報を出す（相手はゲーム状態の対戦相手）</summary>
	public void SetMatchInfo(QuestListData quest)
	{
		GameStateManager gameState = GameStateManager.Instance;
		m_Title.text = DataBase.QuestNames.Change(quest.questId);
		SetUserInfo(gameState.User.Value);
		if (gameState.OpponentUser != null)
		{
			SetOppUserInfo(gameState.OpponentUser);
		}
	}
}
