/*
 * Shows a player's level, maximum level, ability parameters, play style and skills before and
 * after a change, together with a 3D model of the player drawn by a camera made for this popup.
 * Setup must be called first, directly or through the four-argument Open; Open, Decide and Cancel
 * throw until it has run. Setup stores clones of both player records and fills the PlayerWindow
 * and the parameter and skill widgets found under their group objects. Open applies the jingle
 * setting, shows the popup, refreshes the title and starts a coroutine that builds the model, and
 * taps are ignored while that runs. Close stops the title and count-up animations, hides the
 * popup, destroys the model and raises the base close event.
 */
using System;
using System.Collections;
using DataBase;
using GameDecisions.StateTypes;
using Network;
using UnityEngine;

namespace Popups
{
	/// <summary>
	/// 選手レベルアップポップアップを実装したクラス
	/// </summary>
	[RequireComponent(typeof(PlayerWindow))]
	public class PlayerLevelUpPopup : PopupBase
	{
		/// <summary>
		/// Filled on first use by the PlayerWindow property; RequireComponent ensures the component
		/// exists on this object.
		/// </summary>
		private PlayerWindow m_playerWindow;
		/// <summary>
		/// Written only through BeforeUserPlayer, which stores a clone or null.
		/// </summary>
		private UserPlayerData m_beforeUserPlayer;
		private UserPlayerData m_afterUserPlayer;
		/// <summary>
		/// Set by Setup; Open, Decide and Cancel throw InvalidOperationException while it is false.
		/// </summary>
		private bool m_isSetup;
		
		#region title sprite

		/// <summary>
		/// タイトルのスプライト
		/// </summary>
		[Tooltip("タイトルを表示するスプライト")]
		[SerializeField]
		private UISprite m_titleSprite;

		/// <summary>
		/// 種類
		/// </summary>
		[ExecuteButton("RefreshTitleSprite", "タイトル表示を更新する")]
		[Header("Title Type, Title Sprite を選択してからこのボタンを押してください。")]
		[SerializeField]
		private int _Reserved1;
		
		#endregion
		
		#region パラメータ表示

		/// <summary>
		/// 基本パラーメータ = レベル表示
		/// </summary>
		[Header("選手パラメータの変化前")]
		[Header("★ 選手パラメータ表示")]
		[SerializeField]
		private ParameterBeforeAfter m_currentLevel;

		/// <summary>
		/// 基本パラーメータ = 限界レベル表示
		/// </summary>
		[Header("選手パラメータの変化後")]
		[SerializeField]
		private ParameterBeforeAfter m_maxLevel;

		/// <summary>
		/// 選手の基本パラーメータのグループオブジェクト
		/// </summary>
		[Header("選手の能力値表示のグループオブジェクト")]
		[SerializeField]
		private GameObject m_parameterGroup;

		/// <summary>
		/// パラメータ表示のキャッシュ
		/// </summary>
		private ParameterBeforeAfter[] m_cachedParameters;
		
		/// <summary>
		/// スキル表示のグループオブジェクト
		/// </summary>
		[Tooltip("スキル情報表示のグループオブジェクトを指定します。")]
		[SerializeField]
		private GameObject m_skillGroup;

		/// <summary>
		/// スキル表示のキャッシュ
		/// </summary>
		private PlayerSkillIndicator[] m_cachedSkillIndicators;
		
		/// <summary>
		/// プレイスタイルを表示するためのラベル
		/// </summary>
		[Header("プレースタイルを表示するラベル")]
		[SerializeField]
		private UILabel m_playstyleLabel;
		
		#endregion
		#region 3Dモデル

		/// <summary>
		/// 3Dモデル読み込みフラグ
		/// </summary>
		private bool m_isPlayer3DModelLoading;

		/// <summary>
		/// Loaded on the first LevelUp Setup and kept as a child of this popup; later LevelUp
		/// setups reactivate it and other title types deactivate it.
		/// </summary>
		private GameObject PlayerLevelUp_Camera = null;
		
