/*
 * Prepares the match information screen for one chosen opponent. SetupData copies the opponent's
 * identity into an OpponentUserData and asks for the opponent's team through the friendly or the
 * unfriendly endpoint, picked by the scene's current match type. The reply stores the opponent in
 * GameStateManager and TeamUtility, fills both user panels, calls ActiveControl, then starts the
 * entry movement and fades in over 0.3 seconds. Start does nothing until CheckMoveEnd allows it,
 * then sets the match type and loads the team scene; Back runs the action given to SetupData.
 */
using System;
using UnityEngine;
using Network;

namespace RENLEZA.UserMatch
{
	/// <summary>
	/// フレンドリーマッチ（異部署戦）の試合準備画面。対戦相手のチームを取得してから両チームを並べて見せる
	/// </summary>
	public class FriendlyMatchInfo : MatchInfoBase
	{
		/// <summary>対戦相手のチームを取得して表示できるようになった時に呼ぶ</summary>
		public Action ActiveControl;

		private Action m_back;

		/// <summary>
		/// 対戦相手を設定し、相手のチームを取得する
		/// </summary>
		/// <param name="opponent">対戦相手</param>
		/// <param name="back">戻るボタンの処理</param>
		public void SetupData(FriendlyMatchOpponentData opponent, Action back)
		{
			m_back = back;
			FriendData friend = opponent.user;
			var opponentUser = new OpponentUserData
			{
				user_id = friend.user_id,
				nickname = friend.nickname,
				original_team_id = friend.original_team_id,
				level = friend.level,
			};
			FriendlyMatchScene.GetOpponentTeamCallback callback = (team, players) =>
			{
				GameStateManager gameState = Singleton<GameStateManager>.Instance;
				gameState.OpponentUser = opponentUser;
				gameState.OpponentTeam = team;
				gameState.OpponentPlayers = new System.Collections.Generic.List<UserPlayerData>(players);
				TeamUtility.SetAllOpponentPlayerData(players);
				TeamUtility.SetPartnerTeamData(team);

				SetUserInfo(gameState.User.Value);
				SetOppUserInfo(opponentUser);
				if (ActiveControl != null)
				{
					ActiveControl();
				}
				InitInfoPosition();
				MoveStart();
				Singleton<FadeManager>.Instance.FadeIn(0.3f);
				return true;
			};
			if (FriendlyMatchScene.CurrentUserMatchType == UserMatchType.FriendlyMatch)
			{
				FriendlyMatchScene.CommunicateToGetFriendlyOpponentTeam(friend.user_id, callback);
			}
			else
			{
				FriendlyMatchScene.CommunicateToGetUnFriendlyOpponentTeam(friend.user_id, callback);
			}
		}

		/// <summary>試合開始：チーム編成へ</summary>
		public void OnClickStart()
		{
			if (!CheckMoveEnd())
			{
				return;
			}
			TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.FriendlyMatch;
			Singleton<FadeManager>.Instance.FadeOut(onFinished: () => Singleton<GameStateManager>.Instance.GotoScene(GameScene.Team, false));
		}

		public void OnClickBack()
		{
			if (m_back != null)
			{
				m_back();
			}
		}
	}
}
