/*
 * A row in the friendly-match list that shows either an opponent the user can challenge or a
 * finished match result. Which one it shows depends on the runtime type of the object passed to
 * setUpListData. For opponent data it fills name, level, logo, team power, last-login text and
 * point cost, and hooks the match button's tween-finish event to the parent scene. For result data
 * it shows the score and WIN/LOSE/DRAW and hides the button. m_friendlyMatchListType records which
 * layout was built and gates SetListLabelAlphaFriendlyMatch, and relative times come from the
 * current clock minus a server timestamp.
 */
using System;
using UnityEngine;
using DataBase;
using Utility = Network.Utility;

namespace RENLEZA.UserMatch
{
    /// <summary>
    /// リストのアイテムクラス
    /// </summary>
    public sealed class FriendlyMatchListItem : CListBaseObj
    {
        FriendlyMatchScene m_scene = null;
        /// <summary>
        /// The scene is found with GetComponentInParent on first access and cached. If no parent
        /// has one, the property returns null and searches again on the next access.
        /// </summary>
        public FriendlyMatchScene Scene { get { if (m_scene == null) m_scene = GetComponentInParent<FriendlyMatchScene>(); return m_scene; } }

        /// <summary>
        /// setUpListData sets ItemType to Main for opponent data and to Result for any other data.
        /// </summary>
        public enum ListItemType : int
        {
            Main   = 0,
            Result = 1
        }

        public ListItemType ItemType { get; private set; }

        /// <summary>
        /// フレンド関連のレベル(自分以外）
        /// </summary>
        [SerializeField, Header("--- フレンド関連のレベル(自分以外) ---")]
        NumberToLabel m_userLevel;
        /// <summary>
        /// アニメーション用
        /// </summary>
        [SerializeField, Header("--- アニメーション用 ---")]
        TweenAlpha TwUserLevel;

        /// <summary>
        /// ロゴアイコン
        /// </summary>
        [SerializeField, Header("--- ロゴアイコン ---")]
        UISprite Logo;

        /// <summary>
        /// マッチングボタン
        /// </summary>
        [SerializeField, Header("--- 試合のボタン ---")]
        UIButton MatchButton;

        /// <summary>
        /// マッチングボタンのアニメーション用
        /// </summary>
        [SerializeField, Header("--- 試合用 ボタンアニメーション ---")]
        TweenButtonCustom MatchButtonCustom;

        /// <summary>
        /// 最後にログインした時間のラベル
        /// </summary>
        [SerializeField, Header("--- 最終ログイン用ラベル ---")]
        UILabel LoginLabel;
        /// <summary>
        /// アニメーション用
        /// </summary>
        [SerializeField, Header("--- アニメーション用 ---")]
        TweenAlpha TwLoginLabel;

        /// <summary>
        /// 試合結果表示用オブジェクト
        /// </summary>
        [SerializeField, Header("--- 試合結果用 ---")]
        GameObject m_matchResultObject;

        /// <summary>
        /// 試合結果表示用オブジェクト
        /// </summary>
        [SerializeField]
        UILabel m_matchResultLabel;

        /// <summary>
        /// 挑まれた時間
        /// </summary>
        [SerializeField, Header("--- 挑まれた時間の表示用ラベル ---")]
        UILabel MatchLabel;
        /// <summary>
        /// アニメーション用
        /// </summary>
        [SerializeField, Header("--- アニメーション用 ---")]
        TweenAlpha TwMatchLabel;

        /// <summary>
        /// 選手総合力
        /// </summary>
        [SerializeField, Header("--- 選手総合力表示用ラベル ---")]
        NumberToLabel m_userTeamPower;
        /// <summary>
        /// アニメーション用
        /// </summary>
        [SerializeField, Header("--- アニメーション用 ---")]
        TweenAlpha TwUserTeamPower;

        /// <summary>
        /// リストの背景
        /// </summary>
        [SerializeField, Header("--- リスト背景 ---")]
        UISprite Background;

        /// <summary>
        /// 消費ポイント表示用オブジェクト
        /// </summary>
        [SerializeField, Header("--- 消費ポイント表示 ---")]
        GameObject m_matchPointObject;

        /// <summary>
        /// 消費ポイント表示
        /// </summary>
        [SerializeField]
        UILabel m_matchPointLabel;

        /// <summary>
        /// 初期化を終えたか否か
        /// </summary>
        bool m_isSetupEnd = false;

        /// <summary>
        /// Layout marker: 0 is an opponent who has not challenged, 1 is a match result, and 2 is an
        /// opponent who has challenged. Only 2 lets SetListLabelAlphaFriendlyMatch change label
        /// alphas.
        /// </summary>
        sbyte m_friendlyMatchListType = 0;

        void Start() { init(); }

        void Update()
        {
            // The visibility check runs only on frames where moveCheck reports true.
            if (moveCheck()) checkVisibilty();

            if (m_isSetupEnd)
            {
                // A flag raised by setUpListData is lowered again on the next Update.
                m_isSetupEnd = false;
            }

        }

