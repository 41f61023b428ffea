/*
 * Fills one ranking row, or the player's own row, from plain values passed by the caller: name,
 * formatted points, grade image, win/loss record, rank or out-of-ranking mark, and team logo. It
 * keeps the user id and the parent view, so that a click on the team-info button asks the parent
 * to show that user's team.
 */
using UnityEngine;

using DataBase;

/// <summary>
/// 【アリーナランキング：ランキングリスト１行ビュー】
/// </summary>
[RequireComponent(typeof(BoxCollider), typeof(UIDragScrollView))]
public class ArenaRankingListItemRank : MonoBehaviour
{
	#region Serialize fields

	/// <summary>
	/// ユーザー名表示ラベル
	/// </summary>
	[SerializeField]
	[Header("--- UI関連参照 ---")]
	private UILabel					OwnerName;

	/// <summary>
	/// ポイント名表示ラベル
	/// </summary>
	[SerializeField]
	private UILabel					ArenaPtName;

	/// <summary>
	/// アリーナポイント数表示ラベル
	/// </summary>
	[SerializeField]
	private UILabel					ArenaPt;

	/// <summary>
	/// 順位ラベル
	/// </summary>
	[SerializeField]
	private UILabel					RankLabel;

	/// <summary>
	/// 圏外順位ラベル
	/// </summary>
	[SerializeField]
	private UILabel					RankOutLabel;

	/// <summary>
	/// 戦績
	/// </summary>
	[SerializeField]
	private UILabel					GameRecord;

	/// <summary>
	/// グループアイコン表示用テクスチャ
	/// </summary>
	[SerializeField]
	private UITexture				MatchGroupTextureUI;

	/// <summary>
	/// 組織ロゴのスプライト参照
	/// </summary>
	[SerializeField]
	private UISprite				Logo;

	/// <summary>
	/// 背景用スプライト
	/// </summary>
	[SerializeField]
	private UISprite				BackGround;

	/// <summary>
	/// ボタンのルートオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject				UserButton;

	#endregion

	/// <summary>
	/// Stored by Initilize and passed to the parent view when the team-info button is clicked.
	/// </summary>
	private int UserId;					// ユーザーid

	private ArenaRankingView		ParentView;			// 親となるランキングビュー参照

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_userId">ユーザーid</param>
	/// <param name="_nickName">ユーザー名</param>
	/// <param name="_arenaGradeId">アリーナグレードID</param>
	/// <param name="_totalArenaPoint">アリーナポイント数</param>
	/// <param name="_rank">ランキング順位</param>
	/// <param name="_originalTeamId">オリジナルチームID(1～5）</param>
	public void Initilize(int _userId, string _nickName, int _arenaGradeId, int _totalArenaPoint, int _rank, int _originalTeamId, int _matchWins, int _matchLoses, ArenaRankingView _parentView )
	{
		Network.UserData userData = GameStateManager.Instance.User.Value;
		// The row for the logged-in user hides the user button and switches to a tinted plain
		// background.
		if ( NetworkManager.Instance.UserId == _userId )
		{
			UserButton.SetActive( false );
			BackGround.spriteName = "white_bg";
			// 背景をユーザーの組織カラーのみにカラーを変更
			BackGround.color = new Color(0.168f, 0.482f, 0.6f, 0.7f);
		}
		// Point totals longer than seven digits, such as 12345678 with eight characters, are
		// shrunk into a fixed 100x22 area. Shorter totals let the label grow freely.
		if (7 < _totalArenaPoint.ToString().Length)
		{
			ArenaPt.overflowMethod = UILabel.Overflow.ShrinkContent;
			// 表示サイズを固定して縮小表示する
			ArenaPt.SetDimensions(100, 22);
		}
		else
		{
			ArenaPt.overflowMethod = UILabel.Overflow.ResizeFreely;
		}

		UserId = _userId;

		//ユーザー名
		OwnerName.text = _nickName;
		// ポイント
		ArenaPtName.text = TextDataManagerBase<TextResources>.Change( "ARENA_MATCH_POINTS" ) + " :";
		// ポイント数
		ArenaPt.text = string.Format("{0:#,0}", _totalArenaPoint);
		// グループ画像
		if ( _arenaGradeId == 0 )
		{
			MatchGroupTextureUI.mainTexture = null;
		}
		else
		{
			ArenaScene.GradeImage image = GameStateManager.Instance.GetArenaGradeImage( _arenaGradeId );
			// The texture is cleared first, so a missing grade image leaves no earlier image
			// behind.
			MatchGroupTextureUI.mainTexture = null;
			if ( null != image && null != image.Tex )
			{
				const float HEIGHT = 23.0f;
				// Grade images are scaled to a fixed height of 23 while keeping their aspect
				// ratio: a 92x46 texture gives ratio 0.5 and a 46x23 widget.
				float ratio = HEIGHT / image.Tex.height;
				MatchGroupTextureUI.SetDimensions( (int)( image.Tex.width * ratio ), (int)HEIGHT );
				MatchGroupTextureUI.mainTexture = image.Tex;
			}
		}

		// 戦績
		GameRecord.text = TextRecouceCheckKey.CheckTextResourcesKey( "ARENA_MATCH_GAME_RECORD", "戰績 / {0}勝{1}敗", _matchWins, _matchLoses );
		
		// Rank 0 is treated as out of ranking and shows that label instead of a number.
		if ( _rank == 0 )
		{
			// 圏外順位表示
			RankOutLabel.gameObject.SetActive( true );
			RankLabel.gameObject.SetActive( false );
		}
		else
		{
			RankOutLabel.gameObject.SetActive( false );

			// 順位
			RankLabel.text = _rank.ToString();
			RankLabel.gameObject.SetActive( true );
		}

		//組織ロゴ
		if ( 0 < _originalTeamId )
		{
			// The logo is set only for a positive team id; otherwise the sprite keeps what it
			// already shows.
			Logo.spriteName = ManagerBase<DataBase.OriginalTeams, DataBase.OriginalTeamData>.Get( _originalTeamId ).team_logo_id;
		}

		ParentView = _parentView;
	}

	/// <summary>
	/// チーム情報ボタンクリック時。
	/// </summary>
	public void OnClickTeamInfo()
	{
		// Does nothing until Initilize has supplied a parent view.
		if ( null != ParentView )
		{		
			ParentView.DispUserTeamInfo( UserId );
		}
	}
}
