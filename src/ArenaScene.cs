/*
 * Runs the arena scene. Start waits for the game state manager, takes the one-shot auto-process
 * request and then gets the current event data from one of three places: the response to saving a
 * finished match, a status cached in GameStateManager, or a fresh server request. Initialize then
 * preloads grade logos, works out whether the gacha and arena periods are open, and opens the
 * first view. Later screens are swapped by NextView or PrevView through JumpView, which sets up
 * the new view under a loading overlay, centres it, and then destroys the old one. MoveFlag blocks
 * any overlapping transition and the back button while this happens.
 */
using DataBase;
using GameDecisions;
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArenaScene : MonoBehaviour
{
	/// <summary>現在のイベント情報</summary>
	public ArenaCurrentEventData CurrentEventData { get; private set; }

	/// <summary>各画面の表示用のUIPanel</summary>
	[Header("--- 各画面の表示用のUIPanel ---")]
	[SerializeField] private UIPanel RootPanel;

	/// <summary>各画面の表示用のUIPanel</summary>
	[SerializeField] private UIPanel ViewShifter;
	
	/// <summary>各画面の切り替えアニメーションを行うスクリプト</summary>
	[Header("--- 各画面の切り替えアニメーションを行うスクリプト ---")]
	[SerializeField] private UICenterOnChild CenterOnChild;

	/// <summary>ArenaViewBaseで実装した画面のPrefab</summary>
	[Header("--- ArenaViewBaseで実装した画面のPrefab ---")]
	[SerializeField] private ArenaViewBase[] Views;

	/// <summary>Prefabから生成したシーンのCurrentのView</summary>
	private ArenaViewBase CurrentView;

	/// <summary>画面を移動中か</summary>
	private bool MoveFlag;

	/// <summary>背景のスポットライトの親オブジェクト</summary>
	[Header("--- 背景のスポットライトの親オブジェクト ---")]
	[SerializeField]
	GameObject SpotLight;

	/// <summary>スポットライトの再生・停止制御</summary>
	public bool ShowSpotLight
	{
		set
		{
			SpotLight.gameObject.SetActive(value);
		}
	}

	/// <summary>レジュメ時に使用するデータ</summary>
	public ArenaScene.AutoProcess AutoProcessState;

	/// <summary>ランキングの種類</summary>
	[HideInInspector]
	public ArenaRankingTabButton.TabType RankingType;

	/// <summary>リーグ情報</summary>
	public DataBase.ArenaGroupData ArenaGroup;
	
	/// <summary>リーグが開催中かどうか</summary>
	public bool ArenaOpenFlag;

	/// <summary>ガチャ開催中かどうか</summary>
	public bool GachaOpenFlag;

	/// <summary>リーグの残り時間</summary>
	private TimeSpan ArenaTimeLemit = TimeSpan.Zero;
	
	/// <summary>ガチャ終了時間</summary>
	[HideInInspector]
	public DateTime Gacha_end_at = DateTime.MinValue;

	/// <summary>ガチャ終了時間からの追加時間(s)</summary>
	private readonly double GACHA_EXTRA_TIME = 7.0;

	/// <summary>ガチャの残り時間</summary>
	public TimeSpan GachaTimeLemit = TimeSpan.Zero;

	/// <summary>報酬ユーザ情報</summary>
	public List<UserGetTargetData> UserGetTargets = null;

	/// <summary>降格ダイアログ表示状態</summary>
	[HideInInspector]
	public bool IsGradeDownDialogOpened;

	/// <summary>
	/// Chooses the first view in Initialize: ArenaMatch opens the match view, ArenaMatchResult
	/// opens the result view, and None falls to the default ArenaTop.
	/// </summary>
	public enum AutoProcess
	{
		None,
		ArenaMatch,
		ArenaMatchResult,
	}

	/// <summary>各画面初期化</summary>
	/// <returns></returns>
	IEnumerator Start()
	{
		// イベント情報初期化
		CurrentEventData = null;

		// フェード
		Singleton<FadeManager>.Instance.FadeOut(0f, null, false, true);

		// debugmessage
		DebugManager.GetInstance ();

		//GameStateManagerのセットアップ完了まで待つ
		while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
		{
			// Yielding a plain value resumes the coroutine on the next frame, so this polls once
			// per frame until scene loading is finished.
			yield return true;
		}

		// The request is copied and then reset in the manager, so it applies only to this one
		// entry into the scene.
		AutoProcessState = Singleton<GameStateManager>.Instance.ArenaAutoProcess;
		Singleton<GameStateManager>.Instance.ArenaAutoProcess = AutoProcess.None;
		LoadingManager.Instance.ShortLoadingDraw(true);
		yield return true;

		//ゲーム開始処理呼び出し
		Singleton<GameStateManager>.Instance.StartGame
		(() => 
			{
				// 開始時のサーバー通信
				SendArenaGetStatus();
				return;
			}
		);

	}

	/// <summary>
	/// 開始時のサーバー通信
	/// </summary>
	private void SendArenaGetStatus()
	{
		// ゲーム查定完了
		if(GameDecision.EndGameCheck())
		{
			// 査定完了
			MatchGame.Instance.EndArenaMatch((recv) =>
			{
				// Keeps the save response in the manager so later code can read it after this
				// callback returns.
				Singleton<GameStateManager>.Instance.SaveMatchResponse = recv;

				// アリーナ情報を獲得
				MessageArenaGetStatus message = new MessageArenaGetStatus(
					(result) => 
					{
						// No current event (it closed during the match) sends the player back to
						// the top scene, as the plain fetch below does.
						MessageArenaGetStatus item = result as MessageArenaGetStatus;
						if(item.CurrentEventData == null)
						{
							SimpleDialogManager.Instance.PopUp(
								DialogParam.BUTTON_NUM.ONE,
								TextDataManagerBase<TextResources>.Change("ARENAMATCH_ERROR_INVALID_SCHEDULE"),
								() =>
								{
									SimpleDialogManager.Instance.Exit(() =>
									{
										Singleton<GameStateManager>.Instance.GotoScene(GameScene.Top);
									});
								},
								null
							);
							return true;
						}
						CurrentEventData = item.CurrentEventData;
						// The match just saved: its result opens first.
						AutoProcessState = AutoProcess.ArenaMatchResult;

						// StartCoroutine Initialize
						StartCoroutine(Initialize());

						return true;
					}
					,null
				);

				// 送信
				message.Send();

				return;
			});
		}
		// PlayByPlayから戻ったか、all-skip状態
		else if(Singleton<GameStateManager>.Instance.PrevScene == GameScene.PlayByPlay || GameDecision.m_isAllSkip)
		{
			// 保持していたアリーナステータスを使う
			CurrentEventData = Singleton<GameStateManager>.Instance.ArenaStatusCatch;
			// The cached status is used once; the next entry falls through to the server request
			// unless something caches it again.
			Singleton<GameStateManager>.Instance.ArenaStatusCatch = null;

			// StartCoroutine Initialize
			StartCoroutine(Initialize());
		}
		// 事前にとっていたらソレを使う
		else if(Singleton<GameStateManager>.Instance.ArenaStatusCatch != null)
		{
			CurrentEventData = Singleton<GameStateManager>.Instance.ArenaStatusCatch;
			Singleton<GameStateManager>.Instance.ArenaStatusCatch = null;

			// StartCoroutine Initialize
			StartCoroutine(Initialize());
		}
		// アリーナステータス取得
		else
		{
			// With no cached status, the event is requested from the server. A null event shows
			// the invalid-schedule dialog and leaves for Top without calling Initialize.
			MessageArenaGetStatus message = new MessageArenaGetStatus(
				(result) =>
				{
					MessageArenaGetStatus item = result as MessageArenaGetStatus;
					if(item.CurrentEventData == null)
					{
						SimpleDialogManager.Instance.PopUp(
							DialogParam.BUTTON_NUM.ONE,
							TextDataManagerBase<TextResources>.Change("ARENAMATCH_ERROR_INVALID_SCHEDULE"), 
							() =>
							{
								SimpleDialogManager.Instance.Exit(() =>
								{
									Singleton<GameStateManager>.Instance.GotoScene(GameScene.Top);
								});
							},
							null
						);
					}
					else
					{
						CurrentEventData = item.CurrentEventData;

						// StartCoroutine Initialize
						StartCoroutine(Initialize());
					}

					return true;
				}
				,null
			);
			message.Send();
		}
	}

	/// <summary>
	/// データの取得
	/// </summary>
	/// <returns></returns>
	IEnumerator Initialize()
	{

		// 画像のキャッシュが情報に無いものは、画像ロードをかけて、キャッシュに登録
		foreach (var item in ManagerBase<ArenaGrades, ArenaGradeData>.AllData)
		{
			// Only grades belonging to the current event's group are preloaded.
			if (item.arena_group_id != CurrentEventData.arena_group_id) continue;

			GradeImage grImage = null;
			// Grades already in the cache are skipped. An entry is added only in the load
			// callback, so the cache holds only grades whose texture has arrived.
			if (Singleton<GameStateManager>.Instance.ArenaGradeImageCache.TryGetValue(item.arena_grade_id,out grImage))
				continue;

			if(grImage == null)
			{
				grImage = new GradeImage();
				grImage.GradeID = item.arena_grade_id;
				LoadGradeImage(grImage);
			}
		}

		// 一回wait
		yield return 0;

		// ぐらんメニューアクティブ
		Singleton<GrandMenuManager>.Instance.SetAllActive(true);
		SoundManager.Instance.PlayBgm("101_mypage");

		// アリーナグループ更新
		SetupArenaGroup();

		// ArenaOpenFlag can only be true when GachaOpenFlag is, which leaves three states: out of
		// period, arena open, or gacha open only.
		if (!GachaOpenFlag) Debug.Log("開催期間外");
		else if (ArenaOpenFlag) Debug.Log("アリーナ開催中");
		else Debug.Log("ガチャ開催中");

		//戻るボタン制御
		Singleton<GrandMenuManager>.Instance.BackCallback = () =>
		{
			// Back is ignored during a transition because JumpView has already pointed CurrentView
			// at a view that may still be setting up.
			if(!MoveFlag){
				CurrentView.Back();
			}
		};

		// Resumeの有無
		switch(AutoProcessState)
		{
			case AutoProcess.ArenaMatch:
				FirstView<ArenaMatch.ArenaMatch>();
				break;
			case AutoProcess.ArenaMatchResult:
				// The result view starts with the grand menu hidden and fades in here. The
				// ArenaMatch case does not fade in at this point.
				Singleton<FadeManager>.Instance.FadeIn(0.5f, null, false, true);
				Singleton<GrandMenuManager>.Instance.SetAllActive(false);
				FirstView<ArenaMatch.ArenaMatchResultView>();
				break;
			default:
				FirstView<ArenaMatch.ArenaTop>();
				// フェード
				Singleton<FadeManager>.Instance.FadeIn(0.5f, null, false, true);
				break;
		}
	}

	/// <summary>
	/// アリーナグループ情報の更新
	/// </summary>
	void SetupArenaGroup()
	{
		// Flags and time limits are cleared on each call so that values from an earlier call
		// cannot stay set.
		ArenaGroup = null;
		GachaOpenFlag = false;
		GachaTimeLemit = TimeSpan.Zero;
		ArenaOpenFlag = false;
		ArenaTimeLemit = TimeSpan.Zero;

		// ガチャ終了時間を取得
		var EventData = CurrentEventData;
		// With no gachas, Gacha_end_at keeps its earlier value. Its initial MinValue makes the
		// gacha check below false.
		if(EventData.arena_gachas.Count != 0)
		{
			// Only the first gacha's end time is used.
			Gacha_end_at = Utility.ToDateTime(EventData.arena_gachas.First().end_at);
		}

		// ガチャ開催中かチェック
		if(CheckOnTime(EventData.event_start_at_dateTime, Gacha_end_at))
		{
			// ガチャ開催中
			GachaOpenFlag = true;
			GachaTimeLemit = GetLimitTime(Gacha_end_at);
		}
		// アリーナ開催中かチェック
		if(GachaOpenFlag && CheckOnTime(CurrentEventData.event_start_at_dateTime, CurrentEventData.event_end_at_dateTime)){

			// アリーナ開催中
			ArenaOpenFlag = true;
			ArenaTimeLemit = GetLimitTime(CurrentEventData.event_end_at_dateTime);
		}
	}

	/// <summary>
	/// 期間内か確認（false:期間外）
	/// </summary>
	/// <param name="_start"></param>
	/// <param name="_end"></param>
	/// <returns></returns>
	private bool CheckOnTime(DateTime _start,DateTime _end)
	{
		DateTime date = DateTime.Now;
		// Both bounds are exclusive and the local clock is used. DateTime comparison looks only at
		// ticks and ignores Kind.
		return date < _end && _start < date;
	}

	/// <summary>
	/// 指定時間までの残り時間を算出する
	/// </summary>
	/// <param name="_end">取得するイベントの開始 もしくは 終了時間</param>
	/// <returns></returns>
	private TimeSpan GetLimitTime(DateTime _end)
	{
		// This is a snapshot taken at the moment of the call. It is negative when _end has passed,
		// but here it is only called after CheckOnTime has returned true.
		return _end - DateTime.Now;
	}

	/// <summary>
	/// ランクロゴの画像を取得
	/// </summary>
	/// <param name="_gradeId">所持ランクID</param>
	/// <returns>パス</returns>
	public static string GetGroupLogoImage(int _gradeId)
	{
		return TextDataManagerBase<ArenaGradeSprites>.Change(_gradeId);
	}

	/// <summary>
	/// ランクフレームの画像を取得
	/// </summary>
	/// <param name="_gradeId">所持ランクID</param>
	/// <returns>パス</returns>
	public static string GetGroupBackPanelImage(int _gradeId)
	{
		return TextDataManagerBase<ArenaGradeFrames>.Change(_gradeId);
	}

	/// <summary>
	/// 使用した画像クラス
	/// </summary>
	public class GradeImage
	{
		public int GradeID;
		/// <summary>
		/// Stays null until ArenaImageLoader delivers the texture.
		/// </summary>
		public Texture2D Tex;
	}

	/// <summary>
	/// 画像ロード
	/// </summary>
	/// <param name="image"></param>
	private void LoadGradeImage(GradeImage image)
	{
		if (image == null) return;

		ArenaImageLoader.LoadImage(GetGroupLogoImage(image.GradeID),(tex) =>
		{
			// 画像登録
			image.Tex = tex;
			// Overwriting instead of always calling Add means a second load of the same grade does
			// not throw a duplicate-key error.
			if(Singleton<GameStateManager>.Instance.ArenaGradeImageCache.ContainsKey(image.GradeID))
			{
				Singleton<GameStateManager>.Instance.ArenaGradeImageCache[image.GradeID] = image;
			}
			else
			{
				Singleton<GameStateManager>.Instance.ArenaGradeImageCache.Add(image.GradeID,image);
			}
		});


	}

	/// <summary>
	/// 指定したViewに移動する
	/// </summary>
	/// <typeparam name="T">ArenaViewBaseを継承しているスクリプト</typeparam>
	public void FirstView<T>() where T : ArenaViewBase
	{
		//現在のViewを削除
		if(null != CurrentView)
		{
			// The old view is closed and destroyed at once, with no slide animation.
			CurrentView.Close();
			GameObject.Destroy(CurrentView.gameObject);
		}

		// The as-cast matches T or any subclass of T, and the first matching prefab in array order
		// wins. If no prefab matches, nothing is created.
		ArenaViewBase targetView = Views.FirstOrDefault(n => (n as T) != null);

		if(null != targetView)
		{
			//ViewのPrefabを生成
			GameObject prefab = NGUITools.AddChild(CenterOnChild.gameObject, targetView.gameObject);

			CurrentView = prefab.GetComponent<T>();
			CurrentView.scene = this;

			// StartCoroutine runs Setup only up to its first yield, so OnOpened is called before
			// Setup completes unless Setup never yields.
			StartCoroutine(CurrentView.Setup());
			CurrentView.OnOpened();

			// Resets the shifter and clip offset left over from earlier slides, so the new view,
			// created at the origin, is the one in sight.
			ViewShifter.transform.localPosition = Vector3.zero;
			ViewShifter.clipOffset = Vector2.zero;
		}
	}

	/// <summary>
	/// 次へ
	/// </summary>
	/// <typeparam name="T">ArenaViewBaseを継承しているスクリプト</typeparam>
	public void NextView<T>() where T : ArenaViewBase
	{
		// 移動中
		if (MoveFlag) {
			return;
		}

		ArenaViewBase preView = Views.FirstOrDefault(n => (n as T) != null);
		if(null != preView)
		{
			//ViewのPrefabを生成
			GameObject prefab = NGUITools.AddChild(CenterOnChild.gameObject, preView.gameObject);
			T nextView = prefab.GetComponent<T>();

			// A direction of +1 places the new view one panel width to the right of the visible
			// area; PrevView uses -1 for the left.
			SetViewPosition(nextView, 1.0f);
			JumpView(nextView);
		}
	}

	/// <summary>
	/// 前へ
	/// </summary>
	/// <typeparam name="T">ArenaViewBaseを継承しているシーン</typeparam>
	public void PrevView<T>() where T : ArenaViewBase
	{
		// 移動中
		if (MoveFlag) {
			return;
		}

		ArenaViewBase preView = Views.FirstOrDefault(n => (n as T) != null);
		if(null != preView)
		{
			//ViewのPrefabを生成
			GameObject prefab = NGUITools.AddChild(CenterOnChild.gameObject, preView.gameObject);
			T nextView = prefab.GetComponent<T>();

			SetViewPosition(nextView, -1.0f);
			JumpView(nextView);

		}
	}

	/// <summary>
	/// 新しく追加するViewの位置設定する
	/// </summary>
	/// <param name="_view"></param>
	/// <param name="_direction"></param>
	public void SetViewPosition(ArenaViewBase _view, float _direction)
	{
		// Example: with a panel width of 640 and clipOffset.x of 1280, a direction of 1 gives x =
		// 640 + 1280 = 1920, the slot just right of the visible view.
		_view.transform.localPosition = Vector3.right * RootPanel.width * _direction + Vector3.right * ViewShifter.clipOffset.x;
	}

	/// <summary>
	/// シーンの切り替えを行います。
	/// CenterOnで移動して
	/// OnSpringPanelFinishedで遷移先のOnOpenedを呼び            
	/// </summary>
	/// <param name="_view">遷移先の画面</param>
	public void JumpView(ArenaViewBase _view)
	{
		// prev is captured before CurrentView is reassigned, so the completion handler can close
		// the old view once the slide ends.
		ArenaViewBase prev = CurrentView;

		// 移動中
		if (MoveFlag || _view == prev) {
			return;
		}

		MoveFlag = true;

		CurrentView = _view;
		// Each jump replaces the handler. The old view lives until centring finishes, and then
		// MoveFlag is cleared before OnOpened runs.
		CenterOnChild.onFinished = ()=>
		{
			if(null != prev)
			{
				prev.Close();
				GameObject.Destroy(prev.gameObject);
			}

			MoveFlag = false;
			CurrentView.OnOpened();
		};

		StartCoroutine(SetupView());


	}

	/// <summary>
	/// ローディング表示中にSetup()を行い、完了後に画面を移動する
	/// </summary>
	/// <returns>Setup()が完了するまで</returns>
	private IEnumerator SetupView()
	{
		LoadingManager.Instance.ShortLoadingDraw(true);

		CurrentView.scene = this;
		// Centring waits until Setup has fully finished, so the view slides in already populated.
		yield return StartCoroutine(CurrentView.Setup());

		// Starts the slide that ends in the onFinished handler set in JumpView, and then removes
		// the loading overlay.
		CenterOnChild.CenterOn(CurrentView.transform);
		LoadingManager.Instance.DestroyForceObj();
	}

	#region 列挙型

	// 取得する種類
	public enum DataType
	{
		/// <summary>
		/// Numbered explicitly from 1.
		/// </summary>
		Player = 1,
		Item = 2,
		Inventory = 3,
	}

	#endregion

	#region 報酬の列挙型

	public enum AwardTypes
	{
		/// <summary>
		/// With None at 0, Player through Inventory take 1 to 3, the same numbers as in DataType.
		/// </summary>
		None = 0,
		Player,
		Item,
		Inventory,
	}
	public enum AwardInventoryCategory
	{
		/// <summary>
		/// Shoes and Spray take 1 and 2.
		/// </summary>
		None = 0,
		Shoes,
		Spray,
	}

	#endregion
}
