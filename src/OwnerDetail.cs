/*
 * Shows another user's profile panel: owner name, level, grouped user ID and team, plus their key
 * player with main and sub positions, rarity bar, limit-break lamps, level, total power, season
 * and a 3D model that loads in a coroutine. Init forwards to InitEx, which fills every label from
 * the OtherUserData, hooks the three tween buttons' finish events to the click handlers, and lays
 * out the buttons by friendship state. A left or center click opens a confirm dialog and sends a
 * friendship message; on success, InvokeMessageEnd runs after a short delay, shows a result
 * dialog, and then CallbackEnd tells the caller whether its list needs a refresh. The right button
 * opens a greeting window instead of sending a message from here. Reset and Kill destroy the model
 * and the sub-position icon list.
 */
using UnityEngine;
using System.Collections;
using DataBase;
using System.Collections.Generic;
using GameDecisions.StateTypes;
using Network;

/// <summary>
/// Relies on serialized references set in the inspector; InitEx uses most of them directly, so each
/// must be assigned before it runs.
/// </summary>
public class OwnerDetail : MonoBehaviour {
	/// <summary>
	/// Records which button was pressed last. Left is 0, Center 1, Right 2 and None 3.
	/// </summary>
	public enum EOwnerPushButtonType
	{
		/// <summary>
		/// 左ボタン
		/// </summary>
		Left = 0,
		/// <summary>
		/// 中央ボタン
		/// </summary>
		Center,
		/// <summary>
		/// 右ボタン
		/// </summary>
		Right,
		/// <summary>
		/// InitEx sets this before any click, so a stale press from an earlier showing cannot
		/// change what CallbackEnd reports.
		/// </summary>
		None,

	}
	/// <summary>
	/// 他ユーザーチーム詳細画面を開いた場所の分岐用
	/// </summary>
	public enum KillerType
	{
		/// <summary>
		/// 通常
		/// </summary>
		None,
		/// <summary>
		/// アリーナ：内部でグループIDを切り替えるため
		/// </summary>
		Arena,
	}

	/// <summary>
	/// The flag tells the caller whether its friend list should be reloaded; CallbackEnd works it
	/// out from the last button and the friendship state.
	/// </summary>
	public delegate void CalbackMessageEnd(bool in_isListUpdate = false);
	/// <summary>
	/// Set by InitEx and may be null; CallbackEnd only calls it when it is not null.
	/// </summary>
	private CalbackMessageEnd m_callback;
	//オーナー名
	[Header("---ユーザー名")]
	[SerializeField] UILabel OwnerName;
	[SerializeField]
	[Header("---ユーザーレベル")]
	UILabel OwnerLevel;
	[SerializeField]
	[Header("---ユーザーID")]
	UILabel OwnerId;
	[Header("---オリジナルチーム名")]
	[SerializeField] UILabel TeamName;
	[Header("---メインポジションアイコン")]
	[SerializeField] UISprite PositionIcon;
	/// <summary>
	/// Kept in step with the four sub-position IDs from GetSubPositonNumber; CreateSubPosition
	/// reads one ID per element, so this array must have at most four entries.
	/// </summary>
	[SerializeField] UISprite[] SubPositionArray;
	[Header("---サブポジションアイコン表示用のプレハブ")]
	[SerializeField] private GameObject SubPositionPrefab = null;
	[SerializeField]
	[Header("---レアリティ")]
	UISprite Rarity;
	[SerializeField] 
	[Header("---リミットブレイク ランプ")]
	UISprite[] Breakthroughs;
	[SerializeField] [Header("---選手名")]
	UILabel KeymanName;
	[SerializeField] [Header("---選手レベル")]
	UILabel KeymanLevel;
	[SerializeField]
	[Header("---総合力(使用するかは不明)")]
	UILabel TotalPower;
	[SerializeField]
	[Header("---登場シーズン")]
	UILabel Season;
	[SerializeField]
	[Header("---フレンド表示欄")]
	GameObject FriendGroup;
	[Header("---フレンド数(xx/50)")]
	[SerializeField] UILabel Friends;
	[Header("---否定系のボタン(申請もここ)")]
	[SerializeField] UIButton LeftButton;
	[SerializeField] UISprite LeftSprite;
	[SerializeField]
	[Header("---承認ボタン")]
	UIButton CenterButton;
	[SerializeField] UISprite CenterSprite;
	[Header("---伝言ボタン")]
	[SerializeField] UIButton RightButton;
	[SerializeField] UISprite RightSprite;
	[Header("---否定系のボタン(申請もここ):ボタンアニメーション用")]
	[SerializeField]UI.TweenButtonCustom LeftCustomButton;
	[Header("---承認ボタン:ボタンアニメーション用")]
	[SerializeField]UI.TweenButtonCustom CenterCustomButton;
	[Header("---伝言ボタン:ボタンアニメーション用")]
	[SerializeField]UI.TweenButtonCustom RightCustomButton;
	[SerializeField]
	[Header("---モデル配置用のオブジェクト")]
	GameObject PlayerModelPosition;
	[Header("---挨拶用プレハブ")]
	[SerializeField] GameObject GreetingPatternPrefab;
	[SerializeField][Header("---選手モデル表示用のカメラ")]
	Camera ModelViewCamera;
	/// <summary>
	/// Created on each right click and destroyed in the GreetingController completion callback.
	/// </summary>
	GameObject GreetingPatternObject;
	[SerializeField]
	[Header("---画面右上のフレンド数のアンカー処理用のWidget")]
	UIWidget FriendWiget;
	[SerializeField][Header("---UI系のアクティブ制御用親オブジェクト")]
	GameObject ActiveControl;
	[SerializeField]
	[Header("---サブポジションが空っぽのときの表示アイテム")]
	UILabel NonData;
	
