/*
 * Top view of one competition. Initializing activates SceneState, waits for its play-off setup,
 * shows the marquee and fades in. A back press goes to SceneState first; if SceneState doesn't
 * take it, the view returns to the competition list, or reports false when the list is not shown.
 */
using UnityEngine;
using System.Collections;
using RENLEZA.Championship.Competitions;

namespace RENLEZA.Championship.Views
{
	/**
	 * 大会ＴＯＰビュー。
	 */
	public sealed class CompetitionTop : AbstractView
	{
		/**
		 * Initializes the initialize.
		 * @return	The initialize.
		 */
		protected override IEnumerator	InternalInitialize()
		{
			//-------------------
			// プレイオフを始める。
			SceneState.gameObject.SetActive( true );

			yield return StartCoroutine( SceneState.InitPlayOffScene() );

			//マーキー表示
			Scene.MarqueeVisible	= true;

			//
			float fadeDuration = 0.5f;


			//黒幕がかかっていたらフェードイン。
			if( FadeInIfBlackOut( fadeDuration ) )
			{
				// 行きのフェードを待つ。
				yield return new WaitForSeconds( fadeDuration );
			}

			// 初期化完了。
			FinishInitialize();
		}


		//------------------
		// 戻り操作がされたら。
		public override bool OnBack()
		{
			// 凹んでなかったら。
			if( SceneState.OnBack() == false )
			{
				// リストを表示しないなら。
				if( Scene.IsShowCompetitionList == false )
				{
					Debug.Log( "<color=gray>大会がひとつしかないので、大会選択をスキップ</color>" );

					return false;
				}


				// 大会リストの取得フラグを立てる。
				CompetitionSelectView selectView = Scene.GetComponentInChildren<CompetitionSelectView>();

				if( selectView != null )
				{
					selectView.GetListOnInitialize	= true;
				}


				// 大会選択画面へ。
				Scene.ChangeView( ViewType.CompetitionSelect );

				return true;
			}

			return true;
		}
	}
}
