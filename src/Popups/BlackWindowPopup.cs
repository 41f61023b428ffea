/*
 * Drives a popup through open and close animations with a small state machine: Open and Close
 * check the current step, set Opening or Closing, play the child UIPlayTween forward or backward,
 * and raise the matching start event. When the tween reports it has finished, OnTweenFinished
 * moves to Opened or Closed, hides the object after closing, and raises the end event. Without a
 * tween both transitions complete inside the same call. Subclasses can override the On... methods,
 * Open and Close to add behavior.
 */
using UnityEngine;
using Utility = Network.Utility;

namespace Popups {
	/// <summary>
	/// 暗くなってるポップアップのベースにするためのクラス
	/// </summary>
	/// <remarks>
	/// アニメーションが終了すると <see cref="BlackWindowPopup.OnTweenFinished"/> が呼び出されます。
	/// </remarks>
	public class BlackWindowPopup : MonoBehaviour
	{
		/// <summary>
		/// 状態
		/// </summary>
		private enum Step
		{
			/// <summary>
			/// 未設定
			/// </summary>
			None,
			/// <summary>
			/// 開いています
			/// </summary>
			Opening,
			/// <summary>
			/// 開いた後
			/// </summary>
			Opened,
			/// <summary>
			/// 閉じています
			/// </summary>
			Closing,
			/// <summary>
			/// 閉じた後
			/// </summary>
			Closed,
		}

		/// <summary>
		/// 現在の状態を取得、設定します
		/// </summary>
		[SerializeField]
		[Header("BlackWindowPopup")]
		Step m_step = Step.None;

		/// <summary>
		/// アニメーション制御できるコンポーネントを取得、設定します
		/// </summary>
		private UIPlayTween m_playTween = null;

		/// <summary>
		/// <see cref="BlackWindowPopup.m_playTween" /> にアニメーション制御できるコンポーネントを取得しているかどうか
		/// </summary>
		private bool m_playTweenCached = false;

		/// <summary>
		/// アニメーション制御できるコンポーネントを取得、設定します
		/// </summary>
		public UIPlayTween Tween
		{
			get
			{
				// The lookup runs once: the flag is set even when nothing is found, so the warning
				// is logged once and the finish handler is added to onFinished only once rather
				// than on every access.
				if (!this.m_playTweenCached)
				{
					this.m_playTween = Utility.GetComponentInChildren<UIPlayTween>(this, true);
					if (this.m_playTween != null)
					{
						// The method name is taken from a delegate, so the binding follows any
						// rename of OnTweenFinished.
						EventDelegate endAnimationDelegate = new EventDelegate(this, new System.Action(this.OnTweenFinished).Method.Name);
						EventDelegate.Add(this.m_playTween.onFinished, endAnimationDelegate);
					}
					else
					{
						Debug.LogWarning("<color=yellow>UIPlayTween not found.</color> '" + this + "'");
					}
					this.m_playTweenCached = true;
				}
				return this.m_playTween;
			}
		}

		/// <summary>
		/// アニメーションが進行中かどうかを取得します
		/// </summary>
		public bool IsAnimating
		{
			get;
			private set;
		}

		/// <summary>
		/// ポップアップが開いているかどうかを取得します
		/// </summary>
		public bool IsOpened
		{
			get
			{
				return this.m_step == Step.Opened;
			}
		}

		/// <summary>
		/// アニメーションが終了した瞬間に呼び出されるデリゲートを呼び出します
		/// </summary>
		public void OnTweenFinished()
		{
			// Finish callbacks that arrive while no Open or Close is in progress are ignored, so a
			// tween that ends on its own does not change the step.
			if (!this.IsAnimating)
			{
				return;
			}
			this.IsAnimating = false;

			if (this.m_step == Step.Closing)
			{
				// The object is hidden before the step becomes Closed and the Closed event fires,
				// so handlers see it inactive.
				this.gameObject.SetActive(false);
				this.m_step = Step.Closed;
				this.OnClosed();
				Debug.Log("ポップアップアニメーション完了 (Close): '" + this + "'");
			}
			else if (this.m_step == Step.Opening)
			{
				this.m_step = Step.Opened;
				this.OnOpened();
				Debug.Log("ポップアップアニメーション完了 (Open): '" + this + "'");
			}
			else
			{
				Debug.Log("<color=yellow>unknwon step value (" + this.m_step + ")</color> '" + this + "'");
			}
		}

