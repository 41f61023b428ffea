/*
 * Shows the final-grade award view: the player's own team entry and one list entry per arena grade
 * with its awards. Setup runs as a coroutine and keeps IsBusy true until the list is built or a
 * load error dialog is closed. When ParentView has no final-grade awards yet, it requests them and
 * waits. The success callback stores the response in ParentView and builds the list, so later
 * Setup calls build it at once.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DataBase;

/// <summary>
/// 決定戦ランキング用サブビュー.
/// </summary>
public class ArenaRankingSubViewGrade : ArenaRankingSubView 
{
	[ SerializeField ]
	private ArenaRankingListItemRank		MyTeamInfo;
	
	[ SerializeField ]
	private ArenaRankingListAdapterGrade	ListAdapter;
	
	//-----------<受け渡し用のグループid>------------
	private int ArenaGroupId;
	//-----------<受け渡し用のグループid>------------
	
	
	/// <summary>
	/// セットアップ.
	/// </summary>
	/// <param name="_arenaGroupId">受信用グループＩＤ</param>
	public override IEnumerator Setup( int _arenaGroupId )
	{
		IsBusy = true;
		
		ArenaGroupId = _arenaGroupId;
		
		Network.UserData userData = Singleton<GameStateManager>.Instance.User.Value;
		
		// A negative rank hides the own-team entry.
		if( ParentView.Rank < 0 )
		{
			MyTeamInfo.gameObject.SetActive( false );
		}
		else
		{
			MyTeamInfo.gameObject.SetActive( true );
			
			MyTeamInfo.Initilize( NetworkManager.Instance.UserId
							     			   , userData.nickname
					     					   , ParentView.ArenaGradeId
					     					   , ParentView.TotalArenaPoint
						 					   , ParentView.Rank
						 					   , userData.original_team_id
						 					   , ParentView.MatchWins
											   , ParentView.MatchLoses
						 					   , ParentView
						 					   ) ;
		}
		
		// The adapter has to be ready before InitRankingList destroys and refills it.
		while ( !this.ListAdapter.IsInitialized )
		{
			yield return null;
		}
		
		// ランキングのアイテム情報受信
		if( ParentView.FinalGradeAwards == null )
		{
			// The request carries the device's current local time as text.
			string date = System.DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss");
			ArenaGetAwards(_arenaGroupId, date);
			
			// IsBusy is cleared by InitRankingList after success or by closing the error dialog,
			// ending this wait either way.
			while ( IsBusy ) {
				yield return null;
			}
		}
		else {
			// ランキングリストを初期化
			InitRankingList();
		}
	}
	
	
	// アリーナランキング報酬取得
	public void ArenaGetAwards(int _arenaGroupId, string _date)
	{
		Network.MessageArenaGetAwards message = new Network.MessageArenaGetAwards (
                                                     new Network.Message.CallbackSuccess	( (Network.Message result) => {
			SuccessCallbackArenaGetRanking ((object)result as Network.MessageArenaGetAwards);
			return true;
		}),													// success
                                                     new Network.Message.CallbackError		( ErrorCallbackArenaGetAwards )			// error
		) {
			ArenaGroupId = _arenaGroupId,
			Date = _date,
		};
		
		message.Send();
	}
	
	// アリーナランキング報酬取得成功時
	private void SuccessCallbackArenaGetRanking (Network.MessageArenaGetAwards _response)
	{
		// Storing FinalGradeAwards makes later Setup calls skip the request.
		ParentView.TotalRankingAwards = _response.TotalRankingAwards;
		ParentView.FinalGradeAwards = _response.FinalGradeAwards;
		ParentView.TotalPointAwards = _response.TotalPointAwards;
		
		// ランキングリストを初期化
		InitRankingList();
	}
		
	/// <summary>
	/// ランキングのリスト初期化処理.
	/// </summary>
	private void InitRankingList () {
		
		// Entries come from award data looked up by the stored group id, not from the response
		// fields stored in ParentView.
		List<ArenaFinalGradeAwardData> awardsData = ArenaFinalGradeAwards.GetAwardsData(ArenaGroupId);
		
		Dictionary<string, ArenaRanking.FinalGradeData> mergedGrades = new Dictionary<string, ArenaRanking.FinalGradeData>();
		string mergeKey = "";
		foreach (ArenaFinalGradeAwardData awardData in awardsData) {
			// Awards are grouped by grade id; the first award of a grade creates its entry.
			mergeKey = awardData.arena_grade_id.ToString ();
			if (false == mergedGrades.ContainsKey (mergeKey)) {
				mergedGrades [mergeKey] = new ArenaRanking.FinalGradeData () {
					ArenaGradeId = awardData.arena_grade_id
				};
			}
			
			int player_id = 0;
			int item_id = 0;
			int inventory_category_id = 0;
			int inventory_value_id = 0;
			// Each award sets at most one kind of field; staff awards map category 1 or 2 to
			// equipment, and other categories or types leave every field 0, which ListSort then
			// drops.
			switch (awardData.award_item_type) {
			case (int)ArenaFinalGradeAwardData.AwardItemType.PLAYER:
				player_id = awardData.award_item_id;
				break;
			case (int)ArenaFinalGradeAwardData.AwardItemType.ITEM:
				item_id = awardData.award_item_id;
				break;
			case (int)ArenaFinalGradeAwardData.AwardItemType.STAFF:
				if(awardData.award_item_category == 1) {
					inventory_category_id  = 1;
					inventory_value_id = awardData.award_item_id;
				}else if(awardData.award_item_category == 2) {
					inventory_category_id  = 2;
					inventory_value_id = awardData.award_item_id;
				}
				break;
			default:
				break;
			}
			
			ArenaRanking.AwardData award = new ArenaRanking.AwardData(){item_id = item_id, player_id = player_id, inventory_category_id = inventory_category_id, inventory_value_id = inventory_value_id, count = awardData.award_item_count};
			mergedGrades[mergeKey].Awards.Add(award);
		}
		
		List<ArenaRanking.FinalGradeData> gradeDatas = new List<ArenaRanking.FinalGradeData> (mergedGrades.Values);
		// Ascending by grade id, then reversed, so the highest grade comes first: grades 1, 3, 2
		// end up as 3, 2, 1.
		gradeDatas.Sort (delegate (ArenaRanking.FinalGradeData a, ArenaRanking.FinalGradeData b) {
			return (a.ArenaGradeId - b.ArenaGradeId);
		});
		gradeDatas.Reverse();

			
		// Clears earlier entries so a repeated call does not stack a second set.
		ListAdapter.DestroyList();
		//ランキング一覧の登録処理

		foreach (ArenaRanking.FinalGradeData gradeData in gradeDatas) {
			ListAdapter.AddGradeData(gradeData);
		}
		
		ListAdapter.ArrangeListItems();
		
		IsBusy = false;
	}
	
	/// <summary>
	/// エラーコールバック　アリーナランキング報酬情報取得.
	/// </summary>
	/// <returns>The callback error arena get awards.</returns>
	/// <param name="_message">Message.</param>
	/// <param name="_error">Error.</param>
	/// <param name="_status">Status.</param>
	public bool ErrorCallbackArenaGetAwards (Network.Message _message, Network.ErrorType _error, Network.StatusCode _status) {
		// Closing the dialog clears IsBusy so the waiting Setup finishes, then leaves this view.
		SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DataBase.TextResources.Change("COMMON_ERROR_MESSAGE"), delegate ()
			{
				SimpleDialogManager.Instance.Exit();
				IsBusy			   = false;
				ParentView.Back();
			},
			null);
		return true;
	}
}
