/*
 * Shows the previous raid period's rank result as a popup that scales and fades in, then scales
 * and fades out and deactivates itself when closed. Initial fills the labels and starts the
 * opening animation; Update advances whichever animation the current state names; ClosePopUp, or a
 * screen tap, switches to the closing state. mCurrentState, mStep and mRatio are shared by these
 * methods and reset together by ChangeState.
 */
using UnityEngine;

public class RaidRankingPopup : MonoBehaviour
{
	/// <summary>
	/// NONE does nothing each frame, START plays the opening animation, END plays the closing one.
	/// </summary>
	private const int STATE_NONE	= 0;

	private const int STATE_START	= 1;

	private const int STATE_END		= 2;

	[SerializeField]
	private GameObject mPopUpObject;

	[SerializeField]
	private UILabel mRankTitleMessageLabel;

	[SerializeField]
	private UILabel mRankTopMessageLabel;

	[SerializeField]
	private UILabel mRankBottomMessageLabel;

	[SerializeField]
	private UILabel mRankParamLabel;

	[SerializeField]
	private UILabel mRankValueLabel;

	[SerializeField]
	private UISprite mBackGround;

	[SerializeField]
	private UITexture mNaviSprite;

	// 現在のステータス.
	private int mCurrentState;

	// 現在のステータスのフレーム値.
	private int mStep;

	// 経過率.
	private float mRatio;

	// 最初のスケール値.
	private readonly Vector3 START_SCALE	= new Vector3(0.001f, 0.001f, 0.001f);

	// 最後のスケール値.
	private readonly Vector3 FINISH_SCALE	= new Vector3(1.0f, 1.0f, 1.0f);

	/// <summary>
	/// 初期設定.
	/// </summary>
	public void Initial(Network.UserRaidGroupPreviousResultData resultData)
	{
		// メッセージ調整.
		mRankTitleMessageLabel.text	= DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.RAID_RANK_GETITEM_TITLE);

		// A group id of 0 or below leaves the top message empty.
		if (resultData.raid_group_id > 0)
		{
			// 期間の名前.
			mRankTopMessageLabel.text	= DataBase.TextDataManagerBase<DataBase.RaidGroupNames>.Change(resultData.raid_group_id);
		}
		else
		{
			mRankTopMessageLabel.text	= string.Empty;
		}

		// 順位調整.
		if(resultData.rank == 0) 
		{
			// ランク外.
			mRankValueLabel.text	= DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.CHAMPIONSHIP_RANK_ORDER_RANK_OUTSIDE);

			// Out of ranking shows no place suffix.
			mRankParamLabel.text	= string.Empty;

			mRankBottomMessageLabel.text	= DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.RAID_RANK_GETITEM_OUTOFRANK);
		} 
		else 
		{
			// 順位.
			mRankValueLabel.text	= resultData.rank.ToString();

			// 「順位」という文字を調整.
			mRankParamLabel.text	= DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.COMMON_PLACE);

			// A null award list and an empty one get the same message.
			if (resultData.ranking_award == null || resultData.ranking_award.Count == 0) 
			{
				// 報酬リストが空っぽ.
				mRankBottomMessageLabel.text	= DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.RAID_RANK_GETITEM_EMPTY);
			}
			else
			{
				// 報酬リストが存在する.
				mRankBottomMessageLabel.text	= DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.RAID_RANK_GETITEM_TOPRESENTBOX);
			}
		}

		// アクティブ状態に設定.
		gameObject.SetActive(true);

		// State変更.
		ChangeState(STATE_START);
	}

	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		// Ratio grows by 4 per second, so each animation lasts about 0.25 s; at 60 fps that is
		// about 0.067 per frame, roughly 15 frames.
		float speed = Time.deltaTime * 4.0f;

		switch (mCurrentState)
		{
		case STATE_NONE:
			break;

		case STATE_START:
			// 開始.
			if (mStep == 0)
			{
				// 経過率をスピードで増やす.
				mRatio	+= speed;

				if (mRatio >= 1.0f)
				{
					mRatio	= 1.0f;

					// Step 1 stops further work in START, leaving the popup at full size until it
					// is closed.
					mStep	= 1;
				}

				mPopUpObject.transform.localScale	= Util.Lerp.Linear(mRatio, START_SCALE, FINISH_SCALE);

				mBackGround.alpha	= Util.Lerp.Linear(mRatio, 0.0f, 1.0f);

				mNaviSprite.alpha	= Util.Lerp.Linear(mRatio, 0.0f, 1.0f);
			}
			break;

		case STATE_END:
			// 終了.
			if (mStep == 0)
			{
				mRatio	+= speed;

				if (mRatio >= 1.0f)
				{
					mRatio	= 1.0f;
				}

				// Uses 1 - mRatio to play the opening animation in reverse; ChangeState reset
				// mRatio to 0, so closing always starts from full size even if opening was cut
				// short.
				mPopUpObject.transform.localScale	= Util.Lerp.Linear(1.0f - mRatio, START_SCALE, FINISH_SCALE);

				mBackGround.alpha	= Util.Lerp.Linear(1.0f - mRatio, 0.0f, 1.0f);

				mNaviSprite.alpha	= Util.Lerp.Linear(1.0f - mRatio, 0.0f, 1.0f);

				if (mRatio >= 1.0f)
				{
					mStep	= 1;

					// Returning to NONE and deactivating makes IsOnPopUp report false.
					ChangeState(STATE_NONE);

					gameObject.SetActive(false);
				}
			}

			break;
		}
	}

	/// <summary>
	/// ステータス変更.
	/// </summary>
	private void ChangeState(int state)
	{
		// Step and ratio are reset with the state so each animation starts from its beginning.
		mCurrentState	= state;

		mStep			= 0;

		mRatio			= 0;
	}

	/// <summary>
	/// ポップアップを表示中かどうか.
	/// </summary>
	public bool IsOnPopUp()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// ポップアップを閉じる.
	/// </summary>
	public void ClosePopUp()
	{
		// A second close during the closing animation is ignored so the shrink is not restarted.
		if (mCurrentState == STATE_END)
		{
			return;
		}

		ChangeState(STATE_END);
	}

	/// <summary>
	/// スクリーンに指がタッチされたら.
	/// </summary>
	private void OnClickScreen()
	{
		ClosePopUp();
	}
}