		/// <summary>
		/// 3Dモデル
		/// </summary>
		private GameObject m_model;

		/// <summary>
		/// 3Dモデルを配置する元の Transform
		/// </summary>
		[Header("3Dモデルを配置する元のTransform")]
		[SerializeField]
		private Transform m_modelTransform;

		/// <summary>
		/// Reset and then chosen by SetHomeAndAway before each model is built; mIsOwnUniformHome is
		/// the flag passed to CT_ModelManager.Generate.
		/// </summary>
		private bool mIsOwnUniformHome = true;
		private bool mIsOppUniformHome = false;
		#endregion

		#region BGM

		/// <summary>
		/// ジングルを再生するかどうか
		/// </summary>
		[SerializeField]
		private bool m_playJingle = true;

		#endregion

		/// <summary>
		/// ポップアップに表示するタイトルの種類
		/// </summary>
		[Header("タイトルの種類")]
		[Header("★ タイトル")]
		[SerializeField]
		private PlayerPopupTitle m_titleType = PlayerPopupTitle.LevelUp;

		/// <summary>
		/// レベルアップ前の選手
		/// </summary>
		public UserPlayerData BeforeUserPlayer
		{
			get { return m_beforeUserPlayer; }
			set
			{
				// A null value clears the field; any other value is replaced by the result of its
				// Clone() call, cast with as.
				if (value == null)
				{
					m_beforeUserPlayer = null;
				}
				else
				{
					m_beforeUserPlayer = value.Clone() as UserPlayerData;
				}
			}
		}

		/// <summary>
		/// レベルアップ後の選手
		/// </summary>
		public UserPlayerData AfterUserPlayer
		{
			get { return m_afterUserPlayer; }
			set
			{
				if (value == null)
				{
					m_afterUserPlayer = null;
				}
				else
				{
					m_afterUserPlayer = value.Clone() as UserPlayerData;
				}
			}
		}

		#region property

		/// <summary>
		/// Looked up once and cached; RequireComponent guarantees GetComponent finds it.
		/// </summary>
		public PlayerWindow PlayerWindow
		{
			get
			{
				if (m_playerWindow == null)
				{
					m_playerWindow = GetComponent<PlayerWindow>();
				}
				return m_playerWindow;
			}
		}

		/// <summary>
		/// ポップアップに表示するタイトルの種類を取得・設定します。
		/// </summary>
		public PlayerPopupTitle TitleType
		{
			get { return m_titleType; }
			set
			{
				m_titleType = value;
				// Setting the type updates the sprite at once, so the title shown follows the new
				// type without waiting for Open.
				RefreshTitleSprite();
			}
		}

		/// <summary>
		/// 選手のパラメータ
		/// </summary>
		public ParameterBeforeAfter[] Parameters
		{
			get
			{
				// Collected once, inactive children included, in hierarchy order; Setup relies on
				// that order. If m_parameterGroup is unassigned this returns null, so Setup needs
				// it assigned.
				if (m_parameterGroup != null && m_cachedParameters == null)
				{
					m_cachedParameters = m_parameterGroup.GetComponentsInChildren<ParameterBeforeAfter>(true);
				}
				return m_cachedParameters;
			}
		}
		
		/// <summary>
		/// 選手のスキル
		/// </summary>
		public PlayerSkillIndicator[] SkillIndicators
		{
			get
			{
				// Collected once, inactive children included; each indicator gets the
				// COMMON_NO_DATA text as its unknown-skill text, and the count and entries are
				// logged.
				if (m_skillGroup != null && m_cachedSkillIndicators == null)
				{
					m_cachedSkillIndicators = m_skillGroup.GetComponentsInChildren<PlayerSkillIndicator>(true);
					string log = "skill indicators: " + m_cachedSkillIndicators.Length + "\n";
					
					foreach (var s in m_cachedSkillIndicators)
					{
						log += s + "\n";
						s.SkillName.UnknownValueText = DataBase.TextDataManagerBase<TextResources>.Change("COMMON_NO_DATA");
					}
					
					Debug.Log(log);
				}
				return m_cachedSkillIndicators;
			}
		}

