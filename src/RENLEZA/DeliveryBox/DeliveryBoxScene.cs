/*
 * Runs the delivery box scene's startup and exit. Start sends a named analytics event and calls
 * FadeOut at once, then waits until the game state manager reports that the scene has finished
 * loading. It then calls StartGame, and Initialize runs only from that callback. Initialize builds
 * the Model, hands it to the main view, waits for the view to finish its own setup, then fades in
 * and starts the view's opening animation. The grand menu's back callback goes to Back, which
 * uninitializes the view and returns to the previous scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RENLEZA.DeliveryBox;

namespace RENLEZA.DeliveryBox
{
	/// <summary>
	/// RENLEZA SceneDeliveryBox
	/// </summary>
	public class DeliveryBoxScene : MonoBehaviour
	{
		Model m_model;

		[SerializeField, Header("★ シーンのパラメータ")]
		private bool m_initialized;

		[SerializeField, Tooltip("【必須】\"GUI\" レイヤーのルートオブジェクトを指定します。")]
		private UIRoot m_guiRoot;

		[Tooltip("【必須】\"FrontGUI\" レイヤーのルートオブジェクトを指定します。")]
		[SerializeField]
		private UIRoot m_frontGuiRoot;

		[SerializeField, Tooltip("【必須】メイン画面のオブジェクトを指定します。")]
		private MainView m_view;


		//----------------------------------------------------------------
		// public properties 
		//----------------------------------------------------------------

		public static ViewType InitialViewType { get; set; }

		public static TabType InitialTabType { get; set; }

		public Model Model { get { return m_model; } }

		/// <summary>
		/// Becomes true only at the end of Initialize, after View.HasInitialized has turned true.
		/// </summary>
		public bool HasInitialized { get { return m_initialized; } private set { m_initialized = value; } }

		public UIRoot GuiRoot { get { return m_guiRoot; } }

		public UIRoot FrontGuiRoot { get { return m_frontGuiRoot; } }

		public MainView View { get { return m_view; } }

		//----------------------------------------------------------------
		// component events
		//----------------------------------------------------------------
		IEnumerator Start()
		{
			SwrveComponent.Instance.SDK.NamedEvent("gift_box.view");

			Singleton<FadeManager>.Instance.FadeOut(0f, null, false, true);

			while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
				yield return null;

			// Initialize starts only inside this callback, so Model stays null until StartGame
			// calls back.
			Singleton<GameStateManager>.Instance.StartGame(() =>
			{
				StartCoroutine(Initialize());
			}, false, false);

			Singleton<GrandMenuManager>.Instance.BackCallback = () => Back();

			DebugManager.GetInstance();
		}

		//----------------------------------------------------------
		// initialize
		//----------------------------------------------------------
		IEnumerator Initialize()
		{
			m_model = new Model(this);

			View.Initialize(Model);

			while (!View.HasInitialized)
				yield return null;

			HasInitialized = true;

			Singleton<FadeManager>.Instance.FadeIn(0.5f, () =>
			{
				var view = View;
				// The view is checked again because this callback runs only after the 0.5 second
				// fade, and the object may have been destroyed by then.
				if (view != null)
					view.RunBeginUIAnimation();
			}, false, true);
		}

		void Back()
		{
			View.Uninitialize();

			var gameState = Singleton<GameStateManager>.Instance;
			gameState.GotoScene(gameState.PrevScene);
		}
	}
}