        /// <summary>
        /// A tap on the row passes this row's data index to the list creator.
        /// </summary>
        void OnClick() { m_listCreator.itemClicked(ItemDataIndex); }

        void OnDestroy() { kill(); }

        /// <summary>
        /// パネル内に表示されているか否か
        /// </summary>
        public override bool verifyVisibility() { return IsCheckViewportObjectInPanel(); }

        /// <summary>
        /// スクロールバーの数値が最大･最小の時にスクロールバーにタッチしたか否か
        /// </summary>
        public override void SetScrollBarTouch(bool in_isTouch) { m_isScrollBarTouch = in_isTouch; }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void setUpListData(object in_listOneData)
        {
            m_isSetupEnd = false;
            // The `as` cast chooses the layout. Opponent data takes the Main path. Anything else
            // is cast to result data, and that cast yields null for unrelated types.
            Network.FriendlyMatchOpponentData opponentData = in_listOneData as Network.FriendlyMatchOpponentData;
            if (opponentData != null)
            {
                this.SetupForFriendList(opponentData);
                ItemType = ListItemType.Main;
                m_isSetupEnd = true;
            }
            else
            {
                Network.FriendlyMatchResultData matchResult = in_listOneData as Network.FriendlyMatchResultData;
                SetupForMatchResult(matchResult);
                ItemType = ListItemType.Result;
                m_isSetupEnd = true;
            }

            // Rows alternate between two backgrounds by index parity, padded to two digits. Index
            // 0 gives 0%2+1=1, "Table_bg01"; index 3 gives 3%2+1=2, "Table_bg02".
            Background.spriteName = string.Format("Table_bg{0:D2}", (ItemDataIndex % 2 + 1));

        }

        /// <summary>
        /// リストの透明度設定
        /// </summary>
        public void SetListLabelAlphaFriendlyMatch(float in_userLoginAlpha, float in_teamChallengedPower)
        {
            // 表示切替
            if (m_friendlyMatchListType == 2)
            {
                // The login label takes the first argument and the challenge-time label takes the
                // second, so a caller can cross-fade the two on challenged rows.
                if (LoginLabel != null) LoginLabel.alpha = in_userLoginAlpha;
                if (MatchLabel != null) MatchLabel.alpha = in_teamChallengedPower;
            }
        }

        /// <summary>
        /// パネル内にオブジェクトがいるかチェック
        /// </summary>
        bool IsCheckViewportObjectInPanel() { return (m_basePanel.IsVisible(Background)); }

        /// <summary>
        /// [自分がやる側]リストのセットアップ
        /// </summary>
        /// <param name="in_opponentData"></param>
        private void SetupForFriendList(Network.FriendlyMatchOpponentData in_opponentData)
        {
            Network.FriendData userData = in_opponentData.user;

            m_baseLabel.text = userData.nickname;
            m_userLevel.Number = userData.level;
            m_matchResultObject.SetActive(false);
            // The converted login time is written back onto the FriendData object, and the next
            // lines read it from there.
            userData.logged_in_at_time = Utility.ToDateTime(userData.logged_in_at);
            Debug.Log("<color=yellow>Hour = " + userData.logged_in_at_time.ToString() + "</color>");

            // The localized "last login" prefix is joined with the relative text from
            // GetDrawDateTime.
            LoginLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_LAST_LOGIN") + GetDrawDateTime(userData.logged_in_at_time);

            // マッチボタンを現す
            MatchButton.gameObject.SetActive(true);

            // The match starts when the button's tween finishes, not on the raw click.
            // ItemDataIndex is read when the callback fires, so it uses the row's index at that
            // moment.
            EventDelegate.Add(MatchButtonCustom.onFinish, () =>
            {
                // ショートカットメニューが出ていたら終わる
                if (Singleton<GrandMenuManager>.Instance.IsShortcutMenuActive) return;

                // The scene receives only the index, so it must resolve the opponent from its own
                // list data.
                Scene.OnMatchPreparation(ItemDataIndex);
            });

            // The logo sprite comes from the original-team master data, looked up by the user's
            // original_team_id.
            Logo.spriteName = DataBase.ManagerBase<DataBase.OriginalTeams, DataBase.OriginalTeamData>.Get(userData.original_team_id).team_logo_id;

            // 透明度設定
            MatchLabel.alpha    = 0.0f;
            // The challenge label starts hidden and the login label starts fully shown. On
            // challenged rows, SetListLabelAlphaFriendlyMatch can fade between them later.
            LoginLabel.alpha    = 1.0f;

            // 消費ポイント表示用文言設定
            m_matchPointLabel.text =
                string.Format(
                DataBase.TextDataManagerBase<DataBase.TextResources>.Change("FRIENDY_MATCH_POINT_LABEL"), 
                DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("FRIENDLY_MATCH_TRAINING_POINT").intValue
                );
            
            // 消費ポイント表示可否
            m_matchPointObject.SetActive(FriendlyMatchScene.CurrentUserMatchType == UserMatchType.FriendlyMatch);

            // 親善試合で挑まれたら表示する
            if (in_opponentData.challenged_at > 0)
            {
                // A positive challenged_at marks a challenged row. The displayed text is built
                // from challenged_at_time, while the log lines beside it also convert the raw
                // challenged_at value.
                m_friendlyMatchListType = 2;
                // 挑まれた時刻
                MatchLabel.text = GetDrawDateTimeHours(in_opponentData.challenged_at_time);
                Debug.Log(string.Format("<color=lime>calc challenged_at = {0}</color>", Utility.ToDateTime(in_opponentData.challenged_at).ToLocalTime()));
                Debug.Log(string.Format("<color=lime>challenged_at_time = {0}</color>",in_opponentData.challenged_at_time));
                Debug.Log(string.Format("<color=lime>challenged_at      = {0}</color>",in_opponentData.challenged_at));
            }
            else { m_friendlyMatchListType = 0; }

              // 選手総合力
            m_userTeamPower.Number = in_opponentData.user.main_team_power;
        }

