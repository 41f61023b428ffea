/*
 * Sets up a debug scene. Awake starts the game through GameStateManager and passes InitDebugScene.
 * InitDebugScene fills in a sample monthly ranking result and pops it up in the announcement
 * window, and Start makes sure the debug menu exists.
 */
using UnityEngine;

public class DebugScene : MonoBehaviour
{
	public CListPoolCreator mlistCreator;
	public QuestAwardInfo m_Award;
	public UIGrid m_Grid;
	public AnnouncementWindow m_Announce;
    public int m_cnt;
	public GameDecisions.StateTypes.ActionType m_UserAction;

    public RewardList m_RewardList;
    
	// Use this for initialization
	void Awake() {

		Singleton<GameStateManager>.Instance.StartGame( InitDebugScene, false, false );
	}
	
	void Start () {
		DebugManager.GetInstance();
	}

	// Update is called once per frame
	void Update () {
	}

    public void InitDebugScene()
    {
        Debug.Log("DebugScene初期化");

		// 月間ランキング仮作成
		Network.QuestUserMonthlyResultData pRankingData = new Network.QuestUserMonthlyResultData();
		// Fixed sample values: moving from league 3 to league 1, with rank 100 and score 3000.
		pRankingData.league_up_down = new Network.LeagueUpDownData();
		pRankingData.league_up_down.next_league_id = 1;
		pRankingData.league_up_down.previous_league_id = 3;
		pRankingData.league_up_down.rank = 100;
		pRankingData.league_up_down.score = 3000;
		pRankingData.quest_monthly_schedule_id = 1;

		m_Announce.PopUp( pRankingData );
    }

    public void OnButtonClick()
    {
        GameDecisions.GameDecision.Game(null, null);
    }
}
