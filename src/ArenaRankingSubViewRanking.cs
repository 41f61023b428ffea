/*
 * Shows the arena ranking list and the player's own row for one arena group. Setup clears the list
 * and, when the parent's Rank is not negative, shows the own row from values cached on the parent
 * view. It then waits for the list adapter, requests ranks 1 to 100 and waits until IsBusy is
 * cleared. On success the returned rank replaces the parent's Rank; when a user list also arrives,
 * the own row is refreshed and the list is rebuilt. On failure an error dialog returns to the
 * parent view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DataBase;

/// <summary>
/// 【アリーナランキングウィンドウ：アリーナランキングサブビュー】
/// </summary>
/// <remarks>
/// アリーナランキング一覧と、その自身の順位をランキングリストのページに表示する
/// </remarks>
public class  ArenaRankingSubViewRanking : ArenaRankingSubView
{
	#region Serialize variables

	/// <summary>
	/// 順位情報を表示するビュー参照
	/// </summary>
	[SerializeField]
	private ArenaRankingListItemRank			MyTeamInfo;

	/// <summary>
	/// ランキング情報を表示するビューの親針となるアダプター参照
	/// </summary>
	[SerializeField]
	private ArenaRankingListAdapter				ListAdapter;

	#endregion

	#region MonoBehaiour methods

	void Start()
	{
		ListAdapter.SetScrollViewResetOnReposition( true );
	}

	#endregion


	/// <summary>
	/// サブビューの初期化
	/// </summary>
	public override IEnumerator Setup( int _arenaGroupId )
	{
		IsBusy = true;

		ClearRanking();

		// A negative Rank hides the own row until a ranking response arrives.
		if ( ParentView.Rank < 0 )
		{
			// 自分の情報を非表示
			MyTeamInfo.gameObject.SetActive( false );
		}
		else
		{
			Network.UserData userData = GameStateManager.Instance.User.Value;
			// 自分の情報のみ
			MyTeamInfo.gameObject.SetActive( true );
			MyTeamInfo.Initilize
			(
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

		// 一覧の初期化が完了するまで待つ
		while ( !ListAdapter.IsInitialized )
		{
			yield return null;
		}
		// Requests ranks 1 through 100, after which Setup waits for the response callbacks to
		// clear IsBusy.
		ArenaGetRanking( _arenaGroupId, 1, 100 );

		while ( IsBusy )
		{
			yield return null;
		}
		yield break;

	}

	/// <summary>
	/// 全国ランキング取得リクエスト
	/// </summary>
	/// <param name="_arenaGroupId"></param>
	/// <param name="_rankStart"></param>
	/// <param name="_rankEnd"></param>
	public void ArenaGetRanking( int _arenaGroupId, int _rankStart, int _rankEnd )
	{
		var message = new Network.MessageArenaGetRanking(
			( result ) =>
			{
				SucceededGetRanking( result as Network.MessageArenaGetRanking );
				return true;
			},
			ErrorCallbackArenaGetRanking
		)
		{
			ArenaGroupId = _arenaGroupId,
			RankStart    = _rankStart,
			RankEnd      = _rankEnd,
		};
		message.Send();
	}

	/// <summary>
	///アリーナランキング取得リクエスト成功時
	/// </summary>
	/// <param name="message"></param>
	private bool SucceededGetRanking( Network.MessageArenaGetRanking _response )
	{
		SuccessCallbackArenaGetRanking( _response.UserRank, _response.Users, _response.UserCount );
		return true;
	}
	/// <summary>
	/// 全国ランキング取得リクエスト成功時コールバック
	/// </summary>
	/// <param name="_message"> 全国ランキング取得レスポンスデータ</param>
	private void SuccessCallbackArenaGetRanking( int _userRank, List<Network.ArenaRankingUserData> _userData, int _userCount )
	{
		// The returned rank is stored even when no user list came back.
		ParentView.Rank = _userRank;

		// With a null user list, the own row and the list keep their current state, but IsBusy is
		// still cleared below.
		if ( null != _userData )
		{
			// 自分の情報も更新する
			Network.UserData userData = GameStateManager.Instance.User.Value;
			MyTeamInfo.Initilize
			(	NetworkManager.Instance.UserId,
				userData.nickname,
				ParentView.ArenaGradeId,
				ParentView.TotalArenaPoint,
				ParentView.Rank,
				userData.original_team_id,
				ParentView.MatchWins,
				ParentView.MatchLoses,
				ParentView
			);
			// 自分の情報表示
			MyTeamInfo.gameObject.SetActive( true );

			ListAdapter.DestroyList();
			for( int i = 0; i < _userData.Count; i++ )
			{
				ArenaRanking.RankData model = new ArenaRanking.RankData( _userData[i] );
				// Each user entry is wrapped in a RankData model, and the loop index becomes the
				// row number.
				ListAdapter.AddRankingData( ArenaRankingTabButton.TabType.Ranking, model, i );
			}
			ListAdapter.ArrangeListItems();
		}

		IsBusy = false;
	}
	/// <summary>
	///アリーナランキング取得リクエスト失敗時
	/// </summary>
	/// <param name="message"></param>
	/// <param name="status"></param>
	/// <returns></returns>
	public bool ErrorCallbackArenaGetRanking( Network.Message _message, Network.ErrorType _error, Network.StatusCode _status )
	{
		SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE, TextDataManagerBase<TextResources>.Change( "COMMON_ERROR_MESSAGE" ), () =>
		{
			SimpleDialogManager.Instance.Exit();
			
			// Clearing IsBusy ends Setup's wait loop before the parent goes back.
			IsBusy = false;
			ParentView.Back();
		}, null );
		return true;
	}

	/// <summary>
	/// ビューを初期化します。
	/// </summary>
	private void ClearRanking()
	{
		// アダプターからリストを削除
		ListAdapter.DestroyList();
	}
}
