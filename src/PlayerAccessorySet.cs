/*
 * Runs the screen for changing a player's accessories (shoes). Setup stores the player, current
 * shoes, player detail view and back-key callback, then adds the background, shows the first
 * window and requests the inventory from the server. The response is turned into InventoryData
 * entries, each marked with whether this player can equip it. These are split into rows of six for
 * the list pool, and the screen fades in. Tapping a row opens a detail window and takes over the
 * Android back key. An equip or remove request refreshes user players from the server, then
 * BackDetailToList closes the detail window, rebuilds the player detail and destroys this screen.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;

/// <summary>
/// アクセサリーの入れ替え用
/// </summary>
public class PlayerAccessorySet : MonoBehaviour
{
	/// <summary>
	/// Number of items per row in the list view, used by SortListComparer.
	/// </summary>
	private const int LIST_ROW_COUNT = 6;

	/// <summary>
	/// 画面種類
	/// </summary>
	private enum DisplayMode
	{
		/// <summary>最上位</summary>
		Top,
		/// <summary>詳細</summary>
		Detail,
	}

	/// <summary>
	/// アクセサリ種類
	/// </summary>
	public enum ListType
	{
		/// <summary>アクセサリー</summary>
		Accessory,
	}

	/// <summary>
	/// 背景.
	/// </summary>
	[SerializeField][Header("--- 背景 ---")]
	private GameObject SceneBackground;

	/// <summary>
	/// タグ.
	/// </summary>
	[Header("--- TagWindow ---")]
	[SerializeField]
	private TagWindowEvent TagWindow;

	/// <summary>
	/// タブで切り替える表示内容を表すゲームオブジェクトです。
	/// </summary>
	[Header("--- Window ---")]
	[Tooltip("タブで切り替える表示内容を表すゲームオブジェクトを指定します。")]
	[SerializeField] 
	private GameObject[] InventoryWindows;

	/// <summary>
	/// アクセサリのリストプールクリエイター.
	/// </summary>
	[SerializeField][Header("--- ListPool ---")]
	private CListPoolCreator AccessoryListCreator;

	/// <summary>
	/// 装備を外すボタン.
	/// </summary>
	[Header("--- 装備を外すボタン ---")]
	[SerializeField]
	private UIButton AccessoryRemoveButton;

	/// <summary>
	/// UI詳細.
	/// </summary>
	[SerializeField][Header("--- インベントリ詳細 ---")]
	private GameObject UiDetail;
	
	/// <summary>
	/// 詳細用プレハブ
	/// </summary>
	[SerializeField][Header("--- 詳細用プレハブ ---")]
	private GameObject AccessoryDetailWindow;

	/// <summary>
	/// ListType
	/// </summary>
	private ListType InventoryType;

	/// <summary>
	/// DisplayType
	/// </summary>
	private DisplayMode DisplayType;
	
	/// <summary>
	/// 詳細画面をバックアップ用
	/// </summary>
	private GameObject AccessoryChangeWindow;

	/// <summary>
	/// ボタン押下の同時チェック用フラグ
	/// </summary>
	private bool OnButtonFlag = false;

	/// <summary>
	/// 一時保存用データ.
	/// </summary>
	private Network.UserPlayerData InUserPlayerData;
	/// <summary>
	/// 一時保存用データ.
	/// </summary>
	private Network.UserShoesData InShoesData;
	/// <summary>
	/// 一時保存用データ.
	/// </summary>
	private PlayerDetail InPlayerDetail;

	/// <summary>
	/// アクセサリの持ち物データ.
	/// </summary>
	private List<Inventory.InventoryData> AccessoryData = new List<Inventory.InventoryData>();

	/// <summary>
	/// BackKeyCallBack
	/// </summary>
	private System.Action AndroidBackKeyCallback;

	/// <summary>
	/// Setup
	/// </summary>
	/// <param name="_userPlayerData">_user player data.</param>
	/// <param name="_shoesData">_shoes data.</param>
	/// <param name="_playerDetail">_player details.</param>
	/// <param name="_androidBackKeyCallBack">_android back key call back.</param>
	public void Setup(Network.UserPlayerData _userPlayerData, Network.UserShoesData _shoesData, PlayerDetail _playerDetail, System.Action _androidBackKeyCallBack = null)
	{
		InPlayerDetail = _playerDetail;
		InUserPlayerData = _userPlayerData;
		InShoesData = _shoesData;
		AndroidBackKeyCallback = _androidBackKeyCallBack;
		// The remove button is enabled only when the player currently has shoes equipped.
		AccessoryRemoveButton.isEnabled = (false == (null == InShoesData));

		// 背景付加
		NGUITools.AddChild(gameObject.transform.Find("UI Root").gameObject, SceneBackground);
		
		// ListType.Accessory is 0, so this shows InventoryWindows[0] and hides all the others.
		SetActiveWindow(ListType.Accessory);
		// リストデータの取得
		GetInventoryList(false, false, false, false, false);
	}

	/// <summary>
	/// 終了処理.
	/// </summary>
	public void OnClose()
	{
		// Restores the back-key handler handed in at Setup before the object is destroyed. If none
		// was given, the global handler is left unchanged.
		if(null != AndroidBackKeyCallback)
		{
			GameStateManager.Instance.CallBackAndroidKey = AndroidBackKeyCallback;
		}
		
		DestroyObject(gameObject);
	}
	
	/// <summary>
	/// リストデータ取得.
	/// </summary>
	/// <param name="_excludeShoes">シューズを除外するか</param>
	/// <param name="_excludeWristband">リストバンドを除外するか</param>
	/// <param name="_excludeSpray">スプレーを除外するか</param>
	/// <param name="_excludeOridecon">オリデコンを除外するか</param>
	/// <param name="_excludeMedal">メダルを除外するか</param>
	public void GetInventoryList(bool _excludeShoes, bool _excludeWristband, bool _excludeSpray, bool _excludeOridecon, bool _excludeMedal)
	{
		// Only a success handler is supplied; the second constructor argument is null.
		MessageInventoryGetList msg = new MessageInventoryGetList(
			(result) =>
		    {
				SucceededGetInventoryList(result as MessageInventoryGetList);
				return true;
			},
			null
		);

		// Setup passes false for every flag, so the request excludes nothing.
		msg.ExcludeShoes    = _excludeShoes;
		msg.ExcludeWristband= _excludeWristband;
		msg.ExcludeSpray    = _excludeSpray;
		msg.ExcludeOridecon = _excludeOridecon;
		msg.ExcludeMedal    = _excludeMedal;

		msg.Send();
	}

	private bool SucceededGetInventoryList(MessageInventoryGetList _response)
	{
		GetInventoryListCallback(
			_response.InventoryLimit,
			_response.ShoesData,
			_response.SprayData
		);
		
		return true;
	}

	/// <summary>
	/// 装備設定.
	/// </summary>
	/// <param name="_userPlayerId">_user player identifier.</param>
	/// <param name="_userShoesId">_shoes identifier.</param>
	/// <param name="_equipFlg">_equip flag.</param>
	public void ShoesEquip(int _userPlayerId, long _userShoesId, bool _equipFlg)
	{
		// The same message both equips and removes: EquipFlg true equips, false removes.
		MessageAccessoryShoesEquip msg = new MessageAccessoryShoesEquip(
			(result) =>
		    {
				SucceededAccessoryShoesEquip(result as MessageAccessoryShoesEquip);
				return true;
			},
			null
		);

		msg.UserPlayerId = _userPlayerId;
		msg.UserShoesId = _userShoesId;
		msg.EquipFlg = _equipFlg;

		msg.Send();
	}

	/// <summary>
	/// シューズ装備の成功時.
	/// </summary>
	/// <param name="_response">_response.</param>
	private bool SucceededAccessoryShoesEquip(MessageAccessoryShoesEquip _response)
	{
		// 選手データ更新
		GameStateManager.Instance.UserPlayers.GetServer(
		(bool param) => 
	    {
			// Moves on to closing the screen only after the user player data has been reloaded
			// from the server, so the rebuilt player detail reflects the change.
			ShoesEquipCallback();
		}, true);
		return true;
	}

	/// <summary>
	/// リストデータ取得のコールバック
	/// </summary>
	private void GetInventoryListCallback(int _inventoryLimit, List<InventoryShoesData> _shoesData, List<InventorySprayData> _sprayData)
	{
		// Selects the first tag before the list is rebuilt.
		TagWindow.MainTagChange(0);

		InitAccessoryData(_inventoryLimit, _shoesData);
		// AccessoryData must be filled first; InitList copies it into rows.
		InitList(AccessoryListCreator, AccessoryData);


		LoadingManager.Instance.DestroyObj();
		// The loading indicator is removed, then a 0.5 second fade-in runs, and the tag window
		// slides in once the fade ends.
		FadeManager.Instance.FadeIn(0.5f, SlideMainWindowIn);
	}

	/// <summary>
	/// 装備変更の処理成功時
	/// </summary>
	private void ShoesEquipCallback()
	{
		BackDetailToList();
	}

	/// <summary>
	/// アクセサリータグのクリックイベント
	/// </summary>
	public void OnClickAccessoryTag()
	{
		// Does nothing if the accessory tab is already the active one.
		if(InventoryType == ListType.Accessory)
		{
			return;
		}
		
		CheckOnButtonFlg(
			() => 
			{
				InventoryType = ListType.Accessory;
				SetActiveWindow(InventoryType);

				// リスト初期化
				InitList(AccessoryListCreator, AccessoryData);
			}
		);
	}

	/// <summary>
	/// リストボタンのイベント
	/// </summary>
	private void OnClickListCallback(Inventory.InventoryData _itemData)
	{
		OpenDetailWindow(_itemData);
	}
	
	/// <summary>
	/// 装備を外すボタンのクリックイベントです。
	/// </summary>
	public void OnClickAccessoryRemove()
	{
		// Removal needs both the equipped shoes and the owning player; user_shoes_id is held as a
		// string and parsed to long for the request.
		if (InShoesData == null) {
			return;
		}

		if(InUserPlayerData == null)
		{
			return;
		}

		// 装備設定
		ShoesEquip(InUserPlayerData.user_player_id, long.Parse(InShoesData.user_shoes_id), false);
	}

	/// <summary>
	/// シューズ/リストバンド/アクセサリ/アクセサリー詳細を開く
	/// </summary>
	private void OpenDetailWindow(Inventory.InventoryData _itemData)
	{
		DisplayType = DisplayMode.Detail;
		// プレイヤーIDをセットしておく.
		_itemData.UserPlayerId = InUserPlayerData.user_player_id;

		AccessoryChangeWindow = NGUITools.AddChild(UiDetail, AccessoryDetailWindow);
		// The detail window receives the back-key handler that was active before it opened, so it
		// can restore that handler itself.
		AccessoryChangeWindow.GetComponent<global::Inventory.PlayerAccessory>().Setup(_itemData, this.gameObject, InPlayerDetail, GameStateManager.Instance.CallBackAndroidKey);

		// While the detail window is open, the back key closes it rather than running the previous
		// handler.
		GameStateManager.Instance.CallBackAndroidKey = new System.Action(() =>
		{
			if (null != AccessoryChangeWindow)
			{
				AccessoryChangeWindow.GetComponent<global::Inventory.PlayerAccessory>().OnClose();
			}
		});       
	}

	/// <summary>
	/// 画面スライドの処理
	/// </summary>
	private void SlideMainWindowIn()
	{
		TagWindow.GetComponent<TweenPosition>().PlayForward();
	}
	
	/// <summary>
	/// 画面スライドの処理
	/// </summary>
	private void SlideMainWindowOut()
	{
		TagWindow.GetComponent<TweenPosition>().PlayReverse();
	}

	/// <summary>
	/// フラグのチェック
	/// </summary>
	/// <param name="_callback">_callback</param>
	private void CheckOnButtonFlg(System.Action _callback)
	{
		// Ignores nested calls while a callback is already running. The callback runs
		// synchronously, and the flag is cleared straight after it.
		if (OnButtonFlag)
		{
			return;
		}

		OnButtonFlag = true;
		_callback();
		OnButtonFlag = false;
	}

	/// <summary>
	/// 指定したウィンドウのSetActiveTrue
	/// </summary>
	/// <param name="_type"> タブの種類</param>
	private void SetActiveWindow(ListType _type)
	{
		for(int i = 0; i < InventoryWindows.Length; ++i)
		{
			InventoryWindows[i].SetActive(false);
		}

		// Windows are indexed by enum value, so InventoryWindows needs an entry for each ListType
		// value.
		InventoryWindows[(int)_type].SetActive(true);
	}

	/// <summary>
	/// 画面反転終了時の処理
	/// </summary>
	public void ReverseWindowEnd()
	{
	}

	/// <summary>
	/// The back action depends on the screen state: from the list it goes to the top scene, and
	/// from a detail view it returns to the list.
	/// </summary>
	private void SetGrandMenuBack()
	{
		switch(DisplayType)
		{
		case DisplayMode.Top:
			GameStateManager.Instance.GotoScene(GameScene.Top);
			break;
		case DisplayMode.Detail:
			BackDetailToList();
			break;
		}
	}

	/// <summary>
	/// UIの詳細からリストへ戻る処理
	/// </summary>
	public void BackDetailToList()
	{
		if (null != AccessoryChangeWindow)
		{
			AccessoryChangeWindow.GetComponent<global::Inventory.PlayerAccessory>().OnClose();
		}

		// The order matters because OnClose destroys this object, so it must run last, after the
		// detail window is closed, the player detail is rebuilt and the slide-out starts.
		DisplayType = DisplayMode.Top;
		InPlayerDetail.ReCreate();
		
		SlideMainWindowOut();
		
		OnClose();
	}

	/// <summary>
	/// シューズデータのリストを作成する.
	/// </summary>
	/// <returns>シューズのリスト.</returns>
	/// <param name="_inventoryLimit">インベントリLimit.</param>
	/// <param name="_shoesList">Shoes list.</param>
	private List<Inventory.InventoryData> InitShoesList(int _inventoryLimit, List<InventoryShoesData> _shoesList)
	{
		// Every shoe becomes an entry of type Accessory that carries the inventory limit.
		List<Inventory.InventoryData> list = new List<Inventory.InventoryData>();
		
		foreach(InventoryShoesData data in _shoesList)
		{
			list.Add(new Inventory.InventoryData(_inventoryLimit, data, Inventory.DataType.Accessory));
		}
		
		return list;
	}
	
	/// <summary>
	/// そのリストを使ってリストを作る.
	/// </summary>
	/// <param name="_listCreator">リストを作成するプール.</param>
	/// <param name="_listData">リスト作成に利用するデータ.</param>
	private void InitList(CListPoolCreator _listCreator, List<Inventory.InventoryData> _listData)
	{
		// Rows of up to six items go to the pool. Then each pooled item's click is routed to
		// OnClickListCallback, which opens the detail window.
		List<List<Inventory.InventoryData>> _data = SortListComparer(_listData);
		// テーブルビュー作成
		_listCreator.initTableView(new System.Collections.ArrayList(_data));

		// コールバックを連携
		for (int i = 0; i < _listCreator.ItemPool.Count; ++i)
		{
			_listCreator.ItemPool[i].GetComponent<PlayerAccessoryList>().SetCallback(OnClickListCallback);
		}
	}

	/// <summary>
	/// 取得したリストを行管理する.
	/// </summary>
	/// <returns>行管理したリスト.</returns>
	/// <param name="_list">アイテムリスト一覧.</param>
	private List<List<Inventory.InventoryData>> SortListComparer(List<Inventory.InventoryData> _list)
	{
		List<List<Inventory.InventoryData>> itemList = new List<List<Inventory.InventoryData>>();
		
		// Works on a deep copy, because RemoveRange below consumes the list and must not empty
		// AccessoryData.
		List<Inventory.InventoryData> list = (List<Inventory.InventoryData>)Utility.DeepCopy(_list);

		// リストビューに使用するために一行事のデータにする.
		int _count = (int)System.Math.Ceiling(System.Convert.ToDouble(list.Count) / LIST_ROW_COUNT);
		for (int i = 0; i < _count; ++i)
		{
			int _num = LIST_ROW_COUNT < list.Count ? LIST_ROW_COUNT : list.Count;
			itemList.Add(list.GetRange(0, _num));
			list.RemoveRange(0, _num);
		}
		
		return itemList;
	}

	/// <summary>
	/// アクセサリータブのリストデータを初期化
	/// </summary>
	private void InitAccessoryData(int _inventoryLimit, List<InventoryShoesData> _shoesList)
	{
		// Rebuilt from scratch on each server response, so repeated fetches never add duplicates.
		AccessoryData.Clear();

		if (!Utility.IsNullOrEmpty<InventoryShoesData>(_shoesList))
		{
			List<Inventory.InventoryData> _dataShoes = InitShoesList(_inventoryLimit, _shoesList);
			AccessoryData.AddRange(_dataShoes);
		}
		
		var userPlayerData = this.InUserPlayerData;
		// Needs InUserPlayerData, so Setup must run before a response arrives. The player's master
		// record is looked up once and checked against each entry.
		var playerDataBase = DataBase.Players.Get(userPlayerData.player_id);
		for(int i = 0; i < AccessoryData.Count; ++i) {
			// 装備できるかを判定する.
			Inventory.InventoryData data = AccessoryData[i];
			// CantEquip is the inverse of CanPlayerDataEquip for this player.
			data.CantEquip = !PlayerDataUtility.CanPlayerDataEquip(playerDataBase, data);
		}
	}
}
