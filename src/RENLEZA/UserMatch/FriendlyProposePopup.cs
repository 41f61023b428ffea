/*
 * A friend-request popup that fills its widgets from another user's data and sends a friend
 * proposal to the server when OK is pressed. Setup must run before either button is pressed,
 * because it stores the target user id and the close action that the button handlers and network
 * callbacks read later. OK sends the request and hides the popup. The success and error callbacks
 * then show a one-button dialog, and that dialog's button runs the stored action. Cancel runs the
 * same stored action directly.
 */
using System;
using DataBase;
using Network;
using Message = Network.Message;

namespace RENLEZA.UserMatch
{
    using UnityEngine;
    /// <summary>
    /// フレンドマッチ申請ポップアップ
    /// </summary>
    public class FriendlyProposePopup : MonoBehaviour
    {
        /// <summary>
        /// チームロゴ用
        /// </summary>
        [SerializeField, Header("チームロゴ用")]
        private UISprite LogoSprite;

        /// <summary>
        /// ユーザー名
        /// </summary>
        [Header("ユーザー名")]
        [SerializeField]
        private UILabel UserName;

        /// <summary>
        /// 最終ログイン
        /// </summary>
        [SerializeField, Header("最終ログイン")]
        private UILabel LastLoginLabel;

        /// <summary>
        /// ユーザーのレベル
        /// </summary>
        [Header("ユーザーのレベル")]
        [SerializeField]
        private UILabel UserLevel;

        /// <summary>
        /// OKボタン
        /// </summary>
        [SerializeField, Header("OKボタン")]
        private TweenButtonCustom OkButton;

        /// <summary>
        /// Cancelボタン
        /// </summary>
        [SerializeField, Header("Cancelボタン")]
        private TweenButtonCustom CancelButton;

        #region private variables

        /// <summary>
        /// Target user id copied from the data given to Setup and sent as TargetUserId by OnOk; it
        /// stays 0 until Setup runs.
        /// </summary>
        private int m_otherUserId;

        /// <summary>
        /// アクション
        /// </summary>
        private Action m_action;
        #endregion
        #region public functions

