/*
 * Shows a team level-up result: owner name, team logo, and before and after values for the level
 * and for that level's caps on training points, match points, friends and players. Open(before,
 * after, playJingle) runs Setup, stores the jingle flag, then calls the base Open, which turns
 * jingle sounds on or off and shows the popup. Closing has no animation: Close force-finishes the
 * running count-ups, hides the popup and calls OnClosed. Decide, Cancel and a background click all
 * go through Close.
 */
using System;
using UnityEngine;
using DataBase;
using Utility = Network.Utility;

//レベルアップorゲーム終了後の部活レベルアップ演出ポップアップ

namespace Popups{
	public class TeamLevelUpPopup : PopupBase {
       //チーム名
		[SerializeField] private UILabel m_ownerNameLabel = null;
		//レベル
		[SerializeField] private ParameterBeforeAfter m_ownerLevel   = null;
		[SerializeField] private ParameterBeforeAfter m_trainingPoint = null;
		[SerializeField] private ParameterBeforeAfter m_matchPoint    = null;
		[SerializeField] private ParameterBeforeAfter m_friendCount   = null;
		[SerializeField] private ParameterBeforeAfter m_playerCount   = null;
		//チームのロゴ
		[SerializeField] private UISprite             m_teamLogoSprite= null;
		//タイトル
		[Tooltip("タイトルを表示するスプライト")]
		[SerializeField] private UISprite TitleSprite = null;
		[SerializeField] private bool                 m_playJingle    = true;

		//テロップカメラ
		private GameObject TeamLevelUp_Camera = null;
		private void OnClick() { 
			Decide(); 
		}

		//表示内容のセットアップ
		public void Setup(Network.UserData beforeUser, Network.UserData afterUser) {

			//レベルが同じ状態で呼ばれた場合はワーニングログを吐く
			if(beforeUser.level == afterUser.level) {
				// Equal levels only log a warning; the popup is still filled in.
				Debug.LogWarning("Level Equal!!");
			}
			
			var originalTeamData    = OriginalTeams.Get(beforeUser.original_team_id);
			// Caps are looked up by level for both users, so the four rows show the old and new
			// limits side by side.
			var beforeTeamLevelData = TeamLevels.Get(beforeUser.level);
			var afterTeamLevelData  = TeamLevels.Get(afterUser.level);

			m_ownerNameLabel.text = beforeUser.nickname;

			//レベル演出
			m_ownerLevel.Setup(DataBase.TextResources.Change("COMMON_LV"), beforeUser.level, afterUser.level);
			m_trainingPoint.Setup(DataBase.TextResources.Change("COMMON_TRAINING_COST"), beforeTeamLevelData.max_training_point, afterTeamLevelData.max_training_point);
			m_matchPoint.Setup(DataBase.TextResources.Change("COMMON_GAME_COST"), beforeTeamLevelData.max_match_point, afterTeamLevelData.max_match_point);
			m_friendCount.Setup(DataBase.TextResources.Change("COMMON_FRIEND"), beforeTeamLevelData.max_friend_cnt, afterTeamLevelData.max_friend_cnt);
			m_playerCount.Setup(DataBase.TextResources.Change("COMMON_PLAYERS_NUMBER"), beforeTeamLevelData.max_player_cnt, afterTeamLevelData.max_player_cnt);

			///テロップ演出
			//リソース読み込み
			if(null == TeamLevelUp_Camera){
				// The camera is loaded only once and kept as a child of the popup on its layer, so
				// later Setup calls reuse it.
				TeamLevelUp_Camera = ResourceManager.Instance.LoadTeamLevelUpCamera();
				Utility.SetParent(TeamLevelUp_Camera,transform);
				NGUITools.SetLayer(TeamLevelUp_Camera, gameObject.layer);
				
				//ポップアップのレイヤーのみ映るようにしております
				Camera cam = TeamLevelUp_Camera.GetComponent<Camera>();
				if(null != cam) {
					// Example: a popup on layer 5 gives mask 32, so this camera renders that layer
					// alone.
					cam.cullingMask  = 1 << gameObject.layer;
				}
			}

			//ロゴ演出の再生
			var titleLogoTween = TitleSprite.GetComponent<TweenScale>();
			if(null != titleLogoTween){
				// Reset first so the title scale animation replays from the start each time Setup
				// runs.
				titleLogoTween.ResetToBeginning();
				titleLogoTween.PlayForward();
			}

			//ロゴスプライトを変更
			var sprite = originalTeamData.team_logo_id; 
			m_teamLogoSprite.spriteName = sprite;
			Debug.Log("<color=gray>ロゴ: " + sprite + "</color>");
		}

		//レガシー実装でこうなってます
		[Obsolete("use Open(UserPlayerData,UserPlayerData,bool) instead.")]
		public override bool Open() {
			if (IsOpened) {
				return false;
			}
			//音設定(上位層が登録してくれている前提)
			SetupJingle();
			SetVisible(true);
			return true;
		}

		public override bool Close() {
			if (!IsOpened) {
				return false;
			}
			
			// Only active children are found, since includeInactive is not passed.
			foreach(var parameterCountup in GetComponentsInChildren<ParameterCountup>()) {
				parameterCountup.ForcedFinish();
			}

			//カウントアップを終わらせてからアニメーションなしで閉じる
			SetVisible(false);
			OnClosed();

			return true;
		}

		//決定・キャンセルどちらも閉じるだけ
		protected override bool Decide() { return Close(); }
		protected override bool Cancel() { return Close(); }

		//beforeは報酬加算前、afterは加算後
        //playJingleでジングルを再生するかを指定する
		public bool Open(Network.UserData beforeUser, Network.UserData afterUser, bool playJingle) {
            Setup(beforeUser, afterUser);
			// Must be set before Open, because SetupJingle reads it there; the value also stays
			// for later calls to the parameterless Open.
			m_playJingle = playJingle;
			return Open();
		}

		/// <summary> ポップアップに合わせて音を再生する設定 </summary>
		private void SetupJingle() {
			foreach (var component in GetComponentsInChildren<CTPlaySound>(true)) {
				if (component.SoundKind == CTPlaySound.SoundType.JINGLE) {
					component.enabled = m_playJingle;
				}
			}
		}
	}
}
