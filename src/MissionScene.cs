/*
 * Runs the mission screen. Once scene loading finishes and the game start callback fires, it
 * fetches the user, then quest completion data, then builds one list row per mission. Missions not
 * yet recorded as complete are checked against the player's stats, and newly met ones are reported
 * to the server; their rewards are then shown one popup at a time before the list appears. With
 * nothing new, the screen fades in and shows the list directly. The back button dismisses the
 * popup while rewards are shown and returns to the previous scene otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataBase;
using Network;
using System;

public class MissionScene : MonoBehaviour
{
    //----------public parameter----------
    [SerializeField]
    private CListPoolCreator listCreator;

    [SerializeField]
    private UILabel countLabel;

    [SerializeField]
    private MissionListLayout missionListLayout;

    [SerializeField]
    private MissionItemLayout missionItemLayout;

    /// <summary>
    /// When set, every mission not yet recorded as complete counts as cleared and the achieve
    /// request is skipped, so popups show without a server round trip.
    /// </summary>
    [SerializeField]
    bool isDebugMode;
    //----------private parameter----------
	private List<UserNormalMatchData> userNormalMatches;
	private List<UserNormalMatchGroupData> userNormalMatchGroups;
    private int total_win_count;

	/// <summary>
	/// Holds only the missions newly cleared on this visit, in master-data order; ShowPopup walks
	/// through them using itemIndex.
	/// </summary>
	private List<MissionListItem.Info> missionItems;
	private int itemIndex;
	private bool isAllCompleted;

    IEnumerator Start()
    {
        //画面をフェードアウトする
        FadeManager.Instance.FadeOut(0.0f, null);

        //ゲーム画面でロード中だった時のために待機
        while (!GameStateManager.Instance.IsFinishSceneLoad) yield return null;

        //お知らせの読み込みが終わったら始める
        GameStateManager.Instance.StartGame(()=> this.StartCoroutine(Initialize()));

		//GrandMenuManagerを作る
		GrandMenuManager.CreateInstance();
        
        //デバッグ画面があれば使う
        DebugManager.GetInstance();
    }

    IEnumerator Initialize()
    {
		//初期隠蔽
		missionListLayout.Hide();
		missionItemLayout.Hide();
		
		//通信する
		GetUserData();

		while (this.isAllCompleted) {
			yield return null;
		}
    }
    void OnDestroy()
    {
        this.StopAllCoroutines();
    }

    //----------public method----------
	
	public void OnClickHelpButton()
	{
		CTWebView.Instance.LoadUrl( NetworkDefine.UrlHelpMission );
		CTWebView.Instance.Show( null );
	}
	
    //----------private method----------
	private void GetUserData()
	{
		// Each request starts the next one from its success callback, so user data, quest
		// completion and then the list are handled strictly in that order. The FriendCnt and
		// UserStats set here are read later by CheckMissionClear.
		MessageUserGet messageData = new MessageUserGet(
            (Message result)=>
            {
                MessageUserGet message = result as MessageUserGet;
				GameStateManager.Instance.User.UpdateData(message.User);
				GameStateManager.Instance.UserStats.UpdateData(message.UserStats);
				GameStateManager.Instance.FriendCnt	= message.FriendCnt;

                GetQuestComplete();
            	return true;
            }
            , null);
        messageData.Send();
	}

    private void GetQuestComplete()
    {
		// The total_win_count and match lists stored here feed the QuestClear, SpecifiedQuestClear
		// and QuestGroupComplete checks.
		MessageNormalMatchGetComplete messageData2 = new MessageNormalMatchGetComplete(
			(Message result)=>
			{
				MessageNormalMatchGetComplete message = result as MessageNormalMatchGetComplete;
				userNormalMatches 		= message.UserNormalMatches;
				userNormalMatchGroups	= message.UserNormalMatchGroups;
			    total_win_count         = message.Total_win_count;
				
				CreateMissionList();
				return true;
			}
			, null);
        messageData2.Send();
    }

    private void CreateMissionList()
    {
		var allData	= Missions.AllDataToArray;

		MissionListItem.Info[] infos = new MissionListItem.Info[allData.Length];

		List<int> completeMissionIds = GameStateManager.Instance.CompleteMissionIds;
		List<int> achieves = new List<int>();
		int clearNum = 0;

		missionItems = new List<MissionListItem.Info>();
		itemIndex = 0;
        for (int i = 0; i < allData.Length; i++)
        {
			var missionData = allData[i];
			infos[i] = new MissionListItem.Info();
			infos[i].mission_id	= missionData.mission_id;
			infos[i].title		= MissionTitles.Change( missionData.mission_id );
			
			infos[i].icon	= Items.Get( missionData.item_id ).icon;
			
			infos[i].item_cnt	= missionData.item_cnt;
			// Missions already in CompleteMissionIds count as cleared but get no popup. Only
			// missions that pass CheckMissionClear now are queued for reporting and display. Both
			// paths increment clearNum.
			if( completeMissionIds != null && completeMissionIds.Contains( missionData.mission_id ) ){
				infos[i].is_clear	= true;
				clearNum++;
			}else if( CheckMissionClear( missionData.category_id , missionData.subject_id , missionData.cnt ) ){
				achieves.Add( missionData.mission_id);
				missionItems.Add( infos[i] );
				infos[i].is_clear	= true;
				clearNum++;
			}else{
				infos[i].is_clear	= false;
			}

        }
        // The table gets every mission, cleared or not, in master-data order.
        listCreator.initTableView(new ArrayList(infos));

		// For example, 3 cleared out of 10 missions passes 3 and 10 into the format text from
		// TextResources.
		countLabel.text = string.Format( TextResources.Change( "MISSION_CLEAR_NUM" ), clearNum, allData.Length );

		if( achieves.Count > 0 )
		{
			if( isDebugMode ){
				StartCoroutine( ShowPopup() );
			}else{
				// The server's reply replaces CompleteMissionIds before the popups start, so the
				// next CreateMissionList treats these missions as already complete.
				MessageMissionAchieve messageData2 = new MessageMissionAchieve(
		            (Message result)=>
		            {
		                MessageMissionAchieve message = result as MessageMissionAchieve;
						GameStateManager.Instance.CompleteMissionIds = message.MissionIds;
						StartCoroutine( ShowPopup() );
		            	return true;
		            }
		            , null);
				messageData2.MissionIds = achieves;
		        messageData2.Send();	
			}
		}else{
		    // With nothing to announce, the back button leaves for the previous scene straight
		    // away.
		    GrandMenuManager.Instance.BackCallback	= ()=>
		    {
		        GameStateManager.Instance.GotoScene(GameStateManager.Instance.PrevScene, false);
		    };
			FadeManager.Instance.FadeIn(0.5f, ()=>
			{
				missionListLayout.Show();
			});
		}
    }

	/// <summary>
	/// Compares the player's progress in the given category against cnt, or uses subject_id as a
	/// target id or threshold. Unknown categories return false, and debug mode returns true for
	/// every call.
	/// </summary>
	private bool CheckMissionClear( int category_id , int subject_id , int cnt )
	{
		if( isDebugMode )
		{
			return true;
		}

		switch( (MissionCategory)category_id )
		{
		case MissionCategory.ChampionshipWin:
			return GameStateManager.Instance.UserStats.Value.championship_win >= cnt;
		case MissionCategory.QuestClear:
			return this.total_win_count >= cnt;
		case MissionCategory.FriendlyMatchWin:
			return GameStateManager.Instance.UserStats.Value.friendly_match_win >= cnt;
		case MissionCategory.FriendCount:
			return GameStateManager.Instance.FriendCnt >= cnt;
		case MissionCategory.UserPlayerCount:
			return GameStateManager.Instance.UserPlayers.Value.Count >= cnt;
		case MissionCategory.SpecifiedQuestClear:
			// The first record with a matching match id decides the result; if no record matches,
			// the mission is not cleared.
			foreach( UserNormalMatchData userNormalMatch in userNormalMatches )
			{
				Debug.Log( "normal_match_id:"+ userNormalMatch.normal_match_id );
				if( userNormalMatch.normal_match_id == subject_id )
				{
					return userNormalMatch.complete_flg != 0;
				}
			}
			return false;
		case MissionCategory.SpecifiedPlayerGet:
			{
			List<UserPlayerData> datas = GameStateManager.Instance.UserPlayers.Value;
			foreach( UserPlayerData userPlayer in datas )
			{
				if( subject_id == userPlayer.player_id )
				{
					return true;
				}
			}
			return false;
			}
		case MissionCategory.SpecifiedRarityGet:
			{
			List<UserPlayerData> datas = GameStateManager.Instance.UserPlayers.Value;
			foreach( UserPlayerData userPlayer in datas )
			{
				// subject_id is compared with the rarity value looked up from each player's
				// rarity_id, so any one player of that rarity clears the mission.
				if( subject_id == Rarities.Get( userPlayer.rarity_id ).rarity )
				{
					return true;
				}
			}
			return false;
			}
		case MissionCategory.SpecifiedSkillGet:
			{
			List<UserPlayerData> datas = GameStateManager.Instance.UserPlayers.Value;
			foreach( UserPlayerData userPlayer in datas )
			{
				if( subject_id == userPlayer.skill_id1
					|| subject_id == userPlayer.skill_id2
					|| subject_id == userPlayer.skill_id3 )
				{
					return true;
				}
			}
			return false;
			}
		case MissionCategory.LimitBreakCount:
			{
			List<UserPlayerData> datas = GameStateManager.Instance.UserPlayers.Value;
			int n = 0;
			foreach( UserPlayerData userPlayer in datas )
			{
				// subject_id is ignored here: players whose rarity has
				// breakthrough_step of at least 1 are counted against cnt.
				if( Rarities.Get( userPlayer.rarity_id ).breakthrough_step >= 1 )
				{
					n++;
				}
			}
			return n >= cnt;
			}
		case MissionCategory.SpecialTrainingCount:
			return GameStateManager.Instance.UserStats.Value.personal_training_cnt >= cnt;
		case MissionCategory.TrainingCount:
			return GameStateManager.Instance.UserStats.Value.auto_training_cnt >= cnt;
		case MissionCategory.SpecialTrainingCombo:
			return SaveDataManager.Data.trainingCombo >= cnt;
		case MissionCategory.FirstChampionshipEntry:
			return SaveDataManager.Data.championshipEntryCount >= cnt;
		case MissionCategory.FirstChangeMember:
			return SaveDataManager.Data.memberChangeCount >= cnt;
		case MissionCategory.FirstDraft:
			return SaveDataManager.Data.draftCount >= cnt;
		case MissionCategory.SpecialLevelPlayer:
			{
			List<UserPlayerData> datas = GameStateManager.Instance.UserPlayers.Value;
			int n = 0;
			foreach( UserPlayerData userPlayer in datas )
			{
				// Here subject_id is a level threshold: with subject_id 20 and cnt 3, at least
				// three players at level 20 or above are needed.
				if( userPlayer.level >= subject_id )
				{
					n++;
				}
			}
			return n >= cnt;
			}
		case MissionCategory.SpecialLevelOwner:
			// Only the owner's level counts here; cnt is not used.
			return GameStateManager.Instance.User.Value.level >= subject_id;
		case MissionCategory.QuestGroupComplete:
			{
			int n = 0;
			foreach( UserNormalMatchGroupData userNormalMatchGroup in this.userNormalMatchGroups )
			{
				if( userNormalMatchGroup.complete_flg != 0 )
				{
					n++;
				}
			}
			return n >= cnt;
			}
		}
		return false;
	}

	/// <summary>
	/// Fades in, then shows each queued reward in turn and waits while isShowed is true. The
	/// temporary back callback hides the popup, which clears isShowed and lets the loop move on
	/// after a half-second pause.
	/// </summary>
	private IEnumerator ShowPopup()
	{
		FadeManager.Instance.FadeIn(0.5f, ()=>
		{
		});
		yield return 0;

		GrandMenuManager.Instance.BackCallback	= ()=>
		{
		    if( missionItemLayout.isShowed )
		    {
		    	missionItemLayout.Hide();
		    }
		};

		while( itemIndex < missionItems.Count )
		{
			MissionListItem.Info item = missionItems[ itemIndex ];
			missionItemLayout.Show( item.title, item.icon, item.item_cnt );

			while( missionItemLayout.isShowed )
			{
				yield return 0;
			}
			itemIndex ++;
			yield return new WaitForSeconds(0.5f);
		}

		// The back button goes back to leaving the scene only after the last popup; then the list
		// appears and isAllCompleted is set.
		GrandMenuManager.Instance.BackCallback	= ()=>
		{
		    GameStateManager.Instance.GotoScene(GameStateManager.Instance.PrevScene, false);
		};
		//ナビ表示
		yield return new WaitForSeconds(0.5f);
		missionListLayout.Show();
		this.isAllCompleted = true;
	}
}
