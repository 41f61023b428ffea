/*
 * Runs an in-game debug menu. Awake builds the scene-jump buttons and hides the panels. Start
 * waits until GameStateManager reports IsInGame, then builds the item list, caches the user and
 * shows each MatchScene debug flag as ON or OFF. The button handlers show and hide panel
 * GameObjects, jump between scenes and drive a present form whose behavior depends on mPresentType
 * and mItemCnt. OnSendButton turns that shared state into a debug network message, and the
 * message's callback resets the form or refreshes data.
 */
using UnityEngine;

public class DebugEvent : MonoBehaviour
{
    /// <summary>
    /// ItemButtonManage adds 100 per press only while the count is below this value.
    /// </summary>
    private const int ITEM_MAX_CNT = 999;
    /// <summary>
    /// Upper bound for team points; PointButtonManage clamps the amount to it.
    /// </summary>
    private const int POINT_MAX_CNT = 9999;
    /// <summary>
    /// Number of match patterns; mMatchType cycles through 1 to this value.
    /// </summary>
    private const int MAX_MATCH_PATTERN = 2;

    /// <summary>
    /// Count of scene buttons that SceneListCreate builds; it is set to 7, which matches the
    /// lengths of mSceneName and mSceneType.
    /// </summary>
    private int mMaxScene;

    public GameObject mSceneScrollView;
    public GameObject mItemScrollView;
    public GameObject mOriginButton;
    public GameObject mMenuButton;
    public GameObject mButtonSet;
    public GameObject mPresentButtonSet;
    public GameObject mMatchDebugButtonSet;
    public GameObject mDrawSet;
    public GameObject mUserSet;
    public GameObject mSendSet;
    public GameObject mBackButton;
    public GameObject mDisabledArea;

    /// <summary>
    /// Cached user, first taken in Start and replaced when UserGetCallBack receives fresh data;
    /// SetUserData reads its nickname.
    /// </summary>
    Network.UserData mUser;
    public UILabel mNickName;
    public UILabel mUserId;
    public UILabel mUuid;

    public GameObject mMatchMenu;
    /// <summary>
    /// Current match pattern, 1-based, shown in the NumLabel of mMatchMenu.
    /// </summary>
    private int mMatchType = 1;

    /// <summary>
    /// Shared amount for the present form. Depending on mPresentType and mPlayerIndexMode it is an
    /// item count, a point count, a typed player id, or an index into
    /// DataBase.Players.AllDataToArray.
    /// </summary>
    private int mItemCnt;
    /// <summary>
    /// Item id sent with MessageDebugAddItem; OnItemListButton sets it, and it stays 1 until an
    /// item is picked.
    /// </summary>
    private int mItemId = 1;

    private PRESENT_TYPE mPresentType;
    /// <summary>
    /// True when mItemCnt is an index into AllDataToArray, as set by the up and down buttons,
    /// rather than a player id typed into the input.
    /// </summary>
    private bool mPlayerIndexMode;


    public UILabel mControllSceneOnOffLabel;
    public UILabel mSkillOnOffLabel;
    public UILabel mSkillTypeLabel;
    public UILabel mSkillBoardLabel;
    public GameObject mMatchTypes;
    public UILabel mMatchTypeLabel;
    public UILabel mOverTimeLabel;
    public UILabel mTightMatchLabel;
    public UILabel mComeFromBehindLabel;
    public UILabel mFreeThrowLabel;

    /// <summary>
    /// Selects which grant the send form builds and how the up and down buttons change the amount.
    /// </summary>
    public enum PRESENT_TYPE
    {
        ITEM,
        POINT,
        PLAYER,
    }

    /// <summary>
    /// Button labels for SceneListCreate; entry i pairs with mSceneType[i], so both arrays must
    /// keep the same order and length.
    /// </summary>
    static readonly string[] mSceneName =
    {
        "TopScene",
        "TeamScene",
        "ItemScene",
        "DraftScene",
        "MatchScene",
        "TrainingScene",
        "PlayOffScene",
    };

