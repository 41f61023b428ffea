/*
 * Shows the ranking-reward tab of the arena ranking screen: the player's own rank row when ranked,
 * then one list entry per rank bracket. Setup runs as a coroutine and first waits for the list
 * adapter to be ready. If the award lists are already stored on ParentView, it builds the list at
 * once. Otherwise it sends a request and waits until IsBusy is cleared, either by the success
 * path, which builds the list, or by the error dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using DataBase;
using Network;

public class ArenaRankingSubViewAward : ArenaRankingSubView
{
	[SerializeField] private ArenaRankingListItemRank			MyTeamInfo;
	[SerializeField] private ArenaRankingListAdapterAward		ListAdapter;

	private int											ArenaGroupId;

	public override System.Collections.IEnumerator Setup(int _arenaGroupId)
	{
		IsBusy = true;

		ArenaGroupId = _arenaGroupId;

		var userData = GameStateManager.Instance.User.Value;

		// A negative rank hides the player's own row.
		if(ParentView.Rank < 0)
		{
			MyTeamInfo.gameObject.SetActive(false);
		}
		else
		{
			MyTeamInfo.gameObject.SetActive(true);
			MyTeamInfo.Initilize(
				NetworkManager.Instance.UserId,
				userData.nickname,
				ParentView.ArenaGradeId,
				ParentView.TotalArenaPoint,
				ParentView.Rank,
				userData.original_team_id,
				ParentView.MatchWins,
				ParentView.MatchLoses,
				ParentView
			);
		}

		// The adapter must finish its own setup before DestroyList and AddAwardData are called on
		// it.
		while(!ListAdapter.IsInitialized)
		{
			yield return null;
		}

		if(ParentView.TotalRankingAwards == null)
		{
			// The request carries the current local time, formatted as year-month-day
			// hours:minutes:seconds.
			string date = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

			ArenaGetAwards(_arenaGroupId, date);

			while (IsBusy)
				yield return null;

		}
		else
		{
			InitRankingList();
		}
	}
	
	/// <summary>
	/// 対人戦_ランキング報酬一覧 
	/// </summary>
	public void ArenaGetAwards(int _arenaGroupId, string _date)
	{
		MessageArenaGetAwards request = new MessageArenaGetAwards(
			result =>
			{
				SuccessCallbackArenaGetRanking (result as MessageArenaGetAwards);
				return true;
			},
		ErrorCallbackArenaGetAwards)
		{
			ArenaGroupId = _arenaGroupId,
			Date = _date
		};
		request.Send ();
	}

	private void SuccessCallbackArenaGetRanking (MessageArenaGetAwards _response)
	{
		// Stores the three award lists on ParentView so that a later Setup skips the request. The
		// list itself is built by InitRankingList from ArenaTotalRankingAwards, not from this
		// response.
		ParentView.TotalRankingAwards = _response.TotalRankingAwards;
		ParentView.FinalGradeAwards = _response.FinalGradeAwards;
		ParentView.TotalPointAwards = _response.TotalPointAwards;

		InitRankingList();
	}

	private void InitRankingList()
	{
		List<ArenaTotalRankingAwardData> AwardData = ArenaTotalRankingAwards.GetAwardsData(ArenaGroupId);

		// Groups award rows by rank range: rows with the same start and end, keyed for example as
		// "1_10", share one RankingAwardData and keep the order in which they were read.
		var AwardDict = new Dictionary<string, ArenaRanking.RankingAwardData>();

		foreach (ArenaTotalRankingAwardData data in AwardData) 
		{
			string key = string.Format("{0}_{1}", data.rank_start, data.rank_end);

			if(!AwardDict.ContainsKey(key)) 
			{
				AwardDict[key] = new ArenaRanking.RankingAwardData() 
				{ 
					RankStart = data.rank_start, 
					RankEnd = data.rank_end
				};
			}

			int item_id = 0;
			int player_id = 0;
			int inventory_category_id = 0;
			int inventory_value_id = 0;

			// Type 1 is a player, 2 an item, and 3 equipment with category 1 or 2. Any other type
			// or category leaves every id at 0, and ListSort in ArenaRankingListItemAward then
			// drops that award.
			switch (data.award_item_type)
 			{
				case 1:
					player_id = data.award_item_id;
						break;
				case 2:
					item_id = data.award_item_id;
						break;
				case 3:
					if (data.award_item_category == 1) {
						inventory_category_id = 1;
						inventory_value_id = data.award_item_id;
					} else if (data.award_item_category == 2) {
						inventory_category_id = 2;
						inventory_value_id = data.award_item_id;
					}
						break;
			}

			ArenaRanking.AwardData Award = new ArenaRanking.AwardData() 
			{ 
				item_id = item_id, 
				player_id = player_id,
				inventory_category_id = inventory_category_id,
				inventory_value_id = inventory_value_id,
				count = data.award_item_count
			}; 
			
			AwardDict[key].Awards.Add(Award);  
		}

		List<ArenaRanking.RankingAwardData> SortedList = new List<ArenaRanking.RankingAwardData> (AwardDict.Values);

		// Orders brackets by ascending start rank, for example 1_1, 2_10, 11_50, whatever the
		// dictionary's order.
		SortedList.Sort ((ArenaRanking.RankingAwardData a, ArenaRanking.RankingAwardData b) => {
			return a.RankStart - b.RankStart;
		});

		ListAdapter.DestroyList ();
		foreach(ArenaRanking.RankingAwardData data in SortedList)
		{
			ListAdapter.AddAwardData (data);
		}
		
		ListAdapter.ArrangeListItems ();
	
		// Clearing IsBusy ends the wait in Setup.
		IsBusy = false;
	}

	public bool ErrorCallbackArenaGetAwards (Message _message, ErrorType _error, StatusCode _status)
	{
			
		// Pressing the dialog button closes it, clears IsBusy so Setup can finish, and then
		// returns to the previous view.
		SimpleDialogManager.Instance.PopUp (DialogParam.BUTTON_NUM.ONE, 
		                                    TextDataManagerBase<TextResources>.Change("COMMON_ERROR_MESSAGE"), 
		delegate
		{
			SimpleDialogManager.Instance.Exit ();
			IsBusy = false;
			ParentView.Back ();
		}, 
		null); 
		return true;
	}


}
