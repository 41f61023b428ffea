/*
 * Base for championship views. View's OnInitialize and OnUninitialize start the subclass
 * coroutines, and subclasses must call FinishInitialize and FinishUninitialize when those
 * coroutines are done. ChampionshipScene waits for IsUninitializing to clear before it deactivates
 * the view, so an InternalUninitialize override must reach FinishUninitialize.
 */
using System.Collections;
using UnityEngine;

namespace RENLEZA.Championship.Views
{
	/// <summary>
	/// 大会画面上のビューの基底クラス。
	/// 初期化と初期化解放はコルーチン（InternalInitialize / InternalUninitialize）で行い、
	/// 終わったところで FinishInitialize / FinishUninitialize を呼ぶ。
	/// </summary>
	public abstract class AbstractView : View
	{
		[SerializeField]
		private UIPanel m_panel;

		private ChampionshipScene	m_scene;
		private PlayOffScene		m_sceneState;

		/// <summary>このビューを持つシーン</summary>
		public ChampionshipScene Scene
		{
			get
			{
				// Found among the parents on first use and cached. A null result is looked up
				// again on the next access.
				if (m_scene == null)
				{
					m_scene = GetComponentInParent<ChampionshipScene>();
				}
				return m_scene;
			}
		}

		/// <summary>大会の進行（シーンの下のプレイオフ画面）</summary>
		public PlayOffScene SceneState
		{
			get
			{
				if (m_sceneState == null)
				{
					// Looked up under the scene on first access and cached. A null result is
					// looked up again next time.
					m_sceneState = Network.Utility.GetComponentInChildren<PlayOffScene>(Scene, true);
				}
				return m_sceneState;
			}
		}

		/// <summary>ビューのパネル</summary>
		public UIPanel Panel
		{
			get { return m_panel; }
		}

		/// <summary>初期化解放の途中か</summary>
		public bool IsUninitializing { get; private set; }

		protected virtual void Awake()
		{
			// Falls back to a UIPanel on the same object when none is assigned.
			if (m_panel == null)
			{
				m_panel = GetComponent<UIPanel>();
			}
		}

		/// <summary>戻る操作。扱ったら true。</summary>
		public abstract bool OnBack();

		protected override void OnInitialize()
		{
			StartCoroutine(InternalInitialize());
		}

		protected override void OnUninitialize()
		{
			// Set before the coroutine starts, so the scene's wait loop sees it at once, even
			// though the default coroutine clears it right away.
			IsUninitializing = true;
			StartCoroutine(InternalUninitialize());
		}

		protected abstract IEnumerator InternalInitialize();

		protected virtual IEnumerator InternalUninitialize()
		{
			FinishUninitialize();
			yield break;
		}

		/// <summary>初期化が終わった</summary>
		protected void FinishInitialize()
		{
			HasInitialized = true;
		}

		/// <summary>初期化解放が終わった</summary>
		protected void FinishUninitialize()
		{
			IsUninitializing = false;
		}

		/// <summary>画面が黒く覆われていればフェードインを始めて true を返す</summary>
		protected bool FadeInIfBlackOut(float duration)
		{
			FadeManager fade = Singleton<FadeManager>.Instance;
			// Any alpha above 0 counts as covered. At 0 nothing is started and false is returned.
			if (fade.mFadeSprite.alpha <= 0f)
			{
				return false;
			}
			fade.FadeIn(duration);
			return true;
		}
	}
}