		#endregion

		/// <summary>
		/// ポップアップをセットアップします。
		/// </summary>
		public void Setup(UserPlayerData beforePlayer, UserPlayerData afterPlayer, int cameraDepth)
		{
			// Saves the global match type and forces NotMatch while values are computed, so calls
			// such as TotalPower see NotMatch; the saved value is put back as Setup's last step.
			var record = TeamUtility._MatchType;
			TeamUtility._MatchType = MatchType.NotMatch;

			BeforeUserPlayer = beforePlayer;
			AfterUserPlayer = afterPlayer;
			
			// The after record takes the before record's shoes, so both sides use the same shoes;
			// when the before shoes are null the after record keeps its own.
			if(BeforeUserPlayer.shoes_data != null) {
				AfterUserPlayer.shoes_data = BeforeUserPlayer.shoes_data;
			}

			// Equal levels are only logged; the popup is still filled and shown.
			if (BeforeUserPlayer.level == AfterUserPlayer.level) {
				Debug.Log("Level Equal!!");
			}
			
			// The window receives the caller's afterPlayer object, not the stored clone.
			PlayerWindow.Setup(afterPlayer);

			if (m_currentLevel != null)
			{
				string label = DataBase.TextDataManagerBase<TextResources>.Change("COMMON_LV");
				var levelBefore = beforePlayer.level;
				var levelAfter = afterPlayer.level;
				m_currentLevel.Setup(label, levelBefore, levelAfter);
			}
			
			if (m_maxLevel != null)
			{
				string label = DataBase.TextDataManagerBase<TextResources>.Change("COMMON_LV_MAX");
				// Maximum level comes from the rarity table, so it changes only when rarity_id
				// changes.
				var levelBefore = Rarities.Get(beforePlayer.rarity_id).max_level;
				var levelAfter = Rarities.Get(afterPlayer.rarity_id).max_level;
				m_maxLevel.Setup(label, levelBefore, levelAfter);
			}

			// NGUI color markup: the total-power title is tinted and [-] restores the previous
			// color.
			const string format = @"[ffb200]{0}[-]";
			
			for (var i = 0; i < Parameters.Length; ++i)
			{
				// Widget i shows ParamType i + 1, except the last widget, which shows total power.
				// With six widgets, indices 0 to 4 show types 1 to 5 and index 5 shows total
				// power.
				var param = (ParamType)(i + 1);
				string title;
				int before;
				int after;
				if (i == Parameters.Length - 1)
				{
					title = string.Format(format, DataBase.TextDataManagerBase<TextResources>.Change("COMMON_TOTAL_POWER"));
					before = TeamUtility.TotalPower(beforePlayer);
					after = TeamUtility.TotalPower(afterPlayer);
				}
				else
				{
					title = PlayerDataUtility.AbilityParameterName(param);
					before = PlayerDataUtility.GetOneParam(beforePlayer, param, false);
					after = PlayerDataUtility.GetOneParam(afterPlayer, param, false);
				}
				Parameters[i].Setup(title, before, after);
			}

			// Play style comes from the before player's player_id.
			m_playstyleLabel.text = DataBase.TextDataManagerBase<PlayerTypeNames>.Change(Players.Get(beforePlayer.player_id).player_type_id);
			
			// The fourth slot holds id 0, so a fourth indicator is filled from Skills.Get(0); any
			// indicator past the fourth goes to SetupToEmpty. With five indicators, 0 to 3 are
			// filled and 4 is emptied.
			var beforeSkillIds = new[]
			                     {
			                     	beforePlayer.skill_id1,
			                     	beforePlayer.skill_id2,
			                     	beforePlayer.skill_id3,
									0
			                     };
			var afterSkillIds = new[]
				{
					afterPlayer.skill_id1,
					afterPlayer.skill_id2,
					afterPlayer.skill_id3,
					0
				};

			for (var i = 0; i < SkillIndicators.Length; ++i)
			{
				var widget = SkillIndicators[i];
				if (beforeSkillIds.Length <= i || afterSkillIds.Length <= i)
				{
					widget.SetupToEmpty();
					continue;
				}
				var before = Skills.Get(beforeSkillIds[i]);
				var after = Skills.Get(afterSkillIds[i]);
				var changed = beforeSkillIds[i] != afterSkillIds[i];
				widget.Setup(before);
				// The assignment both sets and tests visibility: the after group shows only when
				// the skill id changed. If skill_id2 goes from 10 to 12, the second indicator
				// shows skill 10 and the level of skill 12.
				if (widget.IsAfterGroupVisible = changed)
				{
					widget.SkillLevel.Value = after.level;
				}
			}
			
			m_isSetup = true;

			//
			// LEVEL UP ONLY
			//
			if (m_titleType == PlayerPopupTitle.LevelUp) {
				//
				// Camera の生成
				//
				if (null == PlayerLevelUp_Camera) {
					PlayerLevelUp_Camera = ResourceManager.Instance.LoadPlayerLevelUpCamera();
					Utility.SetParent(PlayerLevelUp_Camera, transform);
					NGUITools.SetLayer(PlayerLevelUp_Camera, gameObject.layer);
					Camera cam = PlayerLevelUp_Camera.GetComponent<Camera>();
					if (null != cam) {
						// The camera renders only this popup's layer; for layer 8 the mask is 1 <<
						// 8 = 256. Its depth comes from the caller's cameraDepth.
						cam.cullingMask = 1 << gameObject.layer;
						cam.depth = cameraDepth;
					}
				} else {
					PlayerLevelUp_Camera.SetActive(true);
				}

				//
				// タイトル表示のアニメーション再生
				//
				if (null != m_titleSprite && isActiveAndEnabled) {
					var tweenScale = m_titleSprite.GetComponent<TweenScale>();
					if (null != tweenScale) {
						StartCoroutine(resetLevelUpAnimation(tweenScale));
					}
				}
			} else {
				// LEVEL UP 以外ならカメラ OFF
				if (null != PlayerLevelUp_Camera) {
					PlayerLevelUp_Camera.SetActive(false);
				}
				if (null != m_titleSprite) {
					var tweenScale = m_titleSprite.GetComponent<TweenScale>();
					if (null != tweenScale) {
						// Outside level-up the title scale animation is switched off.
						tweenScale.enabled = false;
					}
				}
			}

			// Restores the match type saved at the start of Setup.
			TeamUtility._MatchType = record;
		}

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		private void Start()
		{
			// Sizes the tap collider to the parent panel's view, so the whole screen area closes
			// the popup.
			FitToScreenSize();
		}