	/// <summary>
	/// Set only when CreatePlayer finishes; Reset and Kill destroy it.
	/// </summary>
	private GameObject m_playerModel = null;
	/// <summary>
	/// InitEx creates this when it is null; SubPositionListDataClear destroys its entries and sets
	/// it back to null.
	/// </summary>
	private List<GameObject> m_subPositionIconList;
	private int m_targetUserId;
	private string m_targetUserName = string.Empty;
	/// <summary>
	/// Friendship state received at InitEx. It picks the button layout and what each click does,
	/// and nothing here changes it after a message succeeds.
	/// </summary>
	private FriendshipState m_eOwnerDetailType;
	private EOwnerPushButtonType m_eOwnerPushButtonType;
	/// <summary>
	/// Set just before each message is sent, or when the greeting starts, so InvokeMessageEnd can
	/// choose the matching result text.
	/// </summary>
	private FriendScene.EFriendMessageType m_eFriendMessageType;
	[SerializeField]
	[Header("---メソッドの遅延タイム")]
	private float InvokeMethodCallSpeed = 0.2f;
	private PlayerData m_Keyman;
	private int m_KeymanRarityId;
	private int m_originalTeamId;
	private int m_friendCount;
	/// <summary>
	/// ChangeButtonState restores both positions at its start because the Friends trade layout
	/// swaps them; without this, a reused panel would keep the swapped layout.
	/// </summary>
	private static readonly Vector3 CENTER_BUTTON_DEFAULT_POSITION = new Vector3(342f, -150f, 0f);
	private static readonly Vector3 RIGHT_BUTTON_DEFAULT_POSITION = new Vector3(433f, -150f, 0f);
	/// <summary>
	/// Called by CreatePlayer with no null check once the model is placed, so InitEx must be given
	/// a non-null action.
	/// </summary>
	private System.Action ModelCreateEndFunc;

	/// <summary>
	/// Each setter changes the sprite name and then resizes the sprite to that atlas entry's own
	/// width and height, so icons of different sizes do not stretch; the name must exist in the
	/// atlas.
	/// </summary>
	private string LeftSpriteName {set {LeftSprite.spriteName = value;
			UISpriteData sp = LeftSprite.atlas.GetSprite(value);
			LeftSprite.SetDimensions(sp.width, sp.height);}}
	private string CenterSpriteName {set {CenterSprite.spriteName = value;
			UISpriteData sp = CenterSprite.atlas.GetSprite(value);
			CenterSprite.SetDimensions(sp.width, sp.height);}}
	private string RightSpriteName {set {RightSprite.spriteName = value;
			UISpriteData sp = RightSprite.atlas.GetSprite(value);
			RightSprite.SetDimensions(sp.width, sp.height);}}
	/// <summary>
	/// ターゲットとなるユーザのID
	/// </summary>
	public int TargetUserId
	{
		get { return m_targetUserId; }
	}
	/// <summary>
	/// ターゲットとなるユーザーの名前
	/// </summary>
	public string TargetUserName
	{
		get { return m_targetUserName; }
	}
	/// <summary>
	/// 最後に押したボタンのタイプ
	/// </summary>
	public EOwnerPushButtonType LastClickButtonType
	{
		get { return m_eOwnerPushButtonType; }
	}
	/// <summary>
	/// Runs every frame: it hides the UI children while any grand menu is open and shows them again
	/// when none is.
	/// </summary>
	void Update()
	{
		if(ActiveControl != null)
			ActiveControl.SetActive(!Singleton<GrandMenuManager>.Instance.IsAnyMenuActive);
	}
	/// <summary>
	/// The model is a separate object, so it has to be destroyed here or it would outlive the
	/// panel.
	/// </summary>
	void OnDestroy(){
		Kill ();

	}
	/// <summary>
	/// Destroys the model and then calls Reset. Because the field is already null by then, Reset's
	/// own model check does nothing.
	/// </summary>
	void Kill(){
		if (m_playerModel != null) {
			Object.Destroy (m_playerModel);
			m_playerModel = null;
		}
		Reset ();
	}
	/// <summary>
	/// 初期化用
	/// </summary>
	public void Reset()
	{
		// Public so a caller can clear the panel between showings; InitEx recreates the
		// sub-position list afterwards.
		if(m_playerModel != null)
		{
			Object.Destroy(m_playerModel);
			m_playerModel = null;
		}
		// サブポジションのアイコンの破棄
		if( m_subPositionIconList != null )
		{
			SubPositionListDataClear();
		}
	}


