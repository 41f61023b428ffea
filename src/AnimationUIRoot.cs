/*
 * Plays the enhancement animation and then hands over to the result popup. Setup stores everything
 * the result popup will need, wires the background and skip buttons, and shows the selected item's
 * icon. Each frame, Update reads the animator's layer-0 state into AnimState and moves it along: a
 * tap during Start sets the touch-wait bool, the end of the intro clip fires the success or
 * failure trigger, and the end of that clip reaches Finish. A tap in Finish, the skip button and
 * the back key all call FinishAnimation, which creates the result popup under the popup root and
 * exits this dialog.
 */
using UnityEngine;
using DataBase;

public class AnimationUIRoot : MonoBehaviour
{
	[SerializeField]
	[Header("アニメーションファイル")]
	private Animator Anim;

	[SerializeField]
	[Header("バックグラウンド")]
	private GameObject AnimationPopup;

	[Header("スキップボタン")]
	[SerializeField]
	private GameObject Skip;

	[Header("強化結果ポップアップ")]
	[SerializeField]
	private GameObject EnhanceResult;

	[Header("装備品")]
	[SerializeField]
	private InventoryIcon AccessoryTexture;


	private State AnimState;
	private AnimatorStateInfo AnimInfo;

	private GameObject AccessoryEnhanceInfo;
	private GameObject PopupUiRoot;
	private Inventory.InventoryData AccessoryData;
	private GameObject IconPrefab;
	private bool IsSuccess;
	private int UseSprayId;

	private const int ACCESSORY_TEXTURE_SIZE = 280;

	//アニメーションのステート名
	private const string EXPENDABLES_01 = "Expendables_01";
	private const string EXPENDABLES_SUCCESS = "Expendables_Success";
	private const string EXPENDABLES_FAILURE = "Expendables_Failure";

	//アニメーションのトリガー名
	private const string SUCCESS = "SuccessTrigger";
	private const string FAIRURE = "FailureTrigger";
	private const string WAIT_TOUCH_TRIGGER = "WaitTouchTrigger";

	private enum State
	{
		Start,
		Direction,
		Result,
		Finish
	}

	//子で変更のあったシーンデータ
	Inventory.AccessoryEnhanceScene AccessoryEnhanceSceneData;

	void Update()
	{
		// This runs before the switch, so AnimState follows the animator every frame. Once the
		// result clip's normalizedTime reaches 1, Finish is recomputed from Result each frame, and
		// that is the value OnClick sees between frames.
		CheckAnimationState();

		switch (AnimState)
		{
			//演出が終了したら
			case State.Direction:
				// The integer part of normalizedTime counts completed passes, so a value of 1 or
				// more means the intro clip has played through once.
				if (AnimInfo.normalizedTime >= 1f)
				{
					SetAnimation(IsSuccess);
				}
				break;
			//結果が終了したら
			case State.Result:
				if (AnimInfo.normalizedTime >= 1f)
				{
					AnimState = State.Finish;
				}
				break;
			//終了後にタッチされたら終了
			case State.Finish:
				break;
		}
	}
	void Initialize()
	{
		//スキップ用と充電中表示用の二つのボタン
		UIButton Button = AnimationPopup.GetComponent<UIButton>();
		EventDelegate.Add(Button.onClick, OnClick);

		UIButton buttonSkip = Skip.GetComponent<UIButton>();
		EventDelegate.Add(buttonSkip.onClick, OnClickSkip);

		// AnimState stays at Start until the animator enters the intro state, because
		// CheckAnimationState only overwrites it for the intro and result states.
		AnimState = State.Start;
	}
	//呼び出される
	public void Setup(GameObject _accessoryEnhanceInfo, GameObject _popupUiRoot, Inventory.InventoryData _accessoryData, GameObject _iconPrefab, bool _isSuccess, int useSprayId, Inventory.AccessoryEnhanceScene accessoryEnhanceSceneData)
	{
		// Registers this object as the scene's open popup before anything else, taking over from
		// the popup that created it.
		accessoryEnhanceSceneData.SetPopupOpenObject = this.gameObject;

		AccessoryEnhanceInfo = _accessoryEnhanceInfo;
		PopupUiRoot = _popupUiRoot;
		AccessoryData = _accessoryData;
		IconPrefab = _iconPrefab;
		IsSuccess = _isSuccess;
		UseSprayId = useSprayId;
		AccessoryEnhanceSceneData = accessoryEnhanceSceneData;

		//選択した装備画像を表示
		AccessoryTexture.SetIcon(InventoryIconManager.IconType.Shoes, _accessoryData.ImageID);
		AccessoryTexture.SetIconSize(ACCESSORY_TEXTURE_SIZE, ACCESSORY_TEXTURE_SIZE);
		Initialize();
	}

	//演出をスキップして結果ポップアップを表示
	void OnClick()
	{
		switch (AnimState)
		{
			//通常開始
			case State.Start:
				// In Start, a tap only sets the animator's touch-wait bool. Taps during Direction
				// or Result are ignored, so the skip button is the way out then.
				Anim.SetBool(WAIT_TOUCH_TRIGGER, true);
				break;
			//終了地点への移動
			case State.Finish:
				FinishAnimation();
				break;
			default:
				break;
		}
	}

	//演出をスキップして結果ポップアップを表示
	public void OnClickSkip()
	{
		FinishAnimation();
	}

	//アニメーションが終了した時の物事
	void FinishAnimation()
	{
		// 演出ポップアップ表示
		GameObject enhanceResult = NGUITools.AddChild(PopupUiRoot, EnhanceResult);
		// Passes the values stored by Setup on unchanged, so the result popup sees the same
		// success flag and spray id as this animation.
		enhanceResult.GetComponent<Inventory.EnhanceResultPopup>().Setup(AccessoryEnhanceInfo, AccessoryData, IconPrefab, IsSuccess, UseSprayId, AccessoryEnhanceSceneData);

		// 強化アニメーションポップアップUIと強化スプレー選択用バックグランドを削除
		gameObject.GetComponent<Dialog>().Exit();
	}

	//アニメーションのステートを見てステートの切り替え
	void CheckAnimationState()
	{
		AnimInfo = Anim.GetCurrentAnimatorStateInfo(0);    // 演出モーションの再生割合

		if (AnimInfo.IsName(EXPENDABLES_01))
		{
			AnimState = State.Direction;

		}
		else if (AnimInfo.IsName(EXPENDABLES_SUCCESS) || AnimInfo.IsName(EXPENDABLES_FAILURE))
		{
			AnimState = State.Result;
		}

	}

	//trueは成功アニメーションを再生
	//falseは失敗アニメーションを再生
	void SetAnimation(bool _isSucces)
	{
		//成功
		if (_isSucces)
		{
			Anim.SetTrigger(SUCCESS);
		}
		//失敗
		else
		{
			Anim.SetTrigger(FAIRURE);
		}

	}

	/// <summary>
	/// AndroidのBackキーでダイアログを終了させるメソッド
	/// </summary>
	/// <returns>常に true を返します。</returns>
	public bool AndroidBack()
	{
		FinishAnimation();
		return true;
	}
}
