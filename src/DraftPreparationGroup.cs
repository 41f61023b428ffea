/*
 * Drives the preparation screen of the draft flow. It shows the selected player's details, the
 * cost and buttons for the chosen draft, the poster, limited-time information and, for step-up
 * drafts, the current step text. The owning scene calls StepChange when the draft state changes;
 * StepPreparation then fills every widget for the draft at the given index and finally hands off
 * to a payment-specific setup method. Player paging goes through a shared cursor controller passed
 * by reference: CheckTapDown starts a swipe, and CheckTapUp or the arrow button handlers move the
 * cursor and update the arrow buttons. Update refreshes the limited-time countdown label while its
 * balloon is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataBase;
using Network;
using AssetBundle = UnityEngine.AssetBundle;
using ItemData = Network.ItemData;

/// <summary>
/// ドラフト画面の準備付近の制御
/// </summary>
public class DraftPreparationGroup : MonoBehaviour
{
	/// <summary>
	/// Camera used by CheckTapDown to turn the mouse position into a ray for the swipe hit test.
	/// </summary>
	[HeaderAttribute("---タップ判定用")]
	[SerializeField] public Camera								MainCamera;
	[SerializeField][HeaderAttribute("---アクティブ制御用")]		private GameObject		PreparationUIRootObj;			//!< ドラフト遷移前の準備用UIRootの親オブジェクト
	[HeaderAttribute("---UIRootの再セットアップ")][SerializeField]	private UIRootScale		PreparationUIRootScale;		//!< ドラフト遷移前の準備用UIRootのスケール調整用
	[SerializeField][HeaderAttribute("---モデル配置用の親オブジェクト")]	private GameObject		_PreparationViewPortObj;		//!< モデル表示用親オブジェクト
	/// <summary>
	/// A swipe only starts when the first collider hit by the ray is this one, so any collider in
	/// front of it blocks swiping.
	/// </summary>
	[SerializeField][HeaderAttribute("---スワイプ判定用のコライダー")]	private Collider			PlayersListCollider;			//!< プレイヤー一覧のレイキャスト判定用
	[SerializeField][HeaderAttribute("---選手描画用カメラ(アクティブ制御)")]	private Camera			Preparation3dCamera;			//!< モデル表示用カメラ
	[SerializeField][HeaderAttribute("---選手名")]					private UILabel			PreparationPlayerNameLabel;	//!< プレイヤー名ラベル
	[SerializeField][HeaderAttribute("---レアリティ")]				private UISprite		Rarity;						//!< プレイヤーレアリティ画像
	[HeaderAttribute("---ポジションアイコン")] [SerializeField]		private UISprite		PositionIcon;					//!< ポジションアイコン
	[HeaderAttribute("---シーズン")] [SerializeField]				private UILabel			SeasonLabel;					//!< 時代
	[SerializeField][HeaderAttribute("---所属チームのロゴ(オリジナル)")]	private UISprite		TeamLogo;						//!< 所属チームロゴ画像(オリジナル)
	[SerializeField][HeaderAttribute("---n回引く用のボタン(アクティブ制御)")]	private GameObject		TeamPointButtonGroup;			//!< スタックに関わるボタン
	[HeaderAttribute("---n回引く用の表示用ラベル")][SerializeField]	private UILabel			MultiButtonLabel;				//!< スタックに関わるボタンのラベル
	[HeaderAttribute("---n回引く用の消費ポイント用ラベル")][SerializeField]	private UILabel			MultiButtonPointLabel;			//!< スタックに関わるボタンの消費ポイント用ラベル
	[HeaderAttribute("---所持ポイント")] [SerializeField]			private UILabel			StackPointLabel;				//!< スタック用ポイント欄用ラベル
	[SerializeField][HeaderAttribute("---通常のボタン(一回だけ引く場合)")]	private GameObject		CTPointButtonGroup;			//!< 通常のボタン用ゲームオブジェクト
	[HeaderAttribute("---通常のボタンの消費ポイント用ラベル(一回だけ引く場合)")][SerializeField]	private UILabel	CTPointButtonLabel;			//!< 通常のボタンの消費ポイントラベル
	[SerializeField][HeaderAttribute("---現在の所持選手 / 現在所持できる最大所持選手")]	private UILabel			TeamMemberLabel;				//!< 所持選手数 / 所持できる最大の選手数
	[HeaderAttribute("---消費対象のアイテムアイコン(ポイント系や、アイテム系)")][SerializeField]	private UISprite UseIcon;		//!< 消費対象のアイコン
	[SerializeField][HeaderAttribute("---消費対象の数値")]			private UILabel			UseLabel;						//!< 消費対象の数値
	[SerializeField][HeaderAttribute("---消費ポイント説明用のラベル")]	private UILabel			ExplanationLabel;				//!< ドラフトの消費ポイント説明用のラベル
	[HeaderAttribute("---選手きりかえボタン(左)")][SerializeField]	private UIButton		LeftButton;					//!< 左側カーソル移動用
	[HeaderAttribute("---選手きりかえボタン(右)")][SerializeField]	private UIButton		RightButton;					//!< 右側カーソル移動用
	[HeaderAttribute("---消費アイコン(一回のみ側)")][SerializeField]	private UISprite		OnePlayButtonIcon;			//!< 一回だけの消費アイコン
	[SerializeField][HeaderAttribute("---消費アイコン(複数回のみ側)")]	private UISprite		MultyPlayButtonIcon;			//!< 複数回だけの消費アイコン
	[HeaderAttribute("---所持アイコン")] [SerializeField]			private UISprite		StackPointIcon;				//!< 所持アイコン
	[HeaderAttribute("---一回だけ引けるボタン")] [SerializeField]	private UIButton		OneDraftButton;				//!< 一回しか引けないボタン
	[SerializeField][HeaderAttribute("---一回だけ引けるボタンのラベル")]	private UILabel			OneDraftTitle;					//!< 一回しか引けないボタンのラベル
	[SerializeField][HeaderAttribute("---矢印ボタン画像のアニメーションカーブ")]	private AnimationCurve	ArrowButtonCurve;			//!< 矢印ボタンのアニメーションカーブ
	/// <summary>
	/// Only one of the two poster textures is filled per load, chosen by whether the draft is a
	/// step-up draft.
	/// </summary>
	[HeaderAttribute("---詳細画面時のポスター画像(AssetBundleから読込み)")][SerializeField]	private UITexture PosterNormal;		//!< 詳細画面時のポスター画像(AssetBundleから読込)
	[SerializeField]																private UITexture PosterStepUp;		//!< ステップアップガチャのポスター画像(AssetBundleから読込)
	[SerializeField][HeaderAttribute("---複数回だけ引けるボタン")]	private UIButton		MultiButtonOne;				//!< 複数回だけ引けるボタン
	[SerializeField][HeaderAttribute("---複数回だけ引けるボタンのラベル")]	private UILabel			MultiButtonOneLabel;			//!< 複数回だけ引けるボタンのラベル
	[SerializeField][HeaderAttribute("---左側表示類")]	private GameObject[]	LeftGroupsNormal;								//!< 左側表示類グループ	ノーマルドラフト限定
	[SerializeField]	private GameObject[]	LeftGroupsStepUp;								//!< 左側表示類グループ ISPドラフト限定
	[HeaderAttribute("---ドラフト情報表示部")][SerializeField]		private GameObject		DraftInfoGroupNormal;			//!<ドラフト情報表示グループ	ノーマルドラフト限定
	[SerializeField]												private GameObject		DraftInfoGroupStepUp;			//!<ドラフト情報表示グループ	ISPドラフト限定
	[SerializeField][HeaderAttribute("---現在のステップの説明文")]		private UILabel			CurrentStepLabel;				//!<ステップ数表示用	大きい文字の方
	[SerializeField]												private UILabel			SlashMaxStepLabel;				//!<ステップ数表示用 小さい文字の方
	[SerializeField]												private UILabel			ThisStepInfoLabel;				//!<現在のステップの説明文
	[SerializeField]												private BoxCollider		ThisStepInfoCollider;			//!<現在のステップの説明文用コライダー
	[SerializeField]												private UIScrollView	ThisStepInfoScrollView;			//!<現在のステップの説明文用スクロールビュー
	[SerializeField]												private UIScrollBar		ThisStepInfoScrollBar;			//!<現在のステップの説明文用スクロールバー
	[SerializeField][HeaderAttribute("---説明文の矢印ガイド")]			private UISprite		ExplainUpArrow;					//!<現在のステップの説明文 上矢印ガイド用
	[SerializeField]												private UISprite		ExplainDownArrow;				//!<現在のステップの説明文 下矢印ガイド用

//期間限定情報も追加
	[SerializeField][HeaderAttribute("---期間限定情報")]		private GameObject		LimitationGroup;				//!<期間限定情報全体
	/// <summary>
	/// Its active state also gates the countdown refresh in Update, so hiding it stops the
	/// per-minute label updates.
	/// </summary>
	[SerializeField]										private GameObject		LimitationBalloon;				//!<その中に更にオブジェクトを登録している
	[SerializeField]										private UILabel			LimitationRestTimeLabel;		//!<期間限定情報ラベル 期間限定ガチャの場合は時間	それ以外は本ガチャが残り何回可能か
	[SerializeField]										private UILabel			LimitationRestTypeLabel;		//!<期間限定情報ラベル タイムリミットかローカルリミットか
	[SerializeField]										private UILabel			LimitationRestDraftCountLabel;	//!<期間限定情報ラベル ガチャを何回引かななければならないか
	[SerializeField]										private UILabel			LimitationCountTypeLabel;		//!<期間限定情報ラベル 回で残り回数がきまるのか、単体で残り回数がきまるのか

	/// <summary>
	/// Set by CheckTapDown and cleared by CheckTapUp on release, so a release without a matching
	/// press on the player list is ignored.
	/// </summary>
	private bool				m_isSwaipHit;							//!< スワイプの判定フラグ
	/// <summary>
	/// Holds the screen position of the press that started the swipe; CheckTapUp compares only its
	/// x component with the release position.
	/// </summary>
	private Vector3				m_hitPos = new Vector3(0.0f, 0.0f, 0.0f);	//!< レイキャストが当たった座標
	/// <summary>
	/// Cursor index captured before a move so the caller can be told whether the index actually
	/// changed.
	/// </summary>
	private int					m_prevCursolIndex;						//!< 現在のカーソル位置
	/// <summary>
	/// Guards UIRootInit so the UI root scale setup runs once per component instance.
	/// </summary>
	private bool				m_isOneRun;								//!< SetUIRootが一度のみ行うための判定フラグ

	/// <summary>
	/// Filled from the draft data in StepPreparation; an empty value makes the poster tap do
	/// nothing.
	/// </summary>
	private string				m_draftInfoWebViewURL = string.Empty;	//!< ドラフトのポスターをタッチした時のURL

	/// <summary>
	/// Seconds left until the next countdown refresh. Starting at zero makes the first frame with
	/// the balloon active refresh at once.
	/// </summary>
	private float nextUpdateDraftExpiredTime = 0f;
	/// <summary>
	/// Expiry time of the limited draft, set in StepPreparation and read by Update each time it
	/// rebuilds the remaining-time text.
	/// </summary>
	private System.DateTime limitDraftExpiredAt = System.DateTime.MinValue;

	/// <summary>
	/// モデル配置用オブジェクトのゲッター
	/// </summary>
	public GameObject	PreparationViewPortObj	{ get { return _PreparationViewPortObj; } }

	/// <summary>
	/// 初期化
	/// </summary>
	private	void	Start()
	{
		// Starts with the cursor assumed to be on the first page: the left arrow is off and the
		// right arrow is on.
		LeftButton.isEnabled	= false;
		RightButton.isEnabled	= true;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public	void	Init()
	{
		// Resets the arrows to the first-page state for callers that reuse this screen without
		// recreating the component.
		LeftButton.isEnabled	= false;
		RightButton.isEnabled	= true;
	}

	/// <summary>
	/// Counts down with frame time and rebuilds the remaining-time label once every 60 seconds
	/// while the limitation balloon is shown. StepPreparation does not reset the timer, so after it
	/// writes the label the next refresh can take up to a minute.
	/// </summary>
	private void Update()
	{
		if (this.LimitationBalloon.activeSelf)
		{
			this.nextUpdateDraftExpiredTime -= Time.deltaTime;

			if (this.nextUpdateDraftExpiredTime <= 0f)
			{
				this.nextUpdateDraftExpiredTime = 60f;
				this.LimitationRestTimeLabel.text = Utility.GetTimeLimitText(this.limitDraftExpiredAt);
			}
		}
	}

	/// <summary>
	/// アタッチされているゲームオブジェクトが削除されたら呼ばれる関数（らしい)
	/// </summary>
	private void OnDestroy()
	{
	}

	/// <summary>
	/// 動的に作成した必要な画像データをセットする。
	/// </summary>
	public IEnumerator SetupTexture(DraftData in_draftData)
	{
		// A new loader component is added on every call; the load callback removes it once the
		// bundle has been handled.
		AssetBundleLoader loader = gameObject.AddComponent<AssetBundleLoader>();
		string path = "2DAssets/Draft";

		// 読込み完了時にポスターをセットし、ローダーを破棄する
		System.Action<AssetBundle> onLoaded = (AssetBundle bundle) =>
		{
			// On a null bundle the poster keeps its current texture, and none of the unload,
			// loader removal or loading-overlay cleanup below runs.
			if (bundle == null)
			{
				return;
			}

			// The asset name is the draft's poster field with ".png" appended, so the bundle has
			// to contain an entry with that exact name.
			Texture t = bundle.Load(in_draftData.poster + ".png") as Texture;
			if (t != null)
			{
				if (!in_draftData.IsStepUpDraft())
				{
					PosterNormal.mainTexture = t;
				}
				else
				{
					PosterStepUp.mainTexture = t;
				}
				t = null;
			}

			// Unload(false) frees the bundle but leaves already loaded assets in memory, so the
			// texture just assigned stays valid.
			bundle.Unload(false);
			Destroy(loader);
			loader = null;
			LoadingManager.Instance.DestroyForceObj();
		};

		// When CheckFile reports false, the bundle is fetched through the loader's own coroutine
		// and this coroutine waits for it; otherwise LocalLoad is called directly with the same
		// callback.
		if (!loader.CheckFile(path))
		{
			yield return StartCoroutine(loader.Load(path, onLoaded));
		}
		else
		{
			loader.LocalLoad(path, onLoaded);
		}
	}

	/// <summary>
	/// UIRootのスケールセットアップ
	/// </summary>
	public void	UIRootInit()
	{
		// Repeated calls return here, so PreparationUIRootScale.Setup runs only on the first call.
		if (m_isOneRun) {	return; }
		m_isOneRun = true;
		PreparationUIRootScale.Setup();
	}
	
	/// <summary>
	/// スワイプの押した瞬間の判定
	/// </summary>
	public	void	CheckTapDown()
	{
		// Only the frame in which the primary button goes down is checked; touches arrive through
		// the mouse input emulation.
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 touchPosition = Input.mousePosition;
			
			Ray ray = MainCamera.ScreenPointToRay (touchPosition);
			
			RaycastHit hit;
			// The ray has unlimited length, and only the nearest hit collider is compared with the
			// player list collider.
			if (Physics.Raycast (ray.origin, ray.direction, out hit, Mathf.Infinity))
			{
				Debug.Log(hit.collider.name);
				if (hit.collider == PlayersListCollider)
				{
					m_hitPos = touchPosition;
					m_isSwaipHit = true;
				}
			}
		}
	}

	/// <summary>
	/// スワイプの押して離した瞬間の判定
	/// </summary>
	/// <param name="io_cCursol"> カーソルコントローラ </param>
	/// <returns> 移動が行われたかどうか </returns>
	public	bool	CheckTapUp(ref CCursolController io_cCursol, ref int io_moveDir)
	{
		// Needs a preceding CheckTapDown that hit the player list; otherwise the release is
		// ignored and false is returned.
		if (Input.GetMouseButtonUp(0) && m_isSwaipHit)
		{
			m_isSwaipHit = false;
			Vector3 touchPosition = Input.mousePosition;
			// Only horizontal distance counts. For example, a press at x = 200 and a release at x
			// = 250 give move = 50, which is above 30, so the cursor goes back one page.
			float move = touchPosition.x - m_hitPos.x;
			m_prevCursolIndex = io_cCursol.Index;

			// A drag to the right moves to the previous player and reports direction -1; a drag to
			// the left advances and reports +1.
			if (move > 30.0f)
			{
				Debug.Log("Dir = Right");
				io_cCursol.prevCursol();
				io_moveDir = -1;
			}
			else if (move < -30.0f)
			{
				Debug.Log("Dir = Left");
				io_cCursol.advanceCursol();
				io_moveDir = 1;
			}
			
			// A drag of 30 pixels or less either way leaves the index and io_moveDir unchanged, so
			// false is returned. False is also returned when the cursor controller refuses the
			// move at an end.
			if (m_prevCursolIndex != io_cCursol.Index)
			{
				// The right arrow is disabled on the last page and the left arrow on the first
				// page; with a single page both end up disabled.
				RightButton.isEnabled	= !(io_cCursol.Index == io_cCursol.MaxPage - 1);
				LeftButton.isEnabled	= !(io_cCursol.Index == 0);

				ArrowButtonAnimationSet(io_cCursol);

				return	true;
			}
			else
			{
				return	false;
			}
		}
		return	false;
	}
	
	/// <summary>
	/// 左カーソル移動用ボタン
	/// </summary>
	/// <param name="io_cCursol"> カーソルコントローラ </param>
	/// <returns> カーソル移動したかどうか </returns>
	public	bool	LeftButtonClick(ref CCursolController io_cCursol)
	{
		// The index is stored before moving so that a press at the first page, where the cursor
		// may not move, returns false.
		m_prevCursolIndex = io_cCursol.Index;
		io_cCursol.prevCursol();
			
		// Arrow states and animations are refreshed even when the index did not change.
		RightButton.isEnabled	= !(io_cCursol.Index == io_cCursol.MaxPage - 1);
		LeftButton.isEnabled	= !(io_cCursol.Index == 0);

		ArrowButtonAnimationSet(io_cCursol);

		if (m_prevCursolIndex != io_cCursol.Index)
		{
			return	true;
		}
		else
		{
			return	false;
		}
	}
	
	/// <summary>
	/// 右カーソル移動用ボタン
	/// </summary>
	/// <param name="io_cCursol"> カーソルコントローラ </param>
	/// <returns> カーソル移動したかどうか </returns>
	public	bool	RightButtonClick(ref CCursolController io_cCursol)
	{
		// Mirrors LeftButtonClick but advances the cursor; the return value tells the caller
		// whether a new player must be shown.
		m_prevCursolIndex = io_cCursol.Index;
		io_cCursol.advanceCursol();
			
		RightButton.isEnabled	= !(io_cCursol.Index == io_cCursol.MaxPage - 1);
		LeftButton.isEnabled	= !(io_cCursol.Index == 0);

		ArrowButtonAnimationSet(io_cCursol);

		if (m_prevCursolIndex != io_cCursol.Index)
		{
			return	true;
		}
		else
		{
			return	false;
		}
	}

	/// <summary>
	/// 矢印が常に揺れ動くアニメーションをセットします。
	/// </summary>
	private void ArrowButtonAnimationSet(CCursolController in_cCursol)
	{
		// Both arrow buttons are expected to carry a TweenPosition component.
		TweenPosition rightTween	= RightButton.GetComponent<TweenPosition>();
		TweenPosition leftTween		= LeftButton.GetComponent<TweenPosition>();

		// 右側か左側で矢印ガイドを表示するかしないかを確認する
		rightTween.enabled = in_cCursol == null				? true			//!< 念のため
														: !(in_cCursol.Index == in_cCursol.MaxPage - 1);	// 右端いる場合は falseにしている
		leftTween.enabled = in_cCursol == null				? false			//!< 念のため
														: !(in_cCursol.Index == 0);

		// 有効化されている場合
		if(rightTween.enabled)
		{
			// Begin restarts the tween toward x = 474; setting from to x = 456 afterwards makes it
			// ping-pong between those two points every 0.3 seconds, shaped by ArrowButtonCurve.
			rightTween.ResetToBeginning();
			rightTween	= TweenPosition.Begin(rightTween.gameObject, 0.3f, new Vector3(474.0f, -5.0f, 0.0f));
			rightTween.from = new Vector3(456.0f, -5.0f, 0.0f);
			rightTween.style = UITweener.Style.PingPong;
			rightTween.animationCurve = ArrowButtonCurve;
		}

		// 有効化されている場合
		if(leftTween.enabled)
		{
			leftTween.ResetToBeginning();
			// The left arrow swings the other way, between x = 108 and x = 90, with the same
			// duration and curve.
			leftTween	= TweenPosition.Begin(leftTween.gameObject, 0.3f, new Vector3(90.0f, -5.0f, 0.0f));
			leftTween.from = new Vector3(108.0f, -5.0f, 0.0f);
			leftTween.style = UITweener.Style.PingPong;
			leftTween.animationCurve = ArrowButtonCurve;
		}
	}

	/// <summary>
	/// プレイヤーデータから切り替える度に必要なデータをセットする
	/// </summary>
	/// <param name="in_playerData"></param>
	public	void	SetPlayerData(PlayerData in_playerData)
	{
		// The rarity, name and team lookups come from the database tables keyed by the player's
		// ids.
		RarityData rarity = Rarities.Get(in_playerData.rarity_id);
		
		PreparationPlayerNameLabel.text		= PlayerNames.ChangeFromSamePlayerId(in_playerData.same_player_id);
		// The width grows by 21 per rarity level at a fixed height of 21; for example, a rarity of
		// 3 gives a 63 by 21 sprite.
		Rarity.SetDimensions(21 * rarity.rarity, 21);
		Rarity.color						= PlayerDataUtility.GetPlayerRarityColor(in_playerData.player_id);	// レアリティの色を変更するようになったので、こちらから変更する
		PositionIcon.spriteName				= PlayerDataUtility.GetPositionIconName(in_playerData.position_id_main);
		SeasonLabel.text					= in_playerData.season;
		TeamLogo.spriteName					= OriginalTeams.Get(in_playerData.original_team_id).team_logo_id;
	}

	/// <summary>
	/// ドラフトガチャ消費時に変化するのを前提にテキスト等を変更する
	/// テキストを変更する必要がなければ呼ばない
	/// </summary>
	/// <param name="in_draftDataList"></param>
	/// <param name="in_playDraftIndex"></param>
	public void ChangeText(List<DraftData> in_draftDataList, int in_playDraftIndex)
	{
		// in_playDraftIndex must be a valid index into the list.
		DraftData draftData = in_draftDataList[in_playDraftIndex];

		// ポイントの名称
		string itemName = string.Empty;
		// If the payment type matches none of the cases, itemName stays empty and the label shows
		// only the separator and the cost.
		switch (draftData.payment_type)
		{
		case DraftPaymentType.IapPoint:	itemName = DataBase.ItemNames.Change(1);	break;
		case DraftPaymentType.TeamPoint:	itemName = DataBase.ItemNames.Change(2);	break;
		case DraftPaymentType.Ticket:		itemName = DataBase.ItemNames.Change(draftData.payment_item_id);	break;
		}


		// ドラフトの消費ポイント
		int	playCost = 0;
		// Every listed campaign state uses the current price, while no campaign and any unlisted
		// state fall back to normal_price.
		switch (draftData.campaign_status)
		{
		case CampaignStatus.None:					playCost = draftData.normal_price;	break;	// 通常ガチャ
		case CampaignStatus.DiscountInCampaign:		playCost = draftData.price;			break;	// キャンペーン割引
		case CampaignStatus.FirstDiscount:			playCost = draftData.price;			break;	// 初回半額
		case CampaignStatus.DayOnceFree:			playCost = draftData.price;			break;	// 一日一回無料
		case CampaignStatus.FirstDiscountInCampaign:playCost = draftData.price;			break;	// キャンペーン無料＋初回半額
		default:									playCost = draftData.normal_price ;	break;	// 通常ガチャ
		}


		// The second argument is the format used when the text key cannot be resolved; for
		// example, an item name of "Points" and a cost of 300 give "Points : 300".
		ExplanationLabel.text = TextRecouceCheckKey.CheckTextResourcesKey("DRAFT_EXPLAIN", "{0} : {1}", itemName, playCost);
	}


	/// <summary>
	/// ポイントの種類のアイコン画像変更
	/// </summary>
	/// <param name="in_pointType"></param>
	private void	PointIconChange(DraftPaymentType in_pointType)
	{
		// The sprite data is read from UseIcon's atlas, but the name and size are applied to all
		// four icons, so all of them must share that atlas.
		string pointIconName = DraftUtility.getPointIcon(in_pointType);

		UISpriteData data = UseIcon.atlas.GetSprite(pointIconName);
		UseIcon.spriteName = pointIconName;
		OnePlayButtonIcon.spriteName = pointIconName;
		MultyPlayButtonIcon.spriteName = pointIconName;
		StackPointIcon.spriteName = pointIconName;

		// Each icon is resized to the sprite's native width and height, so switching payment types
		// does not stretch the icon.
		UseIcon.SetDimensions(data.width, data.height);
		OnePlayButtonIcon.SetDimensions(data.width, data.height);
		MultyPlayButtonIcon.SetDimensions(data.width, data.height);
		StackPointIcon.SetDimensions(data.width, data.height);
	}

	/// <summary>
	/// ドラフトの準備等で使用される状態になった時に呼ばれる
	/// </summary>
	public	void		StepChange(DraftScene.eDraftState in_eDraftState, int in_playDraftIndex, int in_consumptionPoint,
		List<DraftData> in_draftDataList, List<ItemData> in_itemStackList, CCursolController in_modelCursol)
	{
		// Only the preparation state fills the screen; every other state turns off the arrows and
		// hides this object, its UI root and the 3D camera.
		if (in_eDraftState == DraftScene.eDraftState.DRAFT_Preparation)
		{
			StepPreparation(in_playDraftIndex, in_consumptionPoint, in_draftDataList, in_itemStackList, in_modelCursol);
		}
		else
		{
			LeftButton.isEnabled	= false;
			RightButton.isEnabled	= false;

			ArrowButtonAnimationSet(null);

			gameObject.SetActive(false);
			PreparationUIRootObj.SetActive(false);
			Preparation3dCamera.gameObject.SetActive(false);
		}
	}

	#region コードによる状態変化

	/// <summary>
	/// Turns off only the 3D preview camera and leaves the preparation UI shown.
	/// </summary>
	public void PreparationCameraOff()
	{
		// プレビュー用ライトがシーンに追加されるようになったので
		// Cameraのアクティブを落として、ライトが当たらないようにする
		Preparation3dCamera.gameObject.SetActive (false);
	}

	/// <summary>
	/// 準備中の表示系用の処理
	/// </summary>
	/// <param name="in_playDraftIndex"></param>
	/// <param name="in_consumptionPoint"></param>
	/// <param name="in_draftDataList"></param>
	/// <param name="in_modelCursol"></param>
	private void	StepPreparation(int in_playDraftIndex, int in_consumptionPoint,
		List<DraftData> in_draftDataList, List<ItemData> in_itemStackList, CCursolController in_modelCursol)
	{
		// Every widget below is rewritten from this entry, so the method can be called again
		// whenever the selected draft changes.
		DraftData draftData = in_draftDataList[in_playDraftIndex];

		// Arrow states follow the model cursor passed in, which keeps them in sync with swipes
		// handled in CheckTapUp.
		LeftButton.isEnabled	= !(in_modelCursol.Index == 0);
		RightButton.isEnabled	= !(in_modelCursol.Index == in_modelCursol.MaxPage - 1);

		m_draftInfoWebViewURL	= draftData.url;

		// Limited drafts get the limitation group, and the single-draw button moves to a different
		// x position depending on whether that group is shown.
		ArrowButtonAnimationSet(in_modelCursol);
//期間限定用

		if(draftData.HasLimitType())
		{
			LimitationGroup.SetActive(true);

			// A global limit uses the first-come wording; any other limit type uses the
			// remaining-count wording.
			LimitationRestTypeLabel.text = draftData.limit_type == DraftLimitType.LimitGlobal ?
			DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_LIMITED_FIRST_COME") :
			DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_LIMITED_REST_NUMBER");

			// Shows the remaining count as a plain number.
			LimitationRestDraftCountLabel.text = draftData.limit_count.ToString();

			// A count type of 0 uses the "times" unit; any other value uses the "sets" unit.
			LimitationCountTypeLabel.text = (int)draftData.draft_count_type == 0 ?
			DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_LIMITED_UNIT_OF_TIMES") :
			DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_LIMITED_UNIT_OF_SETS");

			// The countdown balloon appears only when an end time is set and draws remain; its
			// expiry time is stored for the per-minute refresh in Update.
			if(draftData.limit_end_at != 0 && draftData.limit_count > 0)
			{
				LimitationBalloon.SetActive(true);

				// The label is written once here; Update keeps it current afterwards.
				this.limitDraftExpiredAt = Utility.ToDateTime(draftData.limit_end_at);
				LimitationRestTimeLabel.text = Utility.GetTimeLimitText(this.limitDraftExpiredAt);
			}
			else
			{
				// Hiding the balloon also stops the countdown refresh in Update.
				LimitationBalloon.SetActive(false);
			}

			// Position used when the limitation group is shown.
			OneDraftButton.transform.localPosition = new Vector3(-98.0f, -75.0f, 0f);
		}
		else
		{
			LimitationGroup.SetActive(false);
			// Position used when there is no limitation group.
			OneDraftButton.transform.localPosition = new Vector3(-193.0f, -75.0f, 0f);
		}

		// The top title is set on the shared menu manager, not on a widget owned by this
		// component.
		Singleton<GrandMenuManager>.Instance.TopTitleText = DataBase.DraftNames.Change(draftData.name_key);

		// Reactivates what StepChange hides when it leaves the preparation state.
		gameObject.SetActive(true);
		PreparationUIRootObj.SetActive(true);
		Preparation3dCamera.gameObject.SetActive(true);

		// デフォルト
		TeamPointButtonGroup.SetActive(false);
		// Default button layout; the payment-specific setup at the end may switch to the
		// multi-draw group.
		CTPointButtonGroup.SetActive(true);

		// ドラフトの支払いタイプ(ここが動的切替)
		DraftPaymentType payType = draftData.payment_type;
		// Icons must be switched before the payment setup writes the matching counts next to them.
		PointIconChange(payType);

		// ポスターを動的にセット
		StartCoroutine(SetupTexture(draftData));

		// 消費ポイントラベル
		UseIcon.enabled = true;
		// Re-enables the cost display every time, because the once-a-day free path in
		// SetupDraft_TeamPoint hides it.
		UseLabel.enabled = true;

		// ステップアップORノーマルドラフトの場合のガチャ毎の表示物各種各々
		bool onStepup = draftData.IsStepUpDraft();
		// The normal and step-up groups are toggled as exact opposites, so only one set is visible
		// for a given draft.
		foreach (GameObject go in LeftGroupsNormal)
		{
			go.SetActive(!onStepup);
		}
		DraftInfoGroupNormal.SetActive(!onStepup);

		foreach (GameObject go in LeftGroupsStepUp)
		{
			go.SetActive(onStepup);
		}
		DraftInfoGroupStepUp.SetActive(onStepup);

		// ISPドラフトの場合 そのステップにおける説明をセットする
		if (onStepup)
		{
			// ステップ数 表示部
			CurrentStepLabel.text = draftData.step.ToString();
			// The max step is inserted into a localized format string.
			SlashMaxStepLabel.text = string.Format(DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_STEPUP_MAIN_MAXSTEP"),draftData.max_step);


			// まず大前提となるステップごとの違い
			// 本のステップアップガチャおよび、ステップアップリセットガチャ共通ステップの説明
			string stepText = string.Empty;
			// The key uses the step as two digits; for example, step 3 builds
			// "DRAFT_STEPUP_STEP_STATUS_03", so the text table needs one key per step.
			string draftStepStatus = string.Format("DRAFT_STEPUP_STEP_STATUS_{0:00}",draftData.step);;

			// Lines are joined with newlines so the text grows in height inside the scroll view.
			stepText += DataBase.TextDataManagerBase<TextResources>.Change(draftStepStatus);
				// ステップの説明文
				if (draftData.step < draftData.max_step)
				{
					// This line is added only while step is below max_step.
					stepText += "\n";
					stepText += DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_STEPUP_FINAL_STEP_STATUS");
				}

				// リセットする可能性のあるガチャであれば表記する
				if (draftData.reset_time != 0)
				{
					// A nonzero reset_time adds the reset notice as a further line.
					stepText += "\n";
					stepText += DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_STEPUP_MESSAGE_RESET");
				}

			// テキストの生成
			ThisStepInfoLabel.text = stepText;
			// The collider is resized to the label so the whole text area can be dragged for
			// scrolling.
			ThisStepInfoCollider.size = new Vector3(ThisStepInfoLabel.width, ThisStepInfoLabel.height);
			// Scrolls back to the top so that text left over from the previous draft does not keep
			// its offset.
			ThisStepInfoScrollView.ResetPosition();
		}

		// This label is always set to the single-draw text, whatever the payment type.
		MultiButtonOneLabel.text = DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_BUTTON_DRAW_SINGLE");

		// 回数制限による引くことができないのであれば
		if(draftData.HasLimitType() && draftData.limit_count == 0)
		{
			// With a limit and no draws left, the button is disabled and grayed by tinting every
			// child widget; this branch skips the campaign title below.
			OneDraftButton.isEnabled = false;
			
			UIWidget[] widgets = OneDraftButton.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in widgets)
			{
				widget.color = Color.gray;
			}

			OneDraftTitle.text = DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_LIMITED_CANT_MORE_DRAFT");
		}
			// 引くことができるならば下記判定
		else
		{
			OneDraftButton.isEnabled = true;

			// Colors go back to white here, undoing any gray tint from a previous draft that had
			// run out.
			UIWidget[] widgets = OneDraftButton.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in widgets)
			{
				widget.color = Color.white;
			}

			// For a status missing from this switch, the title keeps whatever text it already had.
			switch (draftData.campaign_status)
			{
			case CampaignStatus.None:					OneDraftTitle.text = DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_BUTTON_DRAW_SINGLE");	break;
			case CampaignStatus.DiscountInCampaign:		OneDraftTitle.text = DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_BUTTON_DRAW_SINGLE");	break;
			case CampaignStatus.FirstDiscount:			OneDraftTitle.text = TextRecouceCheckKey.CheckTextResourcesKey("DRAFT_BUTTON_DISCOUNT_FIRST", "初回割引 NoText");		break;
			case CampaignStatus.DayOnceFree:			OneDraftTitle.text = DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_DAY_ONCE_FREE");	break;
			case CampaignStatus.FirstDiscountInCampaign:OneDraftTitle.text = TextRecouceCheckKey.CheckTextResourcesKey("DRAFT_BUTTON_DISCOUNT_FIRST", "初回割引 NoText");		break;
			}

		}

		// 支払いタイプ別に挙動変更
		switch(draftData.payment_type)
		{
			// Each payment setup writes the held amount, the button layout and the cost label; an
			// unmatched payment type leaves these as they were.
			case DraftPaymentType.IapPoint:	SetupDraft_IapPoint(draftData);				break;
			// Only team-point drafts can show the multi-draw button group.
			case DraftPaymentType.TeamPoint:	SetupDraft_TeamPoint(in_playDraftIndex, in_consumptionPoint, in_draftDataList, draftData);	break;
			case DraftPaymentType.Ticket:		SetupDraft_Ticket(in_itemStackList, draftData);	break;

		}

		// 通常時の消費ポイント表示
		CTPointButtonLabel.text		= string.Format("{0:#,0}", in_consumptionPoint);

		// Shows owned players against the current limit, for example "48 / 50".
		TeamMemberLabel.text		= Singleton<GameStateManager>.Instance.UserPlayers.Value.Count + " / " + Singleton<GameStateManager>.Instance.User.Value.MaxPlayerCnt;
	}

	/// <summary>
	/// The held amount shown is the purchased point balance from the game state.
	/// </summary>
	private void SetupDraft_IapPoint(Network.DraftData draftData)
	{
		// 支払いタイプ　課金ポイントの場合
		StackPointLabel.text		= string.Format("{0:#,0}", Singleton<GameStateManager>.Instance.IapPoint);
		TeamPointButtonGroup.SetActive(false);
		CTPointButtonGroup.SetActive(true);

		// Title raised and the alternate button sprite used, for the layout that shows a cost
		// under the title.
		OneDraftTitle.transform.localPosition = new Vector3(0f,18f,0f);
		OneDraftButton.normalSprite = "Button02_select_front2";
		OneDraftButton.hoverSprite = "Button02_select_front2";
		OneDraftButton.pressedSprite = "Button02_select_front2";

		// Shows the draft's current price, not in_consumptionPoint, in the cost label.
		UseLabel.text				= draftData.price.ToString();
	}

	/// <summary>
	/// The held amount shown is the user's team points.
	/// </summary>
	private void SetupDraft_TeamPoint(int in_playDraftIndex, int in_consumptionPoint, List<DraftData> in_draftDataList, Network.DraftData draftData)
	{
		// 支払いタイプ　スタックポイントの場合
		StackPointLabel.text		= string.Format("{0:#,0}", Singleton<GameStateManager>.Instance.User.Value.team_point);

		// でいりぜろ出ない時　複数回可能かどうかで上に表示するボタンを変更する
		if (draftData.campaign_status != CampaignStatus.DayOnceFree)
		{
			// The draw count is computed by DraftUtility from the draft list and index; more than
			// one draw switches to the multi-draw group.
			int drawCount = DraftUtility.CalcTeamPoint(in_draftDataList,in_playDraftIndex);
			// 複数回引ける程度のチームポイントならば複数引けるガチャを一緒に表示する
			if (drawCount > 1)
			{
				// APIの量で賄えなくなるため、上限10連までにしている。
				if (drawCount > 10)
				{
					// Capped at 10 draws. For example, a computed count of 14 becomes 10, and with
					// a consumption of 300 the point label reads "3,000".
					drawCount = 10;
				}

				MultiButtonLabel.text		= string.Format(DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_BUTTON_DRAW_MULTIPLE"),drawCount);
				// The total shown is the draw count times the per-draw consumption.
				MultiButtonPointLabel.text	= string.Format("{0:#,0}",drawCount * in_consumptionPoint);
				TeamPointButtonGroup.SetActive(true);
				CTPointButtonGroup.SetActive(false);
			}
			// 一回分しか引けないならば通常のボタンのみ表示する
			else
			{
				// With one draw or fewer, the single-draw layout is used, as for the other payment
				// types.
				TeamPointButtonGroup.SetActive(false);
				CTPointButtonGroup.SetActive(true);

				OneDraftTitle.transform.localPosition = new Vector3(0f,18f,0f);
				OneDraftButton.normalSprite = "Button02_select_front2";
				OneDraftButton.hoverSprite = "Button02_select_front2";
				OneDraftButton.pressedSprite = "Button02_select_front2";
			}
		}
		// 一日一回無料ガチャの場合
		else
		{
			//ボタンのラベルサイズを中央揃えに変更する(シンプルガチャのサイズは中央揃え 大きいサイズ)
			TeamPointButtonGroup.SetActive(false);
			// The free draw hides the cost icon and label, centers the title and uses the plain
			// button sprite.
			CTPointButtonGroup.SetActive(true);
			UseIcon.enabled = false;
			UseLabel.enabled = false;
			//ボタンテキストのオブジェクト位置を変更する(シンプルガチャ、ポイント選択ガチャは位置が違うので右揃えじゃないと駄目)
			OneDraftTitle.transform.localPosition = new Vector3(0f,0f,0f);
			OneDraftButton.normalSprite = "Button02_select_front";
			OneDraftButton.hoverSprite = "Button02_select_front";
			OneDraftButton.pressedSprite = "Button02_select_front";
			// This overrides the title set from the campaign status earlier in StepPreparation.
			OneDraftTitle.text = DataBase.TextDataManagerBase<TextResources>.Change("DRAFT_DAY_ONCE_FREE");
		}
		// Written on every path, even when the label was just hidden.
		UseLabel.text				= draftData.price.ToString();
	}

	private void SetupDraft_Ticket(List<ItemData> in_itemStackList, Network.DraftData draftData)
	{
		// 支払いタイプ　アイテムの場合
		int hasTicket = 0;
		// Scans the whole stack list; if several entries share the item id, the last match's count
		// wins, and no match leaves 0.
		for (int i = 0; i < in_itemStackList.Count; ++i)
		{
			Debug.Log("<color=lime>" + in_itemStackList[i].cnt + "</color>");
			if (draftData.payment_item_id == in_itemStackList[i].item_id)
			{
				Debug.Log("<color=lime>" + in_itemStackList[i].cnt + "</color>");
				hasTicket = in_itemStackList[i].cnt;
			}
		}

		// "{0:0}" prints the count without group separators.
		StackPointLabel.text		= string.Format("{0:0}", hasTicket);
		TeamPointButtonGroup.SetActive(false);
		CTPointButtonGroup.SetActive(true);

		OneDraftTitle.transform.localPosition = new Vector3(0f,18f,0f);
		OneDraftButton.normalSprite = "Button02_select_front2";
		OneDraftButton.hoverSprite = "Button02_select_front2";
		OneDraftButton.pressedSprite = "Button02_select_front2";

		// The price is followed by the localized ticket unit, with a fallback text if that key is
		// missing.
		UseLabel.text				= draftData.price + TextRecouceCheckKey.CheckTextResourcesKey("COMMON_TICKETS", "枚 No Text");
	}
	#endregion

	#region タッチ処理

	/// <summary>
	/// ドラフトのポスターをタッチしたときにドラフトのURLをウェブビューでひらく
	/// </summary>
	public void OnClickDraftInfoPoster()
	{
		// Opens the stored draft URL in the shared web view and then shows it; with no URL nothing
		// opens.
		if (!string.IsNullOrEmpty(m_draftInfoWebViewURL))
		{
			CTWebView.Instance.LoadUrl(m_draftInfoWebViewURL);

			// ウェブビューを表示する
			CTWebView.Instance.Show();
		}
		// Logged on every tap, whether or not a URL was opened.
		Debug.LogWarning("OnClickDraftInfoPoster");
	}

	/// <summary>
	/// スクロールビューのスクロールに伴い矢印ガイドのアクティブ制御を呼ぶ
	/// </summary>
	public void OnChangedStepUpDraftInfoScrollBar()
	{
		// そもそもスクロールビューがスクロール可能状態ならば矢印ガイドの表示チェックを実施
		if (ThisStepInfoScrollView.shouldMoveVertically)
		{
			// スクリーンバーの値が最初でない 0より大きいならば上矢印を表示する
			// スクリーンバーの値が最下部でない 0.9999以下ならば下矢印を表示する
			ExplainUpArrow.gameObject.SetActive(ThisStepInfoScrollBar.scrollValue > 0.0001f);
			// Thresholds keep the guides steady at the ends: a value of 0 shows only the down
			// arrow, 0.5 shows both, and 1 shows only the up arrow.
			ExplainDownArrow.gameObject.SetActive(ThisStepInfoScrollBar.scrollValue < 0.9999f);
		}
		// 実施できない場合であれば矢印ガイドの表示はさせない
		else
		{
			// When the text fits without scrolling, neither guide is shown.
			ExplainUpArrow.gameObject.SetActive(false);
			ExplainDownArrow.gameObject.SetActive(false);
		}
	}

	#endregion
}