    /// <summary>
    /// Scene targets for OnSceneButton, indexed by the button's mId.
    /// </summary>
    static readonly GameScene[] mSceneType =
    {
        GameScene.Top,
        GameScene.Team,
        GameScene.Item,
        GameScene.Draft,
        GameScene.Match,
        GameScene.Training,
        GameScene.PlayOff,
    };

    /// <summary>
    /// Builds the scene buttons by cloning mOriginButton before Start hides that template, then
    /// hides the menu panels.
    /// </summary>
    void Awake()
    {
        SceneListCreate();

        mDrawSet.SetActive(false);
        mUserSet.SetActive(false);
        mButtonSet.SetActive(false);
    }

    /// <summary>
    /// Coroutine Start; the data-dependent setup waits for the in-game state because the item list
    /// and the user come from DataBase and GameStateManager.
    /// </summary>
    System.Collections.IEnumerator Start()
    {
        yield return StartCoroutine(WaitingForData());

        ItemListCreate();
        mUser = Singleton<GameStateManager>.Instance.User.Value;

        mOriginButton.SetActive(false);

        // Start passes false to each MatchScene debug flag call, while the click handlers pass
        // true; every label shows the returned bool as ON or OFF.
        mControllSceneOnOffLabel.text = (MatchScene.DebugControllSceneModeOnOff(false)) ? "ON" : "OFF";
        mSkillOnOffLabel.text = (MatchScene.DebugSkillModeOnOff(false)) ? "ON" : "OFF";
        mSkillTypeLabel.text = "None";
        mSkillBoardLabel.text = (MatchScene.DebugSkillParamBoardOnOff(false)) ? "ON" : "OFF";
        mMatchTypeLabel.text = (MatchScene.DebugMatchTypeOnOff(false)) ? "ON" : "OFF";
        // The match-type sub-buttons are visible only while the match-type flag is on;
        // OnClickMatchTypeOn keeps this in sync.
        mMatchTypes.SetActive(MatchScene.DebugMatchTypeOnOff(false));
        mOverTimeLabel.text = (MatchScene.DebugOverTimeOnOff(false)) ? "ON" : "OFF";
        mTightMatchLabel.text = (MatchScene.DebugTightMatchOnOff(false)) ? "ON" : "OFF";
        mComeFromBehindLabel.text = (MatchScene.DebugNotComeFromBehindOnOff(false)) ? "ON" : "OFF";
        mFreeThrowLabel.text = (MatchScene.DebugFreeThrowOnOff(false)) ? "ON" : "OFF";
    }

	// Update is called once per frame
	void Update ()
    {
    }

    /// <summary>
    /// Yields one frame at a time until IsInGame is true; Start resumes only after this coroutine
    /// finishes.
    /// </summary>
    System.Collections.IEnumerator WaitingForData()
    {
        while (!Singleton<GameStateManager>.Instance.IsInGame)
        {
            yield return null;
        }

        yield return true;
    }

    /// <summary>
    /// Toggles the whole menu, using the active state of mDrawSet as the open flag. Closing hides
    /// every panel; opening shows the draw set, the main buttons and the disabled area.
    /// </summary>
    public void OnMenuButton()
    {
        if( mDrawSet.activeSelf == true )
        {
            mSceneScrollView.SetActive(false);
            mItemScrollView.SetActive(false);
            mDrawSet.SetActive(false);
            mUserSet.SetActive(false);
            mButtonSet.SetActive(false);
            mPresentButtonSet.SetActive(false);
            mMatchMenu.SetActive(false);
            mMatchDebugButtonSet.SetActive(false);
            mBackButton.SetActive(false);
            mSendSet.SetActive(false);
            mMatchMenu.SetActive(false);
            mDisabledArea.SetActive(false);
        }
        else
        {
            mDrawSet.SetActive(true);
            mButtonSet.SetActive(true);
            mDisabledArea.SetActive(true);
            mMatchDebugButtonSet.SetActive(false);
        }
    }

