/*
 * Lets the user pick one of their players and apply a selected experience or level-up item to
 * them, then writes the server's result into GameStateManager. Initial builds the player list and
 * hooks the level-up popup; SetUseItem supplies the item, and list clicks set
 * mSelectUserPlayerData through OnClickPlayerListItem. OnClickUseItem checks the item count and
 * the player's max level, then sends one of two server messages chosen by effect_id. Each success
 * callback updates the shared item stacks and players, plays an animation, refreshes the view, and
 * then either opens the level-up popup or goes straight to the post-use check, which can return to
 * the grand menu.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Popups;
using RENLEZA.Item;

public class ItemPlayerWindow : MonoBehaviour 
{
	[SerializeField] private CListPoolCreator m_PlayerListPool;
	[SerializeField] private UserPlayerBase mPlayerBase;
	[SerializeField] private UseItemDetail mItemDetail;
	[SerializeField] private PlayerLevelUpPopup mPlayerLevelPouUp;
	[SerializeField] private SearchPopupGroup mSearchWindowObject;
	[SerializeField] private UILabel mNotSelectMessageLabel;
	[SerializeField] private TweenButtonCustom mSearchPlayerTweenButton;
	[SerializeField] private TweenButtonCustom mUseItemTweenButton;
	[SerializeField] private UIButton mUseItemButton;
	private Network.UserPlayerData mSelectUserPlayerData;
	private Network.ItemData mSelectItemData;
	private ItemScene mItemScene;
	/// <summary>
	/// These snapshots are overwritten on every successful use, and the level-up popup receives
	/// them to compare the states before and after.
	/// </summary>
	private Network.UserPlayerData mBeforeUserPlayerData = new Network.UserPlayerData();
	private Network.UserPlayerData mAfterUserPlayerData = new Network.UserPlayerData();

	/// <summary>
	/// ウィンドウ初期化.
	/// </summary>
	public void Initial(ItemScene itemScene)
	{
		mItemScene = itemScene;
		CreatePlayerList();
		// No player is selected yet on a fresh window, so the prompt text is loaded here;
		// SetSelectPlayer below decides whether it is visible.
		if(mSelectUserPlayerData == null)
		{
			mNotSelectMessageLabel.text = DataBase.TextResources.Change("NOT_SELECT_USE_ITEM_PLAYER");
		}
		// Each call to Initial adds one more subscription here, and CreatePlayerList likewise adds
		// its list event handlers once per call.
		mPlayerLevelPouUp.OnClose += OnClosePlayerLevelPopUp;
		SetSelectPlayer();
	}

	/// <summary>
	/// アイテムの使用アイテムをセット.
	/// </summary>
	/// <param name="itemData">Item data.</param>
	public void SetUseItem(Network.ItemData itemData)
	{
		mSelectItemData = itemData;
		mItemDetail.Setup(mSelectItemData);
		// With a player already chosen, the selection handler runs again so the panel is rebuilt
		// with the new item; the player comes from the pool's current selection, not from the 0
		// passed here.
		if(mSelectUserPlayerData != null)
		{
			OnClickPlayerListItem(0);
		}
		mUseItemButton.gameObject.SetActive(true);
	}

	private void SetEnableUseItemButton(bool enable)
	{
		mUseItemButton.isEnabled = enable;
	}

	private void SetSelectPlayer()
	{
		// The prompt label and the player panel are mutually exclusive, and the use button is
		// enabled only while a player is selected.
		var isSelect = (mSelectUserPlayerData != null);
		mNotSelectMessageLabel.gameObject.SetActive(!isSelect);
		mPlayerBase.gameObject.SetActive(isSelect);
		SetEnableUseItemButton(isSelect);
	}

	/// <summary>
	/// Create player list.
	/// </summary>
	private void CreatePlayerList()
	{
		// The player list is ordered by SortAsDefault and passed to the pool as an ArrayList.
		var playerDataList = PlayerDataUtility.SortAsDefault(GameStateManager.Instance.UserPlayers.Value, false);
		Network.UserPlayerData[] array = playerDataList.ToArray();

		m_PlayerListPool.initTableView(new ArrayList( array ), null, 0);
		m_PlayerListPool.InfiniteItemItemIsClickedEvent += OnClickPlayerListItem;
		m_PlayerListPool.InfiniteItemItemIsButtonPushEvent += OnClickPlayerDetail;
	}

	/// <summary>
	/// アイテムで経験値付与処理を送信
	/// </summary>
	private void SendGetExpByItem()
	{
		// The count sent is the amount held by mPlayerBase.ItemCount, not mSelectItemData.cnt;
		// both send methods read the selected player and item, so both must be set.
		new Network.MessageUserItemStackAddExpByItem(SuccessUseExpItemCallback, null)
		{
			UserPlayerId = mSelectUserPlayerData.user_player_id,
			ItemId = mSelectItemData.item_id,
			cnt = mPlayerBase.ItemCount
		}.Send();
	}

	/// <summary>
	/// アイテムでレベル付与処理を送信
	/// </summary>
	private void SendLevelUpByItem()
	{
		new Network.MessageUserItemStackLevelUpByItem(SuccessUseLevelUpItemCallback, null)
		{
			UserPlayerId = mSelectUserPlayerData.user_player_id,
			ItemId = mSelectItemData.item_id,
			cnt = mPlayerBase.ItemCount
		}.Send();
	}

	/// <summary>
	/// アイテム使用成功処理（経験値付与アイテムで使用）
	/// </summary>
	/// <returns><c>true</c>, if use exp item callback was successed, <c>false</c> otherwise.</returns>
	/// <param name="_message">Message.</param>
	public bool SuccessUseExpItemCallback(Network.Message _message)
	{
		// The cast matches the message type that SendGetExpByItem registers this callback with.
		var message = (Network.MessageUserItemStackAddExpByItem)_message;

		// アイテムの個数を更新
		var itemCount = GameStateManager.Instance.UserItemStacks.Value.Count;
		// Only the first stack with a matching item_id gets the new count; the RemoveAll below
		// then drops every stack whose count is 0, so using the last item removes it from the
		// list.
		for(int i = 0; i < itemCount;i++)
		{
			if(GameStateManager.Instance.UserItemStacks.Value[i].item_id == message.UserItemStack.item_id)
			{
				GameStateManager.Instance.UserItemStacks.Value[i].item_id = message.UserItemStack.item_id;
				GameStateManager.Instance.UserItemStacks.Value[i].cnt = message.UserItemStack.cnt;
				break;
			}
		}
		GameStateManager.Instance.UserItemStacks.Value.RemoveAll((item) =>
		                                                    {
			return item.cnt == 0;
		});

		// beforeUserPlayerData holds the server's player after the use; its shoes_data is taken
		// from the current selection, so that field keeps the local value.
		var beforeUserPlayerData = message.UserPlayer;
		beforeUserPlayerData.shoes_data = mSelectUserPlayerData.shoes_data;

		// The snapshots are taken before the animation callback overwrites mSelectUserPlayerData,
		// so the before copy still holds the old level.
		mBeforeUserPlayerData.CopyFrom(mSelectUserPlayerData);
		mAfterUserPlayerData.CopyFrom(beforeUserPlayerData);
		// ユーザープレイヤーを更新
		itemCount = GameStateManager.Instance.UserPlayers.Value.Count;
		for(int i = 0; i < itemCount;i++)
		{
			// The match is by user_player_id and the values are copied into the existing object,
			// so anything holding that object sees them.
			if(GameStateManager.Instance.UserPlayers.Value[i].user_player_id == message.UserPlayer.user_player_id)
			{
				GameStateManager.Instance.UserPlayers.Value[i].CopyFrom(beforeUserPlayerData);
				break;
			}
		}

		// The view refresh waits until the animation ends, and SetUseItem re-runs selection with
		// the new data. For example, level 10 before and 12 after gives 2 > 0, so the popup opens;
		// OnClosePlayerLevelPopUp is subscribed to its OnClose in Initial.
		mPlayerBase.StartExpUpAnimation(() => {
			mSelectUserPlayerData.CopyFrom(beforeUserPlayerData);
			mPlayerBase.Setup(mSelectUserPlayerData, mSelectItemData);
			m_PlayerListPool.RefreshSelectItem();
			SetUseItem(mSelectItemData);
			if((mAfterUserPlayerData.level - mBeforeUserPlayerData.level) > 0)
			{
				mPlayerLevelPouUp.Open(mBeforeUserPlayerData, mAfterUserPlayerData, true, 35);
			}
			else
			{
				// With no level gain the popup is skipped and the close handler is called
				// directly, so the post-use check still runs.
				OnClosePlayerLevelPopUp(true);
			}
		});
		return true;
	}

	/// <summary>
	/// アイテム使用成功処理（レベル上げアイテムで使用）
	/// </summary>
	/// <returns><c>true</c>, if use level up item callback was successed, <c>false</c> otherwise.</returns>
	/// <param name="_message">Message.</param>
	public bool SuccessUseLevelUpItemCallback(Network.Message _message)
	{
		// Follows the same steps as the experience callback but uses the level-up message and
		// StartLevelUpAnimation; keep the two in step when changing either.
		var message = (Network.MessageUserItemStackLevelUpByItem)_message;
		
		// アイテムの個数を更新
		var itemCount = GameStateManager.Instance.UserItemStacks.Value.Count;
		for(int i = 0; i < itemCount;i++)
		{
			if(GameStateManager.Instance.UserItemStacks.Value[i].item_id == message.UserItemStack.item_id)
			{
				GameStateManager.Instance.UserItemStacks.Value[i].item_id = message.UserItemStack.item_id;
				GameStateManager.Instance.UserItemStacks.Value[i].cnt = message.UserItemStack.cnt;
				break;
			}
		}
		GameStateManager.Instance.UserItemStacks.Value.RemoveAll((item) =>
		                                                    {
			return item.cnt == 0;
		});
		
		var beforeUserPlayerData = message.UserPlayer;
		beforeUserPlayerData.shoes_data = mSelectUserPlayerData.shoes_data;

		mBeforeUserPlayerData.CopyFrom(mSelectUserPlayerData);
		mAfterUserPlayerData.CopyFrom(beforeUserPlayerData);
		// ユーザープレイヤーを更新
		itemCount = GameStateManager.Instance.UserPlayers.Value.Count;
		for(int i = 0; i < itemCount;i++)
		{
			if(GameStateManager.Instance.UserPlayers.Value[i].user_player_id == message.UserPlayer.user_player_id)
			{
				GameStateManager.Instance.UserPlayers.Value[i].CopyFrom(beforeUserPlayerData);
				break;
			}
		}
		
		mPlayerBase.StartLevelUpAnimation(() => {
			mSelectUserPlayerData.CopyFrom(beforeUserPlayerData);
			mPlayerBase.Setup(mSelectUserPlayerData, mSelectItemData);
			m_PlayerListPool.RefreshSelectItem();
			SetUseItem(mSelectItemData);
			if((mAfterUserPlayerData.level - mBeforeUserPlayerData.level) > 0)
			{
				mPlayerLevelPouUp.Open(mBeforeUserPlayerData, mAfterUserPlayerData, true, 35);
			}
			else
			{
				OnClosePlayerLevelPopUp(true);
			}
		});

		return true;
	}

	/// <summary>
	/// プレイヤーレベルアップを閉じる（レベルアップが起こったときのみ通る）
	/// </summary>
	/// <param name="isPositive">If set to <c>true</c> is positive.</param>
	private void OnClosePlayerLevelPopUp(bool isPositive)
	{
		// After a use, an empty stack shows a dialog whose confirm returns to the grand menu
		// through mItemScene. A player at max level instead clears the selection, and the callback
		// is not run. Otherwise nothing happens.
		CheckAbleUseItem(()=>{
			mItemScene.GrandMenuBackCallBack();
		});
	}

	/// <summary>
	/// プレイヤー一覧作成が終わっているかを返す
	/// </summary>
	/// <returns><c>true</c>, if finish create player list was ised, <c>false</c> otherwise.</returns>
	public bool IsFinishCreatePlayerList()
	{
		return m_PlayerListPool.IsFinishedRefresh;
	}

	/// <summary>
	/// 選択したプレイヤーをセット
	/// </summary>
	/// <param name="index">Index.</param>
	public void OnClickPlayerListItem(int index)
	{
		List<Transform> itemPool = m_PlayerListPool.ItemPool;
		// The selected row is read from the pool, not derived from index.
		var select = m_PlayerListPool.getSelectObject().GetComponent<UseItemPlayerListItem>();
		UseItemPlayerListItem component;
		for(int i = 0; i < itemPool.Count; i++ )
		{
			if( itemPool[i] != null )
			{
				component = itemPool[i].GetComponent<UseItemPlayerListItem>();
				if( component != null )
				{
					// Every pooled row loses its highlight and is given the selected id, then only
					// the selected row is lit.
					component.changeBackLightActive(false);
					component.SetSelectUserPlayerId(select.UserPlayerID);
				}
			}
		}
		if( select != null )
		{
			select.changeBackLightActive(true);
		}

		mSelectUserPlayerData = select.UserPlayerData;
		mPlayerBase.Setup(mSelectUserPlayerData, mSelectItemData);
		SetSelectPlayer();
	}

	/// <summary>
	/// 選択したユーザープレイヤーのデータを返す
	/// </summary>
	/// <returns>The select user player data.</returns>
	public Network.UserPlayerData GetSelectUserPlayerData()
	{
		return mSelectUserPlayerData;
	}

	/// <summary>
	/// プレイヤーの詳細ボタンプッシュ
	/// </summary>
	public void OnClickPlayerDetail()
	{
		var buttonName = UIButton.current.name;
		// The button name must carry the user_player_id after its first underscore; a name such as
		// Detail_123 yields 123, and int.Parse throws if that part is not a number.
		var userPlayerId = int.Parse(buttonName.Split('_')[1]);
		var UserPlayerDataList = GameStateManager.Instance.UserPlayers.Value.ToArray();
		Network.UserPlayerData data = null;
		for(int i = 0; i < UserPlayerDataList.Length; i++)
		{
			if(UserPlayerDataList[i].user_player_id == userPlayerId)
			{
				data = UserPlayerDataList[i];
				break;
			}
		}

		// Master player data is fetched by player_id and shown by the scene's coroutine alongside
		// the user's copy.
		StartCoroutine(mItemScene.ShowPlayerDetail(DataBase.Players.Get(data.player_id), data));
	}

	/// <summary>
	/// Callbacks the key.
	/// </summary>
	/// <returns><c>true</c>, if key was callbacked, <c>false</c> otherwise.</returns>
	public bool CallBackKey()
	{
		// 再生中ならスキップ
		if(!mPlayerBase.IsFinishAnimation())
		{
			// Returning true means the back key was handled here; the final false means no part of
			// this window took it.
			return true;
		}

		// レベルアップ（経験値付与）ウィンドウが開いていたら閉じる
		if(mPlayerLevelPouUp.IsOpened)
		{
			mPlayerLevelPouUp.Close();
			return true;
		}

		// 1度タッチを切ってから
		GrandMenuManager.Instance.SetEnableTouchScreen(false);
		// プレイヤー検索が開いていたら閉じる
		if(mSearchWindowObject.IsOpened)
		{
			// Touch was switched off just above, so it is already off both here and on the
			// fall-through path.
			mSearchWindowObject.Close();
			return true;
		}

		// The tween buttons are reset only when nothing was open to close.
		mSearchPlayerTweenButton.Reset();
		mUseItemTweenButton.Reset();
		
		return false;
	}

	/// <summary>
	/// Checks the able use item.
	/// </summary>
	/// <returns><c>true</c>, if able use item was checked, <c>false</c> otherwise.</returns>
	public bool CheckAbleUseItem(System.Action callback = null)
	{

		// Returns true when the use must stop. Only the empty-stack case (cnt 0 or less) runs
		// callback and then refreshes selection state, and only when a callback was given.
		if(mSelectItemData.cnt <= 0)
		{
			SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DataBase.TextResources.Change("MESSAGE_CANNOT_USE_THE_ITEM"),()=>{
				SimpleDialogManager.Instance.Exit();
				if(callback != null)
				{
					callback();
					SetSelectPlayer();
				}
			});
			return true;
		}

		// The check uses ==, so a level equal to max_level counts: with max_level 50 and level 50,
		// the max message shows and the selection is cleared.
		var rarityData = DataBase.Rarities.Get(mSelectUserPlayerData.rarity_id);
		if(mSelectUserPlayerData.level == rarityData.max_level)
		{
			SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DataBase.TextResources.Change("MESSAGE_SELECTED_PLAYER_LEVEL_MAX"), ()=>{
				SimpleDialogManager.Instance.Exit();
				mSelectUserPlayerData = null;
				SetSelectPlayer();
			});
			return true;
		}

		return false;
	}

	/// <summary>
	/// Raises the click use item event.
	/// </summary>
	public void OnClickUseItem()
	{
		// True means a dialog was shown and nothing is sent.
		var isCancelUseItem = CheckAbleUseItem(null);
		if(isCancelUseItem)
		{
			return;
		}

		if(mPlayerBase.isBottonAble)
		{
			return;
		}

		// effect_id 60 sends the add-experience message and 70 sends the level-up message; any
		// other value sends nothing.
		switch(mSelectItemData.effect_id)
		{
		case 60:
			SendGetExpByItem();
			break;
		case 70:
			SendLevelUpByItem();
			break;
		}
	}

	/// <summary>
	/// Raises the click search player event.
	/// </summary>
	public void OnClickSearchPlayer()
	{
		// The handler is added on each open and removed in CloseSearchPlayer, so it fires once per
		// search.
		mSearchWindowObject.OnClose += CloseSearchPlayer;
		mSearchWindowObject.OpenWithPlayers(GameStateManager.Instance.UserPlayers.Value);
	}

	/// <summary>
	/// プレイヤー検索ウィンドウを閉じたとき
	/// </summary>
	/// <param name="isPositive">If set to <c>true</c> is positive.</param>
	private void CloseSearchPlayer(bool isPositive)
	{
		if(isPositive)
		{
			// A positive close rebuilds the list from TeamUtility._UserPlayerDataArray and clears
			// the selection, doing by hand what SetSelectPlayer does for a null selection.
			m_PlayerListPool.initTableView(new ArrayList(TeamUtility._UserPlayerDataArray), null, 0);
			mSelectUserPlayerData = null;
			mNotSelectMessageLabel.gameObject.SetActive(true);
			mPlayerBase.gameObject.SetActive(false);
			SetEnableUseItemButton(false);
		}
		mSearchWindowObject.OnClose -= CloseSearchPlayer;
	}
}
