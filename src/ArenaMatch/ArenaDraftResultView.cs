/*
 * Shows the list of targets obtained in a reveal and opens a player detail panel when an entry is
 * chosen. Setup gives DraftResultList the targets, the detail callback and a back callback, then
 * opens it with the first arena gacha's name_key. Choosing an entry copies the player into a
 * UserPlayerData at the target's level and starts PlayerDetail.Init. It then slides the panel in
 * with a TweenPosition. Back closes an open detail panel and returns to the list, or else returns
 * to the draft view.
 */
using Constant;
using DataBase;
using Network;
using ArenaGachaData = Network.GachaData;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ship;
using UnityEngine;

namespace ArenaMatch
{
	/// <summary>結果画面</summary>
	public class ArenaDraftResultView : ArenaViewBase
	{
		public List<UserGetTargetData> UserGetTargets {		get { return this.scene.UserGetTargets ?? new List<UserGetTargetData>(); }	}
		ArenaGachaData ArenaGacha { get { return this.scene.CurrentEventData.arena_gachas.First() ?? new ArenaGachaData(); } }
		
		[SerializeField] DraftResultList result;
		
		//プレイヤー詳細アニメーション用
		[SerializeField] UIPanel panel;
		[SerializeField] GameObject listParent;
		[SerializeField] GameObject background;
		[SerializeField] GameObject detailPrefab;
		[SerializeField] PlayerDetail detail;
		TweenPosition detailTween;

		[SerializeField] Camera SourceCamera;

		public override IEnumerator Setup()
		{
			GrandMenuManager.Instance.SetAllActive(false);
			if (this.detail != null) this.detail.gameObject.SetActive(false);
			result.SetupData(UserGetTargets, ShowPlayerDatail, ()=>{
				this.Back();
			});

			yield return 0;
			result.Open(ArenaGacha.name_key);

			yield return 0;
		}

		/// <summary>プレイヤーの詳細情報を表示</summary>
		private void ShowPlayerDatail(int _index)
		{
			// _index comes from DraftResultList and indexes the same UserGetTargets list.
			PlayerData player = PlayerData.Get(UserGetTargets[_index].player_id);

			//プレイヤー詳細ウィンドウの生成
			if(detail == null)
			{
				var obj = Instantiate(detailPrefab) as GameObject;
				obj.transform.parent = this.gameObject.transform;
				obj.transform.localScale = new Vector3(1,1,1);
				detail = obj.GetComponent<PlayerDetail>();
			}
			//プレイヤー情報の設定
			if(detail != null)
			{
				detail.gameObject.SetActive(true);
				// The new badge shows when no player in UserPlayers.PrevValue has this player_id.
				detail.NewIconActive = !Singleton<GameStateManager>.Instance.UserPlayers.PrevValue.Any(n => n.player_id == player.player_id);
				// The tween is built only once. Its from is set twice and only the second value
				// counts: it slides in from x equal to the panel's view width to x 0 at this
				// view's y, over 0.35 s.
				if ( detailTween == null )
				{
					detailTween = detail.gameObject.AddComponent<TweenPosition>();
					detailTween.from = new Vector3 (0f, 190f, 0f);
		
					detailTween.enabled = false;
					detailTween.from = new Vector3 (panel.GetViewSize ().x, 0f, 0f);
					detailTween.to = new Vector3 (0f, this.transform.localPosition.y, 0f);
					detailTween.duration = 0.35f;
					detailTween.style = UITweener.Style.Once;
					detailTween.SetOnFinished (() => {
						detailTween.gameObject.transform.localPosition = detailTween.to;
					});
				}

				GrandMenuManager.Instance.SetAllActive (true);

				this.listParent.SetActive (false);
				this.background.SetActive (false);
				// The tween is rewound now and played in SetupDetail only after PlayerDetail.Init
				// completes.
				detailTween.ResetToBeginning ();

				UserPlayerData userPlayerData = new UserPlayerData ();
				userPlayerData.CopyFrom (player);
				userPlayerData.level = UserGetTargets[_index].level;
				userPlayerData.exp = 0;

				// プレイヤー詳細設定
				StartCoroutine ( SetupDetail ( userPlayerData ) );

			}
		}

		/// <summary>リストをタッチしたのでプレイヤーの詳細ウィンドウを開く</summary>
		private IEnumerator SetupDetail(UserPlayerData _userPlayerData)
		{
			// プレイヤー詳細設定
			yield return StartCoroutine( detail.Init( (int)panel.GetViewSize ().x, null, _userPlayerData, true, true, 0, SourceCamera, null));
			// Waits one more frame after Init before starting the slide.
			yield return 0;
			
			detailTween.PlayForward();
		}

		public override void Back ()
		{
			if(this.detail != null && this.detail.gameObject.activeSelf)
			{
				// Back is ignored while the detail panel is still being built.
				if ( this.detail.IsCreateEnd == false ) {
					return;
				}

				this.detail.Reset ();
				FadeManager.Instance.FadeOut(0.3f, ()=>
				                             {
					this.detail.gameObject.SetActive(false);
					this.listParent.SetActive(true);
					this.background.SetActive (true);
					//もどった時にもう一度All表示の為に
					GrandMenuManager.Instance.SetAllActive(false);
					FadeManager.Instance.FadeIn(0.3f);
				});
			}
			else
			{
				FadeManager.Instance.FadeOut(0.3f, ()=>
				                             {
					GrandMenuManager.Instance.SetAllActive(true);
					this.scene.PrevView<ArenaDraft>();
				});
			}
		}

		public override void Close ()
		{
			FadeManager.Instance.FadeIn(0.3f);
		}
	}
}
