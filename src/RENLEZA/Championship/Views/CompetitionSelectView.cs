/*
 * Drives the competition selection screen as a coroutine-based view. Awake hides the list, caches
 * the tween and panel width, and sets m_finishAwake, which InternalInitialize waits for before it
 * asks Scene for the competition list. Depending on the result, it shows the pooled list, skips
 * straight to the competition top for the first competition, or shows a not-open popup. A
 * selection runs as one coroutine at a time that selects, fetches the detail, checks the rules and
 * changes view, and m_freeze blocks selection while initialize or uninitialize runs.
 */
using UnityEngine;
using System.Collections;
using RENLEZA.Championship.Competitions;

namespace RENLEZA.Championship.Views
{
	public sealed class CompetitionSelectView : AbstractView
	{
		TweenPosition		m_tweenPosition;
		/// <summary>
		/// Awake clears this, so the first appearance does not slide. It is switched on once the
		/// list has been shown, after which uninitialize slides the view out to the left.
		/// </summary>
		bool				m_tweenOnAppear	= true;
		float				m_panelWidth;

		//リスト
		[SerializeField]
		private GameObject m_listObject;				//!< リストのオブジェクト
		[SerializeField]
		private CListPoolCreator mListPool;				//!< リストプールクリエイタ

		bool m_freeze;

		bool m_finishAwake;
		//=============================================================================
		/**
		 * Gets the get list on initialize.
		 */
		public bool	GetListOnInitialize
		{
			get { return m_getListOnInitialize; }
			set { m_getListOnInitialize = value; }
		}
		//! 初期化時に一覧を取得するかどうか
		[SerializeField]
		private bool m_getListOnInitialize = false;

		/// <summary>
		/// Running selection coroutine, kept so that a new selection can stop it; the routines set
		/// it back to null when they end.
		/// </summary>
		IEnumerator	m_selectCompetitionRoutine;


		//=============================================================================
		// Override
		//=============================================================================

		/**
		 * Awake this instance.
		 */
		protected override void Awake()
		{
			base.Awake();

			// リストを見えなくする
			m_listObject.SetActive( false );

			m_tweenOnAppear = false;

			m_tweenPosition	= GetComponent<TweenPosition>();

			// Panel width is the slide distance of the enter and exit tweens.
			m_panelWidth	= Panel.GetViewSize().x;

			// ドラッグ抑止
			mListPool.ScrollView.SetDragAmount( 0.0f , 0.0f , true );

			// ツイーン位置設定
			if( m_tweenOnAppear )
			{
				SetTweenPosition( Vector3.zero		, Vector3.right * m_panelWidth );
			}

			m_finishAwake = true;
		}


		/**
		 * Initializes the initialize.
		 * @return	The initialize.
		 */
		protected sealed override IEnumerator	InternalInitialize()
		{
			// フリーズ。
			m_freeze = true;


			//-------
			// 待つ。
			while( m_finishAwake == false )
			{
				yield return null;
			}


			if( m_tweenOnAppear )
			{
				// Slides in from where the last tween ended to the origin.
				SetTweenPosition( m_tweenPosition.to	, Vector3.zero );
			}


			//
			Scene.MarqueeVisible	= false;


			//----------------------
			// 大会リストを取得する。
			Scene.CommunicateToGetList( Scene.CallbackGetListSucceeded );

			// Scene.Competitions is read only after the list request has ended.
			while( Scene.IsCommunicating )
			{
				yield return null;
			}

			// Clears the request flag that CompetitionTop sets when it returns here.
			GetListOnInitialize	= false;


			//
			Competitions.CompetitionInfo[]	competitions = Scene.Competitions;


			//
			float fadeDuration = 0.5f;


			//----------------
			// 大会が取れたら。
			if( 0 < competitions.Length )
			{
				// 大会リストを表示したら。
				if( Scene.IsShowCompetitionList == true )
				{
					//リストのオブジェクト表示
					m_listObject.SetActive( true );

					//リスト初期データ作成
					mListPool.initTableView( new ArrayList( Scene.Competitions ) );

					//リスト初期化終了待機
					while( mListPool.IsFinishedRefresh == false )
					{
						// Waits for the pool to finish building before fading in and showing the
						// list.
						yield return null;
					}

					//黒幕がかかっていたらフェードイン。
					if( FadeInIfBlackOut( fadeDuration ) )
					{
						// 行きのフェードを待つ。
						yield return new WaitForSeconds( fadeDuration );
					}


					// リストを表示する。
					m_listObject.SetActive( true );


					// ツイーン開始。
					if( m_tweenOnAppear )
					{
						RunTweenPosition();

						// ツイーンを待つ。
						while( m_tweenPosition.enabled == false )
						{
							yield return null;
						}
					}
				}
				//------------------
				// 表示しないなら。
				else
				{
					// With the list not shown, the first competition is opened directly.
					// FinishInitialize runs first, and the coroutine ends once the top view has
					// been requested.
					Debug.Log( "<color=gray>大会がひとつしかないので、大会選択をスキップ</color>" );

					// 初期化完了。
					FinishInitialize();

					// 大会ＴＯＰへ。
					CompetitionInfo competition = Scene.Competitions[0];

					yield return StartCoroutine( GoToCompetitionTop( competition.OpenNumber ) );

					yield break;
				}

				// Turned on only after the first list display, so later exits and re-entries
				// slide.
				m_tweenOnAppear = true;


				// 初期化完了。
				FinishInitialize();
			}
			//------------------
			// 大会がなければ。
			else
			{
				//
				Scene.ShowNotOpenPopup();


				//黒幕がかかっていたらフェードイン。
				if( FadeInIfBlackOut( fadeDuration ) )
				{
					// 行きのフェードを待つ。
					yield return new WaitForSeconds( fadeDuration );
				}

				// With no competitions, the popup is shown and the coroutine ends without calling
				// FinishInitialize.
				yield break;
			}


			// フリーズ解除。
			m_freeze = false;
		}


