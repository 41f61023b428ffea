/*
 * Runs the inventory screen. Once the scene finishes loading, it asks the server for the item list
 * and turns the shoes and spray entries into four lists: all, accessory, material and medal. The
 * current tab's list is shown in rows of six through a pooled list creator. Picking an item opens
 * either a detail window prefab or, for equipped shoes, the wearer's player detail screen.
 * DisplayType records which of the three screens is up and decides what the back button does.
 * AsyncProcess holds the running fade coroutine and blocks clicks and back presses until it ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DataBase;
using Utility = Network.Utility;

namespace Inventory
{
    public class InventoryScene : MonoBehaviour
    {
		private enum DisplayMode
		{
			Top,				//通常表示
			Detail,				//アクセサリー情報
			PlayerDetail,		//選手個別表示
		}

		/// <summary>
		/// Items per list row; SortListComparer cuts each list into rows of this size.
		/// </summary>
		private const int		LIST_ROW_COUNT			= 6;		// リスト表示セル数

		[Header("--- Title ---")]
		[SerializeField]
		private UILabel			AccessoryTitle		= null;			// アクセサリー
		[SerializeField]
		private UILabel			MaterialTitle		= null;			// 素材
		[SerializeField]
		private UILabel			MedalTitle			= null;			// メダル

		[Header("--- TagWindow ---")]
		[SerializeField]
		private TagWindowEvent	TagWindow			= null;			// 全てウィンドウ

		[Header("--- Window ---")]
		[SerializeField, Tooltip("タブで切り替える表示内容を表すゲームオブジェクトを指定します。")]
		private GameObject[]	InventoryWindows	= null;			// 内容ウィンドウ

		[SerializeField]
		private GameObject		SearchCondition		= null;			// 検索条件リスト
		[SerializeField]
		private UILabel			PossessionCount		= null;			// 所持上限

		[Header("--- ListPool ---")]
		[SerializeField]
		private CListPoolCreator	AllListCreator			= null;		// 全てリスト
		[SerializeField]
		private CListPoolCreator	AccessoryListCreator	= null;		// アクセサリーリスト
		[SerializeField]
		private CListPoolCreator	MaterialListCreator		= null;		// 素材リスト
		[SerializeField]
		private CListPoolCreator	MedalListCreator		= null;		// メダルリスト

		[Header("--- インベントリ詳細 ---")]
		[SerializeField]
		private GameObject		InventoryUiDetail	= null;			// 詳細表示親ゲームオブジェクト
		[SerializeField]
		[Header("--- インベントリカメラ ---")]
		private Camera			InventoryUiCamera	= null;

		[Header("--- 詳細用プレハブ ---")]
		[SerializeField]
		private GameObject		AccessoryDetailWindow	= null;			// アクセサリー詳細プレハブ
		[SerializeField]
		private GameObject		MaterialDetailWindow	= null;			// 素材詳細プレハブ
		[SerializeField]
		private GameObject		MedalDetailWindow		= null;			// メダル詳細プレハブ

		[SerializeField]
		[Header("--- 選手詳細プレハブ ---")]
		private UIPanel				PlayerDetailPanel		= null;			// 選手詳細プレハブ
		[SerializeField]
		private GameObject			PlayerDetailPrefab		= null;			// 選手詳細プレハブ
		/// <summary>
		/// Set when player detail opens and cleared when it closes; OnBackPlayerDetail uses it to
		/// tell whether that screen is up.
		/// </summary>
		private PlayerDetail		PlayerDetailObject		= null;			// 選手詳細プレハブ(ロード後オブジェクト)

		[Header("--- ヘッダー・フッダー　メニュー ---")]
		[SerializeField]
		private GameObject				HeaderFooterMenu		= null;			// メニュー表示

		[SerializeField]
		[Header("--- ヘッダー　チーム表示 ---")]
		private TeamNameAndScore		HeaderTeamNameAndScore	= null;			// チーム情報

		[Header("画面下部左側に配置されているボタン")]
		[SerializeField]
		private TweenButtonCustom LeftButton = null;				// 左下ボタン
		[Header("画面下部左側に配置されているボタンのテキスト")]
		[SerializeField]
		private UILabel LeftButtonLabel = null;					// 左下ボタンテキスト

		/// <summary>
		/// Counts real items only, before AllData is padded with empty slots.
		/// </summary>
		private int							AllDataNum				= 0;			// データ総数
		private ListType					InventoryType			= ListType.All;	// 内容リスト表示状態
		private DisplayMode					DisplayType				= DisplayMode.Top;
		private GameObject					InventoryDetailWindow	= null;			// ギア詳細ウィンドウ
		/// <summary>
		/// Set only while a tab switch runs, so a switch started inside another switch is dropped.
		/// </summary>
		private bool						OnButtonFlag			= false;		// ボタン押されている
		/// <summary>
		/// Sub-window registered through SetupOpenObject; OnBackDetail offers it the back press
		/// first.
		/// </summary>
		private GameObject					InventoryOpenObject		= null;
		private Network.MessageInventoryGetList SendAPIMessage		= null;			// APIインスタンス
		/// <summary>
		/// Non-null while a player detail open or close coroutine runs. Clicks and back presses are
		/// ignored until the coroutine clears it at its end.
		/// </summary>
		private IEnumerator					AsyncProcess			= null;
		private List<InventoryData>			AllData					= new List<InventoryData>();
		private List<InventoryData>			AccessoryData			= new List<InventoryData>();
		private List<InventoryData>			MaterialData			= new List<InventoryData>();
		private List<InventoryData>			MedalData				= new List<InventoryData>();

		IEnumerator Start()
		{
			//フェードアウト
			FadeManager.Instance.FadeOut();
			while (!GameStateManager.Instance.IsFinishSceneLoad)
			{
				yield return true;
			}
			LoadingManager.Instance.ShortLoadingDraw(true);

			// 地の部分のタグウインドウを画面外にもっていく
			float xPos = Screen.width + 400;
			float yPos = 35;
			// The tag window is placed a screen width plus 400 to the left, and that position
			// becomes the tween start, so SlideMainWindowIn later plays it from off screen into
			// place.
			TagWindow.transform.localPosition = new Vector3(-xPos, yPos, 0);
			TagWindow.GetComponent<TweenPosition>().SetStartToCurrentValue();
			yield return true;
			LeftButtonLabel.text = TextResources.Change("COMMON_BUTTON_BACK");
			// Initialize runs through the game state manager once the scene is ready.
			GameStateManager.Instance.StartGame(Initialize);
		}

		/// <summary>
		/// 初期設定
		/// </summary>
		void Initialize()
		{
			// メニューバーを表示状態にする
			GrandMenuManager.Instance.SetAllActive(true);

			//リストは全て表示
			SetActiveWindow(ListType.All);
			// 主パーツをリセットしておく
			TagWindow.MainTagChange(0);

			// インベントリリスト情報取得
			GetInventoryList(false, false, false, false, false);
		}

		///<summary>
		/// インベントリリスト情報取得
		///</summary>
		public void GetInventoryList(bool _excludeShoes, bool _excludeWristband, bool _excludeSpray, bool _excludeOridecon, bool _excludeMedal)
		{
			// The success callback clears SendAPIMessage, which BackPlayerDetail polls to learn
			// that the reply has arrived.
			SendAPIMessage = new Network.MessageInventoryGetList(
					(Network.Message result) => {
						SucceededGetInventoryList(result as Network.MessageInventoryGetList);
						return true;
					});
			SendAPIMessage.ExcludeShoes = _excludeShoes;						// シューズを含まない
			SendAPIMessage.ExcludeWristband = _excludeWristband;				// リストバンドを含まない
			SendAPIMessage.ExcludeSpray = _excludeSpray;						// スプレーを含まない
			SendAPIMessage.ExcludeOridecon = _excludeOridecon;					// オリデコンを含まない
			SendAPIMessage.ExcludeMedal = _excludeMedal;						// メダルを含まない
			SendAPIMessage.Send();
		}

		/// <summary>
		/// インベントリリスト情報取得情報受信成功
		/// </summary>
		bool SucceededGetInventoryList(Network.MessageInventoryGetList _response)
		{
			// 戻り値を格納
			GetInventoryListCallback(_response.InventoryLimit, _response.ShoesData, _response.SprayData);

			// Clearing the message marks the request as done for BackPlayerDetail's wait loop.
			SendAPIMessage = null;

			return true;
		}

		///<summary>
		/// インベントリリスト情報取得コールバック
		///</summary>
		void GetInventoryListCallback(int _inventoryLimit, List<Network.InventoryShoesData> _shoesData, List<Network.InventorySprayData> _sprayData)
		{
			// From here on, the grand menu back button goes through SetGrandMenuBack.
			GrandMenuManager.Instance.BackCallback = SetGrandMenuBack;

			// information
			InitAllData(_inventoryLimit, _shoesData, _sprayData);
			InitAccessoryData(_inventoryLimit, _shoesData);
			InitMaterialData(_inventoryLimit, _sprayData);
			// No medal data comes from the server here, so the medal list is only cleared.
			InitMedalData(_inventoryLimit, null);

			// List
			switch (InventoryType)
			{
			// Only the visible tab's list is rebuilt; the other tabs rebuild when they are
			// selected.
			case ListType.All:
				InitList(AllListCreator, AllData);
				break;
			case ListType.Accessory:
				InitList(AccessoryListCreator, AccessoryData);
				break;
			case ListType.Material:
				InitList(MaterialListCreator, MaterialData);
				break;
			case ListType.Medal:
				InitList(MedalListCreator, MedalData);
				break;
			}

			// Shows the real item count over the limit; for example, 12 items with a limit of 50
			// give "12 / 50". The padding slots are not counted.
			PossessionCount.text = AllDataNum + " / " + _inventoryLimit;

			// When coming back from player detail, BackPlayerDetail runs its own fade in, so the
			// loading cleanup and slide in are skipped here.
			if (DisplayMode.PlayerDetail != DisplayType)
			{
				LoadingManager.Instance.DestroyObj();
				FadeManager.Instance.FadeIn(0.5f, SlideMainWindowIn);
			}
		}

		///<summary>
		/// 全てタグ イベント
		///</summary>
		public void OnClickAllTag()
		{
			// Selecting the tab already shown does nothing; each tab handler follows the same
			// pattern.
			if (ListType.All == InventoryType)
			{
				return;
			}
			CheckOnButtonFlg(() => {
				InventoryType = ListType.All;
				SetActiveWindow(InventoryType);
				InitList(AllListCreator, AllData);
			});
		}

		///<summary>
		/// アクセサリータグ イベント
		///</summary>
		public void OnClickAccessoryTag()
		{
			if (ListType.Accessory == InventoryType)
			{
				return;
			}
			CheckOnButtonFlg(() => {
				InventoryType = ListType.Accessory;
				SetActiveWindow(InventoryType);
				AccessoryTitle.text = GetTitleString(AccessoryData);
				InitList(AccessoryListCreator, AccessoryData);
			});
		}

		///<summary>
		/// 素材タグ イベント
		///</summary>
		public void OnClickMaterialTag()
		{
			if (ListType.Material == InventoryType)
			{
				return;
			}
			CheckOnButtonFlg(() => {
				InventoryType = ListType.Material;
				SetActiveWindow(InventoryType);
				MaterialTitle.text = GetTitleString(MaterialData);
				InitList(MaterialListCreator, MaterialData);
			});
		}

		///<summary>
		/// メダルタグ イベント
		///</summary>
		public void OnClickMedalTag()
		{
			if (ListType.Medal == InventoryType)
			{
				return;
			}
			CheckOnButtonFlg(() => {
				InventoryType = ListType.Medal;
				SetActiveWindow(InventoryType);
				MedalTitle.text = GetTitleString(MedalData);
				InitList(MedalListCreator, MedalData);
			});
		}

		///<summary>
		/// リスト選択時のコールバック
		///</summary>
		private void OnClickListCallback(InventoryData _itemData)
		{
			// Ignored while a player detail coroutine is running.
			if (AsyncProcess != null)
			{
				return;
			}
			// 装備しているシューズはプレイヤー詳細へ
			if (_itemData.EquipPlayerId != 0)
			{
				// プレイヤー情報をIDから取得
				Network.UserPlayerData targetData = null;
				// Finds the player whose shoes user id matches the item. A player without shoes is
				// skipped, and an id that fails to parse counts as 0.
				foreach (Network.UserPlayerData player in GameStateManager.Instance.UserPlayers.Value)
				{
					if (null == player.shoes_data)
					{
						continue;
					}
					Network.UserShoesData shoesData = player.shoes_data;
					long userShoesId = 0;
					long.TryParse(shoesData.user_shoes_id, out userShoesId);
					if (userShoesId != _itemData.UserShoesId)
					{
						continue;
					}
					targetData = player;
					break;
				}
				// プレイヤー詳細生成
				if (targetData == null)
				{
					// If no player wears the shoes, the click has no effect.
					return;
				}
				// Kept in AsyncProcess so further clicks and back presses wait until the screen
				// has opened.
				AsyncProcess = OpenPlayerDetail(targetData, _itemData);
				StartCoroutine(AsyncProcess);
			}
			else
			{
				OpenDetailWindow(_itemData);
			}
		}

		///<summary>
		/// プレイヤー詳細表示
		///</summary>
		IEnumerator OpenPlayerDetail(Network.UserPlayerData userPlayer, InventoryData data)
		{
			// Set first, so GetInventoryListCallback skips its fade in while this screen is up.
			DisplayType = DisplayMode.PlayerDetail;

			// フェードアウト

			bool fadeOutFlag = true;
			// Each fade is awaited by polling a flag that its completion callback clears.
			FadeManager.Instance.FadeOut(0.5f, ()=> { fadeOutFlag = false; });
			while (fadeOutFlag)
			{
				yield return (true);
			}
			// メニューバーは非表示状態に
			GrandMenuManager.Instance.SetAllActive(false);

			// プレハブ読み込み
			GameObject playerDetailObject = Instantiate(PlayerDetailPrefab) as GameObject;
			// The instance is kept in PlayerDetailObject so the back path can pass it the back
			// press and later destroy it.
			PlayerDetailObject = playerDetailObject.GetComponent<PlayerDetail>();
			PlayerDetailObject.NewIconActive = false;
			playerDetailObject.transform.SetParent(PlayerDetailPanel.transform, false);
			playerDetailObject.transform.localPosition = Vector3.zero;
			// 選手詳細用ヘッダー・フッター表示
			HeaderFooterMenu.SetActive(true);
			HeaderTeamNameAndScore.Init(true);

			// タグウインドウを非表示
			TagWindow.gameObject.SetActive(false);

			// プレイヤーのシューズ情報とアクセサリー情報は、データの持ち方が異なるので透過めんどいから無理やり決め打っておく
			DataBase.PlayerData playerData = Players.Get(userPlayer.player_id);			// マスタ情報

			// 表示初期化
			yield return StartCoroutine(PlayerDetailObject.Init((int)PlayerDetailPanel.GetViewSize().x, playerData, userPlayer, true, true, 0, InventoryUiCamera, gameObject));

			// フェードイン
			bool fadeInFlag = true;
			FadeManager.Instance.FadeIn(0.5f, () => { fadeInFlag = false; });
			while (fadeInFlag)
			{
				yield return (true);
			}

			// Clearing the handle lets clicks and back presses through again.
			AsyncProcess = null;
		}

		///<summary>
		/// 検索イベント
		///</summary>
		public void OnClickSearch()
		{
		}

		///<summary>
		/// ヘッダー戻る
		///</summary>
		public void OnBackStep()
		{
			SetGrandMenuBack();
		}

		///<summary>
		/// 詳細画面表示
		///</summary>
		private void OpenDetailWindow(InventoryData _itemData)
		{
			// Set before the window exists, so back presses go to OnBackDetail.
			DisplayType = DisplayMode.Detail;

			switch (_itemData.Type)
			{
			case DataType.Accessory:
				// Each detail prefab is added as a child of InventoryUiDetail. It is given a
				// callback that closes it and reloads the list through RefreshList.
				InventoryDetailWindow = NGUITools.AddChild(InventoryUiDetail, AccessoryDetailWindow);
				InventoryDetailWindow.GetComponent<InventoryAccessory>().Setup(_itemData, this, () => {
					RefreshList();
				});
				break;
			case DataType.Material:
				InventoryDetailWindow = NGUITools.AddChild(InventoryUiDetail, MaterialDetailWindow);
				InventoryDetailWindow.GetComponent<InventoryMaterial>().Setup(_itemData, this, () => {
					RefreshList();
				});
				break;
			case DataType.Medal:
				InventoryDetailWindow = NGUITools.AddChild(InventoryUiDetail, MedalDetailWindow);
				InventoryDetailWindow.GetComponent<InventoryMedal>().Setup(_itemData, this, () => {
					RefreshList();
				});
				break;
			}
		}

		/// <summary>
		/// リストを中央へスライドイン
		/// </summary>
		private void SlideMainWindowIn()
		{
			// Plays the tag window tween from the start position set in Start to its target.
			TagWindow.GetComponent<TweenPosition>().PlayForward();
		}

		/// <summary>
		/// リストを下部へスライドアウト
		/// </summary>
		private void SlideMainWindowOut()
		{
			TagWindow.GetComponent<TweenPosition>().PlayReverse();
		}

		/// <summary>
		/// ボタンフラグチェック
		/// </summary>
		/// <param name="_callback">コールバック.</param>
		private void CheckOnButtonFlg(Action _callback)
		{
			// The callback runs synchronously, so the flag only blocks a nested switch started
			// from inside it.
			if (OnButtonFlag)
			{
				return;
			}

			OnButtonFlag = true;
			_callback();
			OnButtonFlag = false;
		}

		/// <summary>
		/// ウインドウの表示を切り替える
		/// </summary>
		private void SetActiveWindow(ListType _type)
		{
			// InventoryWindows is indexed by the ListType value, so its order must match the enum.
			for (int i = 0; i < InventoryWindows.Length; ++i)
			{
				InventoryWindows[i].SetActive(false);
			}
			InventoryWindows[(int)_type].SetActive(true);
		}

		/// <summary>
		/// リバース状態で開いたウィンドウ終了時処理
		/// </summary>
		public void ReverseWindowEnd()
		{
		}

		/// <summary>
		/// 戻るボタン押された.
		/// </summary>
		private void SetGrandMenuBack()
		{
			// Back presses are ignored while a player detail coroutine runs. Otherwise the current
			// DisplayType picks the target: the top scene, the list, or leaving player detail.
			if (AsyncProcess != null)
			{
				return;
			}
			switch (DisplayType)
			{
			case DisplayMode.Top:
				GameStateManager.Instance.GotoScene(GameScene.Top);
				break;
			case DisplayMode.Detail:
				OnBackDetail();
				break;
			case DisplayMode.PlayerDetail:
				OnBackPlayerDetail();
				break;
			}
		}

		///<summary>
		/// 開いたオブジェクトを覚えておく
		///</summary>
		public void SetupOpenObject(GameObject gameObject)
		{
			InventoryOpenObject = gameObject;
		}

		///<summary>
		/// 個別に戻る
		///</summary>
		private bool OnBackDetail()
		{
			// A recorded sub-window gets the back press first, checked as accessory sell window,
			// then material sell window, then result dialog. The first whose OnBack returns true
			// keeps the detail window open.
			if (null != InventoryOpenObject)
			{
				InventoryAccessorySellWindow windowAccessory = InventoryOpenObject.GetComponent<InventoryAccessorySellWindow>();
				if ((null != windowAccessory) && windowAccessory.OnBack())	{ return true; }

				InventoryMaterialSellWindow windowMaterial = InventoryOpenObject.GetComponent<InventoryMaterialSellWindow>();
				if ((null != windowMaterial) && windowMaterial.OnBack())	{ return true; }

				InventoryResultDialog windowResult = InventoryOpenObject.GetComponent<InventoryResultDialog>();
				if ((null != windowResult) && windowResult.OnBack())		{ return true; }
			}
			// Without such a window, the detail window closes and the screen returns to the list.
			BackDetailToList();
			return true;
		}

		///<summary>
		/// リストへ戻る
		///</summary>
		private void BackDetailToList()
		{
			if (null != InventoryDetailWindow)
			{
				GameObject.DestroyObject(InventoryDetailWindow);
			}
			// Clearing both fields puts the back button back on the top-level path.
			InventoryOpenObject = null;
			DisplayType = DisplayMode.Top;
		}

		///<summary>
		/// 選手詳細から戻る
		///</summary>
		private bool OnBackPlayerDetail()
		{
			if (null != PlayerDetailObject)
			{
				// The player detail screen may consume the back press for its own inner step.
				if (PlayerDetailObject.OnBackFromPlayerDetail())
				{
					return true;
				}
				// Otherwise the close runs as a coroutine that holds AsyncProcess until it is
				// done.
				AsyncProcess = BackPlayerDetail();
				StartCoroutine(AsyncProcess);
				return true;
			}
			// Returns false when no player detail is loaded, and then nothing happens.
			return false;
		}

		///<summary>
		/// 選手詳細から戻る
		///</summary>
		IEnumerator BackPlayerDetail()
		{
			// フェードアウト

			bool isActive = true;
			FadeManager.Instance.FadeOut(0.5f, () => { isActive = false; });
			while (isActive)
			{
				yield return (true);
			}

			// 表示中の選手詳細は破棄
			GameObject.DestroyObject(PlayerDetailObject.gameObject);
			// Cleared so that a later back press does not reach the destroyed object.
			PlayerDetailObject = null;

			// メニューバーを表示状態にする
			GrandMenuManager.Instance.SetAllActive(true);

			// 選手詳細用ヘッダー・フッター非表示
			HeaderFooterMenu.SetActive(false);
			// プレイヤーリストを表示
			TagWindow.gameObject.SetActive(true);

			yield return true;

			// インベントリリスト情報取得
			GetInventoryList(false, false, false, false, false);
			// Waits for the new inventory reply. DisplayType is still PlayerDetail, so the reply's
			// callback builds the lists without fading in, and the fade below does that instead.
			while (null != SendAPIMessage)
			{
				yield return true;
			}

			// フェードイン

			bool reverse = true;
			FadeManager.Instance.FadeIn(0.5f, () => { reverse = false; });
			while (reverse)
			{
				yield return (true);
			}

			// ヘッダーの戻れるボタン復活
			EventDelegate.Set(LeftButton.onFinish, () => {OnBackStep();});
			// Only now is the screen back at the top level, and clearing AsyncProcess releases
			// input.
			DisplayType = DisplayMode.Top;
			AsyncProcess = null;
		}

		///<summary>
		/// リストを更新
		///</summary>
		private void RefreshList()
		{
			// Closes the detail window first, then reloads so the list shows changes made in that
			// window.
			BackDetailToList();	// 一つ前に戻る
			GetInventoryList(false, false, false, false, false);
		}

		/// <summary>
		/// シューズリスト初期化
		/// </summary>
		private List<InventoryData> InitShoesList(int _inventoryLimit, List<Network.InventoryShoesData> _shoesList)
		{
			List<InventoryData> dataList = new List<InventoryData>();
			foreach (Network.InventoryShoesData shoesData in _shoesList)
			{
				// Every shoes entry becomes an accessory item.
				dataList.Add(new InventoryData(_inventoryLimit, shoesData, DataType.Accessory));
			}
			return dataList;
		}
		/// <summary>
		/// スプレーリスト初期化
		/// </summary>
		private List<InventoryData> InitSprayList(int _inventoryLimit, List<Network.InventorySprayData> _sprayList)
		{
			List<InventoryData> dataList = new List<InventoryData>();
			// Amounts are rewritten on the list returned by DeepCopy, not on the list passed in.
			List<Network.InventorySprayData> workData = (List<Network.InventorySprayData>)Utility.DeepCopy(_sprayList);
			foreach (Network.InventorySprayData sprayData in workData)
			{
				int amounet = sprayData.amount;
				// Amounts are split into stacks of at most 99: 250 becomes 99, 99 and 52; 100
				// becomes 99 and 1; 99 stays a single stack of 99.
				while (100 <= amounet)
				{
					sprayData.amount = 99;
					dataList.Add(new InventoryData(_inventoryLimit, sprayData, DataType.Material));
					amounet -= 99;
				}
				sprayData.amount = amounet;
				dataList.Add(new InventoryData(_inventoryLimit, sprayData, DataType.Material));
			}
			return dataList;
		}

		/// <summary>
		/// タイトル文字列取得
		/// </summary>
		private string GetTitleString(List<InventoryData> _data)
		{
			// An empty list gets the no-item title text; any other list gets the select text.
			string titleString = (0 == _data.Count) ? "ITEM_NOT_HAVE" : "ITEM_SELECT";
			titleString = TextResources.Change(titleString);
			return titleString;
		}

		/// <summary>
		/// リスト初期化
		/// </summary>
		private void InitList(CListPoolCreator _listCreator, List<InventoryData> _listData)
		{
			List<List<InventoryData>> dataList = SortListComparer(_listData);
			// Each element handed to the list creator is one row of up to six items.
			_listCreator.initTableView(new ArrayList(dataList));
			for (int i = 0; i < _listCreator.ItemPool.Count; ++i)
			{
				// Every item in the creator's pool gets OnClickListCallback as its click handler.
				_listCreator.ItemPool[i].GetComponent<InventoryList>().SetCallback(OnClickListCallback);
			}
		}

		/// <summary>
		/// リスト入れ替え
		/// </summary>
		private List<List<InventoryData>> SortListComparer(List<InventoryData> _list)
		{
			List<List<InventoryData>> orderList = new List<List<InventoryData>>();
			List<InventoryData> workList = (List<InventoryData>)Utility.DeepCopy(_list);
			// The row count rounds up: 14 items give ceil(14 / 6) = 3 rows of 6, 6 and 2. An empty
			// list gives no rows.
			double cnt = Math.Ceiling(Convert.ToDouble(workList.Count) / LIST_ROW_COUNT);	// ceil(データ数/6)
			for (int i = 0; i < cnt; ++i)
			{
				// The last row takes whatever remains.
				int n = (LIST_ROW_COUNT < workList.Count) ? LIST_ROW_COUNT : workList.Count;
				orderList.Add(workList.GetRange(0, n));
				workList.RemoveRange(0, n);
			}
			return orderList;
		}

		/// <summary>
		/// 全てのデータ初期化
		/// </summary>
		private void InitAllData(int _inventoryLimit, List<Network.InventoryShoesData> _shoesList, List<Network.InventorySprayData> _sprayList)
		{
			AllData.Clear();
			if (false == _shoesList.IsNullOrEmpty())
			{
				List<InventoryData> allShoesData = InitShoesList(_inventoryLimit, _shoesList);
				AllData.AddRange(allShoesData);
			}
			if (false == _sprayList.IsNullOrEmpty())
			{
				List<InventoryData> allSprayData = InitSprayList(_inventoryLimit, _sprayList);
				AllData.AddRange(allSprayData);
			}

			AllDataNum = AllData.Count;
			// Empty entries pad the list up to the limit: 20 items with a limit of 50 add 30. At
			// or over the limit, none are added.
			for (int n = AllData.Count; n < _inventoryLimit; ++n)
			{
				InventoryData unknownData = new InventoryData();
				AllData.Add(unknownData);
			}
		}

		/// <summary>
		/// アクセサリーデータ初期化
		/// </summary>
		private void InitAccessoryData(int _inventoryLimit, List<Network.InventoryShoesData> _shoesList)
		{
			// Unlike AllData, the accessory and material lists are not padded.
			AccessoryData.Clear();
			if (false == _shoesList.IsNullOrEmpty())
			{
				List<InventoryData> shoesList = InitShoesList(_inventoryLimit, _shoesList);
				AccessoryData.AddRange(shoesList);
			}
		}

		/// <summary>
		/// 素材データ初期化
		/// </summary>
		private void InitMaterialData(int _inventoryLimit, List<Network.InventorySprayData> _sprayList)
		{
			MaterialData.Clear();
			if (false == _sprayList.IsNullOrEmpty())
			{
				List<InventoryData> sprayList = InitSprayList(_inventoryLimit, _sprayList);
				MaterialData.AddRange(sprayList);
			}
		}

		/// <summary>
		/// メダルデータ初期化
		/// </summary>
		private void InitMedalData(int _InventoryLimit, List<Network.InventoryMedalData> _medalList)
		{
			// The medal list is always left empty; the passed list is not read.
			MedalData.Clear();
		}

		public TweenButtonCustom GetLeftButton()
		{
			// Gives other components access to the lower left button.
			return LeftButton;
		}

		/// <summary>
		/// 選手詳細画面からインベントリに戻る
		/// </summary>
		public void BackToInventoryFromPlayerDetail()
		{
			// Goes through the same back handling as the grand menu back button.
			SetGrandMenuBack();
		}
	}
}
