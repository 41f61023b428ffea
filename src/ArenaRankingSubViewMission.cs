/*
 * Shows the point-reward list for one arena group. Setup marks the view busy, shows the player's
 * point total and waits for the list adapter. It then either requests award data from the server
 * or, when the parent view already holds that data, builds the list at once. The coroutine ends
 * once IsBusy is cleared, either by the list build or by closing the error dialog. Rows come from
 * the group's ArenaTotalPointAwards entries, merged into one row per required point total and
 * sorted ascending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DataBase;
using Network;

/// <summary>
/// 【アリーナランキングウィンドウ：ポイント報酬サブビュー】
/// </summary>
/// <remarks>
/// ポイント報酬一覧表示のサブビュークラスです。
/// </remarks>
public class  ArenaRankingSubViewMission : ArenaRankingSubView
{
	#region Serialize variables

	/// <summary>
	/// 報酬を表示するリスト部分のアダプター
	/// </summary>
	[SerializeField]
	private ArenaRankingListAdapter				ListAdapter;

	/// <summary>
	/// ポイント表示用ラベル
	/// </summary>
	[SerializeField]
	private UILabel								LabelPoint;

	#endregion


	#region Private variables

	private int ArenaGroupId;					// アリーナグループID

	#endregion


	#region MonoBehaiour methods

	void Start()
	{
		// Makes the scroll view reset its position whenever the adapter repositions its items.
		ListAdapter.SetScrollViewResetOnReposition( true );
	}

	#endregion


	/// <summary>
	/// サブビューの初期化
	/// </summary>
	public override IEnumerator Setup( int _arenaGroupId )
	{
		IsBusy = true;

		// アリーナグループIDを保存
		ArenaGroupId = _arenaGroupId;

		// ポイントを設定
		LabelPoint.text = ParentView.TotalArenaPoint + " " + TextDataManagerBase<TextResources>.Change( "COMMON_POINTS_ENGLISH" );

		// 一覧の初期化が完了するまで待つ
		while ( !ListAdapter.IsInitialized )
		{
			yield return null;
		}

		// A null TotalRankingAwards on the parent means no award response has been stored yet.
		if ( null == ParentView.TotalRankingAwards )
		{
			// The request carries the current local time formatted as text.
			string date = System.DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" );

			ArenaGetAwards( _arenaGroupId, date );

			while ( IsBusy )
			{
				yield return null;
			}
		}
		else
		{
			InitRankingList();
		}
		yield break;

	}


	/// <summary>
	/// 全国ランキング上位褒賞取得リクエスト
	/// </summary>
	/// <param name="_arenaGroupId"></param>
	public void ArenaGetAwards( int _arenaGroupId, string _date )
	{
		var message = new Network.MessageArenaGetAwards(
			(result) =>
			{
				SuccessCallbackArenaGetRanking( result as Network.MessageArenaGetAwards );
				return true;
			},
			ErrorCallbackArenaGetAwards
		)
		{
			ArenaGroupId = _arenaGroupId,
			Date = _date,
		};
		message.Send();
	}
	/// <summary>
	/// 成功時
	/// </summary>
	private void SuccessCallbackArenaGetRanking( Network.MessageArenaGetAwards _response )
	{
		// All three award lists from the response are cached on the parent, so reopening this sub
		// view skips the request.
		ParentView.TotalRankingAwards = _response.TotalRankingAwards;
		ParentView.FinalGradeAwards = _response.FinalGradeAwards;
		ParentView.TotalPointAwards = _response.TotalPointAwards;

		InitRankingList();
	}

	private void InitRankingList()
	{
		List<ArenaTotalPointAwardData>				awardList	= ArenaTotalPointAwards.GetAwardsData( ArenaGroupId );
		Dictionary<long, ArenaRanking.TotalPointAwardData>	awards		= new Dictionary<long, ArenaRanking.TotalPointAwardData>();
		foreach ( ArenaTotalPointAwardData data in awardList )
		{
			// Entries sharing a required point total go into one row: two entries at 1000 points
			// give a single row holding two awards.
			long require_point = data.require_point;
			if ( !awards.ContainsKey( require_point ) )
			{
				awards[require_point] = new ArenaRanking.TotalPointAwardData
				{
					TotalArenaPoint = data.require_point,
				};
			}

			int player_id = 0;
			int item_id = 0;
			int inventory_category_id = 0;
			int inventory_value_id = 0;
			// ポイント報酬の報酬アイテムの種類
			// 1:プレイヤー、2:アイテム、3:装備品
			switch ( data.award_item_type )
			{
			case 1:	// プレイヤー
				player_id = data.award_item_id;
				break;
			case 2:	// アイテム
				item_id = data.award_item_id;
				break;
			case 3:	// 装備品
				if ( data.award_item_category == 1 )	// シューズ
				{
					inventory_category_id = 1;

					inventory_value_id = data.award_item_id;
				}
				else if ( data.award_item_category == 2 )	// スプレー
				{
					inventory_category_id = 2;

					inventory_value_id = data.award_item_id;
				}
				break;
			}

			ArenaRanking.AwardData model = new ArenaRanking.AwardData
			{
				item_id				= item_id,
				player_id			= player_id,
				inventory_category_id	= inventory_category_id,
				inventory_value_id	= inventory_value_id,
				count				= data.award_item_count,
			};

			awards[require_point].Awards.Add( model );
		}
		List<ArenaRanking.TotalPointAwardData>	awardsList = new List<ArenaRanking.TotalPointAwardData>( awards.Values );
		awardsList.Sort
		(
			( ArenaRanking.TotalPointAwardData a, ArenaRanking.TotalPointAwardData b ) =>
			{
				// Sorts rows by required points in ascending order, using the sign of the
				// difference.
				if ( a.TotalArenaPoint - b.TotalArenaPoint > 0 )
				{
					return 1;
				}
				else if ( a.TotalArenaPoint - b.TotalArenaPoint < 0 )
				{
					return -1;
				}
				return 0;
			}
		);
		// Earlier rows are destroyed before adding new ones, and the loop index becomes the row
		// number used for alternating backgrounds.
		ListAdapter.DestroyList();
		for ( int i = 0; i < awardsList.Count; i++ )
		{
			ListAdapter.AddMissionData( ArenaRankingTabButton.TabType.Mission, awardsList[i], i );
		}
		ListAdapter.ArrangeListItems();

		// Clearing IsBusy here ends Setup's wait loop.
		IsBusy = false;
	}
	#region Private methods

	/// <summary>
	///アリーナ報酬取得リクエスト失敗時のコールバック
	/// </summary>
	/// <param name="message"></param>
	/// <param name="status"></param>
	/// <returns></returns>
	public bool ErrorCallbackArenaGetAwards( Network.Message _message, Network.ErrorType _error, Network.StatusCode _status )
	{
		SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE, TextDataManagerBase<TextResources>.Change( "COMMON_ERROR_MESSAGE" ), () =>
		{
			SimpleDialogManager.Instance.Exit();

			// Clearing IsBusy lets Setup finish before the parent view goes back.
			IsBusy = false;
			ParentView.Back();
		}, null );
		return true;
	}

	#endregion
}