	/// <summary>
	/// オーナー詳細の初期化
	/// </summary>
	/// <param name='in_otherUserData'>
	/// In_other user data.
	/// </param>
	public void Init(Network.OtherUserData in_otherUserData, CalbackMessageEnd in_callback, System.Action in_modelCreateEnd, bool hasTradeButton=false, bool enableTradeButton=false)
	{
		// Passes KillerType.None and group 0, so no arena group switching takes place.
		InitEx(in_otherUserData, KillerType.None, 0, in_callback, in_modelCreateEnd, hasTradeButton, enableTradeButton);
	}

	/// <summary>
	/// The steps run in this order: layer and anchor fixes, user and key player lookup, labels,
	/// total power (with the arena context temporarily switched), button wiring and layout, and
	/// finally the asynchronous model load. The key player ID and the rarity ID must resolve in
	/// their tables, and the transform must have a parent.
	/// </summary>
	public void InitEx(Network.OtherUserData in_otherUserData, KillerType killer_type, int event_group_id, CalbackMessageEnd in_callback, System.Action in_modelCreateEnd, bool hasTradeButton=false, bool enableTradeButton=false)
	{
		// Moves every child onto the parent's layer so the panel is drawn by whichever camera
		// draws its parent.
		TeamUtility.ChangeLayersChildlen(this.gameObject, LayerMask.LayerToName(this.transform.parent.gameObject.layer));
		//フレンド数のWidgetキー先を無理やり修正
		UIRoot root = FriendWiget.GetComponentInParent<UIRoot>();
		UIRect f = FriendWiget.GetComponent<UIRect>();
		f.SetAnchor(root.gameObject);
		m_eOwnerPushButtonType = EOwnerPushButtonType.None;
		m_callback = in_callback;
		
		ModelCreateEndFunc = in_modelCreateEnd;
		// User
		m_targetUserId = in_otherUserData.user_id;		
		m_Keyman = ManagerBase<Players,PlayerData>.Get(in_otherUserData.key_player_id);// 仲間
		m_KeymanRarityId = in_otherUserData.key_player_rarity_id;
		m_originalTeamId = in_otherUserData.original_team_id;
		m_targetUserName = in_otherUserData.nickname;
		
		OwnerName.text = m_targetUserName;
		OwnerLevel.text = DataBase.TextDataManagerBase<TextResources>.Change("COMMON_TEAM_LEVEL") + in_otherUserData.level.ToString();
	    // Zero-pads to nine digits and splits them into groups of three. For example, ID 12345
	    // becomes "000012345" and is shown as the label, ":", then "000,012,345". Longer IDs show
	    // only their first nine characters.
	    string user_id = string.Format("{0:D9}",in_otherUserData.user_id);
        OwnerId.text = string.Format("{0}{1}{2},{3},{4}", TextDataManagerBase<TextResources>.Change("COMMON_USER_ID"),
                                                                ":",
                                                                user_id.Substring(0,3),
                                                                user_id.Substring(3,3),
                                                                user_id.Substring(6,3));
		TeamName.text = DataBase.TextDataManagerBase<OriginalTeamNames>.Change(in_otherUserData.original_team_id);
		// サブポジリストを実態なかったら作成する
		if( m_subPositionIconList == null){
			m_subPositionIconList = new List<GameObject>();	
		}
		
		m_subPositionIconList.Clear();
		PositionIcon.spriteName = PlayerDataUtility.GetPositionIconName(m_Keyman.position_id_main);
		CreateSubPosition (m_Keyman);
		RarityData rarity = ManagerBase<Rarities,RarityData>.Get(m_KeymanRarityId);
		// The bar is 21 px wide per rarity step and 21 px high; for example, rarity 4 gives an 84
		// by 21 sprite.
		Rarity.SetDimensions(21 * rarity.rarity, 21);
		Rarity.color = PlayerDataUtility.GetPlayerRarityColor(m_Keyman.player_id);
		// At breakthrough_step 3 or higher, every visible lamp uses "light_03GOOD"; below that
		// they use "light_05". Lamp i is shown only when i is less than the step, so a step of 2
		// shows lamps 0 and 1.
		string icon_name = 3 <= rarity.breakthrough_step ? "light_03GOOD" : "light_05";
		for (int i = 0; i < Breakthroughs.Length; i++)
		{
			var sprite = Breakthroughs[i];
			sprite.spriteName = icon_name;
			sprite.gameObject.SetActive(i < rarity.breakthrough_step);
		}
		KeymanName.text = PlayerNames.ChangeFromSamePlayerId(m_Keyman.same_player_id);
		// Builds a label such as the level prefix, "12", " / ", "60", where the last number is the
		// rarity's max_level.
		KeymanLevel.text = DataBase.TextDataManagerBase<TextResources>.Change("COMMON_LV") + ((in_otherUserData == null) ? "1" : in_otherUserData.key_player_level.ToString()) + " / " + rarity.max_level;

		// A minimal player record holding only level, player ID and rarity, built just so
		// TeamUtility.TotalPower can score the other user's key player.
		Network.UserPlayerData userPlayerData = new Network.UserPlayerData();
		userPlayerData.level = in_otherUserData.key_player_level;
		userPlayerData.player_id = in_otherUserData.key_player_id;
		userPlayerData.rarity_id = m_KeymanRarityId;
		// Saves the match type first. For Arena, it also saves ArenaGroupId and then switches both
		// to the event's arena values, so the total power below is computed in that arena context.
		MatchType matchType = TeamUtility._MatchType;
		int lastGroupId = 0;
		switch( killer_type )
		{
		case KillerType.Arena:
			lastGroupId = Singleton<GameStateManager>.Instance.ArenaGroupId;
			TeamUtility._MatchType = MatchType.ArenaMatch;
			Singleton<GameStateManager>.Instance.ArenaGroupId = event_group_id;
			break;
		}
		
		TotalPower.text = DataBase.TextDataManagerBase<TextResources>.Change("COMMON_TOTAL_POWER") + " " + CalcTotalPower(userPlayerData).ToString();
		// Restores the match type for every killer type; the arena group is restored just below,
		// and this must stay after CalcTotalPower.
		TeamUtility._MatchType = matchType;
		switch( killer_type )
		{
		case KillerType.Arena:
			// 全部戻す
			Singleton<GameStateManager>.Instance.ArenaGroupId = lastGroupId;
			break;
		}
		Season.text = m_Keyman.season;
		m_friendCount = in_otherUserData.friend_count;
		// Shows the friend count against the cap for the other user's team level, for example
		// "12/30".
		Friends.text = DataBase.TextDataManagerBase<TextResources>.Change("COMMON_FRIEND") + m_friendCount + "/" + ManagerBase<TeamLevels,TeamLevelData>.Get(in_otherUserData.level).max_friend_cnt;
		
		// The handlers run when each button's tween animation finishes, not on the press itself.
		EventDelegate.Add(LeftCustomButton.onFinish, OnLeftClick);
		EventDelegate.Add(CenterCustomButton.onFinish, OnCenterClick);
		EventDelegate.Add(RightCustomButton.onFinish, OnRightClick);
		m_eOwnerDetailType = in_otherUserData.friendship_state;
		// All three buttons are shown first so that a button hidden by an earlier state's layout
		// comes back; ChangeButtonState then hides whichever ones the new state does not use.
		LeftButton.gameObject.SetActive(true);
		CenterButton.gameObject.SetActive(true);
		RightButton.gameObject.SetActive(true);
		ChangeButtonState(m_eOwnerDetailType, hasTradeButton, enableTradeButton);

		// On your own profile, all three buttons are hidden, which overrides the state layout.
		if (NetworkManager.Instance.UserId == in_otherUserData.user_id)
		{
			LeftButton.gameObject.SetActive(false);
			CenterButton.gameObject.SetActive(false);
			RightButton.gameObject.SetActive(false);
		}
		
		// The model loads asynchronously. m_playerModel is set and ModelCreateEndFunc is called
		// only after the load completes.
		StartCoroutine(CreatePlayer(m_Keyman.player_id, m_Keyman.uniform_number, m_originalTeamId));
	}
	
