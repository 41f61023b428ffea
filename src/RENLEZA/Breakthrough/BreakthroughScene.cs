/*
 * Runs the limit-break scene. It waits for scene loading, builds the Model and the player detail
 * controller in Initialize, and switches screens by setting CurrentViewType. A ViewType cast to
 * int indexes two parallel arrays, m_goViews and m_views, which Awake pairs up. RefreshViews
 * activates the matching screen object and initializes or uninitializes only the screens whose
 * active state flipped. The back button goes through Back. It closes the topmost open popup first,
 * then asks the current screen, and finally leaves the scene.
 */
namespace RENLEZA.Breakthrough
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using UnityEngine;

	using Popups;
	using Network;

	public class BreakthroughScene : MonoBehaviour
	{
		#region Constants

		public const int ViewTypeMax = 4;

		private const float PlayerDetailAnimationDuration = 0.5f;

		#endregion


		#region Fields

		[SerializeField, Header("★ シーンのパラメータ")]
		private UIPanel m_guiPanel;

		[SerializeField, Tooltip("【必須】画面全体の背景を表すオブジェクトを指定します。")]
		private SceneBackground m_background;

		[SerializeField, Tooltip("【必須】各画面を表すゲームオブジェクトを指定します。")]
		private GameObject[] m_goViews;

		/// <summary>
		/// Rebuilt in Awake from m_goViews in the same order whenever that array is non-empty, so
		/// m_views[i] is the AbstractView found on m_goViews[i].
		/// </summary>
		[SerializeField]
		private AbstractView[] m_views = null;

		[SerializeField, Tooltip("【必須】選手検索ポップアップを指定します。"), Header("★ ポップアップ")]
		private SearchPopupGroup m_searchPopup;

		[SerializeField, Tooltip("【必須】アイテム選択ポップアップを指定します。")]
		private ItemPopup m_itemPopup;

		[SerializeField, Tooltip("【必須】選手レベルアップポップアップを指定します。")]
		private PlayerLevelUpPopup m_playerLevelupPopup;

		[SerializeField, Header("★ 選手詳細")]
		private PlayerDetailController m_playerDetailController;

		private Model m_model;

		/// <summary>
		/// Starts as Unknown. Start sets it to None and Initialize sets it to m_initialViewType.
		/// </summary>
		private ViewType m_currentViewType = ViewType.Unknown;

		[SerializeField, Tooltip("【必須】シーンの一番はじめに表示する画面の種類を指定します。"), Header("★  画面の管理")]
		private ViewType m_initialViewType = ViewType.PlayerSelect;

		#endregion


		#region Properties

		public Model Model
		{
			get { return m_model; }
		}

		public ViewType CurrentViewType
		{
			get { return m_currentViewType; }

			set
			{
				// Screens are refreshed only on an actual change, so assigning the current value
				// again reinitializes nothing.
				if (m_currentViewType != value)
				{
					m_currentViewType = value;
					RefreshViews();
				}
			}
		}

		/// <summary>
		/// UIPanel を取得します。
		/// </summary>
		public UIPanel GuiPanel
		{
			get { return m_guiPanel; }
		}

		/// <summary>
		/// シーン背景が表示されているかどうかを取得または設定します。
		/// </summary>
		public bool IsBackgroundVisible
		{
			get { return m_background.gameObject.activeSelf; }
			set { m_background.gameObject.SetActive(value); }
		}

		/// <summary>
		/// アイテム選択ポップアップを取得します。
		/// </summary>
		public ItemPopup ItemPopup
		{
			get { return m_itemPopup; }
		}

		/// <summary>
		/// 選手レベルアップポップアップを取得します。
		/// </summary>
		public PlayerLevelUpPopup PlayerLevelupPopup
		{
			get { return m_playerLevelupPopup; }
		}

		/// <summary>
		/// 選手詳細コントローラーを取得します。
		/// </summary>
		public PlayerDetailController PlayerDetailController
		{
			get { return m_playerDetailController; }
		}

		#endregion


		#region Unity lifetime methods

		private void Awake()
		{
			if (m_goViews != null && 0 < m_goViews.Length)
			{
				List<AbstractView> views = new List<AbstractView>(m_goViews.Length);

				for (int i = 0; i < m_goViews.Length; i++)
				{
					// GetComponent yields null for an object without an AbstractView. RefreshViews
					// and Back check for null before using an entry.
					views.Add(m_goViews[i].GetComponent<AbstractView>());
				}

				m_views = views.ToArray();
			}
		}

		private IEnumerator Start()
		{
			// FadeOutの描画が正しく行われるために最初にFadeOut処理を呼ぶ必要がある。
			Singleton<FadeManager>.Instance.FadeOut(0.0f);

			while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
			{
				yield return null; // 	While Finish SceneLoading
			}

			// Moving away from Unknown first means that, when Initialize assigns a different
			// m_initialViewType, the setter sees a change and refreshes the screens.
			CurrentViewType = ViewType.None;
			Singleton<GameStateManager>.Instance.StartGame(Initialize);
			Singleton<GrandMenuManager>.Instance.BackCallback = () => this.Back();
			DebugManager.GetInstance();

			AbstractView view = GetCurrentView();
			// Fade-in waits until the current screen reports it has initialized. A null screen
			// skips the wait.
			while (view != null && !view.HasInitialized)
			{
				// 各ｶﾃｺﾞﾘｲﾆｼｬﾗｲｽﾞ待ち
				yield return null;
			}

			Singleton<FadeManager>.Instance.FadeIn(PlayerDetailAnimationDuration);
		}

		private void OnDestroy()
		{
			Uninitialize();
		}

		#endregion


		#region Public methods

		public void OpenUserSearchPopup(UserPlayerData[] userPlayers)
		{
			m_searchPopup.OpenWithPlayers(userPlayers);
		}

		/// <summary>
		/// Subscribed to the search popup's OnClose in Initialize. It forwards the result to
		/// whichever screen is current when the popup closes.
		/// </summary>
		public void OnUserSearchPopupClosed(bool isDecide)
		{
			AbstractView cur = GetCurrentView();

			if (cur != null)
			{
				cur.SceneSearchPopupClosed(isDecide);
			}
		}

		#endregion


		#region Initialization/Finalization methods

		/// <summary>
		/// 各画面のオブジェクトをセットアップします。
		/// </summary>
		private void Initialize()
		{
			m_model = new Model(this);

			// Replaces any serialized controller with one bound to this scene's UIPanel.
			m_playerDetailController = new PlayerDetailController(this.GuiPanel);

			this.IsBackgroundVisible = true;

			// Paired with the unsubscribe in Uninitialize, which OnDestroy calls.
			m_searchPopup.OnClose += OnUserSearchPopupClosed;

			CurrentViewType = m_initialViewType;
		}

		/// <summary>
		/// 使い終わったオブジェクトの後始末をします。
		/// </summary>
		private void Uninitialize()
		{
			m_searchPopup.OnClose -= OnUserSearchPopupClosed;
		}

		#endregion


		#region Virtual Event handlers

		private void Back()
		{
			// 戻るが押されたら、表示している画面で戻る。
			Debug.Log("<color=gray>戻る</color>");

			// Checks run from the topmost layer down: player detail, search popup, level-up popup,
			// item popup. The first open one is closed and the press is consumed.
			if (PlayerDetailController.IsOpened)
			{
				PlayerDetailController.Close();
				return;
			}

			if (m_searchPopup.IsOpened)
			{
				m_searchPopup.Close();
				return;
			}

			if (PlayerLevelupPopup.IsOpened)
			{
				PlayerLevelupPopup.Close();
				return;
			}

			if (ItemPopup.IsOpened)
			{
				ItemPopup.Close();
				return;
			}

			// The current screen gets the press only when no popup is open. If it returns false,
			// the scene goes back to GameStateManager's previous scene.
			AbstractView view = m_views[(int)m_currentViewType];
			if (view != null && view.OnBack()) return;

			GameStateManager gameStateManager = Singleton<GameStateManager>.Instance;
			gameStateManager.GotoScene(gameStateManager.PrevScene);
		}

		#endregion


		#region Private/Protected methods

		public AbstractView GetCurrentView()
		{
			return this.GetView(this.CurrentViewType);
		}

		public AbstractView GetView(ViewType viewType)
		{
			return m_views[(int)viewType];
		}

		/// <summary>
		/// Returns the first screen in m_views order that is a TView, or null when none matches.
		/// </summary>
		public TView GetView<TView>() where TView : AbstractView
		{
			for (int i = 0; i < m_views.Length; i++)
			{
				TView view = m_views[i] as TView;

				if (view != null)
				{
					return view;
				}
			}

			return default(TView);
		}

		private void RefreshViews()
		{
			for (int i = 0; i < m_views.Length; i++)
			{
				GameObject go = m_goViews[i];
				// Screen i is active exactly when the current ViewType cast to int equals i.
				bool isActive = i == (int)CurrentViewType;

				// Computed before SetActive so that only screens whose state flips get Initialize
				// or Uninitialize. A screen that is already active and stays current is left
				// alone.
				bool changed = !(go.activeSelf == isActive);
				go.SetActive(isActive);

				AbstractView view = m_views[i];

				if (view != null && changed)
				{
					if (isActive)
					{
						view.Initialize(m_model);
					}
					else
					{
						view.Uninitialize();
					}
				}
			}
		}

		#endregion
	}
}
