/*
 * Hosts the training views, whose array order must match the ViewType values, and owns the
 * Personal training state they share. Start waits for scene loading, hides every view and starts
 * the game. Initialize then creates Personal, fetches training data and opens either player
 * selection, for a method preset with SetInitialTrainingMethod, or the training menu. Setting
 * ActiveViewType uninitializes and hides the old view before it shows and initializes the new one.
 * Back closes the item popup first, then follows the view's PreviousView, and otherwise returns to
 * the previous scene.
 */
using System.Collections;
using UnityEngine;
using DataBase;
using Network;
using Popups;

namespace Training
{
	/// <summary>
	/// トレーニングシーン。ViewType の並びのビューを切り替え、個人練習（Personal）の状態を持つ
	/// </summary>
	public class TrainingScene : MonoBehaviour
	{
		[SerializeField, Header("★ ViewType の並びでビューを指定します。")]
		private AbstractView[] m_views;

		[SerializeField, Header("★ シーンの背景")]
		private SceneBackground m_background;

		[SerializeField, Header("★ ポップアップ")]
		private TeamLevelUpPopup m_teamLevelUpPopup;
		[SerializeField]
		private PlayerLevelUpPopup m_playerLevelUpPopup;
		[SerializeField, Tooltip("練習ポイント回復アイテムを選ぶポップアップ")]
		private Popups.SelectItemToUse.Popup m_selectItemPopup;

		/// <summary>次に開く時の練習メソッド（Unknown なら練習選択から）</summary>
		private static Method s_initialMethod = Method.Unknown;

		private ViewType m_activeViewType = ViewType.Unknown;

		public Personal Personal { get; private set; }

		public SceneBackground Background
		{
			get { return m_background; }
		}

		/// <summary>表示中のビューの種類。変えるとビューを切り替える</summary>
		public ViewType ActiveViewType
		{
			get { return m_activeViewType; }
			set
			{
				// The old view is taken before the field changes. Setting the same type therefore
				// closes that view and opens it again.
				AbstractView prev = ActiveView;
				m_activeViewType = value;
				if (prev != null)
				{
					prev.Uninitialize();
					prev.gameObject.SetActive(false);
				}
				AbstractView next = ActiveView;
				if (next != null)
				{
					next.gameObject.SetActive(true);
					next.Initialize();
				}
			}
		}

		/// <summary>表示中のビュー</summary>
		public AbstractView ActiveView
		{
			get
			{
				int index = (int)m_activeViewType;
				// Any value whose index falls outside the array gives null, so switching to it
				// only closes the current view.
				return (0 <= index && index < m_views.Length) ? m_views[index] : null;
			}
		}

		public bool IsShowingTeamLevelUpPopup
		{
			get { return m_teamLevelUpPopup.IsOpened; }
		}

		public bool IsShowingPlayerLevelUpPopup
		{
			get { return m_playerLevelUpPopup.IsOpened; }
		}

		/// <summary>次にシーンを開いた時の練習メソッドを決めておく</summary>
		public static void SetInitialTrainingMethod(Method method)
		{
			s_initialMethod = method;
		}

		IEnumerator Start()
		{
			// The screen stays faded out until Initialize fades in, after the training data
			// arrives.
			Singleton<FadeManager>.Instance.FadeOut(0f, null, false, true);

			while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
			{
				yield return null;
			}

			foreach (AbstractView view in m_views)
			{
				if (view != null)
				{
					// Every view starts hidden, so only the one chosen in Initialize appears.
					view.gameObject.SetActive(false);
				}
			}
			Singleton<GameStateManager>.Instance.StartGame(Initialize, false, false);
			Singleton<GrandMenuManager>.Instance.BackCallback = Back;

			DebugManager.GetInstance();
		}

