/*
 * Holds the state of one limit-break run and sends it to the server. Screens set BaseUserPlayer,
 * one material (a player or an item, made exclusive by SetMaterialPlayer and SetMaterialItem),
 * Subject and ExecutionForm. The Subject and ExecutionForm setters raise change events. Done
 * builds a predicted BrokenUserPlayer and sends the request that matches ExecutionForm. On success
 * the callbacks update GameStateManager data, store the server's player, set IsSucceeded, move the
 * scene from PlayerSelect to Execute and raise a completion event.
 */
namespace RENLEZA.Breakthrough
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using UnityEngine;

	using DataBase;
	using Network;
	using ItemData = Network.ItemData;

	[Serializable]
	public class Model
	{
		#region Constants

		/// <summary>
		/// Item id meaning no item. IsMaterialItemSelected treats only ids above it as a chosen
		/// item.
		/// </summary>
		public const int UsingItemNothingId = 0;

		#endregion


		#region Fields

		private readonly BreakthroughScene m_scene;

		private ExecutionForm m_form;

		private Subject m_subject;

		private UserPlayerData m_baseUserPlayer;

		#endregion


		#region Constructors

		public Model(BreakthroughScene scene)
		{
			m_scene = scene;
			// Created once per Model. GetBasePlayerList runs Analyze on it each time the base list
			// is built.
			PlayerAnalyzer = new UserPlayerStatusAnalyzer();
		}

		#endregion


		#region Events

		public event SubjectChangedEventHandler SubjectChanged;
		public event ExecutionFormChangedEventHandler ExecutionFormChanged;
		/// <summary>
		/// Raised at the end of the matching success callback, after the game state,
		/// BrokenUserPlayer, IsSucceeded and the scene's screen have been updated.
		/// </summary>
		public event Action OnBreakthroughWithPlayer;
		public event Action OnBreakthroughWithItem;

		#endregion


		#region Subject classes

		public delegate void SubjectChangedEventHandler(Model sender, SubjectChangedEventArgs args);

		public delegate void ExecutionFormChangedEventHandler(Model sender, ExecutionFormChangedEventArgs args);

		public class SubjectChangedEventArgs : BeforeAfterEventArgs<Subject>
		{
			public SubjectChangedEventArgs(Subject from, Subject to) : base(from, to)
			{
			}
		}

		public class ExecutionFormChangedEventArgs : BeforeAfterEventArgs<ExecutionForm>
		{
			public ExecutionFormChangedEventArgs(ExecutionForm from, ExecutionForm to) : base(from, to)
			{
			}
		}

		#endregion


		#region Properties

		/// <summary>
		/// 本シーンへの参照を取得します。
		/// </summary>
		public BreakthroughScene Scene
		{
			get { return m_scene; }
		}

		/// <summary>
		/// 実行形態を取得または設定します。
		/// </summary>
		public ExecutionForm ExecutionForm
		{
			get { return m_form; }

			set
			{
				// The event fires on every assignment, even when the new value equals the old one,
				// and handlers receive both values.
				ExecutionForm oldValue = this.ExecutionForm;
				m_form = value;
				OnExecutionFormChanged(new ExecutionFormChangedEventArgs(oldValue, value));
			}
		}

		/// <summary>
		/// このシーンのリミットブレイクで行う対象を取得または設定します。
		/// </summary>
		public Subject Subject
		{
			get { return m_subject; }

			set
			{
				// As with ExecutionForm, SubjectChanged fires on every assignment with the old and
				// new subject.
				Subject oldValue = this.Subject;
				m_subject = value;
				OnSubjectChanged(new SubjectChangedEventArgs(oldValue, value));
			}
		}

		/// <summary>
		/// リミットブレイクが成功したかどうかを取得または設定します。
		/// </summary>
		public bool IsSucceeded { get; set; }

		/// <summary>
		/// リミットブレイクのベースになる選手を取得または設定します。サーバデータのコピーを保持しています。
		/// </summary>
		public UserPlayerData BaseUserPlayer
		{
			get { return m_baseUserPlayer; }

			set
			{
				// A non-null value is copied with CopyFrom into an instance this model owns, which
				// is created on first use and reused afterwards. Null clears it.
				if (value != null)
				{
					if (m_baseUserPlayer == null)
					{
						m_baseUserPlayer = new UserPlayerData();
					}

					m_baseUserPlayer.CopyFrom(value);
				}

				else
				{
					m_baseUserPlayer = null;
				}
			}
		}

		/// <summary>
		/// ベースの選手がセットされているかどうかを判定して返します。
		/// </summary>
		public bool IsBasePlayerSelected
		{
			get { return BaseUserPlayer != null; }
		}

		/// <summary>
		/// リミットブレイクの素材にする選手を取得します。アイテムの場合は null です。
		/// </summary>
		public UserPlayerData MaterialUserPlayer { get; private set; }

		/// <summary>
		/// リミットブレイクの素材に選手がセットされているかどうかを判定して返します。
		/// </summary>
		public bool IsMaterialPlayerSelected
		{
			get { return MaterialUserPlayer != null; }
		}

		/// <summary>
		/// リミットブレイクに使用するアイテムを取得または設定します。選手の場合は UsingItemNothingId です。
		/// </summary>
		public int UsingItemId { get; set; }

		/// <summary>
		/// リミットブレイクの素材にアイテムがセットされているかどうかを判定して返します。
		/// </summary>
		public bool IsMaterialItemSelected
		{
			// Any positive id counts as a selected item. Zero or a negative id means none.
			get { return UsingItemNothingId < UsingItemId; }
		}

		/// <summary>
		/// リミットブレイク後の選手データを取得または設定します。
		/// </summary>
		public UserPlayerData BrokenUserPlayer { get; set; }

		/// <summary>
		/// 選手分析のシングルトンを取得します。
		/// </summary>
		public UserPlayerStatusAnalyzer PlayerAnalyzer { get; private set; }

		#endregion


		#region Virtual Event handlers

		protected virtual void OnSubjectChanged(SubjectChangedEventArgs e)
		{
			if (this.SubjectChanged != null)
			{
				this.SubjectChanged(this, e);
			}
		}

		protected virtual void OnExecutionFormChanged(ExecutionFormChangedEventArgs e)
		{
			if (this.ExecutionFormChanged != null)
			{
				this.ExecutionFormChanged(this, e);
			}
		}

		#endregion


		#region "逆"関数系

		/// <summary>
		/// 条件に合致するベースの選手を（ソートして）取得します。
		/// </summary>
		/// <returns>ベースの選手一覧</returns>
		public UserPlayerData[] GetBasePlayerList()
		{
			// マスタと所持選手一覧を取得する。
			IEnumerable<UserPlayerData> userPlayers = Singleton<GameStateManager>.Instance.UserPlayers.Value;

			// ベースにするのができるかを調べながら取り出す。
			userPlayers = PlayerDataUtility.ExtractPlayers(userPlayers, n => Extensions.CanDisplayAsBasePlayer(n));

			// 既定のソート順で並び替える。
			userPlayers = PlayerDataUtility.SortAsDefault(userPlayers);

			// 分析する。
			this.PlayerAnalyzer.Analyze(userPlayers);

			// The returned array holds the owned players allowed as a base, in default sort order.
			// PlayerAnalyzer has been run on this same set.
			return userPlayers.ToArray();
		}

		/// <summary>
		/// 素材になる選手一覧を（ソートして）取得します。
		/// </summary>
		/// <returns>素材になる選手一覧</returns>
		public UserPlayerData[] GetMaterialPlayerList()
		{
			// 所持選手一覧を取得する。
			IEnumerable<UserPlayerData> userPlayers = Singleton<GameStateManager>.Instance.UserPlayers.Value;

			// 素材になるのができるかを調べながら取り出す。
			userPlayers = PlayerDataUtility.GetMaterialPlayersInList(this.BaseUserPlayer, userPlayers);

			// Candidates are chosen relative to the current BaseUserPlayer, so the base must be
			// set before calling this.
			return userPlayers.ToArray();
		}

		/// <summary>
		/// 選手の状態から行われるリミットブレイクの内容を割り出して返します。
		/// </summary>
		/// <param name="baseUserPlayer">リミットブレイクの対象</param>
		/// <returns></returns>
		public static Subject GetSubjectFromBasePlayer(UserPlayerData baseUserPlayer)
		{
			if (baseUserPlayer == null)
			{
				return Subject.None;
			}

			// A player below max limit break gets MaxLevelUp. At max, the result is SkillLevelUp
			// if skills can still level. Otherwise it is None, and a null player also gives None.
			Subject subject = Subject.None;

			if (!PlayerDataUtility.IsMaxBreakthrough(baseUserPlayer))
			{
				subject = Subject.MaxLevelUp;
			}

			else if (PlayerDataUtility.CanLevelUpSkills(baseUserPlayer))
			{
				subject = Subject.SkillLevelUp;
			}

			return subject;
		}

		/// <summary>
		/// 「リミットブレイク後」のステータスを模した UserPlayerData を生成して返します。
		/// </summary>
		/// <param name="baseUserPlayer">リミットブレイクの対象になる選手</param>
		/// <param name="materialUserPlayer">リミットブレイクの素材にする選手。</param>
		/// <returns>リミットブレイク後を現した UserPlayerData クラス</returns>
		public static UserPlayerData GenerateBrokenUserPlayer(UserPlayerData baseUserPlayer, UserPlayerData materialUserPlayer)
		{
			if (baseUserPlayer == null)
			{
				Debug.LogWarning("<color=yellow>ベースの選手が正しく設定されていない！</color>");
				return null;
			}

			// Predicts the next rarity. For rarity_id 3 it looks up 4; if 4 does not exist it
			// keeps 3, and if 3 is also missing it returns null.
			int from = baseUserPlayer.rarity_id;
			int to = from + 1;

			RarityData rarity = Rarities.Get(to);

			if (rarity == null)
			{
				// リミットブレイク成功する直前はレアリティはベースの選手の値のまま。
				to = from;
				rarity = Rarities.Get(to);

				if (rarity == null)
				{
					Debug.LogWarning("<color=yellow>これ以上リミットブレイクできない！</color>");
					return null;
				}
			}

			UserPlayerData broken = baseUserPlayer.Clone() as UserPlayerData;

			// 予測値をレアリティとして採用する。
			broken.rarity_id = to;

			// レベルアップ (1/1)
			if (materialUserPlayer != null)
			{
				// With a player material, the result restarts at level 1 holding both exp totals,
				// for example 300 + 500 = 800 exp.
				broken.level = 1;
				broken.exp_total = materialUserPlayer.exp_total + baseUserPlayer.exp_total;
				broken.exp = broken.exp_total;
			}

			// Spends exp level by level until the next cost is not covered or rarity.max_level is
			// reached. With 800 exp and costs 100, 200 and 300, the result reaches level 4 with
			// 200 left if level 4 costs more than 200. Without a material it continues from the
			// clone's own level and exp.
			for ( ; broken.level < rarity.max_level; )
			{
				// 折り返し直前はレアリティはベースの選手の値のまま。getしたらその値でレベルマックスを取っていて同じである。
				PlayerLevelData nextLevel = PlayerLevels.Get(broken.level, broken.rarity_id);

				if (broken.exp < nextLevel.exp)
				{
					break;
				}

				broken.exp -= nextLevel.exp;
				broken.level++;
			}

			return broken;
		}

		#endregion


		#region Subject

		/// <summary>
		/// 変化後に必要なTPを取得します。
		/// </summary>
		/// <returns>リミットブレイク後に必要なTP</returns>
		public int GetNeedTeamPoints(UserPlayerData userPlayer)
		{
			// Uses the model's current Subject to pick the cost rule.
			return GetNeedTeamPoints(userPlayer, this.Subject);
		}

		public static int GetNeedTeamPoints(UserPlayerData baseUserPlayer, Subject subject)
		{
			if (baseUserPlayer == null)
			{
				return 0;
			}

			int teamPoint = 0;

			// For skill level-up, the cost is the sum of team_point over each skill that has a
			// next skill. Skills costing 10 and 20 that have successors, plus one without a
			// successor, give 30.
			if (subject == Subject.SkillLevelUp)
			{
				SkillData skill = null;

				foreach (int skillId in PlayerDataUtility.GetSkillIdsArray(baseUserPlayer))
				{
					skill = Skills.Get(skillId);

					// スキルがあり、次のスキルがあれば
					if (skill != null && skill.next_skill_id != 0)
					{
						teamPoint += skill.team_point;
					}
				}
			}

			// 今が最大でなかったら
			else
			{
				// Otherwise the rarity's team_point is charged only while the player is below max
				// limit break, so a player at max costs 0.
				RarityData rarityData = Rarities.Get(baseUserPlayer.rarity_id);
				if (!PlayerDataUtility.IsMaxBreakthrough(baseUserPlayer))
				{
					teamPoint += rarityData.team_point;
				}
			}

			Debug.Log("<color=gray>必要TP: " + teamPoint + "</color>");

			return teamPoint;
		}

		#endregion


		#region Execution

		/// <summary>
		/// リミットブレイクを実行します。
		/// </summary>
		public void Done()
		{
			Debug.Log("<color=gray>リミットブレイク 実行</color>");

			// サーバ通信前の次シーンのためのリミットブレイク後の選手を用意する。
			this.BrokenUserPlayer = GenerateBrokenUserPlayer(this.BaseUserPlayer, this.MaterialUserPlayer);

			// A failed prediction throws before any request is sent.
			if (this.BrokenUserPlayer == null)
			{
				throw new NullReferenceException("BrokenUserPlayer が null です。");
			}

			// ExecutionForm picks the request. Any other value throws, so it must be set before
			// calling Done.
			if (this.ExecutionForm == ExecutionForm.WithPlayer)
			{
				CommunicateToBreakthroughWithPlayer();
			}

			else if (this.ExecutionForm == ExecutionForm.WithItem)
			{
				CommunicateToBreakthroughWithItem();
			}

			else
			{
				throw new InvalidOperationException("Model.ExecutionForm is invalid or unspecified.");
			}
		}

		#endregion


		#region User / User item

		public void SetMaterialPlayer(UserPlayerData userPlayer)
		{
			this.MaterialUserPlayer = userPlayer;
			// Resetting the item id to UsingItemNothingId keeps a player material and an item
			// material mutually exclusive.
			this.UsingItemId = 0;
		}

		public void SetMaterialItem(int itemId)
		{
			this.UsingItemId = itemId;
			// Mirrors SetMaterialPlayer: choosing an item clears the material player.
			this.MaterialUserPlayer = null;
		}

		#endregion


		#region Communication

		public void CommunicateToBreakthroughWithPlayer()
		{
			// The success handler casts the result back to the concrete message type. This request
			// reads both BaseUserPlayer and MaterialUserPlayer, so both must be set.
			var message = new MessageBreakthroughUsePlayer((resultMessage) => CallbackBreakthroughWithPlayer(resultMessage as MessageBreakthroughUsePlayer), ErrorOnCommunication);
			message.BaseUserPlayerId = this.BaseUserPlayer.user_player_id;
			message.MaterialUserPlayerId = this.MaterialUserPlayer.user_player_id;
			message.CheatData = Singleton<GameStateManager>.Instance.UserCheat.GetCheatLogData();
			message.Send();
		}

		public void CommunicateToBreakthroughWithItem()
		{
			// This request reads BaseUserPlayer and UsingItemId. The item id is sent as it stands.
			var message = new MessageBreakthroughUseItem((resultMessage) => CallbackBreakthroughWithItem(resultMessage as MessageBreakthroughUseItem), ErrorOnCommunication);
			message.BaseUserPlayerId = this.BaseUserPlayer.user_player_id;
			message.ItemId = this.UsingItemId;
			message.CheatData = Singleton<GameStateManager>.Instance.UserCheat.GetCheatLogData();
			message.Send();
		}


		#endregion


		#region Communication callback

		private bool CallbackBreakthroughWithPlayer(MessageBreakthroughUsePlayer message)
		{
			// Swrve で流す値
			Dictionary<string, string> payload = new Dictionary<string, string>()
				{
					{"player_id", message.UserPlayer.player_id.ToString()},
					{"rarity_id", message.UserPlayer.rarity_id.ToString()},
					{"skill_id1", message.UserPlayer.skill_id1.ToString()},
					{"skill_id2", message.UserPlayer.skill_id2.ToString()},
					{"skill_id3", message.UserPlayer.skill_id3.ToString()},
				};

			// Swrve({リミットブレイク：完了})
			SwrveComponent.Instance.SDK.NamedEvent("breakthrough.complete", payload);

			GameStateManager gameState = Singleton<GameStateManager>.Instance;

			gameState.User.UpdateData(message.User);
			// Works on a copy of the owned player list. The copy is written back with UpdateData
			// after the upgraded player is replaced and the consumed material is removed.
			var userPlayers = new List<UserPlayerData>(gameState.UserPlayers.Value);

			Debug.Log(PlayerDataUtility.ToDebugString(userPlayers));

			PlayerDataUtility.UpdateToList(message.UserPlayer, userPlayers);

			// The material is looked up by id in the copied list, so the entry removed is the
			// list's own object rather than the model's reference.
			UserPlayerData materialPlayer = PlayerDataUtility.GetUserPlayerData(userPlayers, this.MaterialUserPlayer.user_player_id);

			// UserPlayers から取り除く。
			userPlayers.Remove(materialPlayer);

			Debug.Log("<color=gray>手持ちリストから削除:\n" + materialPlayer + "</color>");

			gameState.UserPlayers.UpdateData(userPlayers);

			Debug.Log(PlayerDataUtility.ToDebugString(userPlayers));

			// リミットブレイク後の選手を上書きしておく。
			this.BrokenUserPlayer = message.UserPlayer;

			// 成功しているかどうかを超えた側の値で判定する。
			if (this.Subject == Subject.SkillLevelUp)
			{
				// Success is judged by comparing the base player as stored before the request with
				// the server's result.
				this.IsSucceeded = Extensions.IsSkillLevelUpSucceeded(this.BaseUserPlayer, this.BrokenUserPlayer);
			}

			else
			{
				this.IsSucceeded = Extensions.IsLevelMaxUpSucceeded(this.BaseUserPlayer, this.BrokenUserPlayer);
			}

			// リミットブレイクが成功初です。
			if (this.Scene.CurrentViewType == ViewType.PlayerSelect)
			{
				// Switches to the Execute screen only when the scene is still on PlayerSelect.
				this.Scene.CurrentViewType = ViewType.Execute;
			}

			if (this.OnBreakthroughWithPlayer != null) OnBreakthroughWithPlayer();
			
			return true;
		}

		private bool CallbackBreakthroughWithItem(MessageBreakthroughUseItem message)
		{
			// Swrve で流す値
			Dictionary<string, string> payload = new Dictionary<string, string>()
				{
					{"player_id", message.UserPlayer.player_id.ToString()},
					{"rarity_id", message.UserPlayer.rarity_id.ToString()},
					{"skill_id1", message.UserPlayer.skill_id1.ToString()},
					{"skill_id2", message.UserPlayer.skill_id2.ToString()},
					{"skill_id3", message.UserPlayer.skill_id3.ToString()},
				};

			// Swrve({リミットブレイク：完了})
			SwrveComponent.Instance.SDK.NamedEvent("breakthrough.complete", payload);

			GameStateManager gameState = Singleton<GameStateManager>.Instance;

			gameState.User.UpdateData(message.User);

			// 使われた選手をリストから上書き。
			var userPlayers = new List<UserPlayerData>(gameState.UserPlayers.Value);

			// The owned list is written back only when UpdateToList reports the player was found.
			// Otherwise an error is logged and the stored list is left unchanged.
			if (PlayerDataUtility.UpdateToList(message.UserPlayer, userPlayers))
			{
				gameState.UserPlayers.UpdateData(userPlayers);
			}
			else
			{
				Debug.LogError("そんなばかな");
			}

			// 使われたアイテムを数を -1 して。
			var userItems = new List<ItemData>(gameState.UserItemStacks.Value);
			ItemData materialItem = ItemUtility.GetItemDataWithItemId(userItems, message.ItemId);
			// One unit of the used item is subtracted in the copied list, and then the whole list
			// is pushed back.
			materialItem.cnt--;
			gameState.UserItemStacks.UpdateData(userItems);
			Debug.Log("<color=gray>アイテムを1個減らした (item_id=" + materialItem.item_id + ")</color>");

			// リミットブレイク後の選手を上書きしておく。
			this.BrokenUserPlayer = message.UserPlayer;

			// 成功しているかどうかを超えた側の値で判定する。
			if (this.Subject == Subject.SkillLevelUp)
			{
				this.IsSucceeded = Extensions.IsSkillLevelUpSucceeded(this.BaseUserPlayer, this.BrokenUserPlayer);
			}

			else
			{
				this.IsSucceeded = Extensions.IsLevelMaxUpSucceeded(this.BaseUserPlayer, this.BrokenUserPlayer);
			}

			// リミットブレイクが成功初です。
			if (this.Scene.CurrentViewType == ViewType.PlayerSelect)
			{
				this.Scene.CurrentViewType = ViewType.Execute;
			}
			
			if (this.OnBreakthroughWithItem != null) OnBreakthroughWithItem();
			
			return true;
		}

		private bool ErrorOnCommunication(Message message, ErrorType errorType, StatusCode statusCode)
		{
			Debug.LogWarning("<color=red>リミットブレイク通信でえらった (" + errorType + "," + statusCode + ")</color>");

			// Holds the dialog text for the two status codes that fall through to the generic
			// dialog below.
			string messsage = string.Empty;

			switch (statusCode)
			{
			case StatusCode.MAX_BREAKTHROUGH_STEP:
				messsage = TextResources.Change("TRAINING_MESSAGE_ERROR_PLAYERS_LEVEL_MAX");
				break;

			case StatusCode.ITEM_UNAVAILABLE:
				messsage = TextResources.Change("ITEM_NOT_AVAILABLE");
				break;

			// キャッシュによるチートログインによるもの
			case StatusCode.USER_CHEAT_BLOCK:
				// A cheat block shows a one-button dialog. Its button closes the dialog and then
				// returns to login, and this method returns true without reaching the generic
				// dialog.
				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, TextResources.Change("USER_CHEAT_MESSAGE"), () =>
						SimpleDialogManager.Instance.Exit(() => 
							Singleton<GameStateManager>.Instance.GotoLogin()));
				return true;

			default:
				// Any other status code returns false without showing a dialog here.
				return false;
			}

			// ここから下の処理は、USER_CHEAT_BLOCK 以外の時に行われる。

			SimpleDialogManager dialog = SimpleDialogManager.Instance;
			// Shown for the max-step and item-unavailable codes. The single button only closes the
			// dialog.
			dialog.PopUp(DialogParam.BUTTON_NUM.ONE, messsage, () =>
					{
						dialog.Exit();
					});

			return true;
		}


		#endregion
	}
}