		/// <summary>
		/// タップされたときの処理を行います。
		/// </summary>
		private void OnClick()
		{
			// Closing is blocked while Initialize3D is still building the model.
			if (m_isPlayer3DModelLoading)
			{
				Debug.LogWarning("<color=yellow>3Dモデル読み込み中なので何もしない！</color>");
				return;
			}
			Decide();
		}

		#region PopupBase

		/// <summary>
		/// ポップアップを開きます。
		/// </summary>
		public override bool Open()
		{
			if (!m_isSetup)
			{
				throw new InvalidOperationException("PlayerLevelUpPopup#Setup が呼び出されていません！");
			}

			//
			// ジングル制御
			//
			SetupJingle();

			SetVisible(true);

			// The UIPlayTween on this object, when present, plays forward.
			var tween = GetComponent<UIPlayTween>();
			if (tween != null)
			{
				tween.Play(true);
			}

			//
			// 選手タイトル表示を表示更新
			//
			RefreshTitleSprite();

			// Model loading runs in the background; Open returns true without waiting for it.
			StartCoroutine(Initialize3D());

			return true;
		}

		/// <summary>
		/// ポップアップを閉じます。
		/// </summary>
		public override bool Close()
		{
			// Needs m_titleSprite assigned. The title tween is stopped and its scale reset so the
			// next level-up starts from the beginning.
			var ts = m_titleSprite.GetComponent<TweenScale>();
			if (null != ts) {
				ts.enabled = false;
				ts.ResetToBeginning();
				m_titleSprite.transform.localScale = Vector3.one;
			}

			// Every count-up, inactive ones included, is forced to its end before the popup hides.
			var parameters = GetComponentsInChildren<ParameterBeforeAfter>(true);
			foreach (var parameter in parameters)
			{
				parameter.Before.Countup.ForcedFinish();
				parameter.After.Countup.ForcedFinish();
			}
			
			SetVisible(false);
			Uninitialize3D();

			// Raises the base close event directly rather than through a reverse tween.
			OnClosed();
			
			return true;
		}

