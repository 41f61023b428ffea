/*
 * Runs an arena match screen. It loads a list of opponents, lets the user switch to a list of past
 * match results, opens another user's detail panel, and starts a match against a chosen opponent.
 * Each request stores its message in SendCurrentAPI until its callback clears it. That field,
 * together with IsProcessed and MatchClicked, gates every input through CanUserProcess.
 * ChangeViewType moves between views and records PrevViewType, so the owner detail can return to
 * the list it came from. UpdateView then rebuilds widget visibility from the current view, the
 * tween states and the loaded data. Starting a match checks the match point cost, may offer
 * recovery items or the shop, then fetches the opponent team and leaves for the team scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameDecisions;
using StateTypes = GameDecisions.StateTypes;
using DataBase;
using Popups;
using Popups.SelectItemToUse;
using Network;
using ItemData = Network.ItemData;
using UI;
using UnityEngine;

namespace ArenaMatch
{
    public class ArenaMatch : ArenaViewBase
    {
        /// <summary>
        /// Callback type for SendUseItem. It receives the response cast to the item-recovery
        /// message (null if the cast fails), and its bool becomes the result of the message's
        /// success handler.
        /// </summary>
        private delegate bool UseItemCallback(MessageUserItemStackRecoverPointByItem response);

        public enum ViewType
        {
            Main,           // 対戦相手リスト画面
            Result,         // 結果画面
            Owner,          // 他ユーザー詳細画面
            MatchInfo,      // 試合情報画面
            MatchResult,    // 試合結果画面
        };

        [SerializeField, Header("--- ダミーカメラ ---")]
        private Camera DummyCamera = null;

        [HeaderAttribute("--- 対戦相手 <-> 試合結果のボタン文字 ---")]
        [SerializeField]
        private UILabel ButtonLabel;

        [HeaderAttribute("--- 画面右上にある対戦相手 <-> 本日の試合結果表示用 ---")]
        [SerializeField]
        private UILabel MatchOpponentSelectLabel;

        [HeaderAttribute("--- 消費マッチPt オブジェクト ---")]
        [SerializeField]
        private GameObject MatchPointCostObject;

        [HeaderAttribute("--- 消費マッチPt ラベル ---")]
        [SerializeField]
        private UILabel MatchPointCostLabelUI;

        [HeaderAttribute("--- 消費マッチPtの数値を表示する  ---")]
        [SerializeField]
        private UILabel MatchPointCostValueUI;

        [HeaderAttribute("--- GUIRoot のUIパネル ---")]
        [SerializeField]
        private UIPanel GUIRootPanelUI;

        [HeaderAttribute("--- 対戦相手リスト ---")]
        [SerializeField]
        private CListPoolCreator MatchOpponentList;

        [HeaderAttribute("--- 対戦相手結果リスト ---")]
        [SerializeField]
        private CListPoolCreator MatchOpponentResultList;

        [HeaderAttribute("--- スクロールビューのアニメーション用 ---")]
        [SerializeField]
        private TweenPosition TwScrollViewParent;

        [HeaderAttribute("--- 試合結果スクロールビューのアニメーション用 ---")]
        [SerializeField]
        private TweenPosition TwResultScrollViewParent;

        [HeaderAttribute("--- 対戦相手 -> 試合結果へのボタン上画像 ---")]
        [SerializeField]
        private UISprite RightArrowSpriteUI;

        [HeaderAttribute("--- 試合結果 -> 対戦相手へのボタン上画像 ---")]
        [SerializeField]
        private UISprite LeftArrowSpriteUI;

        [HeaderAttribute("--- データが空の時の表示用 ---")]
        [SerializeField]
        private GameObject BlankBackgroundGroup;

        [HeaderAttribute("--- 何かしらのデータが無い時の表示用ラベル ---")]
        [SerializeField]
        private UILabel BlankLabelUI;

        [HeaderAttribute("--- ユーザー詳細用のロゴ ---")]
        [SerializeField]
        private UISprite LogoUI;

        [HeaderAttribute("--- 画面上部にある表示系オブジェクトの親 ---")]
        [SerializeField]
        private GameObject InfomationGroup;

        [HeaderAttribute("--- ユーザー詳細用プレハブ・保存用GameObject ---")]
        [SerializeField]
        private GameObject OwnerDetailPrefab;
        /// <summary>
        /// The owner detail instance currently shown. While it is non-null, RecvGetOther opens no
        /// second panel. It is cleared only when its close tween finishes.
        /// </summary>
        private GameObject OwnerDatailObject;

        [HeaderAttribute("--- 他ユーザー詳細Objectの親にするGameObject ---")]
        [SerializeField]
        private GameObject UIRootPopupObj;

        [HeaderAttribute("--- アイテム使用ポップアッププレハブ ---")]
        [SerializeField]
        private GameObject SelectItemPopupPrefab;
        /// <summary>
        /// Created once in Setup from SelectItemPopupPrefab, parented under UIRootPopupObj and left
        /// inactive until MatchPreparation opens it.
        /// </summary>
        private Popups.SelectItemToUse.Popup SelectItemPopup;

        [HeaderAttribute("--- タッチ無効エリア ---")]
        [SerializeField]
        private GameObject DisabledArea;

        [HeaderAttribute("--- Data ---")]
        [SerializeField]
        private ArenaMatchOpponentData[] OpponentUsers;
        /// <summary>
        /// Null means the history has not been fetched yet, and SwitchUserList requests it only in
        /// that case. An empty array from the server counts as fetched.
        /// </summary>
        [SerializeField]
        private ArenaMatchHistoryData[] HistoryUsers;

        #region  ----------------ローカル変数群----------------

        /// <summary>
        /// ユーザ詳細（他）アニメーション用
        /// </summary>
        private TweenPosition TweenOwnerObjectUI;

        /// <summary>
        /// 現在の画面
        /// </summary>
        private ViewType NowViewType;

        /// <summary>
        /// 前回の画面
        /// </summary>
        private ViewType PrevViewType;

        /// <summary>
        /// 対戦準備で選択対象になった相手のindex
        /// </summary>
        private int SelectedItemIndex = -1;

        /// <summary>
        /// サーバーへメッセージを送信したかどうか
        /// </summary>
        private Message SendCurrentAPI = null;

        /// <summary>
        /// 処理中かどうか
        /// </summary>
        private bool IsProcessed = false;

        /// <summary>
        /// 対戦ボタンを押されているかどうか
        /// </summary>
        private bool MatchClicked;

        #endregion

        /// <summary>
        /// Each of these properties looks up its text key on every access rather than caching the
        /// string.
        /// </summary>
        public static string NoMatchPlayerText
        {
            get { return TextDataManagerBase<TextResources>.Change("ARENAMATCH_NO_PLAYER_RENEWAL"); }
        }

        public static string MatchOpponentSelectText
        {
            get { return TextDataManagerBase<TextResources>.Change("FRIENDLYMATCH_GAMEPARTNER_SELECT"); }
        }

        public static string MatchResultButtonText
        {
            get { return TextDataManagerBase<TextResources>.Change("ARENAMATCH_GAME_RESULT_BUTTON"); }
        }

        public static string NoMatchHistoryText
        {
            get { return TextDataManagerBase<TextResources>.Change("ARENAMATCH_HISTORY_NO_MATCH"); }
        }

        public static string EventEndText
        {
            get { return TextDataManagerBase<TextResources>.Change("COMMON_EVENT_FINISHED"); }
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <returns>The setup.</returns>
        public override IEnumerator Setup()
        {
            // Hides the dummy camera; nothing else in this class touches it.
            DummyCamera.gameObject.SetActive(false);

            // Setup always starts in Main. PrevViewType keeps its default until the first
            // ChangeViewType call.
            NowViewType = ViewType.Main;

            MatchPointCostLabelUI.text = TextDataManagerBase<TextResources>.Change("ARENAMATCH_CONSUME_COST");
            // The cost shown is looked up from the user's current grade, and shows 0 when
            // GetMatchPointCost finds no grade data.
            MatchPointCostValueUI.text = "" + GetMatchPointCost();

            // The item popup is built here so MatchPreparation and BackStep can use
            // SelectItemPopup without creating it.
            var popupObject = Instantiate(SelectItemPopupPrefab) as GameObject;
            SelectItemPopup = popupObject.GetComponent<Popups.SelectItemToUse.Popup>();
            Utility.SetParent(popupObject, UIRootPopupObj);
            popupObject.SetActive(false);

            // The request is sent before UpdateView. That way SendCurrentAPI already holds a
            // MessageArenaGetMatching and the blank background stays hidden while loading; in the
            // auto-process path the list is filled synchronously instead.
            SendGetArenaMatchOpponents();

            // Both row-click events route to handlers that map the row index into OpponentUsers or
            // HistoryUsers.
            MatchOpponentList.InfiniteItemItemIsClickedEvent += OnMatchOpponentUserClick;
            MatchOpponentResultList.InfiniteItemItemIsClickedEvent += OnMatchResultUserClick;

            UpdateView();

            // Yields once before handling the auto-process state.
            yield return 1;

            // SendGetArenaMatchOpponents has already read AutoProcessState before this point.
            // Resetting it to None here afterwards means later visits fetch from the server.
            var processState = scene.AutoProcessState;

            switch (processState)
            {
                case ArenaScene.AutoProcess.ArenaMatch:
                    //自動処理が指定されている場合は、ここでフェードインする
                    Singleton<FadeManager>.Instance.FadeIn(0.5f);
                    scene.AutoProcessState = ArenaScene.AutoProcess.None;
                    break;
            }
        }

        /// <summary>
        /// Releases both pooled lists when the view is destroyed, passing false instead of the true
        /// used when a list is cleared for refilling.
        /// </summary>
        private void OnDestroy()
        {
            if (null != MatchOpponentList)
            {
                MatchOpponentList.kill(false);
            }

            if (null != MatchOpponentResultList)
            {
                MatchOpponentResultList.kill(false);
            }
        }

        #region  通信関連のメソッド

        /// <summary>
        /// 対戦相手リストを取得
        /// </summary>
        private void SendGetArenaMatchOpponents()
        {
            //サーバーから取得する前に、一度リストを初期化する。
            MatchOpponentList.kill(true);

            // When returning automatically, the opponent list saved in GameStateManager by
            // RecvArenaGetOpponentTeam is reused without a request. It is then cleared so it
            // cannot be reused a second time.
            switch (scene.AutoProcessState)
            {
                case ArenaScene.AutoProcess.ArenaMatch:
                    RecvGetArenaMatchOpponents(Singleton<GameStateManager>.Instance.ArenaMatchOpponents);
                    Singleton<GameStateManager>.Instance.ArenaMatchOpponents = null;
                    return;
            }

            // Every response callback clears SendCurrentAPI first, so CanUserProcess and
            // UpdateView treat the request as finished.
            Message message = new MessageArenaGetMatching(result =>
            {
                SendCurrentAPI = null;
                MessageArenaGetMatching response = result as MessageArenaGetMatching;

                ArenaMatchOpponentData[] opponents = response.Opponents.ToArray();
                // Orders null entries first, then by opponent_user_grade_id descending. For
                // example, grades 3, 1, 5 become 5, 3, 1.
                Array.Sort(opponents, (x, y) =>
                {
                    if (x == null)
                    {
                        if (y == null) return 0;
                        else return -1;
                    }
                    else if (y == null) return 1;

                    return y.opponent_user_grade_id - x.opponent_user_grade_id;
                });

                return RecvGetArenaMatchOpponents(opponents);
            });
            // Stored before Send, so input stays blocked and the loading state shows until the
            // callback runs.
            SendCurrentAPI = message;
            message.Send();
        }

        /// <summary>
        /// 対戦相手リストを取得
        /// </summary>
        private bool RecvGetArenaMatchOpponents(ArenaMatchOpponentData[] opponents)
        {
            // The array is stored even when it is null or empty, so UpdateView can show
            // NoMatchPlayerText.
            OpponentUsers = opponents;
            UpdateView();

            // The table and the slide-in tween are set up only for a non-empty list. An empty list
            // leaves the table cleared by the earlier kill(true).
            if (null != opponents && 0 < opponents.Length)
            {
                MatchOpponentList.initTableView(new ArrayList(opponents), null);
                TweenPositionAccess(true);
            }
            // Always reports the message as handled, including when the list is empty.
            return true;
        }

        /// <summary>
        /// ユーザー情報を取得する
        /// </summary>
        private void SendUserGetOther(int otherId)
        {
            // No error handler is passed for this request, unlike SendUseItem.
            Message message = new MessageUserGetOther(result =>
            {
                SendCurrentAPI = null;
                return RecvGetOther(result as MessageUserGetOther);
            }, null);
            SendCurrentAPI = message;
            MessageUserGetOther messageSender = (MessageUserGetOther)message;
            // Asks for arena-specific user details, scoped to the current event's arena group.
            messageSender.EventKillerType = MessageUserGetOther.KillerType.Arena;
            messageSender.EventGroupID = GetArenaGroupID();
            messageSender.UserId = otherId;
            message.Send();
        }

        /// <summary>
        /// ユーザー情報送信後の後処理
        /// </summary>
        private bool RecvGetOther(MessageUserGetOther response)
        {
            // A null response (a failed cast) is reported as unhandled.
            if (response == null) return false;

            // These two checks stop a second response from opening another panel while one is
            // already open or still closing.
            if (NowViewType == ViewType.Owner)
            {
                return true;
            }

            if (null != OwnerDatailObject)
            {
                return true;
            }

            // The current list slides out and the detail is placed one view-width to the right.
            // With Result, the results list moves left (in_isMoveRight false), so it can later
            // slide back in from that side.
            Vector3 pos = Vector3.zero;
            switch (NowViewType)
            {
                case ViewType.Main:
                    TweenPositionAccess(false);
                    pos = new Vector3(GetBackGroundWidth(), 0, 0);
                    break;
                case ViewType.Result:
                    TweenResultPositionAccess(false, false);
                    pos = new Vector3(GetBackGroundWidth(), 0, 0);
                    break;
            }

            // The logo comes from the team data of the user's original_team_id.
            LogoUI.spriteName = ManagerBase<OriginalTeams, OriginalTeamData>.Get(response.User.original_team_id).team_logo_id;

            // The view is changed before UpdateView, so PrevViewType records Main or Result;
            // OnOwnerDetailCallbackEnd returns to that view.
            ChangeViewType(ViewType.Owner);
            UpdateView();

            var detailObject = Instantiate(OwnerDetailPrefab) as GameObject;
            var detailTransform = detailObject.transform;
            var ownerDetail = detailObject.GetComponent<OwnerDetail>();

            // The parent is set before localPosition, so pos is measured inside UIRootPopupObj.
            detailTransform.parent = UIRootPopupObj.transform;
            detailTransform.localPosition = pos;
            detailTransform.localScale = Vector3.one;
            // The last callback adds the slide tween once the detail is ready. Until it runs,
            // TweenOwnerObjectUI stays as it was, and a close request with it null is ignored.
            ownerDetail.InitEx(response.User, OwnerDetail.KillerType.Arena, GetArenaGroupID(), OnOwnerDetailCallbackEnd,
            () =>
            {
                TweenOwnerObjectUI = detailObject.AddComponent<TweenPosition>();
                detailTransform.localPosition = pos;
                TweenOwnerObjectUI.from = pos;
                TweenOwnerObjectUI.duration = 0.3f;
                TweenOwnerObjectUI.PlayForward();
            });

            // Stored immediately, before the tween exists, so duplicate responses hit the check
            // above.
            OwnerDatailObject = detailObject;
            return true;
        }

        /// <summary>
        /// 消耗アイテムを使う
        /// </summary>
        private void SendUseItem(ItemData itemData, UseItemCallback callback)
        {
            // On success, the cast response is passed straight to the caller's callback.
            Message message = new MessageUserItemStackRecoverPointByItem(result =>
            {
                SendCurrentAPI = null;
                return callback(result as MessageUserItemStackRecoverPointByItem);
            },
            (result, error, status) =>
            {
                SendCurrentAPI = null;
                // For an expired item, shows the expired-item dialog and reports the error as
                // handled. Any other status returns false, leaving it to the default handling.
                if (status == StatusCode.ITEM_EXPIRED)
                {
                    SimpleDialogManager.Instance.PopUpUseExpiredItem(() =>
                    {
                        SimpleDialogManager.Instance.Exit(() =>
                        {
                            // After the dialog closes, local stacks whose expires_at is non-zero
                            // and already past DateTime.Now are dropped; expires_at 0 entries are
                            // kept.
                            Singleton<GameStateManager>.Instance.UserItemStacks.Value
                                .RemoveAll(item =>
                                    item.expires_at != 0 && DateTime.Now > Utility.ToDateTime(item.expires_at)
                                );
                        });
                    });

                    return true;
                }

                return false;
            });
            SendCurrentAPI = message;
            MessageUserItemStackRecoverPointByItem messageSender = (MessageUserItemStackRecoverPointByItem)message;
            // Both the item id and its expiry are sent, so the server can tell apart stacks of the
            // same item.
            messageSender.ItemId = itemData.item_id;
            messageSender.ExpiresAt = itemData.expires_at;
            message.Send();
        }

        /// <summary>
        /// 試合結果リストを取得
        /// </summary>
        private void SendGetArenaMatchHitories()
        {
            // Clears the results table before the request, so stale rows are not shown while
            // loading.
            MatchOpponentResultList.kill(true);

            Message message = new MessageArenaGetMatchHistories(result =>
            {
                SendCurrentAPI = null;
                MessageArenaGetMatchHistories response = result as MessageArenaGetMatchHistories;
                return RecvGetArenaMatchHistories(response);
            });
            MessageArenaGetMatchHistories historiesRequest = (MessageArenaGetMatchHistories)message;
            // History is requested for the current event's arena group id.
            historiesRequest.ArenaGroupId = scene.CurrentEventData.arena_group_id;
            SendCurrentAPI = message;
            message.Send();
        }

        /// <summary>
        /// 試合結果リストを取得
        /// </summary>
        private bool RecvGetArenaMatchHistories(MessageArenaGetMatchHistories message)
        {
            // The opponent list slides away and the results list slides in from the right.
            // UpdateView then runs with SendCurrentAPI already cleared.
            ArenaMatchHistoryData[] history = message.MatchHistoryData.ToArray();
            HistoryUsers = history;
            TweenPositionAccess(false);
            TweenResultPositionAccess(true);
            UpdateView();

            // An empty history leaves the table empty. HistoryUsers is still set, so switching
            // back later does not refetch.
            if (null != history && 0 < history.Length)
            {
                MatchOpponentResultList.initTableView(new ArrayList(history), null);
            }

            return true;
        }

        /// <summary>
        /// ユーザー情報を取得する
        /// </summary>
        private void SendArenaGetOpponentTeam(ArenaMatchOpponentData opponentData)
        {
            // Builds the opponent's summary from the list row and stores it globally before the
            // team request, for use by later scenes.
            OpponentUserData opponentUserData = new OpponentUserData()
            {
                user_id = opponentData.opponent_user_id,
                original_team_id = opponentData.opponent_user_team_id,
                nickname = opponentData.opponent_user_nickname,
                level = opponentData.opponent_user_level
            };
            Singleton<GameStateManager>.Instance.OpponentUser = opponentUserData;

            Message message = new MessageArenaGetOpponentTeam(result =>
            {
                SendCurrentAPI = null;
                return RecvArenaGetOpponentTeam(result as MessageArenaGetOpponentTeam);
            });
            SendCurrentAPI = message;
            MessageArenaGetOpponentTeam messageSender = (MessageArenaGetOpponentTeam)message;
            // Only the opponent id is sent; the rest of the row stays local.
            messageSender.OpponentUserId = opponentData.opponent_user_id;
            message.Send();
        }

        /// <summary>
        /// ユーザー情報送信後の後処理
        /// </summary>
        private bool RecvArenaGetOpponentTeam(MessageArenaGetOpponentTeam response)
        {
            var opponentTeam = response.OpponentTeam;
            // A missing or empty player list returns false without changing state. IsProcessed
            // stays false, so the user can try again.
            if (null == response.OpponentPlayers) return false;
            if (response.OpponentPlayers.Count <= 0) return false;

            var gameState = Singleton<GameStateManager>.Instance;
            gameState.OpponentTeam = opponentTeam;
            gameState.OpponentPlayers = response.OpponentPlayers;

            // Saving the group id and the current opponent list lets SendGetArenaMatchOpponents
            // restore the list without a request when AutoProcess.ArenaMatch brings the user back.
            gameState.ArenaGroupId = GetArenaGroupID();
            gameState.ArenaMatchOpponents = OpponentUsers;

            // IsProcessed is never reset in this class, so from here the screen ignores input and
            // shows DisabledArea while the scene changes.
            IsProcessed = true;
            UpdateDisabledArea();

            // Clears earlier decisions and player tiredness, and marks the match type as arena,
            // before entering the team scene.
            GameDecision.Clear();
            GamePlayerUtillity.ClearPlayersTiredness();
            TeamUtility._MatchType = StateTypes.MatchType.ArenaMatch;
            Singleton<GameStateManager>.Instance.GotoScene(GameScene.Team);
            return true;
        }

        #endregion   --------通信関連のメソッド ここまで-----------

        #region --------Callbackメソッド群-----------

        /// <summary>
        /// 対戦相手「一覧」「試合結果」切り替えボタンをクリックした時
        /// </summary>
        public void OnSwitchViewButtonClick()
        {
            if (!CanUserProcess())
            {
                return;
            }

            // Toggles between the opponent list and the results list.
            SwitchUserList();
        }

        /// <summary>
        /// オーナー詳細を開く（対戦相手）
        /// </summary>
        private void OnMatchOpponentUserClick(int in_index)
        {
            if (!CanUserProcess())
            {
                return;
            }
            // Row clicks are also ignored while the shortcut menu is open.
            if (Singleton<GrandMenuManager>.Instance.IsShortcutMenuActive)
            {
                return;
            }

            int userId = 0;
            // in_index is the table row, which matches OpponentUsers order.
            userId = OpponentUsers[in_index].opponent_user_id;

            // idがマイナス時例外処理
            if (userId <= 0)
            {
                Debug.LogWarning("Id <= 0!!");
                return;
            }

            // Clicking your own entry shows an unknown-user dialog instead of opening a detail
            // panel.
            if (userId == NetworkManager.Instance.UserId)
            {
                var dialog = SimpleDialogManager.Instance;
                dialog.PopUp(DialogParam.BUTTON_NUM.ONE,
                    TextDataManagerBase<TextResources>.Change("FRIEND_SEARCH_MESSAGE_USER_ID_UNKNOWN"),
                    () => { dialog.Exit(); });
                return;
            }
            // The detail panel opens only from the response, in RecvGetOther.
            SendUserGetOther(userId);
        }

        /// <summary>
        /// オーナー詳細を開く（試合結果）
        /// </summary>
        private void OnMatchResultUserClick(int in_index)
        {
            // Same checks as the opponent-row handler, but indexing HistoryUsers.
            if (!CanUserProcess())
            {
                return;
            }
            if (Singleton<GrandMenuManager>.Instance.IsShortcutMenuActive)
            {
                return;
            }

            int userId = 0;
            userId = HistoryUsers[in_index].opponent_user_id;

            // idがマイナス時例外処理
            if (userId <= 0)
            {
                Debug.LogWarning("Id <= 0!!");
                return;
            }

            // Your own id in the history is handled the same way as in the opponent list.
            if (userId == NetworkManager.Instance.UserId)
            {
                var dialog = SimpleDialogManager.Instance;
                dialog.PopUp(DialogParam.BUTTON_NUM.ONE,
                    TextDataManagerBase<TextResources>.Change("FRIEND_SEARCH_MESSAGE_USER_ID_UNKNOWN"),
                    () => { dialog.Exit(); });
                return;
            }
            SendUserGetOther(userId);
        }

        /// <summary>
        /// 対戦ボタンを押してる最中に呼ばれます
        /// </summary>
        /// <param name="in_itemDataNumber"></param>
        public void OnMatchMoment(int in_itemDataNumber)
        {
            // Called while the match button is held down. Setting MatchClicked shows DisabledArea
            // and makes CanUserProcess return false until the button is released.
            if (!CanUserProcess())
            {
                return;
            }

            MatchClicked = true;
            UpdateDisabledArea();
        }

        /// <summary>
        /// 対戦ボタンを押すと呼ばれます
        /// </summary>
        ///<param name="in_itemDataNumber">スクロールビューのリストのIndex</param>
        public void OnMatchPreparation(int in_itemDataNumber)
        {
            // A release counts only if the press was accepted in OnMatchMoment; otherwise it is
            // ignored.
            if (!MatchClicked)
            {
                return;
            }
            MatchClicked = false;
            UpdateDisabledArea();
            MatchPreparation(in_itemDataNumber);
        }

        private void MatchPreparation(int in_itemDataNumber)
        {
            // A negative index, such as the -1 default, does nothing.
            if (in_itemDataNumber < 0) return;

            SelectedItemIndex = in_itemDataNumber;
            ArenaMatchOpponentData arenaMatchOpponent = OpponentUsers[SelectedItemIndex];

            //自分の最大マッチポイントがマッチコストより小さい
            UserData userData = Singleton<GameStateManager>.Instance.User.Value;
            // Three outcomes. For example, with a cost of 3: max 2 shows a dialog that points can
            // never suffice; max 5 with current 1 offers recovery items or the shop; current 4
            // starts the match.
            if (userData.max_match_point < GetMatchPointCost())
            {
                SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE
                    , TextDataManagerBase<TextResources>.Change("ARENA_MATCH_MAX_MATCHCOST_LACK_MESSAGE")
                    , () => { SimpleDialogManager.Instance.Exit(); }
                );
            }
            else if (userData.match_point < GetMatchPointCost())
            {
                //自分のマッチポイントがマッチコストより小さい
                //マッチポイント回復アイテムを取得できるか
                var userItemStacks = Singleton<GameStateManager>.Instance.UserItemStacks.Value;
                // Candidates are the user's stacks with the IncreaseMatchPoint effect, sorted
                // ascending by the default item order.
                var matchPointItemStackList = ItemUtility.SortByDefault(
                    ItemUtility.ExtractByEffectId(userItemStacks, ItemEffectId.IncreaseMatchPoint),
                    SortOrder.Ascending);

                //マッチポイント回復アイテムを持っているか
                if (0 < matchPointItemStackList.Length)
                {
                    // The close handler is added on each open and removes itself in
                    // OnCloseMatchRecoverItempop, so only one subscription is active at a time.
                    SelectItemPopup.SetupItems(matchPointItemStackList);
                    SelectItemPopup.Open();
                    SelectItemPopup.MessageText = TextDataManagerBase<TextResources>.Change("CHAMPIONSHIP_MATCHCOST_LACK_MESSAGE_USE_ITEM");
                    SelectItemPopup.OnClose += OnCloseMatchRecoverItempop;
                }
                else
                {
                    SimpleDialogManager dialog = SimpleDialogManager.Instance;
                    string message = null;
                    message = TextDataManagerBase<TextResources>.Change("CHAMPIONSHIP_MATCHCOST_LACK_MESSAGE_GO_SHOP");
                    // With no recovery items, the first button leaves for the shop and the second
                    // only closes the dialog.
                    dialog.PopUp(DialogParam.BUTTON_NUM.TWO
                        , message
                        , () =>
                        {
                            dialog.Exit();
                            Singleton<GameStateManager>.Instance.GotoScene(GameScene.Shop);
                        }
                        , () => { dialog.Exit(); }
                    );
                }
            }
            else
            {
                //イベントデータを上書きしている可能性があるので
                //戦る直前に保存する。
                Singleton<GameStateManager>.Instance.ArenaStatusCatch = scene.CurrentEventData;

                // The opponent row's data is used to fetch its team; the scene changes only if
                // that response has players.
                SendArenaGetOpponentTeam(arenaMatchOpponent);
            }
        }

        /// <summary>
        /// マッチ回復アイテム使用ポップアップを閉じた時の処理
        /// </summary>
        /// <param name="isPositive"></param>
        void OnCloseMatchRecoverItempop(bool isPositive)
        {
            // Only a positive close uses the selected item. The handler unsubscribes itself in
            // every case.
            if (isPositive)
            {
                var gameState = Singleton<GameStateManager>.Instance;
                // Points are captured before the request, so the result popup can show before and
                // after values.
                var previousMatchPoint = gameState.User.Value.match_point;

                SendUseItem(SelectItemPopup.SelectedItem, response =>
                {
                    if (response == null) return false;
                    // Refreshes user data and the cost display, then merges the returned stack
                    // into a copy of the item list.
                    gameState.User.UpdateData(response.User);
                    Singleton<GrandMenuManager>.Instance.SetCostPointInfo();

                    var items = new List<ItemData>(gameState.UserItemStacks.Value);
                    // The merged list is committed only when UpdateToList reports a change.
                    if (ItemUtility.UpdateToList(response.UserItemStack, items))
                    {
                        gameState.UserItemStacks.UpdateData(items);
                    }

                    var message = string.Format(TextDataManagerBase<TextResources>.Change("ITEM_USE_RESULT_MESSAGE"),
                        TextDataManagerBase<TextResources>.Change("COMMON_GAME_COST"));
                    // Shows the match points before and after using the item; the retry runs only
                    // after this popup closes.
                    GeneralPopup.ValueBeforeAfter(message,
                        previousMatchPoint,
                        gameState.User.Value.match_point,
                        () =>
                        {
                            // After the popup closes, preparation runs again with the same
                            // opponent, this time against the new points; the index is reset to
                            // -1 first, as the retry may store it again.
                            var retryIndex = SelectedItemIndex;
                            SelectedItemIndex = -1;
                            MatchPreparation(retryIndex);
                        });

                    return true;
                });
            }

            // Removing the handler here, whatever isPositive is, prevents double calls on the next
            // open.
            SelectItemPopup.OnClose -= OnCloseMatchRecoverItempop;
        }

        /// <summary>
        /// マッチ対象リストのオープンアニメーションが終わった際に呼ばれます
        /// </summary>
        public void OnMatchOpponentTweenAnimFinish()
        {
            // A disabled tween tells UpdateView that the slide has finished. This can reveal
            // InfomationGroup after returning from Owner, or show the empty-list text.
            TwScrollViewParent.enabled = false;
            UpdateView();
        }

        /// <summary>
        ///  マッチ結果リストのオープンアニメーションが終わった際に呼ばれます
        /// </summary>
        public void OnMatchResultTweenAnimFinish()
        {
            TwResultScrollViewParent.enabled = false;
            UpdateView();
        }

        /// <summary>
        ///  画面の横幅を返します
        /// </summary>
        private float GetBackGroundWidth()
        {
            // Width of the GUI root panel's view, used as the off-screen distance in every slide.
            return GUIRootPanelUI.GetViewSize().x;
        }

        #endregion --------Callbackメソッドここまで-----------

        #region  機能系メソッド

        /// <summary>
        /// メッセージが飛んで行ってるかを確認
        /// </summary>
        /// <returns>true：飛んで行っている。false：飛んで行っていない</returns>
        private bool IsSendAPI()
        {
            // True while any request sent by this class is waiting for its response.
            return (SendCurrentAPI != null);
        }

        /// <summary>
        /// ボタンを何かしら押せるかどうか
        /// </summary>
        /// <returns>true:押せる false:押せない</returns>
        private bool CanUserProcess()
        {
            // Input is refused while a request is pending, after a match start or Main back, and
            // while the match button is held.
            if (IsSendAPI())
            {
                return false;
            }
            if (IsProcessed)
            {
                return false;
            }

            if (MatchClicked)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 対戦相手の一覧と試合結果の一覧の切り替え
        /// </summary>
        private void SwitchUserList()
        {
            // Owner is not handled here. From Main, the first switch fetches history; later
            // switches just animate the lists.
            switch (NowViewType)
            {
                case ViewType.Main:
                    ChangeViewType(ViewType.Result);
                    // With history not yet loaded, the view becomes Result now, but the slides
                    // happen in RecvGetArenaMatchHistories.
                    if (null == HistoryUsers)
                    {
                        SendGetArenaMatchHitories();
                    }
                    else
                    {
                        TweenPositionAccess(false);
                        TweenResultPositionAccess(true);
                        UpdateView();
                    }
                    break;
                case ViewType.Result:
                    // Going back to Main slides the results list out to the right and the opponent
                    // list back in.
                    ChangeViewType(ViewType.Main);
                    TweenPositionAccess(true);
                    TweenResultPositionAccess(false);
                    UpdateView();
                    break;
            }
        }

        /// <summary>
        /// 対戦相手スクロールビューにトゥイーンをつける
        /// </summary>
        private void TweenPositionAccess(bool in_isPlayForward)
        {
            // The tween is enabled first, so UpdateView treats it as running until
            // OnMatchOpponentTweenAnimFinish disables it.
            TwScrollViewParent.enabled = true;
            if (in_isPlayForward)
            {
                // Showing starts one view-width to the left. For a width of 1136, from.x is -1136
                // and the list slides to its `to` position.
                var fromValue = TwScrollViewParent.from;
                fromValue.x = -GetBackGroundWidth();
                TwScrollViewParent.from = fromValue;
                TwScrollViewParent.PlayForward();
            }
            else
            {
                // Hiding plays the same tween backward, toward the off-screen `from`.
                TwScrollViewParent.PlayReverse();
            }
        }

        /// <summary>
        /// 試合結果スクロールビューにトゥイーンをつける
        /// </summary>
        private void TweenResultPositionAccess(bool in_isPlayForward, bool in_isMoveRight = true)
        {
            // Both branches rewrite from and to and then play forward from the start. The results
            // list therefore always moves along a freshly set path.
            TwResultScrollViewParent.enabled = true;
            if (in_isPlayForward)
            {
                var fromValue = TwResultScrollViewParent.from;
                // Showing moves from plus or minus the width to x = 0. For a width of 1136 and
                // in_isMoveRight true, it goes from 1136 to 0.
                fromValue.x = GetBackGroundWidth() * (in_isMoveRight ? 1 : -1);
                TwResultScrollViewParent.from = fromValue;
                fromValue.x = 0;
                TwResultScrollViewParent.to = fromValue;
                TwResultScrollViewParent.ResetToBeginning();
                TwResultScrollViewParent.PlayForward();
            }
            else
            {
                var fromValue = TwResultScrollViewParent.from;
                fromValue.x = GetBackGroundWidth() * (in_isMoveRight ? 1 : -1);
                // Hiding starts from where the list is now and ends off-screen, to the right or to
                // the left.
                TwResultScrollViewParent.from = TwResultScrollViewParent.transform.localPosition;
                TwResultScrollViewParent.to = fromValue;
                TwResultScrollViewParent.ResetToBeginning();
                TwResultScrollViewParent.PlayForward();
            }
        }

        /// <summary>
        /// 他ユーザー詳細を閉じたあとの動作
        /// </summary>
        private void OnOwnerDetailCallbackEnd(bool in_isListUpdate = false)
        {
            // A close request counts only while the owner view is shown.
            if (NowViewType != ViewType.Owner)
            {
                //  前の詳細が残っていて、開いた時の動作を予約していた場合
                return;
            }

            // A null tween means the detail's ready callback has not run yet, so there is nothing
            // to reverse.
            if (null == TweenOwnerObjectUI)
            {
                return;
            }

            if (OwnerDatailObject != null)
            {
                // Returns to the view saved in PrevViewType and slides that list back in; results
                // return from the left, the side they left toward.
                ChangeViewType(PrevViewType);
                switch (NowViewType)
                {
                    case ViewType.Main:
                        TweenPositionAccess(true);
                        break;
                    case ViewType.Result:
                        TweenResultPositionAccess(true, false);
                        break;
                }
                UpdateView();

                // Once the reverse slide ends, the tween and the detail object are destroyed and
                // the reference is cleared, so RecvGetOther can open a new panel.
                EventDelegate.Add(TweenOwnerObjectUI.onFinished, () =>
                {
                    if (TweenOwnerObjectUI != null)
                    {
                        Destroy(TweenOwnerObjectUI);
                        Destroy(OwnerDatailObject);
                        OwnerDatailObject = null;
                    }
                }, true);
                TweenOwnerObjectUI.PlayReverse();
            }
        }

        /// <summary>
        /// A held match button always shows the touch-blocking area. Otherwise it follows
        /// IsProcessed.
        /// </summary>
        private void UpdateDisabledArea()
        {
            if (MatchClicked)
            {
                DisabledArea.SetActive(true);
                return;
            }

            DisabledArea.SetActive(IsProcessed);
        }

        /// <summary>
        /// 画面を更新する
        /// </summary>
        private void UpdateView()
        {
            // Recomputes everything from the current state; it is called after each state change
            // and after each tween finishes.
            UpdateDisabledArea();

            switch (NowViewType)
            {
                case ViewType.Main:
                    LogoUI.gameObject.SetActive(false);
                    MatchPointCostObject.SetActive(true);
                    ButtonLabel.text = MatchResultButtonText;
                    ButtonLabel.alignment = NGUIText.Alignment.Left;
                    MatchOpponentSelectLabel.text = MatchOpponentSelectText;
                    RightArrowSpriteUI.gameObject.SetActive(true);
                    LeftArrowSpriteUI.gameObject.SetActive(false);
                    TwScrollViewParent.gameObject.SetActive(true);
                    // When returning from Owner, the information group stays hidden until the
                    // opponent slide-in finishes.
                    if (PrevViewType == ViewType.Owner)
                    {
                        InfomationGroup.SetActive(!TwScrollViewParent.enabled);
                    }
                    else
                    {
                        InfomationGroup.SetActive(true);
                    }
                    // The results list stays active only while its tween is still running, for
                    // example while it slides out.
                    if (TwResultScrollViewParent.enabled)
                    {
                        TwResultScrollViewParent.gameObject.SetActive(true);
                    }
                    else
                    {
                        TwResultScrollViewParent.gameObject.SetActive(false);
                    }
                    {
                        //ロード中の表示切り替え
                        var getOpponent = SendCurrentAPI as MessageArenaGetMatching;
                        // While the opponent request is pending, the empty-list background is
                        // hidden.
                        if (getOpponent != null)
                        {
                            BlankBackgroundGroup.SetActive(false);
                        }
                        else if (null == OpponentUsers || OpponentUsers.Length <= 0)
                        {
                            // The no-opponents text waits until the list tween is idle.
                            if (!TwScrollViewParent.enabled)
                            {
                                BlankBackgroundGroup.SetActive(true);
                                BlankLabelUI.text = NoMatchPlayerText;
                            }
                            else
                            {
                                BlankBackgroundGroup.SetActive(false);
                            }
                        }
                        else
                        {
                            //通常表示
                            BlankBackgroundGroup.SetActive(false);
                        }
                    }

                    // Once the event term is over, the list is cleared and the end text replaces
                    // anything shown above.
                    if (scene.CurrentEventData.IsEventTerm() == false)
                    {
                        MatchOpponentList.kill(true);
                        BlankBackgroundGroup.SetActive(true);
                        BlankLabelUI.text = EventEndText;
                    }

                    break;
                case ViewType.Owner:
                    // The owner view hides the header group and the blank background, and shows
                    // the team logo.
                    InfomationGroup.SetActive(false);
                    LogoUI.gameObject.SetActive(true);
                    BlankBackgroundGroup.SetActive(false);
                    break;
                case ViewType.Result:
                    // Mirrors Main with the roles of the two lists swapped and the arrow and label
                    // texts reversed.
                    LogoUI.gameObject.SetActive(false);
                    MatchPointCostObject.SetActive(false);
                    ButtonLabel.text = MatchOpponentSelectText;
                    ButtonLabel.alignment = NGUIText.Alignment.Right;
                    MatchOpponentSelectLabel.text = MatchResultButtonText;
                    RightArrowSpriteUI.gameObject.SetActive(false);
                    LeftArrowSpriteUI.gameObject.SetActive(true);
                    TwResultScrollViewParent.gameObject.SetActive(true);
                    // After Owner, the information group waits for the results slide-in to finish.
                    if (PrevViewType == ViewType.Owner)
                    {
                        InfomationGroup.SetActive(!TwResultScrollViewParent.enabled);
                    }
                    else
                    {
                        InfomationGroup.SetActive(true);
                    }
                    // The opponent list stays active only while it is still sliding out.
                    if (TwScrollViewParent.enabled)
                    {
                        TwScrollViewParent.gameObject.SetActive(true);
                    }
                    else
                    {
                        TwScrollViewParent.gameObject.SetActive(false);
                    }
                    {
                        var getHistory = (SendCurrentAPI as MessageArenaGetMatchHistories);

                        // The same loading and empty rules as Main, using the history request and
                        // NoMatchHistoryText.
                        if (getHistory != null)
                        {
                            BlankBackgroundGroup.SetActive(false);
                        }
                        else if (null == HistoryUsers || HistoryUsers.Length <= 0)
                        {
                            if (!TwResultScrollViewParent.enabled)
                            {
                                BlankBackgroundGroup.SetActive(true);
                                BlankLabelUI.text = NoMatchHistoryText;
                            }
                            else
                            {
                                BlankBackgroundGroup.SetActive(false);
                            }
                        }
                        else
                        {
                            //通常表示
                            BlankBackgroundGroup.SetActive(false);
                        }
                    }
                    break;
            }
        }

        #endregion  機能系メソッドここまで

        #region --------外部から呼ばれる系メソッドここから-----------

        /// <summary>
        /// 戻るボタンを押した際の動作を設定しています
        /// </summary>
        public override void Back()
        {
            // Back does nothing while CanUserProcess is false.
            BackStep();
        }

        private void BackStep()
        {
            if (!CanUserProcess())
            {
                return;
            }

            // An open item popup is closed first, and the view stays where it is.
            if (SelectItemPopup != null && SelectItemPopup.IsOpened)
            {
                SelectItemPopup.Close();
            }
            else
            {
                switch (NowViewType)
                {
                    case ViewType.Main:
                        // Leaving for the top view locks input and shows DisabledArea, so nothing
                        // else runs during the transition.
                        IsProcessed = true;
                        UpdateDisabledArea();
                        scene.PrevView<ArenaTop>();
                        break;
                    case ViewType.Result:
                        // From Result, back returns to the opponent list.
                        SwitchUserList();
                        break;
                    case ViewType.Owner:
                        // From Owner, back closes the detail like its own close callback.
                        OnOwnerDetailCallbackEnd();
                        break;
                }
            }
        }

        #endregion --------外部から呼ばれる系メソッドここまで-----------

        #region  ローカルで計算して算出するメソッド

        /// <summary>
        /// このクラスが使用するイベントデータのグループIDを取得。
        /// </summary>
        /// <returns>The arena group I.</returns>
        private int GetArenaGroupID()
        {
            // Arena group id of the scene's current event data, used in the detail, history and
            // match requests.
            return scene.CurrentEventData.arena_group_id;
        }

        /// <summary>
        /// マッチングに必要なポイントを取得する。
        /// </summary>
        /// <returns>The match point cost.</returns>
        private int GetMatchPointCost()
        {
            // Cost comes from the grade table entry for the user's current grade; it is 0 when
            // that grade has no entry.
            int userGrade = scene.CurrentEventData.user_grade;
            ArenaGradeData gradeData = ArenaGrades.Get(userGrade);
            if (null == gradeData) return 0;

            return gradeData.match_point_cost;
        }

        #endregion

        /// <summary>
        /// NowViewTypeを他の値に変更する。
        /// 以前保存していた値はPrevViewTypeに保存する。
        /// </summary>
        /// <param name="type">NowViewTypeに保存する値</param>
        private void ChangeViewType(ViewType type)
        {
            // The previous value must be saved before it is overwritten.
            PrevViewType = NowViewType;
            NowViewType = type;
        }
    }
}