    /// <summary>
    /// Calls OnMenuButton, which toggles the menu and so closes it when it is open, then asks for
    /// confirmation. On yes it deletes the stored user id, resets the save data, exits the game and
    /// goes to SignUp.
    /// </summary>
    public void OnResetButton()
    {
        OnMenuButton();
        SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO, "※デバッグ用\n端末内のデータを削除し、\n再度ユーザー登録を行います。\nよろしいですか？", ()=>{
            SimpleDialogManager.Instance.Exit();
            NetworkManager.Instance.DeleteUserId();
            SaveDataManager.Data.InitialSetup();
            Singleton<GameStateManager>.Instance.ExitGame(false);
            Singleton<GameStateManager>.Instance.GotoScene(GameScene.SignUp, false);
        }, ()=>{
            SimpleDialogManager.Instance.Exit();
        });
    }

    /// <summary>
    /// Accepts any message and returns true without reading it.
    /// </summary>
    public bool CgCallBack(Network.Message message)
    {

        return true;
    }

    public bool GMOCallBack(Network.Message message)
    {

        return true;
    }

    public void OnClickLogicTestButton()
    {
        Application.LoadLevel("GameLogicTestScene");
    }

    public void OnModelViewButton()
    {
        Application.LoadLevel("ModelViewScene");
    }


    /// <summary>
    /// Toggles the user panel after hiding the match menu and the scene list; opening it refreshes
    /// the labels from mUser through SetUserData.
    /// </summary>
    public void OnUserButton()
    {
        mMatchMenu.SetActive(false);
        mSceneScrollView.SetActive(false);

        if (mUserSet.activeSelf == true)
        {
            mUserSet.SetActive(false);
        }
        else
        {
            mUserSet.SetActive(true);
            SetUserData();
        }
    }


    /// <summary>
    /// Hides the user and scene panels, then loads PvScene directly through OnMatchGoButton.
    /// </summary>
    public void OnMatchButton()
    {
        mUserSet.SetActive(false);
        mSceneScrollView.SetActive(false);

        OnMatchGoButton();
    }

    public void OnChampionsWinButton()
    {
        GameStateManager.Instance.GotoScene(GameScene.ProductionScene);
    }

    /// <summary>
    /// Opens the present form in player mode. PresentDrawInit resets mItemCnt to 1 for PLAYER, so
    /// the form starts on player id 1 and shows the name from DataBase.Players.Get(1).
    /// </summary>
    public void OnPresentMenuButton()
    {
        mPresentButtonSet.SetActive(true);
        mBackButton.SetActive(true);
        mSceneScrollView.SetActive(false);
        mMatchMenu.SetActive(false);
        mButtonSet.SetActive(false);
        mUserSet.SetActive(false);

        mPresentType = PRESENT_TYPE.PLAYER;
        mItemCnt = 1;

        PresentDrawInit(DataBase.Players.Get(mItemCnt).name);
    }


    public void OnSceneMenuButton()
    {
        mMatchMenu.SetActive(false);
        mUserSet.SetActive(false);

        if (mSceneScrollView.activeSelf == true)
        {
            mSceneScrollView.SetActive(false);
        }
        else
        {
            mSceneScrollView.SetActive(true);
            mItemScrollView.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the feedback form only when a GameObject named HockeyAppUnityAndroid exists and
    /// carries a HockeyAppPlugin; otherwise it does nothing.
    /// </summary>
    public void OnClickFeedBackButton()
    {
        GameObject obj = null;
        obj = GameObject.Find("HockeyAppUnityAndroid");
        if (obj != null)
        {
            var hockeyAppUnityAndroid = obj.GetComponent<HockeyAppPlugin>();
            if (hockeyAppUnityAndroid != null)
            {
                hockeyAppUnityAndroid.showFeedbackForm();
            }
        }
    }

    public void OnMatchGoButton()
    {
        Application.LoadLevel("PvScene");
    }

    /// <summary>
    /// Steps the match pattern down, wrapping from 1 to MAX_MATCH_PATTERN (1 → 2).
    /// </summary>
    public void OnMatchLeftButton()
    {
        UILabel label = mMatchMenu.transform.FindChild("NumLabel").GetComponent<UILabel>();

        mMatchType--;

        if (mMatchType < 1)
        {
            mMatchType = MAX_MATCH_PATTERN;
        }

        label.text = mMatchType.ToString();

    }

    /// <summary>
    /// Steps the match pattern up, wrapping from MAX_MATCH_PATTERN to 1 (2 → 1).
    /// </summary>
    public void OnMatchRightButton()
    {
        UILabel label = mMatchMenu.transform.FindChild("NumLabel").GetComponent<UILabel>();

        mMatchType++;

        if (mMatchType > MAX_MATCH_PATTERN)
        {
            mMatchType = 1;
        }

        label.text = mMatchType.ToString();
    }

    /// <summary>
    /// Switches the form to items; PresentDrawInit shows the item list so that an item can be
    /// chosen and mItemId set.
    /// </summary>
    public void OnItemMenuButton()
    {
        mPresentType = PRESENT_TYPE.ITEM;

        PresentDrawInit("SelectItem");
    }


    public void OnPointMenuButton()
    {
        mPresentType = PRESENT_TYPE.POINT;

        PresentDrawInit("TraningPoint");
    }

    /// <summary>
    /// Labels the form with the first entry of AllDataToArray. PresentDrawInit then sets mItemCnt
    /// to 1 and clears index mode, so a send uses player id 1.
    /// </summary>
    public void OnPlayerMenuButton()
    {
        mPresentType = PRESENT_TYPE.PLAYER;
        mItemCnt = 0;
        PresentDrawInit(DataBase.Players.AllDataToArray[mItemCnt].name);
    }



    /// <summary>
    /// Resets the send form for the current mPresentType, so callers must set that field first. The
    /// amount starts at 0, or 1 for players, and index mode is cleared. The input shows that
    /// amount, and the item scroll list is visible only for items.
    /// </summary>
    public void PresentDrawInit(string _label)
    {
        UILabel label = mSendSet.transform.FindChild("Label").GetComponent<UILabel>();
        UIInput input = mSendSet.transform.FindChild("CountInput").GetComponent<UIInput>();

        label.text = _label;
        mItemCnt = 0;
        mPlayerIndexMode = false;

        if(mPresentType == PRESENT_TYPE.PLAYER)
        {
            mItemCnt = 1;
        }

        input.value = mItemCnt.ToString();
        mSendSet.SetActive(true);

        if(mPresentType == PRESENT_TYPE.ITEM)
        {
            mItemScrollView.SetActive(true);
        }
        else
        {
            mItemScrollView.SetActive(false);
        }
    }


    /// <summary>
    /// Sends the debug grant that matches mPresentType. Item and point grants are skipped when the
    /// amount is 0; a player grant needs either index mode or a positive id. In index mode the
    /// player id is read from AllDataToArray[mItemCnt]; otherwise mItemCnt itself is sent as the
    /// id.
    /// </summary>
    public void OnSendButton()
    {
        switch( mPresentType )
        {
            case PRESENT_TYPE.ITEM:
                if(mItemCnt != 0 )
                {
					new Network.MessageDebugAddItem(AddItemCallBack)
					{
						Destination = 2,
						ItemId = mItemId,
						Cnt = mItemCnt,
						ReasonId = 1,
						Expires = 2
					}.Send();
                }
                break;
            case PRESENT_TYPE.POINT:
                if (mItemCnt != 0)
                {
					new Network.MessageDebugAddTeamPoint(AddPointCallBack)
					{
						Destination = 2,
						TeamPoint = mItemCnt,
						ReasonId = 1,
						Expires = 2
					}.Send();
                }
                break;
            case PRESENT_TYPE.PLAYER:
                if (mPlayerIndexMode || mItemCnt > 0 )
                {
					new Network.MessageDebugAddPlayer(AddPlayerCallBack)
					{
						Destination = 2,
						PlayerId = mPlayerIndexMode ? DataBase.Players.AllDataToArray[mItemCnt].player_id : mItemCnt,
						Level = 1,
						ReasonId = 1,
						Expires = 2
					}.Send();
                }
                break;
        }
    }

    /// <summary>
    /// Reads the typed amount; empty or non-digit text gives 0. Typing clears index mode, so for
    /// players the value is a player id. The label then shows that player's name, or "Not Exist"
    /// when DataBase.Players.Get returns null.
    /// </summary>
    public void OnInputItemCount()
    {
        UIInput input = mSendSet.transform.FindChild("CountInput").GetComponent<UIInput>();
        mItemCnt = StringToInt( input );
        mPlayerIndexMode = false;

        if( mPresentType == PRESENT_TYPE.PLAYER )
        {
            UILabel playerName = mSendSet.transform.FindChild("Label").GetComponent<UILabel>();
            if( DataBase.Players.Get( mItemCnt ) == null )
            {
                playerName.text = "Not Exist";
                return;
            }
            playerName.text = DataBase.Players.Get( mItemCnt ).name;
        }
    }

    /// <summary>
    /// Accepts only the ASCII digits '0' to '9'; for an empty string it returns true, so
    /// StringToInt also checks for emptiness.
    /// </summary>
    bool IsStringNumber(string str)
    {
        int len = str.Length;

        for (int i = 0; i < len; ++i)
        {
            if (str[i] < '0' || str[i] > '9')
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns 0 for empty or non-digit text. Digit strings beyond int.MaxValue, such as
    /// "9999999999", still reach int.Parse, which throws OverflowException.
    /// </summary>
    int StringToInt(UIInput input)
    {
        if (IsStringNumber(input.value) == true && string.IsNullOrEmpty(input.value) != true)
        {
            return int.Parse(input.value);
        }

        return 0;
    }

    public void OnUpButton()
    {
        switch(mPresentType)
        {
            case PRESENT_TYPE.ITEM:
                ItemButtonManage();
                break;
            case PRESENT_TYPE.POINT:
                PointButtonManage();
                break;
            case PRESENT_TYPE.PLAYER:
                PlayerButtonManage();
                break;
        }
    }

    /// <summary>
    /// Lowers the amount by 1 for items and players or by 1000 for points, clamped at 0, and only
    /// when it is above 0. For players the result is treated as an index: index mode is set and the
    /// label shows that entry's id and name, so index 3 moves to index 2.
    /// </summary>
    public void OnDownButton()
    {
        int num = 0;
        switch (mPresentType)
        {
            case PRESENT_TYPE.ITEM:
                num = 1;
                break;
            case PRESENT_TYPE.POINT:
                num = 1000;
                break;
            case PRESENT_TYPE.PLAYER:
                num = 1;
                break;
        }

        if (mItemCnt > 0)
        {
            UILabel numLabel = mSendSet.transform.FindChild("NumLabel").GetComponent<UILabel>();

            mItemCnt -= num;

            if (mItemCnt < 0)
            {
                mItemCnt = 0;
            }
            if(mPresentType == PRESENT_TYPE.PLAYER)
            {
                UILabel playerName = mSendSet.transform.FindChild("Label").GetComponent<UILabel>();
                mPlayerIndexMode = true;
                numLabel.text = DataBase.Players.AllDataToArray[mItemCnt].player_id.ToString();
                playerName.text = DataBase.Players.AllDataToArray[mItemCnt].name;
            }
            else
            {
                numLabel.text = mItemCnt.ToString();
            }
        }
    }

    /// <summary>
    /// Collects mission_id from Missions.Get(1) through Get(Count) and reports all of them as
    /// achieved; the reply's MissionIds become CompleteMissionIds.
    /// </summary>
    public void OnClickMissonAllClearButton()
    {
		Debug.Log("====MissionAllCleared====");
        int count = DataBase.Missions.Count;
        var missionList = new System.Collections.Generic.List<int>();
        for (int i = 0; i < count; i++)
        {
            DataBase.MissionData mission = DataBase.Missions.Get(i + 1);
            missionList.Add(mission.mission_id);
        }

        new Network.MessageMissionAchieve((result) =>
        {
            Network.MessageMissionAchieve msg = result as Network.MessageMissionAchieve;
            GameStateManager.Instance.CompleteMissionIds = msg.MissionIds;
            return true;
        })
        {
            MissionIds = missionList
        }.Send();
    }
    /// <summary>
    /// Adds 100 per press while the count is below ITEM_MAX_CNT, so 900 becomes 1000, and further
    /// presses then change nothing.
    /// </summary>
    public void ItemButtonManage()
    {
        int num = 100;

        if (mItemCnt < ITEM_MAX_CNT)
        {
            UILabel label = mSendSet.transform.FindChild("NumLabel").GetComponent<UILabel>();

            mItemCnt += num;

            label.text = mItemCnt.ToString();

        }
    }

    /// <summary>
    /// Moves the player index forward by one while it is below the last index of AllDataToArray. It
    /// switches to index mode and shows that entry's id and name.
    /// </summary>
    public void PlayerButtonManage()
    {
        int num = 1;

		Debug.Log(DataBase.Players.AllDataToArray.Length);

        if (mItemCnt < DataBase.Players.AllDataToArray.Length-1)
        {
            UILabel playerName = mSendSet.transform.FindChild("Label").GetComponent<UILabel>();
            UILabel numLabel = mSendSet.transform.FindChild("NumLabel").GetComponent<UILabel>();

            mItemCnt += num;
            mPlayerIndexMode = true;
			Debug.Log(mItemCnt);
            numLabel.text = DataBase.Players.AllDataToArray[mItemCnt].player_id.ToString();
            playerName.text = DataBase.Players.AllDataToArray[mItemCnt].name;
        }
    }

    /// <summary>
    /// Adds 1000 per press while the count is below POINT_MAX_CNT and clamps the result, so 9000
    /// becomes 9999; later presses stop.
    /// </summary>
    public void PointButtonManage()
    {
        int num = 1000;

        if( mItemCnt < POINT_MAX_CNT )
        {

            UILabel label = mSendSet.transform.FindChild("NumLabel").GetComponent<UILabel>();

            mItemCnt += num;

            if(mItemCnt > POINT_MAX_CNT)
            {
                mItemCnt = POINT_MAX_CNT;
            }

            label.text = mItemCnt.ToString();
        }
    }

    /// <summary>
    /// Returns from a sub-menu (present or match debug) to the main button set, hiding the send
    /// form and the item list.
    /// </summary>
    public void OnBackButton()
    {
        mButtonSet.SetActive(true);
        mPresentButtonSet.SetActive(false);
        mMatchDebugButtonSet.SetActive(false);
        mDrawSet.SetActive(true);
        mSendSet.SetActive(false);
        mItemScrollView.SetActive(false);
        mBackButton.SetActive(false);
    }

    /// <summary>
    /// Clones mOriginButton once per entry of mSceneName and wires each clone's ButtonState to
    /// OnSceneButton, using its index as the id. It then lays the children out with a vertical
    /// UIGrid of 256×64 cells and hides the list.
    /// </summary>
    public void SceneListCreate()
    {
        GameObject origin = mOriginButton;
        mMaxScene = 7;

        for (int i = 0; i < mMaxScene; i++)
        {
            GameObject btn = (GameObject)Instantiate(origin);
            UILabel label = btn.GetComponentInChildren<UILabel>();
            label.text = mSceneName[i];

            ButtonState buttonState = btn.GetComponent<ButtonState>();
            buttonState.mId = i;
            buttonState.mName = mSceneName[i];
            buttonState.callbackSimple = (OnSceneButton);

            btn.name = buttonState.mName + "Button";

            btn.transform.parent = mSceneScrollView.transform;
            btn.transform.localScale = new Vector3(1, 1, 1);
            btn.transform.localPosition = new Vector3(227, 0, 0);


            btn = null;
        }

        mSceneScrollView.AddComponent<UIGrid>();
        UIGrid grid = mSceneScrollView.GetComponent<UIGrid>();
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.sorting = UIGrid.Sorting.Vertical;
        grid.pivot = UIWidget.Pivot.TopLeft;
        grid.cellWidth = 256;
        grid.cellHeight = 64;
        mSceneScrollView.SetActive(false);
    }

    /// <summary>
    /// Builds one button per DataBase item, labeled with the item's name and carrying its item_id.
    /// Each button is wired to OnItemListButton and scrolls with the item UIScrollView. The grid
    /// setup still runs when there are no items, and the send form is hidden here too.
    /// </summary>
    public void ItemListCreate()
    {
        Debug.Log("Items.Count = " + DataBase.Items.Count);

        if (DataBase.Items.Count > 0)
        {
            DataBase.ItemData[] data = DataBase.Items.AllDataToArray;

            foreach (DataBase.ItemData itemData in data)
            {
                GameObject btn = (GameObject)Instantiate( mOriginButton );
                UIDragScrollView dragScrollView = btn.GetComponent<UIDragScrollView>();
                UILabel numLabel = mMatchMenu.transform.FindChild("NumLabel").GetComponent<UILabel>();
                dragScrollView.scrollView = mItemScrollView.GetComponent<UIScrollView>();
                UILabel label = btn.GetComponentInChildren<UILabel>();
                label.text = itemData.name;

                ButtonState buttonState = btn.GetComponent<ButtonState>();
                buttonState.mId = itemData.item_id;
                buttonState.mName = label.text;
                buttonState.callback = (OnItemListButton);

                btn.name = buttonState.mName + "Button";

                btn.transform.parent = mItemScrollView.transform;
                btn.transform.localScale = new Vector3(1, 1, 1);
                btn.transform.localPosition = new Vector3(0, 0, 0);


                btn = null;
            }
        }

        mItemScrollView.AddComponent<UIGrid>();
        UIGrid grid = mItemScrollView.GetComponent<UIGrid>();
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.sorting = UIGrid.Sorting.Vertical;
        grid.pivot = UIWidget.Pivot.TopLeft;
        grid.cellWidth = 256;
        grid.cellHeight = 64;
        mItemScrollView.SetActive(false);
        mSendSet.SetActive(false);

    }



    /// <summary>
    /// Jumps to mSceneType[_id] and closes the menu, unless that scene is already current, in which
    /// case nothing happens.
    /// </summary>
    public void OnSceneButton(int _id)
    {
        Debug.Log("OnSceneButton");
        if (GameStateManager.Instance.Scene != mSceneType[_id])
        {
            GameStateManager.Instance.GotoScene(mSceneType[_id]);
            mSceneScrollView.SetActive(false);
            mDrawSet.SetActive(false);
        }
    }

    /// <summary>
    /// Records the chosen item id for OnSendButton and shows the item's name on the form.
    /// </summary>
    public void OnItemListButton(int _id, string _name)
    {
        UILabel label = mSendSet.transform.FindChild("Label").GetComponent<UILabel>();
        label.text = _name;

        mItemId = _id;

    }

    /// <summary>
    /// After an item grant, resets the amount to 0, so OnSendButton skips repeated sends until a
    /// new amount is set.
    /// </summary>
    bool AddItemCallBack(Network.Message message)
    {
        UILabel label = mSendSet.transform.FindChild("NumLabel").GetComponent<UILabel>();
        mItemCnt = 0;
        label.text = mItemCnt.ToString();
        return true;
    }

    /// <summary>
    /// After a point grant, requests the user again so that the cached user and GameStateManager
    /// pick up the new points.
    /// </summary>
    bool AddPointCallBack(Network.Message message)
    {
        Debug.Log("TeamPoint付与終了");
        Network.MessageUserGet userGetMessage = new Network.MessageUserGet(UserGetCallBack);
        userGetMessage.Send();

        return true;
    }

    bool AddPlayerCallBack(Network.Message message)
    {
        Debug.Log("Player付与終了");
        return true;
    }

    /// <summary>
    /// Pushes the received user into GameStateManager and replaces the cached mUser.
    /// </summary>
    bool UserGetCallBack(Network.Message message)
    {
        Network.MessageUserGet userGetMessage = (Network.MessageUserGet)(message);
        Singleton<GameStateManager>.Instance.User.UpdateData(userGetMessage.User);

        if (userGetMessage != null)
        {
            mUser = userGetMessage.User;
        }

        Debug.Log("UserData取得終了");
        return true;
    }

    /// <summary>
    /// Reads mUser, so it relies on Start having cached the user first.
    /// </summary>
    public void SetUserData()
    {
        mNickName.text = "Nickname : " + mUser.nickname;
        mUserId.text = "UserId : " + NetworkManager.Instance.UserId;
        mUuid.text = "Uuid : " + NetworkManager.Instance.Uiid;
    }

    /// <summary>
    /// Opens the match debug toggles and hides the main menu panels; OnBackButton restores them.
    /// </summary>
    public void OnClickMatchDebugButton()
    {
        mMatchDebugButtonSet.SetActive(true);
        mBackButton.SetActive(true);
        mDrawSet.SetActive(false);
        mSceneScrollView.SetActive(false);
        mMatchMenu.SetActive(false);
        mButtonSet.SetActive(false);
        mUserSet.SetActive(false);
    }

    /// <summary>
    /// Each toggle handler passes true to its MatchScene flag call and shows the returned state as
    /// ON or OFF.
    /// </summary>
    public void OnClickControllSceneOnOff()
    {
        bool onoff = MatchScene.DebugControllSceneModeOnOff(true);

        mControllSceneOnOffLabel.text = (onoff) ? "ON" : "OFF";
    }

    public void OnClickSkillOnOff()
    {
        bool onoff = MatchScene.DebugSkillModeOnOff(true);

        mSkillOnOffLabel.text = (onoff) ? "ON" : "OFF";
    }

    /// <summary>
    /// Shows the skill type name returned by MatchScene.
    /// </summary>
    public void OnClickSkillType()
    {
        mSkillTypeLabel.text = MatchScene.SetDebugSkillType();
    }

    public void OnClickSkillParamBoard()
    {
        bool onoff = MatchScene.DebugSkillParamBoardOnOff(true);

        mSkillBoardLabel.text = (onoff) ? "ON" : "OFF";
    }

    /// <summary>
    /// Also shows or hides the match-type sub-buttons to match the new state.
    /// </summary>
    public void OnClickMatchTypeOn()
    {
        bool isOn = MatchScene.DebugMatchTypeOnOff(true);

        mMatchTypeLabel.text = (isOn) ? "ON" : "OFF";
        mMatchTypes.SetActive(isOn);
    }

    public void OnClickOverTimeOn()
    {
        bool onoff = MatchScene.DebugOverTimeOnOff(true);

        mOverTimeLabel.text = (onoff) ? "ON" : "OFF";
    }

    public void OnClickTightMatchOn()
    {
        bool onoff = MatchScene.DebugTightMatchOnOff(true);

        mTightMatchLabel.text = (onoff) ? "ON" : "OFF";
    }

    public void OnClickComeFromBehindOn()
    {
        bool onoff = MatchScene.DebugNotComeFromBehindOnOff(true);

        mComeFromBehindLabel.text = (onoff) ? "ON" : "OFF";
    }

    public void OnClickFreeThrowOn()
    {
        bool onoff = MatchScene.DebugFreeThrowOnOff(true);

        mFreeThrowLabel.text = (onoff) ? "ON" : "OFF";
    }
}
