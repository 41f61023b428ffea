/*
 * Drives the display and tap handling of one inventory slot built from UI sprites, labels, a
 * button and a collider. Setters only store a value and raise a dirty flag. The next Update then
 * pushes all stored state to the widgets in one RefreshSlot pass, so several changes in one frame
 * cause a single redraw that appears a frame later. The icon child is created from a prefab on
 * first use and parented under the background. Awake caches the button components that RefreshSlot
 * and the button-scale accessors rely on.
 */
using UnityEngine;
using Utility = Network.Utility;
//! 汎用スロットクラス
public class InventorySlot : MonoBehaviour {
	//! メダルの種類
	private const int MEDAL_COUNT = 3;
	
	//! レアリティタイプ
	public enum RarityType {
		None,		//!Rarity指定無し(白)
		Grade1,		//!Rarity1(白)
		Grade2,		//!Rarity2(金)
		Grade3,		//!Rarity3(虹)
		/// <summary>
		/// Max counts the grades rather than being one; GetFrameSpriteName maps it, and any larger
		/// value, to icon_frame3 and logs a warning.
		/// </summary>
		Max			//!Rarityの数
	};
	//! ステートタイプ
	public enum StateType {
		/// <summary>
		/// Normal hides the state icon; the other three states map to icon_state0, icon_state1 and
		/// icon_state2.
		/// </summary>
		Normal,		//!通常状態
		Select,		//!選択状態
		Equip,		//!装備状態
		CantEquip	//!装備不可状態
	};
	
	//============================================================
	//! コールバックパラメータ
	//============================================================
	public class CallbackParam {
		/// <summary>
		/// Carries no data; OnButtonClick creates a new empty instance for each tap.
		/// </summary>
		public CallbackParam() {
			
		}
	}
	//!ボタンのコールバックの型
	public delegate void CallbackDelegate( CallbackParam param );
	
	//****** UI	*****
	[SerializeField][Header("--- UI ---")]
	private UISprite			BackGroundUI = null;				//! 背景
	[SerializeField] private UISprite			FrameUI = null;						//! 枠
	[SerializeField] private UISprite			MedalIconUI = null;					//! メダルアイコン
	[SerializeField] private UILabel			EnhanceCountUI = null;				//! 強化値
	[SerializeField] private UILabel			CountValueUI = null;				//! カウント数
	[SerializeField] private UISprite			GrayOutUI = null;					//! グレーアウト
	[SerializeField] private UISprite			EquipIconUI = null;					//! 装備アイコン
	[SerializeField] private UISprite			StateUI = null;						//! 状態アイコン

	/// <summary>
	/// Enabled only while DisableFlag is false, so a disabled slot stops receiving taps through its
	/// collider.
	/// </summary>
	[SerializeField] private BoxCollider		ButtonCollider = null;				//! ボタンコライダー

	//==============================================================
	// 機能系
	//==============================================================
	[SerializeField] private CTPlaySound		TapSound = null;					//! サウンド

	/// <summary>
	/// Its enabled state follows SetDragScrollView: on when given a scroll view, off when given
	/// null.
	/// </summary>
	[SerializeField] private UIDragScrollView	DragScrollViewUI = null;			//! スクロールビュー

	//==============================================================
	// スロットで使用するデータプレハブ
	//==============================================================
	[SerializeField][Header("アイコンのプレハブ")]
	private GameObject			IconPrefab = null;					//! 表示アイコン.プレハブ
	
	//==============================================================
	// 非インスペクタ設定項目
	//==============================================================
	private UIButton			ButtonUI;							//! ボタン情報
	/// <summary>
	/// ButtonUI and ButtonScaleUI are read from the background object in Awake and stay null until
	/// then.
	/// </summary>
	private UIButtonScale		ButtonScaleUI;						//! ボタンスケール
	/// <summary>
	/// Both stay null until the first icon call, when GetIcon instantiates IconPrefab.
	/// </summary>
	private InventoryIcon		Icon;								//! アイコン情報
	private GameObject			IconObject;							//! 種類アイコンのオブジェクト