        /// <summary>
        /// アクティブ
        /// </summary>
        public bool Active
        {
            get { return gameObject.activeSelf; }

            set
            {
                gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup(OtherUserData in_otherData, Action in_action)
        {
            // The team's master record is found by original_team_id, and its team_logo_id is used
            // as the sprite name.
            LogoSprite.spriteName = OriginalTeams.Get(in_otherData.original_team_id).team_logo_id;
            UserName.text = in_otherData.nickname;
            m_otherUserId = in_otherData.user_id;
            // Joins the localized prefix to the relative time from GetDrawDateTime, so the label
            // shows something like the prefix followed by "3日前/".
            LastLoginLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_LAST_LOGIN") + GetDrawDateTime(in_otherData.logged_in_at_time);
            UserLevel.text = TextDataManagerBase<TextResources>.Change("COMMON_LV") + in_otherData.level;
            //ボタンをセットアップ
            m_action = in_action;
            // OnOk is registered on the button's onFinish event, so it fires when the button's
            // tween finishes rather than on the first touch.
            EventDelegate.Add(OkButton.onFinish, OnOk);
            // The lambda reads the m_action field when it is called, so it always runs the action
            // stored by the latest Setup.
            EventDelegate.Add(CancelButton.onFinish, ()=> {
                m_action();
            });
        }

        /// <summary>
        /// OK
        /// </summary>
        public void OnOk()
        {
            // The message is built with both callbacks and sent at once, and the popup is hidden
            // without waiting for the reply.
            new MessageFriendPropose(CallbackMessageFriendPropose, CallbackMessageFriendProposeError)
            {
                TargetUserId = m_otherUserId
            }
            .Send();
            Active = false;
        }

        /// <summary>
        /// キャンセル
        /// </summary>
        public void OnCancel()
        {
            m_action();
        }

        /// <summary>
        /// フレンド申請成功時
        /// </summary>
        public bool CallbackMessageFriendPropose(Message in_msg)
        {
            // Any reply that is not a MessageFriendPropose shows no dialog but still returns true.
            if(in_msg is MessageFriendPropose)
            {
                SimpleDialogManager.Instance
                    .PopUp(DialogParam.BUTTON_NUM.ONE, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_COMMUNICATION_INVITE_RESULT_MESSAGE",
                                                                                     "フレンド申請しました。 No TextResoource"),
                           () => {
                               // The dialog is closed first and then the stored action runs.
                               SimpleDialogManager.Instance.Exit();
                               m_action();
                           },
                           null);

            }
            return true;
        }
        /// <summary>
        /// フレンド申請失敗時
        /// </summary>
        public bool CallbackMessageFriendProposeError(Message in_msg, ErrorType in_eType,StatusCode in_status)
        {
            // A null message skips the dialog and falls through to return false.
            if(in_msg != null)
            {
                string ErrorMessageText   = MessageErrorCheck(in_status);
                // An empty string from MessageErrorCheck means the status is not one of the mapped
                // cases, so no dialog is shown.
                if (!string.IsNullOrEmpty(ErrorMessageText))
                {
                    SimpleDialogManager.Instance
                        .PopUp(DialogParam.BUTTON_NUM.ONE, ErrorMessageText,
                        () => {
                            SimpleDialogManager.Instance.Exit();
                            m_action();
                        },
                        null);
                    // Returns true only when an error dialog was shown; otherwise the method
                    // returns false at the end.
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region private functions

        /// <summary>
        /// メッセージの中身に応じての文言を返します
        /// </summary>
        private string MessageErrorCheck(StatusCode in_statusCode)
        {
            // Maps a server status code to user-facing text; any code without a case returns an
            // empty string.
            switch (in_statusCode)
            {
                // A missing friendship and a missing user share one "unknown user" message.
                case StatusCode.FRIENDSHIP_NOT_FOUND:
                case StatusCode.USER_NOT_FOUND:
                    return TextDataManagerBase<TextResources>.Change("FRIEND_SEARCH_MESSAGE_USER_ID_UNKNOWN");
                // The sender's own accepted-friend limit and proposal limit share one message; the
                // target's limits get separate messages below.
                case StatusCode.FRIENDSHIP_ACCEPTED_COUNT_MAX_EXCEEDED:
                case StatusCode.FRIENDSHIP_PROPOSING_COUNT_MAX_EXCEEDED:
                    return TextDataManagerBase<TextResources>.Change("FRIEND_MAX_MESSAGE_PLAYER"); 
                case StatusCode.TARGET_FRIENDSHIP_ACCEPTED_COUNT_MAX_EXCEEDED:
                    return TextDataManagerBase<TextResources>.Change("FRIEND_MAX_MESSAGE_GUEST");
                case StatusCode.TARGET_FRIENDSHIP_PROPOSED_COUNT_MAX_EXCEEDED:
                    return TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_MAX_MESSAGE_ASSENT",
                                                                                  "相手の承認待ちリストがいっぱいです No TextResoource");
                case StatusCode.FRIENDSHIP_ALREADY_PROPOSING:
                    return TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_EXECUTED_MESSAGE_INVITE",
                                                                                    "既に申請済みです No TextResoource");
                case StatusCode.FRIENDSHIP_ALREADY_PROPOSED:
                    return TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_EXECUTED_MESSAGE_WAIT",
                                                                                    "承認待ちリストに入っています No TextResoource");
                case StatusCode.FRIENDSHIP_ALREADY_ACCEPTED:
                    return TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_EXECUTED_MESSAGE_FRIEND",
                                                                                    "既にフレンドです No TextResoource");
                case StatusCode.FRIENDSHIP_NOT_PROPOSING:
                    return TextRecouceCheckKey.CheckTextResourcesKey(string.Empty,
                                                                                    "申請されていません No TextResoource");
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// 表示する日時取得
        /// </summary>
        /// <returns> 表示する時間 </returns>
        private string GetDrawDateTime(DateTime in_dateTime)
        {
            //現在の時刻取得
            var nowDataTime = DateTime.Now;
            //今の時間と相手の時間を比較したものを取る
            TimeSpan span = nowDataTime.ToLocalTime() - in_dateTime.ToLocalTime();

            //日単位の場合
            if (span.Days > 0)
            {
                // Any positive whole-day difference wins here. For example, a login 26 hours ago
                // gives Days = 1 and the day text with 1 filled into "{0}".
                return TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_LASTLOGIN_DAY", "{0}日前/", span.Days);
            }
            //時間単位なら
            if (span.Hours > 0 && span.Hours < 24)
            {
                // TimeSpan.Hours is the hour part left after whole days, from 0 to 23, so the < 24
                // test always holds once Hours > 0. For example, 5h40m ago gives Days 0 and Hours
                // 5, which produces the hours text.
                return TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_LASTLOGIN_HOURS", "{0}時間前/", span.Hours);
            }
            //１時間未満単位なら
            if (span.Hours <= 0)
            {
                // Reached when the difference is under an hour. A login time in the future gives a
                // negative span, whose Days and Hours are zero or below, so it also lands here.
                return TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_LASTLOGIN_MINUTE", "１時間未満前/");
            }
            return string.Empty;
        }
        #endregion
    }
}