	/// <summary>
	/// フレンド機能用の透過オブジェクトのY座標を動かす関数
	/// </summary>
	/// <param name='addY'>
	/// 加算するY座標
	/// </param>
	public void AdjustFriendGroupY(float addY)
	{
		// GetComponentsInChildren also returns FriendGroup's own Transform and skips inactive
		// children. Nested transforms add up: with addY 10, a grandchild moves 10 relative to its
		// parent, whose own shift also carries it, so it ends up 30 higher in FriendGroup's parent
		// space.
		if (FriendGroup != null)
		{
			foreach (var tr in FriendGroup.GetComponentsInChildren<Transform>())
			{
				Vector3 pos = tr.localPosition;
				pos.y += addY;
				tr.localPosition = pos;
			}
		}
	}
	
	/// <summary>
	/// 遷移指定てきたボタンのタイプで、ボタンの値を変える
	/// </summary>
	/// <param name='in_eOwnerDetailType'>
	/// 遷移指定てきたボタンのタイプ
	/// </param>
	private void ChangeButtonState(FriendshipState in_eOwnerDetailType, bool hasTradeButton, bool enableTradeButton)
	{
		var s_left_text = LeftButton.GetComponentInChildren<UILabel>();
		UISprite s_spritePromotion = LeftButton.gameObject.transform.FindChild("Icon").GetComponent<UISprite>();
		s_spritePromotion.enabled = true;
		s_left_text.color = Color.white;
		RightSpriteName = "icon_greet";

		CenterButton.transform.localPosition = CENTER_BUTTON_DEFAULT_POSITION;
		RightButton.transform.localPosition = RIGHT_BUTTON_DEFAULT_POSITION;

		switch(in_eOwnerDetailType)
		{
		case FriendshipState.Owner:
			// 呼びかける
			s_left_text.color = new Color(1.0f,(209f / 255f),0);
			s_left_text.text =  TextDataManagerBase<TextResources>.Change("FRIEND_BUTTON_COMMUNICATION_INVITE");
			LeftSpriteName = "icon_friend";
			CenterButton.gameObject.SetActive(false);
			break;
		case FriendshipState.Proposing:
			// 申請済み
			s_left_text.text =  TextDataManagerBase<TextResources>.Change("FRIEND_CONNECTION_CANCEL");
			LeftSpriteName = "icon_cross";
			CenterButton.gameObject.SetActive(false);
			break;
		case FriendshipState.Proposed:
			// 承認待ち
			s_left_text.text =  TextDataManagerBase<TextResources>.Change("FRIEND_BUTTON_NEGATIVE");
			LeftSpriteName = "icon_cross";
			CenterButton.gameObject.SetActive(true);
			CenterSpriteName = "icon_check";
			break;
		case FriendshipState.Friends:
			// フレンド
			s_left_text.text =  TextDataManagerBase<TextResources>.Change("FRIEND_BUTTON_DELETION");
			LeftSpriteName = "icon_cross";
			// The trade button appears only while trading is open and the caller asked for it. It
			// then takes the right-hand default spot, and the greeting button moves to the center
			// spot.
			bool isTradeEvent = !GameStateManager.IsTradeClosed;
			if(isTradeEvent && hasTradeButton){
				var center_text = CenterButton.GetComponentInChildren<UILabel>();
				if(center_text != null){
					// CTLocalize is switched off so it cannot overwrite the trade text set on the
					// next lines.
					var localize_component = center_text.GetComponent<CTLocalize>();
					if(localize_component != null){
						localize_component.enabled = false;
					}
					center_text.text = TextDataManagerBase<TextResources>.Change("FRIEND_BUTTON_TRADE");
				}
				CenterButton.gameObject.SetActive(true);
				CenterSpriteName = "icon_trade";
				//ボタンをずらす
				RightButton.transform.localPosition = CENTER_BUTTON_DEFAULT_POSITION;
				CenterButton.transform.localPosition = RIGHT_BUTTON_DEFAULT_POSITION;
				//ボタンの透明度調整
				if(enableTradeButton){
					CenterButton.enabled = true;
					foreach(UIWidget widget in CenterButton.GetComponentsInChildren<UIWidget>()){
				        widget.color = Color.white;
				    }
				}else{ 
					CenterButton.enabled = false;
					foreach(UIWidget widget in CenterButton.GetComponentsInChildren<UIWidget>()){
				        widget.color = Color.gray;
				    }
				}
			}else{
				CenterButton.gameObject.SetActive(false);
			}
			break;
		case FriendshipState.BlackList_Register:
		case FriendshipState.BlackList_Registered:
			// 現段階では表示する気はない。BOT登録だからなにか表示をしたほうがいいようきがする
			break;
		default:
			break;
		}
	}

