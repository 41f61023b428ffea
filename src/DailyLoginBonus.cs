/*
 * Builds the monthly login-bonus popup. Initial reads today's bonus record through the global
 * bonus id and shows the month title. It then shows the first upcoming featured player, or a
 * fallback logo when there is none. Next it sets up one DailyLoginItem per day of the month, hides
 * the extra cells, scrolls the list and starts the get animation. That coroutine waits until
 * today's cell reports IsFinishAnimation, then raises IsStartPopUp so that a click can close the
 * popup through IsClickScreen. iYear and iMonth are public because each DailyLoginItem reads them
 * from this parent, so they must be set before the items are initialised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ログインボーナスロジック制御クラス
/// </summary>
public class DailyLoginBonus : MonoBehaviour
{
    // プレイヤー名前
    [SerializeField, Header("--- プレイヤー名前 ---"),]
    private UILabel m_playerName;

    // プレイヤーシーズン
    [SerializeField, Header("--- プレイヤーシーズン ---")]
    private UILabel m_Season;

    // プレイヤーレアリティ
    [SerializeField, Header("--- プレイヤーレアリティ ---")]
    private UISprite m_rarity;

    // プレイヤーポジション
    [SerializeField, Header("--- プレイヤーポジション ---")]
    private UISprite m_position;

    // プレイヤー説明文
    [SerializeField, Header("--- プレイヤー説明文 ---")]
    private UILabel m_playerText;

    // チームロゴ
    [SerializeField, Header("--- チームロゴ ---")]
    private UISprite m_teamLogo;

    // ログイン何日めです的な表示
    [SerializeField, Header("--- ログイン何日めです的な表示 ---")]
    public UILabel m_TitleDailyLabel;

    // スクロールバー
    [SerializeField]
    private UIScrollBar m_Scrollbar;

    // プレイヤー親オブジェクト
    [SerializeField]
    private GameObject mPlayerParent;

    // ログインボーナス設定項目
    [SerializeField]
    private DailyLoginItem[] mDaliyLoginItems;

    // プレイヤーウインドウ
    [SerializeField]
    private GameObject m_playerWindow;

    // プレイヤーアニメータ
    private Animator mPlayerAnimator;

    // 1ヶ月の日数
    private int monthLast;

    // ポップアップ開始フラグ
    private bool mIsStartPopUp = false;

    // プレイヤー説明文テキスト
    private string mPlayerText = string.Empty;

    #region 公開プロパティ
    // ログインデータ
    public int dailyId { get; set; }

    // 現在の年
    public int iYear { get; set; }

    // 現在の月
    public int iMonth { get; set; }

    // 現在の日
    public int iDay { get; set; }

    // ポップアップ開始フラグ
    public bool IsStartPopUp { get { return mIsStartPopUp; } }

    // ポップアップを閉じる時のクリック時falseにする
    public bool IsClickScreen { get; set; }
    #endregion

    #region 公開メソッド
    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initial()
    {
        // グローバルで保存されているログインボーナスIDを取得
        dailyId = Singleton<GameStateManager>.Instance.DailyLoginBonusId;

        // dailyId selects the record for today; its day field is today's 1-based position in the
        // month and drives the item index, the scroll row and the player search below.
        iYear = DataBase.DailyLoginBonuses.Get(dailyId).year;
        iMonth = DataBase.DailyLoginBonuses.Get(dailyId).month;
        iDay = DataBase.DailyLoginBonuses.Get(dailyId).day;

        // 資料情報から、月のラストデーを取得
        DateTime dt = new DateTime(iYear, iMonth, DateTime.DaysInMonth(iYear, iMonth));
        // Building a DateTime on the last day and reading Day gives the month length, e.g. 2024-02
        // gives 29 and 2023-02 gives 28.
        monthLast = dt.Day;

        // 今月の開催が「何回目か」を表示するラベル
        m_TitleDailyLabel.text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("LOGIN_BONUS_PROGRESS_NORMAL_MONTH"), iMonth, iDay);

        // キャラクター選手取得
        DataBase.PlayerData playerD = PlayerGet();

        // 選手が存在する場合
        if (playerD != null)
        {
            // プレイヤーステータスの初期化
            SetPlayerData(playerD);

            // プレイヤー説明文
            m_playerText.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change(mPlayerText);

            // キャラクター生成
            StartCoroutine(PlayerCreate(playerD, playerD.original_team_id, true, 0));
        }
        else
        {
            // プレイヤーウインドウを非表示
            m_playerWindow.SetActive(false);

            // ロゴマークの表示
            m_teamLogo.spriteName = "logo_clutch_time";
            m_teamLogo.enabled = true;
            m_teamLogo.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }

        // Array slot i stands for day i+1. With a 30-day month and 31 cells, slot 30 (day 31) is
        // hidden.
        for (int iLogin = 0; iLogin < mDaliyLoginItems.Length; iLogin++)
        {
            // ログインアイテムの初期化
            // 月のラストデーです以上の場合非表示にする
            if (iLogin + 1 > monthLast)
            {
                mDaliyLoginItems[iLogin].gameObject.SetActive(false);
            }
            else
            {
                // Passes the zero-based slot; the item adds one itself. This runs after iYear and
                // iMonth are assigned above, which the item needs because it reads them from this
                // component.
                mDaliyLoginItems[iLogin].Initial(iLogin);
            }
        }

        // Needs dailyId, so it has to run after it is assigned at the top of Initial.
        ViewReposition();

        // アニメーションスタート処理
        StartCoroutine(StartGetAnimation());
    }
    #endregion

    /// <summary>
    /// ログインアニメーションスタートメソッド
    /// </summary>
    public void AnimeStart()
    {
        // Starts the same wait-animate-wait sequence that Initial starts, independently of it.
        StartCoroutine(StartGetAnimation());
    }

    /// <summary>
    /// ログインアニメーションコルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartGetAnimation()
    {
        // Short delay before today's cell plays its get animation.
        yield return new WaitForSeconds(0.4f);

        // Today's day must lie between 1 and the cell count, or the array lookup throws.
        DailyLoginItem loginItem = GetTodayLoginItemObject();
        loginItem.StartGetItemAnimation();

        // アニメーションが終了するまで待機
        while (!loginItem.IsFinishAnimation)
        {
            // Yielding a plain value resumes the coroutine on the next frame, so this polls once
            // per frame.
            yield return true;
        }

        // アニメーション終了後、次の処理が動き始め次第、アニメーション終了直後に画面が消えてしまうため、
        // 時間稼ぎの待機時間を挿入
        yield return new WaitForSeconds(0.4f);

        // クリックで閉じられるようにするフラグ
        mIsStartPopUp = true;
    }

    /// <summary>
    /// 日付のアイテムオブジェクトを取得
    /// </summary>
    /// <returns></returns>
    public DailyLoginItem GetTodayLoginItemObject()
    {
        int index = DataBase.DailyLoginBonuses.Get(dailyId).day;

        // day is 1-based and the array is 0-based: day 15 gives cell 14.
        return mDaliyLoginItems[index - 1];
    }

    /// <summary>
    /// ログインボーナスの配置を変える
    /// </summary>
    private void ViewReposition()
    {
        int index = DataBase.DailyLoginBonuses.Get(dailyId).day;
        // Cells are counted in rows of five using integer division. Day 19 gives row 3 and leaves
        // the scrollbar alone; day 20 gives row 4, so the bar jumps to its end (value 1).
        int line = (index / 5);
        if (line > 3)
        {
            m_Scrollbar.value = 1;
        }
    }

    /// <summary>
    /// プレイヤー情報を取得
    /// </summary>
    /// <returns></returns>
    private DataBase.PlayerData PlayerGet()
    {
        // Cleared so that no stale key is left behind when no player is found.
        mPlayerText = string.Empty;

        // ログインボーナスの件数
        int max = DataBase.DailyLoginBonuses.Count;
        DataBase.DailyLoginBonusData data;

        // 今日のログイン
        int todayLong = DataBase.DailyLoginBonuses.Get(dailyId).day;

        // Walks records by id from 1 to Count and stops at the first match, so the result depends
        // on id order.
        for (int i = 0; i < max; i++)
        {
            data = DataBase.DailyLoginBonuses.Get(i + 1);

            // ログインボーナスのプレイヤーID
            int[] playerIds = { data.player_id1, data.player_id2, data.player_id3, data.player_id4, };

            // 今日以降のプレイヤーがいるかのチェック
            for (int iPlayer = 0; iPlayer < playerIds.Length; iPlayer++)
            {
                // Accepts a record from the same year and month dated today or later that has any
                // non-zero player slot. For example, if today is day 10 and the record for day 12
                // has player_id2 set, that player is chosen.
                if (playerIds[iPlayer] != 0 && data.year == iYear && data.month == iMonth && data.day >= todayLong)
                {
                    // Stores the record's text resource key; Initial translates it into the
                    // description label.
                    mPlayerText = data.text_resource;
                    return DataBase.Players.Get(playerIds[iPlayer]);
                }
            }
        }

        // A null result makes Initial hide the player window and show the fallback logo.
        return null;
    }

    /// <summary>
    /// プレイヤー生成メソッド
    /// </summary>
    /// <param name="_player"></param>
    /// <returns></returns>
    private IEnumerator PlayerCreate(DataBase.PlayerData _player, int _teamId, bool _isHome, int _posIdx)
    {
        // プレイヤーモデル生成
        yield return StartCoroutine(CT_ModelManager.Instance.CheckModelDataPlayer(_player.player_id, _teamId));

        // The model is generated only after the yield above, once CheckModelDataPlayer has
        // completed for this player and team.
        GameObject model = CT_ModelManager.GeneratePlayer(
            _player.player_id,
            _teamId,
            _player.uniform_number,
            _isHome
        );

        // Parents the model under the UI anchor, then sets local position, a rotation of -155
        // degrees around Y and a scale of 210 relative to that parent.
        model.transform.parent = mPlayerParent.transform;
        model.transform.localPosition = new Vector3(270, -220, -200);
        model.transform.localEulerAngles = new Vector3(0, -155, 0);
        model.transform.localScale = new Vector3(210, 210, 210);
        // Moves the model and all its children onto the Dialog layer.
        TeamUtility.ChangeLayersChildlen(model, "Dialog");
        // Keeps the model's animator and hands it to ChangeAnimation right away.
        mPlayerAnimator = model.GetComponentInChildren<Animator>();
        AnimationControll.ChangeAnimation(mPlayerAnimator, 1, 2);
    }

    /// <summary>
    /// プレイヤーステータスの初期化
    /// </summary>
    /// <param name="in_playerData"></param>
    public void SetPlayerData(DataBase.PlayerData in_playerData)
    {
        DataBase.RarityData rarityd = DataBase.Rarities.Get(in_playerData.rarity_id);
        m_playerName.text = DataBase.PlayerNames.ChangeFromSamePlayerId(in_playerData.same_player_id);
        m_rarity.color = PlayerDataUtility.GetPlayerRarityColor(in_playerData.player_id);
        // Width grows by 21 per rarity step: rarity 3 gives a 63 by 21 sprite.
        m_rarity.SetDimensions(21 * rarityd.rarity, 21);
        m_position.spriteName = PlayerDataUtility.GetPositionIconName(in_playerData.position_id_main);
        m_Season.text = in_playerData.season;

        // The logo comes from the player's original team, which overrides any earlier logo sprite.
        m_teamLogo.spriteName = DataBase.OriginalTeams.Get(in_playerData.original_team_id).team_logo_id;
        m_teamLogo.enabled = true;
    }

    /// <summary>
    /// ポップアップを閉じる用ボタンクリック時
    /// </summary>
    private void OnClickScreen()
    {
        // Nothing in this class sets the flag back to false.
        IsClickScreen = true;
    }

    private void OnClick()
    {
    }

    /// <summary>
    /// ログインボーナスして表示する用にリスト型で返す
    /// </summary>
    /// <returns></returns>
    public List<BonusItemData> GetDailyLoginBonusList()
    {
        // 現在のログインボーナス情報を取得
        DataBase.DailyLoginBonusData data = DataBase.DailyLoginBonuses.Get(dailyId);

        // Always returns four entries for slots 1 to 4, in order, including slots whose ids are
        // zero.
        return new List<BonusItemData>
        {
            new BonusItemData(data.item_id1, data.player_id1, data.cnt1, data.inventory_category_id1, data.inventory_value_id1),
            new BonusItemData(data.item_id2, data.player_id2, data.cnt2, data.inventory_category_id2, data.inventory_value_id2),
            new BonusItemData(data.item_id3, data.player_id3, data.cnt3, data.inventory_category_id3, data.inventory_value_id3),
            new BonusItemData(data.item_id4, data.player_id4, data.cnt4, data.inventory_category_id4, data.inventory_value_id4),
        };
    }
}