		/// <summary>
		/// ポップアップを決定を行います。
		/// </summary>
		protected override sealed bool Decide()
		{
			if (!m_isSetup)
			{
				throw new InvalidOperationException("PlayerLevelUpPopup#Setup が呼び出されていません！");
			}
			// Decide and Cancel both just close once Setup has run.
			return Close();
		}

		/// <summary>
		/// ポップアップを中止を行います。
		/// </summary>
		protected override sealed bool Cancel()
		{
			if (!m_isSetup)
			{
				throw new InvalidOperationException("PlayerLevelUpPopup#Setup が呼び出されていません！");
			}
			return Close();
		}

		#endregion

		#region 便利メソッド

		/// <summary>
		/// ポップアップをセットアップして表示を行います。
		/// </summary>
		/// <returns>ポップアップを表示する場合に true、それ以外は false。</returns>
		public bool Open(UserPlayerData beforeUserPlayer, UserPlayerData afterUserPlayer, bool playJingle, int cameraDepth)
		{
			// Setup comes first and m_playJingle is set before Open, because Open reads the flag
			// through SetupJingle.
			Setup(beforeUserPlayer, afterUserPlayer, cameraDepth);
			m_playJingle = playJingle;
			return Open();
		}

		#endregion
		
		#region 3Dモデル

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		/// <returns>コルーチンオブジェクト</returns>
		private IEnumerator Initialize3D()
		{
			// Set for the whole load; OnClick checks it to block closing.
			m_isPlayer3DModelLoading = true;

			var player = Players.Get(BeforeUserPlayer.player_id);
			// The model uses the current user's original_team_id, not a team from the player
			// record.
			var affiliationTeamNo = Singleton<GameStateManager>.Instance.User.Value.original_team_id;
			var shoesImageID = PlayerDataUtility.GetUserPlayerFromShoesImageID(BeforeUserPlayer);
			// This CheckModelData call is started without waiting; GeneratePlayer3D starts and
			// waits for its own call with the same arguments.
			StartCoroutine(CT_ModelManager.Instance.CheckModelData(player.player_id, affiliationTeamNo, shoesImageID));

			// The uniform flags must be chosen before GeneratePlayer3D reads mIsOwnUniformHome.
			SetHomeAndAway() ;

			yield return StartCoroutine(GeneratePlayer3D(player.player_id, affiliationTeamNo, shoesImageID, player.uniform_number));

			m_isPlayer3DModelLoading = false;
		}

		/// <summary>
		/// 3Dモデルを非表示にする
		/// </summary>
		private void Uninitialize3D()
		{
			// Destroys the model built by GeneratePlayer3D; when there is none, nothing happens.
			if (m_model != null) {
				Destroy(m_model);
				m_model = null;
			}
		}