		private void Initialize()
		{
			Personal = new Personal(this);
			Personal.CommunicateToGetPersonalTraining(response =>
			{
				if (s_initialMethod != Method.Unknown)
				{
					// メニューから練習を指定して来た
					Personal.SetMethod(s_initialMethod);
					// Reset so that a later visit with no preset method opens the training menu.
					s_initialMethod = Method.Unknown;
					ActiveViewType = ViewType.PlayerSelect;
				}
				else
				{
					ActiveViewType = ViewType.PersonalTrainingSelect;
				}
				Singleton<FadeManager>.Instance.FadeIn(0.5f);
			});
		}

		private void Back()
		{
			// An open item popup takes the back press first, and the view stays as it is.
			if (m_selectItemPopup.IsOpened)
			{
				m_selectItemPopup.Close();
				return;
			}
			AbstractView view = ActiveView;
			// A view whose PreviousView is Unknown, such as the training menu, leaves the scene.
			if (view != null && view.PreviousView != ViewType.Unknown)
			{
				ActiveViewType = view.PreviousView;
				return;
			}
			GameStateManager gameState = Singleton<GameStateManager>.Instance;
			gameState.GotoScene(gameState.PrevScene);
		}

		/// <summary>
		/// 選んだ選手がまだ練習できる（レベルが上限でない）か。できなければ知らせる
		/// </summary>
		public bool CheckPlayerLevel()
		{
			UserPlayerData player = Personal.SelectedPlayer;
			// A missing player counts as unable to train and gets the level-max message.
			if (player != null && player.CanTraining())
			{
				return true;
			}
			SimpleDialogManager dialog = SimpleDialogManager.Instance;
			dialog.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManager.Change("TRAINING_MESSAGE_ERROR_PLAYERS_LEVEL_MAX"), () => dialog.Exit());
			return false;
		}

		/// <summary>
		/// 練習ポイントが足りているか。足りなければ回復アイテムの使用（無ければショップ）を勧める
		/// </summary>
		public bool CheckTrainingPoint()
		{
			if (!Personal.IsTrainingPointLack())
			{
				return true;
			}
			var items = Singleton<GameStateManager>.Instance.UserItemStacks.Value.GetIncreaseTrainingPointItems();
			// With recovery items, the item picker opens; with none, a two-button dialog offers to
			// go to the shop.
			if (items.Count > 0)
			{
				m_selectItemPopup.SetupItems(items.SortByDefault());
				m_selectItemPopup.Open();
				m_selectItemPopup.MessageText = TextDataManager.Change("TRAINING_COST_LACK_MESSAGE_USE_ITEM");
				// The handler unsubscribes itself when the popup closes, so each prompt adds only
				// one handler.
				m_selectItemPopup.OnClose += OnCloseSelectItemPopup;
			}
			else
			{
				SimpleDialogManager dialog = SimpleDialogManager.Instance;
				dialog.PopUp(DialogParam.BUTTON_NUM.TWO, TextDataManager.Change("TRAINING_COST_LACK_MESSAGE_GO_SHOP"),
					() =>
					{
						dialog.Exit();
						Singleton<GameStateManager>.Instance.GotoScene(GameScene.Shop, false);
					},
					() => dialog.Exit());
			}
			// Returns false in both branches, so the caller does not go on by itself.
			return false;
		}

		private void OnCloseSelectItemPopup(bool isPositive)
		{
			m_selectItemPopup.OnClose -= OnCloseSelectItemPopup;
			// The item is used only on a positive close with an item selected.
			if (isPositive && m_selectItemPopup.IsItemSelected)
			{
				// 回復したら Personal が中断した練習を続ける
				Personal.CommunicateToUseItem(m_selectItemPopup.SelectedItem);
			}
		}

		public void ShowTeamLevelUpPopup(UserData before, UserData after, bool playJingle)
		{
			m_teamLevelUpPopup.Open(before, after, playJingle);
		}

		public void ShowPlayerLevelUpPopup(UserPlayerData before, UserPlayerData after, bool playJingle)
		{
			m_playerLevelUpPopup.Open(before, after, playJingle, 0);
		}
	}
}