        /// <summary>
        /// [試合結果]リストのセットアップ
        /// </summary>
        /// <param name="in_matchResult"></param>
        void SetupForMatchResult(Network.FriendlyMatchResultData in_matchResult)
        {
            m_baseLabel.text = in_matchResult.user.nickname;
            m_userLevel.Number = in_matchResult.user.level;
            // The score reads opponent first, then user. The win check below subtracts in the same
            // order.
            LoginLabel.text = in_matchResult.opponent_score + " - " + in_matchResult.user_score;

            // A negative difference means the user scored more. For example, opponent 1 and user 3
            // gives -2, which shows WIN; 2–2 gives 0, which shows DRAW.
            int resultScore = in_matchResult.opponent_score - in_matchResult.user_score;
            if (resultScore < 0) 
            {
                m_matchResultLabel.text = "WIN";
            }
            else if (resultScore > 0)
            {
                m_matchResultLabel.text = "LOSE";
            }
            else 
            {
                m_matchResultLabel.text = "DRAW";
            }

            // An invalid match replaces both the WIN/LOSE/DRAW text and the score with localized
            // invalid-match messages.
            if (in_matchResult.state == (uint)Network.FriendlyMatchResultData.State.Invalid)
            {
                m_matchResultLabel.text = TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_END_INVALID", "無効試合 NO TextResource");
                LoginLabel.text = TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_END_UNJUST", "試合が正常に終了しませんでした/");
            }

            // 試合の結果用オブジェクト
            m_matchResultObject.SetActive(true);

            // 消費ポイント表示
            m_matchPointObject.SetActive(false);

            // マッチボタンを隠す
            MatchButton.gameObject.SetActive(false);

            Logo.spriteName      = DataBase.ManagerBase<DataBase.OriginalTeams, DataBase.OriginalTeamData>.Get(in_matchResult.user.original_team_id).team_logo_id;

            // 選手総合力
            m_userTeamPower.Number = in_matchResult.user.main_team_power;

            // 透明度設定
            MatchLabel.alpha     = 0.0f;

            // Setting type 1 makes SetListLabelAlphaFriendlyMatch leave this row's labels
            // untouched.
            m_friendlyMatchListType = 1;
        }

        /// <summary>
        /// 挑まれた日時文字列取得
        /// </summary>
        static string GetDrawDateTimeHours(DateTime in_dateTime, bool in_isLocalTime = true)
        {
            // TimeSpan.Hours is only the hours component, from 0 to 23, and not the total. A
            // challenge made 26 hours ago therefore shows 2 hours.
            TimeSpan calcTime = in_isLocalTime ? DateTime.UtcNow.ToLocalTime() - in_dateTime.ToLocalTime() : DateTime.UtcNow - in_dateTime;
            return TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_CHALLENGE_TIME","{0}時間前/", calcTime.Hours);
        }

        /// <summary>
        /// 最終ログイン日時文字列取得
        /// </summary>
        static string GetDrawDateTime(DateTime in_dateTime, bool in_isLocalTime = true)
        {
            // When in_isLocalTime is true, both the current time and the given time are converted
            // to local time before they are subtracted. Otherwise the given time is subtracted
            // from UtcNow without conversion.
            TimeSpan calcTime = in_isLocalTime ? DateTime.UtcNow.ToLocalTime() - in_dateTime.ToLocalTime() : DateTime.UtcNow - in_dateTime;

            // 日
            if(calcTime.Days >0 )
            {
                // Any span of a day or more shows whole days only. For example, 30 hours gives
                // Days=1, so it shows "1 day ago" and drops the 6 hours.
                return TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_LASTLOGIN_DAY","{0}日前/",calcTime.Days);
            }

            // 時間
            if (calcTime.Hours > 0 && calcTime.Hours < 24)
            {
                // Spans from one to 23 hours show the hour count.
                return TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_LASTLOGIN_HOURS","{0}時間前/", calcTime.Hours);
            }

            // 分
            if (calcTime.Hours <= 0)
            {
                // Spans under an hour reach this branch, and so do negative spans from a timestamp
                // later than now, because their Hours value is zero or below.
                return TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_LASTLOGIN_MINUTE","１時間未満前/");
            }

            return string.Empty;
        }
    }

} // namespace RENLEZA