		#endregion

		#region ジングル

		/// <summary>
		/// ジングルのセットアップを行います。
		/// </summary>
		private void SetupJingle()
		{
			// Inactive children are included. Only JINGLE items follow m_playJingle; other sound
			// items are left as they are.
			var soundItems = GetComponentsInChildren<CTPlaySound>(true);
			foreach (var item in soundItems)
			{
				if (item.SoundKind == CTPlaySound.SoundType.JINGLE)
				{
					item.enabled = m_playJingle;
				}
			}
		}

		#endregion

		#region タイトル表示

		/// <summary>
		/// タイトル表示を更新します。
		/// </summary>
		[ContextMenu("タイトル表示を更新する")]
		private void RefreshTitleSprite()
		{
			Debug.Log("<color=gray>タイトル表示を更新する（Title: '" + TitleType + "'）</color>");

			if (m_titleSprite != null)
			{
				//
				// 選手タイトル表示を更新
				//
				var sa = AttributeExtension.GetSpriteAttribute(TitleType);
				if (sa != null)
				{
					m_titleSprite.spriteName = sa.SpriteName;
					UISpriteData s = m_titleSprite.GetAtlasSprite();
					if (s != null) {
						// Width is taken from the atlas sprite while the current height is kept.
						m_titleSprite.SetDimensions(s.width, m_titleSprite.height);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// 選手の3Dモデルを生成する。
		/// </summary>
		/// <param name="in_playerId">選手ID</param>
		/// <param name="in_originalTeamId">選手のオリジナルチームID</param>
		/// <param name="_shoesId">シューズID</param>
		/// <param name="in_backNumber">選手の背番号</param>
		/// <returns>コルーチン</returns>
		private IEnumerator GeneratePlayer3D(int in_playerId, int in_originalTeamId, int _shoesId, string in_backNumber)
		{
			//
			// すでに選手の3Dモデルが生成されている場合は削除する。
			//
			if (m_model != null) {
				Destroy(m_model);
				m_model = null;
			}

			yield return StartCoroutine(CT_ModelManager.Instance.CheckModelData(in_playerId, in_originalTeamId, _shoesId));

			GameObject playerObject = null;

			//
			// 指定した選手IDの情報でプレイヤーを生成する。
			//
			playerObject = CT_ModelManager.Generate(in_playerId, in_originalTeamId,_shoesId, in_backNumber, mIsOwnUniformHome);

			// All children go on the Model layer before the model is placed.
			TeamUtility.ChangeLayersChildlen(playerObject, "Model");

			playerObject.name = "player";

			//
			// idle アニメーションを再生する。
			//
			var ts = playerObject.transform.GetChild(0);
			// The idle animation runs on the first child of the generated object.
			AnimationControll.ChangeAnim(ts.gameObject, "idle_01");

			//
			// 3Dモデルを配置する元の Transform の子に指定する。
			//
			playerObject.transform.parent = m_modelTransform;

			//
			// ポジションを調整する。
			//
			playerObject.transform.localPosition = new Vector3(0, 0, 0);
            playerObject.transform.localEulerAngles = new Vector3(0, -160, 0);
            playerObject.transform.localScale = new Vector3(200, 200, 200);


			// The path is fixed to the generated hierarchy's clone names. If the child is not
			// there, the shadow is left as it is.
			Transform shadow = playerObject.transform.FindChild("PlayerBaseRoot(Clone)(Clone)/shadow(Clone)");

			if (shadow != null) {
				shadow.gameObject.SetActive(false);
			}

			// Stored so Uninitialize3D and the next GeneratePlayer3D can destroy it.
			m_model = playerObject;

			m_model.SetActive(true);
		}

		/// <summary>
		/// The result is true exactly when SpecialQuestId is nonzero; the QuestId check leaves it
		/// false either way.
		/// </summary>
		private bool IsSpecialQuest() {
			bool isSpecialQuest = false;

			//クエストIDでの条件にかかるかどうか
			if (Singleton<GameStateManager>.Instance.QuestId != 0) {
				isSpecialQuest = false;
			}

			//スペシャルクエストIDでの条件にかかるかどうか
			if (Singleton<GameStateManager>.Instance.SpecialQuestId != 0) {
				isSpecialQuest = true;
			}
			return isSpecialQuest;
		}

		private void SetupUniformHomeAndAway() {
			// The flag is chosen in this order: a special match, then a special quest, then a
			// NormalMatchId above 0, otherwise the Quests row for QuestId.
			int uniform_home_and_away_flg = 2;

			if (TeamUtility._MatchType == MatchType.SpecialMatch) {
				uniform_home_and_away_flg = DataBase.SpecialMatches.Get(Singleton<GameStateManager>.Instance.SpecialMatchId).uniform_home_and_away_flg;
			} else if (IsSpecialQuest()) {
				uniform_home_and_away_flg = DataBase.SpecialQuests.Get(Singleton<GameStateManager>.Instance.SpecialQuestId).uniform_home_and_away_flg;
			} else if (Singleton<GameStateManager>.Instance.NormalMatchId > 0) {
				uniform_home_and_away_flg = DataBase.NormalMatches.Get(Singleton<GameStateManager>.Instance.NormalMatchId).uniform_home_and_away_flg;
			} else {
				uniform_home_and_away_flg = DataBase.Quests.Get(Singleton<GameStateManager>.Instance.QuestId).uniform_home_and_away_flg;
			}

			//Home&Awayの適用判定
			switch (uniform_home_and_away_flg) {
			// Flag 1 puts the own side away and the opponent home, 2 the reverse, 3 both home and
			// 4 both away; any other value keeps the defaults SetHomeAndAway set just before.
			case 1:
				mIsOwnUniformHome = false;
				mIsOppUniformHome = true;
				break;

			case 2:
				mIsOwnUniformHome = true;
				mIsOppUniformHome = false;
				break;

			case 3:
				mIsOwnUniformHome = true;
				mIsOppUniformHome = true;
				break;

			case 4:
				mIsOwnUniformHome = false;
				mIsOppUniformHome = false;
				break;
			}
		}

		private void SetHomeAndAway() {
			// Defaults are own home and opponent away; Championship and any type not listed keep
			// them.
			mIsOwnUniformHome = true;
			mIsOppUniformHome = false;

			switch (TeamUtility._MatchType) {
			case MatchType.Championship:
				break;

			// Friendly and arena matches put the own side away and the opponent home.
			case MatchType.FriendlyMatch:
				mIsOwnUniformHome = false;
				mIsOppUniformHome = true;
				break;

			case MatchType.ArenaMatch:
				mIsOwnUniformHome = false;
				mIsOppUniformHome = true;
				break;

			// Quest, special and normal matches take the flag from their data rows.
			case MatchType.Quest:
				SetupUniformHomeAndAway();
				break;

			case MatchType.SpecialMatch:
				SetupUniformHomeAndAway();
				break;

			case MatchType.NormalMatch:
				SetupUniformHomeAndAway();
				break;
			}
		}
		
		#region コルーチン

		/// <summary>
		/// レベルアップアニメーションの再生をリセットする
		/// </summary>
		/// <param name="tweener">再生する Tween</param>
		/// <returns>コルーチン</returns>
		private IEnumerator resetLevelUpAnimation(UITweener tweener) {
			// Disabling and resetting, then waiting one frame before enabling and playing forward,
			// makes the title scale restart from its start on every level-up Setup.
			tweener.enabled = false;
			tweener.ResetToBeginning();
			yield return null;
			tweener.enabled = true;
			tweener.PlayForward();
		}

		#endregion
	}
}
