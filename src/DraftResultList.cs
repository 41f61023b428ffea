/*
 * Shows a list of obtained results, either players at given levels or item targets, in a pooled
 * scrolling list. SetupData stores the data and callbacks and hooks the cell-click handler. Unless
 * IsDrawPopup is set, it then builds the whole list at once behind a loading display. Otherwise
 * the caller picks ListNotAnimation, or ListAnimation to reveal cells one at a time: each finished
 * cell tween calls Nextanimation for the next cell. Update re-anchors the scroll view while
 * m_isResetPosition is set, and Reset unhooks the handler and empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Network;
using DataBase;
using System;

public class DraftResultList : MonoBehaviour
{
    // 呼び出し元へのコールバック登録
    public delegate void CallBackListTouch(int in_index);
    /// <summary>
    /// Stored by SetupData and called from OnListClick with the data index of the touched cell,
    /// once the fade-out has finished.
    /// </summary>
    CallBackListTouch m_callback;

    [SerializeField,Header("リザルト複数回時用のリスト")]
    CListPoolCreator ResultList;
    [SerializeField,Header("拡縮アニメーション用")]
    TweenScale TwScale;
    [SerializeField, Header("背景の白グラデーション用")]
    TweenAlpha TwAlpha;

    [SerializeField, Header("ドラフト結果画面の説明文")]
    UILabel DraftResultDescription;
    TweenPosition TwPos;
    /// <summary>
    /// When true, SetupData stores data but builds nothing, so the caller must later call
    /// ListAnimation or ListNotAnimation.
    /// </summary>
    public bool IsDrawPopup { get; set; }
	public bool Active 
	{
		get { return gameObject.activeSelf; } 
		set { gameObject.SetActive(value); }
	}
    
    /// <summary>
    /// Filled only by the player overload of SetupData. Reset empties it, and Reset(true) also sets
    /// it to null.
    /// </summary>
    List<UserPlayerData> m_getUserPlayerList = new List<UserPlayerData>();
    /// <summary>
    /// Set by ListAnimation; while true, SetupData returns before touching any data. Cleared by
    /// Reset.
    /// </summary>
    bool m_isRun = false;
    int m_selectIndex = 0;
    System.Action m_nextStep;
    UIWidget.Pivot m_poolListPivot = UIWidget.Pivot.Center;
    bool m_isResetPosition = false;
    /// <summary>
    /// ガチャのアニメーションが飛ばされたか
    /// </summary>
    bool m_isAnimationFinish = false;

    /// <summary>
    /// Makes CallRepositionList run once per setup, on the first step where the list starts
    /// shifting upward. Both SetupData overloads clear it.
    /// </summary>
    bool m_isFristSwap = false;
    // アイテムドロップウィンドウ
    bool isItemDropWindow { get; set; }

    /// <summary>
    /// While the flag is set, the pivot is re-applied every frame and the scroll view is snapped
    /// back until the animation is marked finished, so the list stays anchored during cell tweens.
    /// </summary>
    void Update()
    {
        if (m_isResetPosition)
        {
            ResultList.ScrollView.contentPivot = m_poolListPivot;
            if (!m_isAnimationFinish) { ResultList.ScrollView.ResetPosition(); }
        }
    }

	void OnDestroy(){ Reset (true); }

	public void Reset(bool in_isDestory = false)
	{
		m_isRun = false;
        IsDrawPopup = false;
        m_isResetPosition = false;
        m_poolListPivot = UIWidget.Pivot.Center;
		// Each SetupData call that gets past its m_isRun check subscribes once, and this removes
		// one subscription.
		ResultList.InfiniteItemItemIsButtonPushEvent -= OnListClick;
		// The argument is the inverse of the destroy flag.
		ResultList.kill(!in_isDestory);
		if(m_getUserPlayerList != null)
		{
			m_getUserPlayerList.Clear();
			if(in_isDestory){ m_getUserPlayerList.TrimExcess(); m_getUserPlayerList = null; }
		}
	}

    /// <summary>
    /// ガチャ結果画面を開く
    /// </summary>
    public void Open(string in_nameKey,bool _isGacha = false)
    {
        if(_isGacha)
        {
            // The same text key and fallback format are used in both branches; only the table the
            // name key is translated through differs.
            DraftResultDescription.text = TextRecouceCheckKey.CheckTextResourcesKey("DRAFT_RESULT", "{0}結果/" ,TextDataManagerBase<GachaNames>.Change(in_nameKey));
        }
        else
        {
            DraftResultDescription.text = TextRecouceCheckKey.CheckTextResourcesKey("DRAFT_RESULT", "{0}結果/",TextDataManagerBase<DraftNames>.Change(in_nameKey));
        }
        // 開く
		TwScale.PlayForward();
    }


    /// <summary>
    /// 使用するリスト作成
    /// </summary>
    /// <param name="in_getPlayerArray"></param>
    /// <param name="in_callback"></param>
    /// <param name="in_nextStep">スキップ時に呼ばれる</param>
    public void SetupData(LeveledPlayerData[] in_getPlayerArray, CallBackListTouch in_callback, Action in_nextStep)
    {
        // Cleared before the m_isRun check, so it is reset even when the call returns early.
        m_isFristSwap = false;
        if (m_isRun) { return; }
        m_isAnimationFinish = false;
        m_callback = in_callback;
        m_nextStep = in_nextStep;

        // 項目タッチ時、自身の呼び出しファンクションを登録
        ResultList.InfiniteItemItemIsButtonPushEvent += OnListClick;

        // Ids with no master entry are skipped, so the list can be shorter than the input array.
        foreach (var in_get in in_getPlayerArray)
        {
            var playerData = ManagerBase<Players, PlayerData>.Get(in_get.player_id);
            if (playerData != null)
            {
                m_getUserPlayerList.Add(CopyUserPlayerData(playerData, in_get.level));
            }
        }

        if (!IsDrawPopup)
        {
            StartCoroutine(CreateResultList());
        }
    }

    /// <summary>
    /// アイテムドロップウィンドウ
    /// </summary>
    /// <param name="_getTargetList"></param>
    /// <param name="_callback"></param>
    /// <param name="_nextStep"></param>
    public void SetupData(List<UserGetTargetData> _getTargetList, CallBackListTouch _callback, Action _nextStep)
    {
        m_isFristSwap = false;
        if (m_isRun)
        {
            return;
        }
        m_isAnimationFinish = false;
        m_callback = _callback;
        m_nextStep = _nextStep;

        // 項目タッチ時、自身の呼び出しファンクションを登録
        ResultList.InfiniteItemItemIsButtonPushEvent += OnListClick;

        if (!IsDrawPopup)
        {
            StartCoroutine(CreateResultList(_getTargetList));
        }
    }

    /// <summary>
    /// Builds the list in one pass with no per-cell animation.
    /// </summary>
    public void ListNotAnimation() { StartCoroutine(CreateResultList()); }
    IEnumerator CreateResultList()
    {
        LoadingManager.Instance.ShortLoadingDraw(true);

        // Set before building, so Update stops calling ResetPosition.
        m_isAnimationFinish = true;
        ResultList.initTableView(new System.Collections.ArrayList(m_getUserPlayerList.ToArray()));
        // Polls once per frame until the pooled list reports its refresh is done, then removes the
        // loading display.
        while (!ResultList.IsFinishedRefresh) { yield return true; }
        LoadingManager.Instance.DestroyObj();
    }

    IEnumerator CreateResultList(List<UserGetTargetData> _getTargetList)
    {
        LoadingManager.Instance.ShortLoadingDraw(true);

        m_isAnimationFinish = true;
        ResultList.initTableView(new System.Collections.ArrayList(_getTargetList.ToArray()));
        while (!ResultList.IsFinishedRefresh) { yield return true; }
        LoadingManager.Instance.DestroyObj();
    }

    public void ListAnimation()
    {
        // リスト作成
        ResultList.initTableView(new System.Collections.ArrayList(m_getUserPlayerList.ToArray()));
        ResultList.ScrollView.contentPivot = UIWidget.Pivot.Center;
        m_isRun = true;
        // Compares the item count with the number of rows that fit. For example, a 600 view with
        // 100 cells fits 6 rows, so 4 players keep the Center pivot.
        if (m_getUserPlayerList.Count < ResultList.ScrollView.panel.GetViewSize().y / ResultList.CellHegiht)
        {
            m_poolListPivot = UIWidget.Pivot.Center;
        }

		// Every pooled cell is hidden so that each one appears only through its own tween.
		foreach(var obj in ResultList.ItemPool) 				
		{ obj.gameObject.SetActive(false); }
        
        ResultList.IsScrollBarTouch = false;
        ResultList.ScrollView.enabled = true;
        ResultList.ScrollView.ResetPosition();
        m_isResetPosition = true;

        // The chain starts with pool cell 0 tweening to the panel's vertical centre, and its
        // completion calls Nextanimation.
        var cell = ResultList.ItemPool[0].GetComponent<DraftResultListItem>();
        if (cell != null)
        {
            float panelCenterY = ResultList.ScrollView.panel.GetViewSize().y / 2f;
            cell.PlayTween(panelCenterY, Nextanimation);
        }
    }
    
    /// <summary>
    /// in_itemIndex is the list position whose tween just finished. in_itemNumber indexes ItemPool
    /// directly and is used to make that cell touchable.
    /// </summary>
    public void Nextanimation(int in_itemIndex, int in_itemNumber)
    {
        m_isResetPosition = false;
        int listCount = ResultList.ListCount;
        int itemCount = ResultList.ItemPool.Count;
        ResultList.ScrollView.enabled = true;
        // 今回アニメーションが終わったセルが中心に居座るためにセンタリングポジションへ移動
        UICenterOnChild cc = ResultList.Table.GetComponent<UICenterOnChild>();
        if (in_itemIndex+1 <= listCount)
        {
            // Pool cells are reused by modulo. With 8 pooled cells, list index 8 maps to pool cell
            // 0.
            cc.CenterOn( ResultList.ItemPool[(in_itemIndex+1) % itemCount].transform );
        }

        // 終了条件
        if (listCount - 1 <= in_itemIndex)
        {
            // On the last item, reveal min(listCount, pool size) cells. For example, 3 items in a
            // pool of 8 reveals cells 0 to 2.
            int drawEndIndex = itemCount > listCount ? listCount : itemCount;
            for (int i = 0; i < drawEndIndex; i++)
            {
                var item = ResultList.ItemPool[i];
                item.gameObject.SetActive(true);
            }
            m_isResetPosition = true;
            m_isAnimationFinish = true;
            return;
        }
        else
        {
            ResultList.ItemPool[(in_itemIndex + 1) % itemCount].gameObject.SetActive(false);
            // 表示項目数が規定値を超える前にNextAnimationが呼ばれなければスクロールビューのリセットを行わない
            if(in_itemIndex + 1 >= ResultList.ScrollView.panel.GetViewSize().y / ResultList.CellHegiht - 1)
            {
                // Once the next index reaches the visible row count minus one (5 for a 600 view
                // with 100 cells), snapping stops. From then on each step moves the list up one
                // cell height and lowers clipOffset by the same amount, so new cells enter at the
                // bottom.
                m_isResetPosition = false;
                m_poolListPivot = UIWidget.Pivot.Bottom;
                
                if (!m_isFristSwap)
                {
                    ResultList.CallRepositionList();
                    m_isFristSwap = true;
                }

                // 一つ下に配置
                ResultList.transform.localPosition = new Vector3(ResultList.transform.localPosition.x,
                ResultList.transform.localPosition.y + ResultList.CellHegiht,
                ResultList.transform.localPosition.z);

                // クリップサイズ・オフセットの変更
                ResultList.ScrollView.panel.clipOffset = new Vector2(0, ResultList.ScrollView.panel.clipOffset.y - ResultList.CellHegiht);

                // 一回、いま表示している項目のアニメーションの前に値が移動してることがあるので一つ上のセルを非表示
                var hideItem = ResultList.ItemPool[(in_itemIndex +2) % itemCount].GetComponent<DraftResultListItem>();
                // Hides the pool cell two ahead, which can already hold moved content.
                hideItem.gameObject.SetActive(false);
            }
            else { m_isResetPosition = true; ResultList.ScrollView.ResetPosition(); }

            // 次表示する項目のアニメーションへ
            var tarY = ResultList.ItemPool[in_itemIndex % itemCount].transform.localPosition.y - ResultList.CellHegiht;

            // The next cell tweens to one cell height below the cell that just finished, and its
            // completion calls this method again.
            var nextItem = ResultList.ItemPool[(in_itemIndex + 1) % itemCount].GetComponent<DraftResultListItem>();
            nextItem.PlayTween(tarY, Nextanimation);

            // 表示しているオブジェクトのスクロールビュー?的機能のタッチ可能化
            CListBaseObj ob = ResultList.ItemPool[in_itemNumber].GetComponent<CListBaseObj>();
            // Lets the finished cell respond to scroll touches.
            ob.SetScrollBarTouch(true);
            
        }
    }

    /// <summary>
    /// 次へボタン押下時処理
    /// </summary>
    public void OnNextButton()
    {
        if (isItemDropWindow)
        {
            Debug.Log("isItemDropWindowON");
        }

        // Runs the step given to SetupData. Nothing happens if none was given.
        if (m_nextStep != null)
        {
            m_nextStep();
        }
    }

    /// <summary>
    /// トゥイーンの終了待機(リストのアニメーション用)
    /// </summary>
    IEnumerator WaitTweenComplete(UITweener _tween, System.Action _callback)
    {
        // Waits until the tween disables itself and then until any fade has ended, before running
        // the callback.
        while (_tween.enabled) { yield return 0; }
        // ローディング待機
        while (Singleton<FadeManager>.Instance.IsRunning) { yield return 0; }

        if (_callback != null) { _callback(); }
    }

    /// <summary>
    /// 結果リスト項目タッチ時処理
    /// </summary>
    public void OnListClick()
    {
        // The touched button's name must contain an underscore followed by an integer pool index.
        // The pooled cell's own name carries the data index in the same format, and int.Parse
        // throws if either part is not an integer.
        int parentIndex = int.Parse(UIButton.current.name.Split('_')[1]);
        m_selectIndex = int.Parse(ResultList.ItemPool[parentIndex].name.Split('_')[1]);

        // 詳細フェードアウト
        Singleton<FadeManager>.Instance.FadeOut(0.3f, delegate
        {
            // The selection callback runs while the screen is faded out, and the fade back in
            // follows it.
            if (m_callback != null)
            {
                m_callback(m_selectIndex);
            }

            Singleton<FadeManager>.Instance.FadeIn(0.3f, null, false, true);
        },false,true);
    }

    /// <summary>
    /// プレイヤーの情報のコピー
    /// </summary>
    /// <param name="in_playerData">マスターデータ</param>
    /// <param name="playerLevel">ガチャで手に入れたレベル</param>
    private UserPlayerData CopyUserPlayerData(PlayerData in_playerData,int playerLevel)
    {
        // Builds a new user record at the obtained level with zero current exp.
        var copyData = new UserPlayerData();
        copyData.player_id = in_playerData.player_id;
        copyData.level = playerLevel;
		copyData.exp = 0;
        var levelData = PlayerLevels.Get(copyData.level, copyData.rarity_id);
		// exp_total is filled from the level table only when an entry exists for that level and
		// rarity; otherwise it keeps its default.
		if(levelData!= null) copyData.exp_total = levelData.exp;
        return copyData;
    }
}