	// クリック時の処理
	public void OnLeftClick()
	{
		// Recorded first, so CallbackEnd later asks for a list update after any left-button action
		// that completes.
		m_eOwnerPushButtonType = EOwnerPushButtonType.Left;

		switch( m_eOwnerDetailType )
		{
			case FriendshipState.Owner:	// 呼びかける
				// Each case opens a two-button confirm dialog. The right button confirms and sends
				// the message; the left button cancels and closes the dialog. The ChangeButtonText
				// calls after PopUp relabel those two buttons.
				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_COMMUNICATION_INVITE_MESSAGE","申請しますか？NoTextResource"),
					() => {
						SimpleDialogManager.Instance.Exit();
					
						// The message type must be set before Send so the success path shows the
						// matching result text.
						m_eFriendMessageType = FriendScene.EFriendMessageType.UserIdPropose;
						new MessageFriendPropose(CallbackMessageFriendSucess, CallbackMessageFriendError){TargetUserId = m_targetUserId}.Send();
			
					}, () => {
						SimpleDialogManager.Instance.Exit();	
					});
				SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.LEFT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_CANCEL"));
				SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change("FRIEND_BUTTON_COMMUNICATION_INVITE"));
				break;
			case FriendshipState.Proposing:	// 申請済み
				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_CANCEL_MESSAGE","申請を取り消しますか？ No TextResoource"),
					() => {
								m_eFriendMessageType = FriendScene.EFriendMessageType.WithDraw;
								SimpleDialogManager.Instance.Exit();
								new MessageFriendWithDraw(CallbackMessageFriendSucess, CallbackMessageFriendError){TargetUserId = m_targetUserId}.Send();
					}, () => {
						SimpleDialogManager.Instance.Exit();	
					});
				SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.LEFT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_CANCEL"));
				SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change("FRIEND_CONNECTION_CANCEL"));
				break;
			case FriendshipState.Proposed:	// 承認待ち
				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO, TextDataManagerBase<TextResources>.Change("FRIEND_CONNECTION_NEGATIVE_MESSAGE"),
					() => {
						m_eFriendMessageType = FriendScene.EFriendMessageType.Decline;
						SimpleDialogManager.Instance.Exit();
						new MessageFriendDecline(CallbackMessageFriendSucess, CallbackMessageFriendError){TargetUserId = m_targetUserId}.Send();
					}, () => {
						SimpleDialogManager.Instance.Exit();	
					});
				SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.LEFT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_CANCEL"));
				SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change("FRIEND_BUTTON_NEGATIVE"));
				break;
			case FriendshipState.Friends:	// フレンド
				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_DELETION_MESSAGE","フレンド削除してもよろしいですか？ No TextResoource"),
					() => {
						m_eFriendMessageType = FriendScene.EFriendMessageType.Cancel;
						SimpleDialogManager.Instance.Exit();
						new MessageFriendCancel(CallbackMessageFriendSucess, CallbackMessageFriendError){TargetUserId = m_targetUserId}.Send();
					}, () => {
						SimpleDialogManager.Instance.Exit();	
					});
				SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.LEFT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_CANCEL"));
				SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change("FRIEND_BUTTON_DELETION"));
				break;
			case FriendshipState.BlackList_Register:
			case FriendshipState.BlackList_Registered:
				// 現段階では表示する気はない。BOT登録だからなにか表示をしたほうがいいようきがする
				break;
			default:break;
		}
	}
	
	// クリック時の処理
	public void OnCenterClick()
	{
		// The center button means accept in the Proposed state and trade in the Friends state;
		// other states do nothing.
		m_eOwnerPushButtonType = EOwnerPushButtonType.Center;
		switch(m_eOwnerDetailType)
		{
		case FriendshipState.Proposed:	// 承認待ち
				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO, TextDataManagerBase<TextResources>.Change("FRIEND_CONNECTION_ASSENT_MESSAGE"),
					() => {
						m_eFriendMessageType = FriendScene.EFriendMessageType.Accept;
						SimpleDialogManager.Instance.Exit();
						new MessageFriendAccept(CallbackMessageFriendSucess, CallbackMessageFriendError){TargetUserId = m_targetUserId}.Send();
					}, () => {
						SimpleDialogManager.Instance.Exit();	
					});
				SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.LEFT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_CANCEL"));
				SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change("FRIEND_BUTTON_ASSENT"));
			break;
		case FriendshipState.Friends:
			// The trade press skips any dialog and reports straight to the caller; with Center and
			// Friends, is_list_update stays false.
			CallbackEnd();
			break;
		default:break;
		}
	}
	
	// クリック時の処理
	public void OnRightClick()
	{
		// The greeting type is set up front because no network message is sent from here; the
		// result text depends only on this field.
		m_eOwnerPushButtonType = EOwnerPushButtonType.Right;
		m_eFriendMessageType = FriendScene.EFriendMessageType.GreetingSend;
		// The window is created under this panel at unit scale and local origin, and moved onto
		// the TagWindow layer.
		GreetingPatternObject = Instantiate(GreetingPatternPrefab) as GameObject;
		GreetingPatternObject.transform.parent = transform;
		GreetingPatternObject.transform.localScale = new Vector3(1f,1f,1f);
		GreetingPatternObject.transform.localPosition = new Vector3(0f,0f,0f);
		TeamUtility.ChangeLayersChildlen(GreetingPatternObject, "TagWindow");
		GreetingPatternObject.GetComponent<GreetingController>().Init(m_targetUserId 
		                                                              , (isSend) => 
		{
            // The window is always destroyed when it reports back. The result dialog is scheduled
            // only if a greeting was actually sent.
            if(GreetingPatternObject != null)
            {
                Destroy(GreetingPatternObject);
                GreetingPatternObject = null;

            }
            if( isSend )
            {
                Invoke("InvokeMessageEnd", InvokeMethodCallSpeed);
            }
		});
	}

	/// <summary>
	/// Maps the last message type to its result text; TeamIdPropose shares UserIdPropose's text,
	/// and an unknown type gives an empty message.
	/// </summary>
	void InvokeMessageEnd()
	{
		string s_result_message = string.Empty;
		
		switch(m_eFriendMessageType)
		{
		case FriendScene.EFriendMessageType.GreetingSend:		s_result_message = TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_GREETING_MESSAGE_SEND_RESULT_MESSAGE","挨拶を送信しました No TextResoource");break;
		case FriendScene.EFriendMessageType.Accept:				s_result_message = TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_ASSENT_RESULT_MESSAGE","承認しました No TextResoource");break;
		case FriendScene.EFriendMessageType.Cancel:				s_result_message = TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_DELETION_RESULT_MESSAGE","削除しました No TextResoource");break;
		case FriendScene.EFriendMessageType.Decline:			s_result_message = TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_NEGATIVE_RESULT_MESSAGE","拒否しました No TextResoource");break;
		case FriendScene.EFriendMessageType.UserIdPropose:		s_result_message = TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_COMMUNICATION_INVITE_RESULT_MESSAGE","フレンド申請しました。 No TextResoource");break;
		case FriendScene.EFriendMessageType.TeamIdPropose:		s_result_message = TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_COMMUNICATION_INVITE_RESULT_MESSAGE","フレンド申請しました。 No TextResoource");break;
		case FriendScene.EFriendMessageType.WithDraw:			s_result_message = TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_CANCEL_RESULT_MESSAGE","申請を取り消しました No TextResoource");break;
		default:break;
		}
		
		// Closing the result dialog reports back to the caller for every friendship action except
		// a greeting, which leaves the list unchanged.
		SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, s_result_message, () =>{
            SimpleDialogManager.Instance.Exit();
			if(m_eFriendMessageType != FriendScene.EFriendMessageType.GreetingSend)
			{
				CallbackEnd();
			}
		}, null);
		
	}
	
	/// <summary>
	/// 一回のメッセージのやり取りが終わったら、コールバック関数を呼ぶ
	/// </summary>
	private void CallbackEnd()
	{
		if( m_callback != null )
		{
			bool is_list_update = false;
			
			switch( m_eOwnerPushButtonType )
			{
			case EOwnerPushButtonType.Left:			is_list_update = true;		break;
			case EOwnerPushButtonType.Center:		
				if( m_eOwnerDetailType == FriendshipState.Proposed )	{is_list_update = true;}
				break;
			default:
				break;
			}
			
			m_callback(is_list_update);
		}
	}

	/// <summary>
	/// Returns the four sub-position IDs in a fixed order from sub1 to sub4; a 0 means that slot is
	/// empty.
	/// </summary>
	private int[] GetSubPositonNumber(PlayerData in_playerData)
{      
		int[] s_number = new int[] 
	{
		in_playerData.position_id_sub1, 
		in_playerData.position_id_sub2, 
		in_playerData.position_id_sub3, 
		in_playerData.position_id_sub4
	};
		return s_number;
	}

	/// <summary>
	/// Each slot with a non-zero ID is shown with its icon, and each empty one is hidden. For
	/// example, {5,0,7,0} shows slots 0 and 2. When all IDs are 0, the NonData label is shown
	/// instead.
	/// </summary>
	void CreateSubPosition (PlayerData in_playerData){
		int[] math = GetSubPositonNumber (in_playerData);
			int cout = 0;
			NonData.gameObject.SetActive (false);

			for (int i = 0; i < SubPositionArray.Length; i++){
				if (math[i] != 0){
					cout = cout + 1;
					SubPositionArray[i].enabled = true;
					SubPositionArray [i].spriteName = PlayerDataUtility.GetPositionIconName (math [i]);

				}else {
					SubPositionArray[i].enabled = false;
				}

			}
			if (cout == 0){
			NonData.gameObject.SetActive(true);
			}
		}

	/// <summary>
	/// Destroys any icons that are still alive, then drops the list itself, so callers must check
	/// it for null first, as Reset does.
	/// </summary>
	void SubPositionListDataClear()
	{
		for( int i=0; i<m_subPositionIconList.Count; ++i )
		{
			if( m_subPositionIconList[i] != null )
			{
				Object.Destroy( m_subPositionIconList[i] );
				m_subPositionIconList[i] = null;
			}
		}
		m_subPositionIconList.Clear();
		m_subPositionIconList.TrimExcess();
		m_subPositionIconList = null;
	}
	
	/// <summary>
	/// Waits for CheckModelDataPlayer's coroutine to complete before GeneratePlayer runs. If the
	/// panel is destroyed first, Unity stops this coroutine and the model is never created.
	/// </summary>
	IEnumerator CreatePlayer(int in_playerId, string in_jerseyNumber, int in_uniformNumber)
	{
		yield return StartCoroutine(CT_ModelManager.Instance.CheckModelDataPlayer(in_playerId, in_uniformNumber));
		GameObject obj = CT_ModelManager.GeneratePlayer(in_playerId, in_uniformNumber, in_jerseyNumber, true);
		obj.transform.parent = PlayerModelPosition.transform;
		obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);		
		// The model is placed at the anchor's origin, turned -160 degrees about Y and scaled by
		// 200, and the view camera is set to a matching framing below.
		obj.transform.localEulerAngles = new Vector3(0f, -160f, 0f);
		obj.transform.localScale = new Vector3(200.0f, 200.0f, 200.0f);

		CT_ModelManager.AttachBallOnHand (obj, true, 0.0f, -170f, 120f);
		ModelViewCamera.transform.localPosition = new Vector3(85, 205, -539);
		ModelViewCamera.transform.localEulerAngles = new Vector3(3, -12, 0);
		
		// The model is moved onto the FrontModel layer before the pose animation starts on its
		// first child.
		TeamUtility.ChangeLayersChildlen(obj, "FrontModel");
		Transform ts = obj.transform.GetChild (0); AnimationControll.ChangeAnim((ts.gameObject), "pose_01", float.NegativeInfinity, -1,  ANI_PLAY_MODE.PLAY);
		m_playerModel = obj;
		ModelCreateEndFunc();
	}

	public bool CallbackMessageFriendSucess(Network.Message in_msg)
	{
		// The result dialog is scheduled only when a message object comes back; the method returns
		// true in every case.
		if(in_msg != null)
		{
			Invoke("InvokeMessageEnd", InvokeMethodCallSpeed);
		}
		
		return true;
	}
	
	/// <summary>
	/// Shows a dialog and returns true only when the status code maps to a known text; otherwise it
	/// returns false and shows nothing.
	/// </summary>
	public bool CallbackMessageFriendError(Network.Message in_msg, Network.ErrorType in_errorType, Network.StatusCode in_statusCode)
	{
		if (in_msg != null)
		{
			string s_message = MessageErrorCheck(in_statusCode);
			
			if (string.IsNullOrEmpty(s_message) == false)
			{
				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, s_message, () => {
					SimpleDialogManager.Instance.Exit();
				}, null);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// StatusCodeごとのエラーの確認
	/// </summary>
	/// <returns>The error check.</returns>
	/// <param name="in_statusCode">In_status code.</param>
	private string MessageErrorCheck(Network.StatusCode in_statusCode)
	{
		// The two not-found codes share the same text, and so do the two own-side limit codes. Any
		// other code returns an empty string, which makes the error callback return false.
		switch(in_statusCode)
		{
		case Network.StatusCode.FRIENDSHIP_NOT_FOUND	:
		case Network.StatusCode.USER_NOT_FOUND			:	return TextDataManagerBase<TextResources>.Change("FRIEND_SEARCH_MESSAGE_USER_ID_UNKNOWN");								// ユーザが存在しない					
		case Network.StatusCode.FRIENDSHIP_ACCEPTED_COUNT_MAX_EXCEEDED	:
		case Network.StatusCode.FRIENDSHIP_PROPOSING_COUNT_MAX_EXCEEDED	:	return TextDataManagerBase<TextResources>.Change("FRIEND_MAX_MESSAGE_PLAYER");												// 申請数が最大　自分側
		case Network.StatusCode.TARGET_FRIENDSHIP_ACCEPTED_COUNT_MAX_EXCEEDED :	return TextDataManagerBase<TextResources>.Change("FRIEND_MAX_MESSAGE_GUEST");										// フレンドは最大　相手側
		case Network.StatusCode.TARGET_FRIENDSHIP_PROPOSED_COUNT_MAX_EXCEEDED	:	return TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_MAX_MESSAGE_ASSENT","相手の承認待ちリストがいっぱいです No TextResoource");	// 申請数が最大　相手側
		case Network.StatusCode.FRIENDSHIP_ALREADY_PROPOSING		:	return TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_EXECUTED_MESSAGE_INVITE","既に申請済みです No TextResoource");							// 直前のやり取りと違う状態
		case Network.StatusCode.FRIENDSHIP_ALREADY_PROPOSED			:	return TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_EXECUTED_MESSAGE_WAIT","承認待ちリストに入っています No TextResoource");
		case Network.StatusCode.FRIENDSHIP_ALREADY_ACCEPTED			:	return TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_EXECUTED_MESSAGE_FRIEND","既にフレンドです No TextResoource");
		}
		return string.Empty;
	}
	
	/// <summary>
	/// 総合力を出す：他人なので、総合力は自分のように算出するのは
	/// 色々面倒なので、今は自分と同じ形で算出するようにする
	/// </summary>
	/// <returns>The total power.</returns>
	private int CalcTotalPower(Network.UserPlayerData in_userPlayerData)
	{
		// The result depends on TeamUtility._MatchType and the arena group at the moment of the
		// call, which InitEx sets just before calling this and restores right after.
		return TeamUtility.TotalPower( in_userPlayerData );
	}
}