		/// <summary>
		/// ポップアップを開き始めるときに移動するときに呼ばれるメソッドです。
		/// </summary>
		protected virtual void OnOpening()
		{
			if (this.Opening != null)
			{
				this.Opening(this);
			}
		}

		/// <summary>
		/// ポップアップを開いた状態のときに移動しきった後に呼ばれるメソッドです。
		/// </summary>
		protected virtual void OnOpened()
		{
			if (this.Opened != null)
			{
				this.Opened(this);
			}
		}

		/// <summary>
		/// ポップアップを閉じ始めるときに移動するときに呼ばれるメソッドです。
		/// </summary>
		protected virtual void OnClosing()
		{
			if (this.Closing != null)
			{
				this.Closing(this);
			}
		}

		/// <summary>
		/// ポップアップを閉じた状態のときに移動しきった後に呼ばれるメソッドです。
		/// </summary>
		protected virtual void OnClosed()
		{
			if (this.Closed != null)
			{
				this.Closed(this);
			}
		}

		/// <summary>
		/// ポップアップを開く動作を開始させます
		/// </summary>
		/// <returns>
		/// 何かしらの理由で何もしなかった場合は偽。開く動作を開始させた場合は真
		/// </returns>
		public virtual bool Open()
		{
			// Open proceeds only when the popup is not Opened and no animation runs, which in
			// practice means from None or Closed.
			if (this.IsOpened)
			{
				Debug.Log("<color=yellow>Open: already opens.</color> '" + this + "'");
				return false;
			}
			if (this.IsAnimating)
			{
				Debug.Log("<color=yellow>Open: it is animating.</color> '" + this + "'");
				return false;
			}
			Debug.Log("<color=gray>Open</color> '" + this + "'");
			// Step and IsAnimating are set before the tween plays so that any finish callback,
			// even an immediate one, passes the guard in OnTweenFinished; the object is activated
			// first so the popup and its tween can run.
			this.m_step = Step.Opening;
			this.gameObject.SetActive(true);
			this.IsAnimating = true;
			if (this.Tween != null)
			{
				this.Tween.Play(true);
			}
			// The Opening event fires after the tween starts; without a tween the popup finishes
			// right after, so Opening still comes before Opened.
			this.OnOpening();
			if (this.Tween == null)
			{
				this.OnTweenFinished();
			}
			return true;
		}

		/// <summary>
		/// ポップアップを閉じる動作を始めるメソッド
		/// </summary>
		/// <returns>
		/// 何かしらの理由で何もしなかった場合は偽。閉じる動作を開始させた場合は真
		/// </returns>
		public virtual bool Close()
		{
			// Closing needs the Opened step with no animation running; the rest mirrors Open, with
			// the tween played in reverse.
			if (!this.IsOpened)
			{
				Debug.Log("<color=yellow>Close: not opened.</color> '" + this + "'");
				return false;
			}
			if (this.IsAnimating)
			{
				Debug.Log("<color=yellow>Close: it is animating.</color> '" + this + "'");
				return false;
			}

			Debug.Log("<color=gray>Close</color> '" + this + "'");
			this.m_step = Step.Closing;
			this.gameObject.SetActive(true);
			this.IsAnimating = true;
			if (this.Tween != null)
			{
				this.Tween.Play(false);
			}
			this.OnClosing();
			if (this.Tween == null)
			{
				this.OnTweenFinished();
			}
			return true;
        }

        public delegate void OpeningEventHandler(BlackWindowPopup popup);

        public delegate void OpenedEventHandler(BlackWindowPopup popup);

        public delegate void ClosingEventHandler(BlackWindowPopup popup);

        public delegate void ClosedEventHandler(BlackWindowPopup popup);

        /// <summary>
        /// ポップアップを開く動作を開始した瞬間に発火するイベント。
        /// <see cref="BlackWindowPopup.Open"/> が開く動作を開始させたとき。
        /// </summary>
        public event OpeningEventHandler Opening;

        /// <summary>
        /// ポップアップを開いた状態になり移動が収まった瞬間に発火するイベント
        /// </summary>
        public event OpenedEventHandler Opened;

        /// <summary>
        /// ポップアップを閉じる動作を開始した瞬間に発火するイベント。
        /// <see cref="BlackWindowPopup.Close"/> が閉じる動作を開始させたとき。
        /// </summary>
        public event ClosingEventHandler Closing;

        /// <summary>
        /// ポップアップを閉じた状態になり移動が収まった瞬間に発火するイベント
        /// </summary>
        public event ClosedEventHandler Closed;
	}
}