		/**
		 *
		 */
		protected override IEnumerator	InternalUninitialize()
		{
			m_freeze = true;

			if( m_tweenOnAppear )
			{
				SetTweenPosition( Vector3.zero , Vector3.left * m_panelWidth );

				RunTweenPosition();

				while( m_tweenPosition.enabled )
				{
					yield return null;
				}
			}


			// リストを見えなくする
			m_listObject.SetActive( false );


			FinishUninitialize();

			m_freeze = false;
		}


		//------------------
		// 戻り操作がされたら。
		public override bool OnBack()
		{
			return false;
		}


		//
		public void	SelectCompetition( int openNumber )
		{
			// Taps are ignored while initialize or uninitialize is running.
			if( m_freeze )	{	return;	}


			//
			if( m_selectCompetitionRoutine != null )
			{
				// Only one selection runs at a time; a newer tap replaces an unfinished one.
				StopCoroutine( m_selectCompetitionRoutine );
			}

			m_selectCompetitionRoutine	= SelectCompetition_Internal( openNumber );

			StartCoroutine( m_selectCompetitionRoutine );
		}


		IEnumerator	SelectCompetition_Internal( int openNumber )
		{
			// 大会を選択して。ルールに従っていなければ。
			if( false == Scene.SelectCompetition( openNumber ) )
			{
				m_selectCompetitionRoutine	= null;

				yield break;
			}



			CompetitionInfo competition = Scene.GetCompetition( openNumber );

			Scene.CommunicateToGetDetail( openNumber );

			while( Scene.IsCommunicating )
			{
				yield return null;
			}


			// The rules are checked again after the detail arrives; failing them keeps this view.
			if( Scene.IsFollowingInRules( competition ) == false )
			{
				m_selectCompetitionRoutine	= null;

				yield break;
			}


			ChampionshipScene.GetDetailOnTopView	= false;

			// 大会ＴＯＰへ。
			Scene.ChangeView( ViewType.CompetitionTop );

			m_selectCompetitionRoutine	= null;
		}


		/**
		 * 大会トップへ向かう。
		 * @param	openNumber	大会ＩＤ。
		 */
		IEnumerator	GoToCompetitionTop( int openNumber )
		{
			// Same sequence as SelectCompetition_Internal, but with no rules check after the
			// detail fetch.
			if( false == Scene.SelectCompetition( openNumber ) )
			{
				m_selectCompetitionRoutine	= null;

				yield break;
			}



			CompetitionInfo competition = Scene.GetCompetition( openNumber );

			Scene.CommunicateToGetDetail( openNumber );

			while( Scene.IsCommunicating )
			{
				yield return null;
			}


			ChampionshipScene.GetDetailOnTopView	= false;

			// 大会ＴＯＰへ。
			Scene.ChangeView( ViewType.CompetitionTop );

			m_selectCompetitionRoutine	= null;
		}



		//=============================================================================
		// 内部
		//=============================================================================

		/**
		 * ツイーン位置を設定する。
		 * @param	from	はじめ。
		 * @param	to		おわり。
		 */
		void SetTweenPosition( Vector3 from , Vector3 to )
		{
			// Does nothing when the object has no TweenPosition.
			if( m_tweenPosition == null )	{	return;	}

			// Disabled and reset before it is re-aimed, so the old tween stops. The object is then
			// moved to the start point so it does not jump when the tween runs.
			m_tweenPosition.enabled = false;

			m_tweenPosition.ResetToBeginning();
			m_tweenPosition.@from	= from;
			m_tweenPosition.to		= to;

			m_tweenPosition.gameObject.transform.localPosition	= from;
		}


		/**
		 * ツイーンを始める。
		 */
		void RunTweenPosition()
		{
			if( m_tweenPosition == null )	{	return;	}

			m_tweenPosition.enabled = true;
		}
	}
}