	//==============================================================
	// データ類
	//==============================================================
	private int					MedalSlot;							//! メダル未解放情報
	private int					MedalCount;							//! メダル数
	private RarityType			Rarity;								//! 枠の種類
	private int					Enhance;							//! +強化値
	private int					CountValue;							//! 表示カウント数
	private bool				EquipIconFlag;						//! 装備済みフラグ
	private StateType			State;								//! 装備状態
	private bool				GrayOutFlag;						//! グレーアウトフラグ
	private bool				DisableFlag;						//! 押下不可フラグ
	private bool				SoundFlag;							//! サウンドフラグ
	/// <summary>
	/// Dirty flag set by every refreshing setter and cleared by Update after RefreshSlot.
	/// </summary>
	private bool				UpdateSlotFlag;						//! 更新可能フラグ
	/// <summary>
	/// The three visibility flags start true, so frame, medal and count show unless turned off.
	/// </summary>
	private	bool				FrameVisibleFlag = true;			//! 枠の表示・非表示フラグ
	private	bool				MedalVisibleFlag = true;			//! メダルの表示・非表示フラグ
	private	bool				CountVisibleFlag = true;			//! カウントの表示・非表示フラグ
	private	CallbackDelegate	Callback;							//! ボタン押下コールバック
	
	#region パブリック関数

//--------------------------
// アイコン情報の設定
//--------------------------
public void SetIcon( InventoryIconManager.IconType type, int id ) {
	// The first call to any icon method instantiates the icon prefab through GetIcon, so even the
	// getters can create it.
	GetIcon().SetIcon( type, id );
}
//--------------------------
// アイコンタイプの取得
//--------------------------
public InventoryIconManager.IconType GetIconType() {
	return GetIcon().GetIconType();
}
//--------------------------
// アイコンIDの取得
//--------------------------
public int GetIconID() {
	return GetIcon().GetIconID();
}
//--------------------------
// アイコン読み込み中か取得
//--------------------------
public bool IsIconLoading() {
	return GetIcon().IsLoading();
}
//--------------------------
// 枠の設定
//--------------------------
public void SetFrameVisible( bool flag ) {
	FrameVisibleFlag = flag;
	// The frame changes on the next Update, not at once; the same deferral holds for every setter
	// that calls UpdateSlot.
	UpdateSlot();
}
//--------------------------
// 枠の取得
//--------------------------
public bool IsFrameVisible() {
	return FrameVisibleFlag;
}
//--------------------------
// メダルの設定
//--------------------------
public void SetMedalSlot( int slot ) {
	MedalSlot = slot;
	UpdateSlot();
}
//--------------------------
// メダルの取得
//--------------------------
public int GetMedalSlot() {
	return MedalSlot;
}
//--------------------------
// メダル数の設定
//--------------------------
public void SetMedalCount( int count ) {
	MedalCount = count;
	UpdateSlot();
}
//--------------------------
// メダル数の取得
//--------------------------
public int GetMedalCount() {
	return MedalCount;
}
//--------------------------
// メダルの表示・非表示
//--------------------------
public void SetMedalVisible( bool visible ) {
	MedalVisibleFlag = visible;
	UpdateSlot();
}
//--------------------------
// メダルの表示・非表示取得
//--------------------------
public bool IsMedalVisible() {
	return MedalVisibleFlag;
}
//--------------------------
// レアリティの設定
//--------------------------
public void SetRarity(RarityType rarity) {
	Rarity = rarity;
	UpdateSlot();
}
//--------------------------
// レアリティの取得
//--------------------------
public RarityType GetRarity() {
	return Rarity;
}
//--------------------------
// 強化値の設定
//--------------------------
public void SetEnhance( int enhance ) {
	Enhance = enhance;
	UpdateSlot();
}
//--------------------------
// 強化値の取得
//--------------------------
public int GetEnhance() {
	return Enhance;
}
//--------------------------
// 装備中フラグの設定
//--------------------------
public void SetEquipIconFlag(bool equipIconFlag) {
	EquipIconFlag = equipIconFlag;
	UpdateSlot();
}
//--------------------------
// 装備中フラグの取得
//--------------------------
public bool GetEquipIconFlag() {
	return EquipIconFlag;
}
//--------------------------
// ステートの設定
//--------------------------
public void SetState(StateType state) {
	State = state;
	UpdateSlot();
}
//--------------------------
// ステートの取得
//--------------------------
public StateType GetState() {
	return State;
}
//--------------------------
// カウント数の設定
//--------------------------
public void SetCountValue( int count ) {
	CountValue = count;
	UpdateSlot();
}
//--------------------------
// カウント数の取得
//--------------------------
public int GetCountValue() {
	return CountValue;
}
//--------------------------
// カウントの表示・非表示
//--------------------------
public void SetCountVisible( bool flag ) {
	CountVisibleFlag = flag;
	UpdateSlot();
}
//--------------------------
// カウントの表示・非表示取得
//--------------------------
public bool IsCountVisible() {
	return CountVisibleFlag;
}
//--------------------------
// 表示・非表示フラグの設定
//--------------------------
public void SetVisible(bool visible) {
	// This switches the whole GameObject. While it is inactive Update does not run, so a pending
	// refresh waits until it is shown again.
	this.gameObject.SetActive(visible);
}
//--------------------------
// 表示・非表示フラグの取得
//--------------------------
public bool IsVisible() {
	return this.gameObject.activeSelf;
}
//--------------------------
// グレーアウトフラグの設定
//--------------------------
public void SetGrayout(bool Flag) {
	GrayOutFlag = Flag;
	UpdateSlot();
}
//--------------------------
// グレーアウトフラグの取得
//--------------------------
public bool IsGrayout() {
	return GrayOutFlag;
}
//--------------------------
// 押下不可フラグの設定
//--------------------------
public void SetDisable(bool disable) {
	DisableFlag = disable;
	UpdateSlot();
}
//--------------------------
// 押下不可フラグの取得
//--------------------------
public bool IsDisable() {
	return DisableFlag;
}
//---------------------
// ボタンコールバック設定
//---------------------
public void SetCallBack( CallbackDelegate _callback ) {
	Callback = _callback;
}
//---------------------
// ボタンスケールの設定
//---------------------
public void SetButtonScale(bool flag) {
	// Fails if called before Awake, because ButtonScaleUI is still null then.
	ButtonScaleUI.enabled = flag;
}
//---------------------
// ボタンスケールの取得
//---------------------
public bool IsButtonScale() {
	return ButtonScaleUI.enabled;
}
//---------------------
// タップ時の音設定
//---------------------
public void SetTapSound(bool flag) {
	// Stores the value only; OnButtonClick reads it at tap time, so no refresh is needed.
	SoundFlag = flag;
}
//---------------------
// タップ時の音取得
//---------------------
public bool IsTapSound() {
	return SoundFlag;
}
//---------------------
// スクロールビューの設定
//---------------------
public void SetDragScrollView( UIScrollView scrollView ) {
	// Passing null detaches the scroll view and turns off drag forwarding.
	DragScrollViewUI.scrollView = scrollView;
	if( null == scrollView ) {
		DragScrollViewUI.enabled = false;
	} else {
		DragScrollViewUI.enabled = true;
	}
}
//---------------------
// スロット位置の設定.
//---------------------
public void SetSlotPos( int x, int y ) {
	// Only the background transform moves; the icon is parented under it.
	BackGroundUI.transform.localPosition = new Vector3( x, y, 0 );
}

//---------------------
// スロットサイズの設定.
//---------------------
public void SetSlotSize( int width, int height ) {
	// Each side is divided by 198 to give a scale factor: width 396 gives 2.0 and height 99 gives
	// 0.5, while z stays 1.
	double tmpX = width;
	double tmpY = height;
	tmpX = tmpX / 198.0;
	tmpY = tmpY / 198.0;
	BackGroundUI.transform.localScale = new Vector3(
		(float)tmpX, (float)tmpY, 1
	);
}

#endregion // パブリック関数
	
#region プライベート関数
//--------------------------
// 初期化
//--------------------------
private void Awake() {
	// Both components come from the background object, so they must exist there for RefreshSlot to
	// work.
	ButtonUI		= BackGroundUI.GetComponent<UIButton>();
	ButtonScaleUI	= BackGroundUI.GetComponent<UIButtonScale>();
}
//--------------------------
// 開始
//--------------------------
private void Start() {
	// Draws once with the starting values, even when no setter has been called.
	RefreshSlot();
}
//--------------------------
// Update
//--------------------------
private void Update() {
	// At most one refresh per frame, however many setters ran since the last one.
	if( true == UpdateSlotFlag ) {
		RefreshSlot();
		UpdateSlotFlag = false;
	}
}
//--------------------------
// スロット更新
//--------------------------
private void UpdateSlot() {
	UpdateSlotFlag = true;
}
//--------------------------
// スロット更新
//--------------------------
private void RefreshSlot() {
	// Copies the normal color into the disabled color, so a disabled button is drawn in its normal
	// color.
	ButtonUI.disabledColor = ButtonUI.defaultColor;
	
	// The frame sprite name is rebuilt only while the frame is shown.
	FrameUI.gameObject.SetActive( IsFrameVisible() );
	if( IsFrameVisible() ) {
		//Rarityに合わせ枠変更
		FrameUI.spriteName = GetFrameSpriteName( Rarity, GetMedalSlot());
	}

	//装備中フラグ設定
	EquipIconUI.gameObject.SetActive( EquipIconFlag );
	
	// The medal shows only when MedalSlot is above zero, MedalVisibleFlag is true and MedalCount
	// is above zero; for example slot 2 with count 0 stays hidden.
	bool medalVisible = 0 < GetMedalSlot();
	if( ! MedalVisibleFlag ) {
		medalVisible = false;
	}
	
	if( GetMedalCount() <= 0 ) {
		medalVisible = false;
	}
	MedalIconUI.gameObject.SetActive( medalVisible );
	if( medalVisible ) {
		// The medal sprite is chosen by MedalCount, while MedalSlot only affects the frame suffix.
		MedalIconUI.spriteName = GetMedalSpriteName( GetMedalCount());
	}
	
	// Enhance 5 gives "+5"; zero or a negative value empties the label but leaves it active.
	if( 0 < Enhance ) {
		EnhanceCountUI.text = "+" + Enhance;
	} else {
		EnhanceCountUI.text = string.Empty;
	}
	
	// CountValue 3 gives "×3"; the label is hidden when the value is zero or less or when count
	// display is off.
	bool countVisible = ( 0 < CountValue );
	if( ! IsCountVisible() ) {
		countVisible = false;
	}
	CountValueUI.gameObject.SetActive( countVisible );
	if( countVisible ) {
		CountValueUI.text = "×" + CountValue;
	}
	
	if( StateType.Normal != State ) {
		StateUI.spriteName = GetStateSpriteName( State );
		StateUI.gameObject.SetActive( true );
	} else {
		StateUI.gameObject.SetActive( false );
	}
	
	// Gray-out and disable are independent: a grayed slot can still be tapped, and a disabled one
	// need not look gray.
	bool disableFlag = IsDisable();
	
	GrayOutUI.gameObject.SetActive( IsGrayout() );
	
	ButtonCollider.enabled = ! disableFlag;
}

//--------------------------
// アイコンを取得.
//--------------------------
private InventoryIcon GetIcon() {
	// Returns the cached icon; later calls never instantiate again.
	if( null != Icon ) {
		return Icon;
	}

	// Instantiates the prefab and then parents it under the background, so it is placed with the
	// slot.
	IconObject	= Instantiate( IconPrefab ) as GameObject;
	Icon		= IconObject.GetComponent<InventoryIcon>();
	Utility.SetParent( IconObject, BackGroundUI.gameObject );
	return Icon;
}

//--------------------------
// ボタン押下
//--------------------------
public void OnButtonClick() {
	// The callback fires even while DisableFlag is set; only the collider keeps a disabled slot
	// from being tapped.
	if( null != Callback ) {
		CallbackParam param = new CallbackParam();
		Callback( param );
	}
	
	// Plays when the slot is enabled, or when it is disabled but SoundFlag is true; a disabled
	// slot with SoundFlag false stays silent.
	if( ( ! DisableFlag ) || ( SoundFlag )) {
		TapSound.Play();
	}
}
//--------------------------
// フレームのスプライト名を取得
//--------------------------
private string GetFrameSpriteName(RarityType _rarity, int _medalSlot) {

	string spriteName;
	// The switch below never sees Max or anything above it.
	if(RarityType.Max <= _rarity) {
		spriteName = "icon_frame3";
		Debug.LogWarning("rarity Type Warning:" + _rarity);
	}
	else {
		switch(_rarity) {
			case RarityType.None:
				spriteName = "icon_frame0";
				break;
			case RarityType.Grade1:
				spriteName = "icon_frame1";
				break;
			case RarityType.Grade2:
				spriteName = "icon_frame2";
				break;
			case RarityType.Grade3:
				spriteName = "icon_frame3";
				break;
			// Reached only by negative values cast to RarityType.
			default:
				Debug.LogWarning("rarity Type Warning:" + _rarity);
				spriteName = "icon_frame0";
				break;
		}
	}

	string medalSlot;
	// Reads the MedalVisibleFlag field rather than a parameter; with medals hidden the suffix is
	// _slot0 and no warning is logged. Grade2 with slot 3 gives "icon_frame2_slot3".
	if(MedalVisibleFlag) {
		switch(_medalSlot) {
			case 1:
				medalSlot = "_slot1";
				break;
			case 2:
				medalSlot = "_slot2";
				break;
			case 3:
				medalSlot = "_slot3";
				break;
			// Slot 0 with medals visible, the default for a slot without medals, logs this warning
			// on every refresh and still uses _slot0.
			default:
				medalSlot = "_slot0";
				Debug.LogWarning("_medalSlot Type Warning:" + _medalSlot);
				break;
		}
	}
	else {
		medalSlot = "_slot0";
	}

	return spriteName + medalSlot;
}
//--------------------------
// メダルのスプライト名を取得
//--------------------------
private string GetMedalSpriteName(int _medalSlot) {

	string spriteName;
	switch(_medalSlot) {
		case 1:
			spriteName = "icon_medal1";
			break;
		case 2:
			spriteName = "icon_medal2";
			break;
		case 3:
			spriteName = "icon_medal3";
			break;
		// Counts outside 1 to 3 fall back to icon_medal1 with a warning, so count 4 shows the same
		// icon as count 1.
		default:
			spriteName = "icon_medal1";
			Debug.LogWarning("_medalSlot Type Warning:" + _medalSlot);
			break;
	}

	return spriteName;
}
//--------------------------
// 状態アイコンのスプライト名を取得.
//--------------------------
private string GetStateSpriteName(StateType state) {

	string spriteName;
	switch(state) {
		case StateType.Select:
			spriteName = "icon_state0";
			break;
		case StateType.Equip:
			spriteName = "icon_state1";
			break;
		case StateType.CantEquip:
			spriteName = "icon_state2";
			break;
		// RefreshSlot never passes Normal, so this is reached only by values outside the enum.
		default:
			spriteName = "icon_state0";
			Debug.LogWarning("State Type Warning:" + state.ToString() );
			break;
	}

	return spriteName;
}
#endregion // プライベート関数

}
