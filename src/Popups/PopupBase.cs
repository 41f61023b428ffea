/*
 * Abstract base for popups whose object carries a BoxCollider used as the tap area. Subclasses
 * implement Open, Close, Decide and Cancel; the base keeps a visibility flag in step with the
 * object's active state, a close event that passes m_isPositiveAnswer, and sizing of the collider
 * to the parent panel. For popups with a UIPlayTween, InitializeTween registers TweenFinished on
 * the tween's finish event and PlayTween plays it forward or in reverse, marking it running. When
 * a reverse play finishes, TweenFinished snaps the scale, position and alpha tweens to their to
 * values and raises the close event.
 */
using System;
using UnityEngine;

namespace Popups
{
	/// <summary>
	/// ポップアップの基底クラスを表します。
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	public abstract class PopupBase : MonoBehaviour
	{
		/// <summary>
		/// タップ域の BoxCollider
		/// </summary>
		private BoxCollider m_tapBoxCollider;

		/// <summary>
		/// 肯定ボタンを押されて終了した場合に true に設定されます。
		/// </summary>
		protected bool m_isPositiveAnswer;
		
		/// <summary>
		/// 表示されているかどうか
		/// </summary>
		private bool m_visible;
		
		/// <summary>
		/// close イベント
		/// </summary>
		private OnCloseHandler m_closed;

		/// <summary>
		/// on close イベント
		/// </summary>
		public event OnCloseHandler OnClose
		{
			add
			{
				// Logs the handler's method name, then adds it to the close delegate.
				Debug.Log("ポップアップ イベントハンドラ登録 OnClose: " + value.Method.Name);
				m_closed += value;
			}
			remove
			{
				Debug.Log("ポップアップ イベントハンドラ削除 OnClose: " + value.Method.Name);
				m_closed -= value;
			}
		}
		
		/// <summary>
		/// ポップアップを開きます。
		/// </summary>
		public abstract bool Open();
		
		/// <summary>
		/// ポップアップを閉じます。
		/// </summary>
		public abstract bool Close();
		
		/// <summary>
		/// ポップアップの決定処理
		/// </summary>
		protected abstract bool Decide();
		
		/// <summary>
		/// ポップアップのキャンセル処理
		/// </summary>
		protected abstract bool Cancel();

		#region Appearance animation

		/// <summary>
		/// ポップアップの開閉アニメーションにかける時間（秒単位）
		/// </summary>
		[Tooltip("ポップアップの開閉アニメーションにかける時間を、秒単位で指定します。")]
		[Range(0.0f, 5.0f)]
		[SerializeField]
		private float m_appearAnimationDuration = 0.5f;

		#endregion

		/// <summary>
		/// 開閉アニメーションの Tween
		/// </summary>
		[SerializeField]
		[Header("Tween")]
		private UIPlayTween m_playTween;
		/// <summary>
		/// Kept so ReleaseTween can remove exactly the delegate it registered.
		/// </summary>
		[SerializeField]
		private EventDelegate m_tweenEvent;
		/// <summary>
		/// Mirrored to the collider: while true the collider is not a trigger.
		/// </summary>
		[SerializeField]
		private bool m_tweenRunning;

		/// <summary>
		/// The collider RequireComponent adds, looked up once.
		/// </summary>
		public BoxCollider BoxCollider
		{
			get
			{
				if (m_tapBoxCollider == null)
				{
					m_tapBoxCollider = GetComponent<BoxCollider>();
				}
				return m_tapBoxCollider;
			}
		}

		#region template property

		/// <summary>
		/// 肯定ボタンを押されて終了した場合に true。
		/// </summary>
		public bool IsPositiveAnswer
		{
			get { return m_isPositiveAnswer; }
		}

		/// <summary>
		/// ポップアップの開閉アニメーションにかける時間（秒単位）。
		/// </summary>
		public float AppearAnimationDuration
		{
			get { return m_appearAnimationDuration; }
			set { m_appearAnimationDuration = value; }
		}

		#endregion

		#region method

		/// <summary>
		/// タップ域を親パネルの表示サイズに合わせます。
		/// </summary>
		protected void FitToScreenSize()
		{
			// Needs a parent with a UIPanel; the collider takes the panel's view width and height,
			// with zero depth.
			var parent = gameObject.transform.parent.GetComponent <UIPanel>();
			BoxCollider.size = new Vector3(parent.GetViewSize().x, parent.GetViewSize().y, 0);
		}

		/// <summary>
		/// ポップアップの表示／非表示を設定します。
		/// </summary>
		/// <param name="visible">表示するなら true、それ以外なら false。</param>
		protected void SetVisible(bool visible)
		{
			// Calls SetActive only when the requested state differs from the tracked one; Awake
			// seeds the flag from activeSelf.
			if (m_visible != visible)
			{
				gameObject.SetActive(visible);
				m_visible = visible;
			}
		}
		
		/// <summary>
		/// Closeイベントを発生させます
		/// </summary>
		protected virtual void OnClosed()
		{
			Debug.Log("OnClosed: " + m_closed);
			if (m_closed != null)
			{
				// Every handler receives whether the popup ended with a positive answer.
				m_closed(m_isPositiveAnswer);
			}
		}

		protected virtual void Awake()
		{
			m_visible = gameObject.activeSelf;
		}

		#endregion

		public virtual bool IsOpened
		{
			get
			{
				// Reads the object's active state directly, not the tracked m_visible flag.
				return gameObject.activeSelf;
			}
		}

		#region Tween

		protected UIPlayTween Tween
		{
			get
			{
				if (m_playTween == null) { m_playTween = GetComponent<UIPlayTween>(); }
				return m_playTween;
			}
		}

		protected bool IsTweenEnabled
		{
			// True whenever a UIPlayTween is found; the setter ignores its value.
			get { bool result = (Tween != null); Debug.Log ("IsTweenEnabled: " + result); return result; }
			set { return; }
		}

		/// <summary>
		/// Tween の終了イベントが登録済みかどうか
		/// </summary>
		protected bool IsTweenInitialized
		{
			get{ return m_tweenEvent != null; }
		}

		/// <summary>
		/// Tween 再生中かどうか
		/// </summary>
		public bool IsTweenRunning
		{
			get { Debug.Log ("IsTweenRunning: " + m_tweenRunning); return m_tweenRunning; }
			// Stores the flag and sets the collider's isTrigger to its opposite.
			set { m_tweenRunning = value; this.BoxCollider.isTrigger = !value; }
		}

		/// <summary>
		/// Tween の終了イベントを登録します。
		/// </summary>
		protected void InitializeTween()
		{
			if (! IsTweenEnabled) { return; }

			// Removing any earlier delegate first keeps TweenFinished from being registered twice.
			ReleaseTween();
			// The delegate finds TweenFinished by name, so renaming that method breaks the
			// callback.
			m_tweenEvent = new EventDelegate (this, "TweenFinished");
			EventDelegate.Add (Tween.onFinished, m_tweenEvent);
		}

		/// <summary>
		/// Tween の終了イベントを解除します。
		/// </summary>
		protected void ReleaseTween()
		{
			if (! IsTweenEnabled) { return; }
			if (m_tweenEvent != null) {
				EventDelegate.Remove(Tween.onFinished, m_tweenEvent);
				m_tweenEvent = null;
			}
		}

		/// <summary>
		/// Tween を再生します。
		/// </summary>
		/// <param name="reverse">逆再生するなら true</param>
		protected bool PlayTween(bool reverse)
		{
			if (! IsTweenEnabled) { return false; }
			UIPlayTween tween = Tween;
			if (reverse) {
				tween.playDirection = AnimationOrTween.Direction.Reverse;
			} else {
				tween.playDirection = AnimationOrTween.Direction.Forward;
			}
			tween.Play (true);
			// Marked running at once; TweenFinished clears the flag.
			IsTweenRunning = true;
			return true;
		}

		/// <summary>
		/// 表示アニメーション終了時に呼ばれる。
		/// </summary>
		public void TweenFinished()
		{
			if (! IsTweenEnabled) { return; }
			
			Debug.Log("PlayTweenFinished()");
			IsTweenRunning = false;

			// Only a finished reverse play snaps the tweens and raises the close event; a forward
			// finish only clears the running flag. Only active tweens are found here.
			if (Tween.playDirection == AnimationOrTween.Direction.Reverse) {
				UITweener[] tweens = GetComponentsInChildren<UITweener>();
				foreach (var tw in tweens) {
					if (tw is TweenScale) {
						TweenScale ts = tw as TweenScale;
						ts.cachedTransform.localScale = ts.to;
					} else if (tw is TweenPosition) {
						TweenPosition tp = tw as TweenPosition;
						tp.cachedTransform.localPosition = tp.to;
					} else if (tw is TweenAlpha) {
						TweenAlpha ta = tw as TweenAlpha;
						ta.cachedRect.alpha = ta.to;
					}
				}

				// Closeしたあとにコールバックにいく
				OnClosed();
			}
		}

		#endregion

	}
}
