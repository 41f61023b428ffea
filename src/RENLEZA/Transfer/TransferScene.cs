/*
 * Runs the player transfer screen. It waits for scene loading and StartGame before building the
 * Model and the main view, then fades in and starts the view's entry animation. The search popup's
 * close is forwarded to the view, and a positive close of the confirm popup calls Model.Transfer;
 * both handlers are unhooked when the object is destroyed. The grand menu's back action closes an
 * open popup first and leaves for the previous scene only when none is open.
 */
using System.Collections;
using UnityEngine;
using Network;

namespace RENLEZA.Transfer
{
    /// <summary>
    /// 選手移籍シーン
    /// </summary>
    public class TransferScene : MonoBehaviour
    {
        /// <summary>
        /// Null until Initialize runs, so the Model property returns null before then.
        /// </summary>
        private Model m_model;

        [SerializeField, Header("★ シーンのパラメータ")]
        [Tooltip("【必須】画面全体の UIPanel を指定します。")]
        private UIPanel m_panel;

        [SerializeField, Tooltip("【必須】メイン画面を指定します。")]
        private MainView m_view;

        [SerializeField, Header("★ ポップアップ"), Tooltip("【必須】移籍確認ポップアップを指定します。")]
        private ConfirmPopup m_confirmPopup;

        [SerializeField, Tooltip("【必須】選手検索ポップアップを指定します。")]
        private SearchPopupGroup m_searchPopup;

        public Model Model { get { return m_model; } }

        public UIPanel Panel { get { return m_panel; } }

        public ConfirmPopup ConfirmPopup { get { return m_confirmPopup; } }

        IEnumerator Start()
        {
            // The screen is hidden at once (duration 0) and stays hidden until Initialize fades it
            // in.
            Singleton<FadeManager>.Instance.FadeOut(0f, null, false, true);

            while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
                yield return null;

            Singleton<GameStateManager>.Instance.StartGame(() =>
            {
                StartCoroutine(Initialize());
            }, false, false);

            // Routes the grand menu's back action to Back.
            Singleton<GrandMenuManager>.Instance.BackCallback = () => Back();

            DebugManager.GetInstance();
        }

        void OnDestroy()
        {
            m_searchPopup.OnClose -= OnUserSearchPopupClosed;
            m_confirmPopup.OnClose -= OnConfirmPopupClosed;
        }

        IEnumerator Initialize()
        {
            m_model = new Model(this);

            m_searchPopup.OnClose += OnUserSearchPopupClosed;
            m_confirmPopup.OnClose += OnConfirmPopupClosed;

            m_view.Initialize(m_model);

            // The fade-in waits until the view reports it has finished initializing.
            while (!m_view.HasInitialized)
                yield return null;

            Singleton<FadeManager>.Instance.FadeIn(0.5f, () =>
            {
                // フェード中にシーンを抜けていることがある
                if (m_view != null)
                    m_view.RunBeginUIAnimation();
            }, false, true);
        }

        public void OpenUserSearchPopup(UserPlayerData[] userPlayers)
        {
            m_searchPopup.OpenWithPlayers(userPlayers);
        }

        void OnUserSearchPopupClosed(bool isDecide)
        {
            m_view.SceneUserSearchPopupClosed(isDecide);
        }

        void OnConfirmPopupClosed(bool isPositive)
        {
            if (isPositive)
            {
                m_model.Transfer();
            }
        }

        /// <summary>
        /// 開いているポップアップを閉じ、無ければ前のシーンへ戻る
        /// </summary>
        void Back()
        {
            // Popups are closed one per back press, search first, then confirm.
            if (m_searchPopup.IsOpened)
            {
                m_searchPopup.Close();
                return;
            }
            if (m_confirmPopup.IsOpened)
            {
                m_confirmPopup.Close();
                return;
            }

            // The view is released before the scene change.
            m_view.Uninitialize();

            var gameState = Singleton<GameStateManager>.Instance;
            gameState.GotoScene(gameState.PrevScene);
        }
    }
}
