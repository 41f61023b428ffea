/*
 * Main screen of player transfer. It binds to the model's count, selection and transfer events,
 * shows the player list through a pool, and keeps the done button in step with the selection.
 * Initialization is split: OnInitialize subscribes the handlers and starts the analyzer's
 * communication, and only the analyzer's Communicated callback analyzes the source players, builds
 * the list and sets HasInitialized. Taps go into the model, and the model's OnSelectPlayer event
 * comes back to update list rows and buttons. Search results and finished transfers both end in
 * SetPlayerList, which deselects all and rebuilds the list.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENLEZA.Transfer
{
    /// <summary>
    /// 選手移籍のメインビュー
    /// </summary>
    public sealed class MainView : AbstractView
    {
        /// <summary>
        /// Seconds that each of the four counters below takes to animate to a new value.
        /// </summary>
        const float CountupDuration = 0.2f;

        /// <summary>
        /// Created in OnInitialize over m_memberList. List taps come back through
        /// OnSelectPlayerInList with an index into Model.CurrentUserPlayers.
        /// </summary>
        PlayerListPool m_playerList;

        [SerializeField]
        [Header("★ GUI")]
        [Tooltip("【必須】選手一覧のプール管理を行うオブジェクトを指定します。")]
        CListPoolCreator m_memberList;

        [SerializeField]
        [Header("★ ボタン")]
        [Tooltip("【必須】選手移籍実行ボタンを指定します。")]
        UIButton m_doneButton;
        [SerializeField]
        [Tooltip("【必須】全選択ボタンを指定します。")]
        UIButton m_selectAllButton;
        [SerializeField]
        [Tooltip("選手検索ボタンを指定します。")]
        UIButton m_searchButton;

        [Header("★ パラメータ表示")]
        [SerializeField]
        [Tooltip("【必須】全所持選手の中で、移籍対象として選択可能な選手の数を表示するラベルの設定を行います。")]
        ParameterIntLabel m_currentHavingPlayerNumber;
        [SerializeField]
        [Tooltip("【必須】全所持選手の数を表示するラベルの設定を行います。")]
        ParameterIntLabel m_maxHavingPlayerNumber;
        [Tooltip("【必須】一覧で選択している選手の数を表示するラベルの設定を行います。")]
        [SerializeField]
        ParameterIntLabel m_selectedPlayerNumber;
        [Tooltip("【必須】選択した選手を移籍させた場合に獲得できるTP数を表示するラベルの設定を行います。")]
        [SerializeField]
        ParameterIntLabel m_acquireTeamPointNumber;

        /// <summary>
        /// 移籍可能な選手の数を変更する
        /// </summary>
        /// <param name="number">移籍可能な選手の数</param>
        public void OnChangeEnabledPlayerCount(int number)
        {
            // Each intermediate count reported by the countup is written to the label, so the
            // number rolls toward the target over CountupDuration.
            m_currentHavingPlayerNumber.SetValueToCountup(number, CountupDuration, delegate(int from, int to) {
                m_currentHavingPlayerNumber.Value = to;
            });
        }

        /// <summary>
        /// 全ての選手数を変更する
        /// </summary>
        /// <param name="number">全ての選手数（移籍不可能な選手も含んだ数</param>
        public void OnChangeAllPlayerCount(int number)
        {
            m_maxHavingPlayerNumber.SetValueToCountup(number, CountupDuration, delegate(int from, int to) {
                m_maxHavingPlayerNumber.Value = to;
            });

        }

        /// <summary>
        /// 移籍させる選手の数を変更する
        /// </summary>
        /// <param name="number">移籍させる選手の数</param>
        public void OnChangeSelectedPlayerCount(int number)
        {
            m_selectedPlayerNumber.SetValueToCountup(number, CountupDuration, delegate(int from, int to) {
                m_selectedPlayerNumber.Value = to;
            });
        }

        /// <summary>
        /// 獲得ポイントを変更する
        /// </summary>
        /// <param name="number">獲得ポイント</param>
        public void OnChangeAcquireTeamPoint(int number)
        {
            m_acquireTeamPointNumber.SetValueToCountup(number, CountupDuration, delegate(int from, int to) {
                m_acquireTeamPointNumber.Value = to;
            });
        }

        private void PlayerAnalyzer_Communicating(UserPlayerStatusAnalyzer sender)
        {
            Debug.Log("PlayerAnalyzer_Communicating");
        }

        private void PlayerAnalyzer_Communicated(UserPlayerStatusAnalyzer sender)
        {
            Debug.Log("PlayerAnalyzer_Communicated");

            // Analysis runs on the model's source players once communication is done, and the list
            // is built from that same array.
            Network.UserPlayerData[] playerList = Model.SourceUserPlayers;
            sender.Analyze(playerList);

            SetPlayerList(playerList);

            // Initialization is complete only here, after the analyzer's reply, not when
            // OnInitialize returns.
            HasInitialized = true;
            Debug.Log("<color=gray>選手移籍メイン画面の初期化完了</color>");
        }

        protected override void OnInitialize()
        {
            // The pool must exist before anything can call SetPlayerList, which destroys and
            // recreates its contents.
            m_playerList = new PlayerListPool(m_memberList, OnSelectPlayerInList);
            
            Model.InitializeSourcePlayers();

            //各ハンドラの初期化
            RegisterTransferHandlers();

            Model.OnSelectPlayer += PlayerSelectionChanged;

            //各変更イベントハンドラの初期化

            Model.ChangedEnabledPlayerCount += OnChangeEnabledPlayerCount;//移籍可能プレイヤー数

            Model.ChangedAllPlayerCount += OnChangeAllPlayerCount;//全プレイヤー数

            Model.ChangedSelectedPlayerCount += OnChangeSelectedPlayerCount;//選択プレイヤー数
            
            Model.ChangedAcquireTeamPoint += OnChangeAcquireTeamPoint;//獲得TP

            //プレイヤー一覧に表示するプレイヤーの条件分析
            UserPlayerStatusAnalyzer analyzer = this.Model.PlayerAnalyzer;
            // Both handlers are attached before CommunicateToGetEntryTeam, so a reply is not
            // missed even if it arrives at once.
            analyzer.Communicating += PlayerAnalyzer_Communicating;
            analyzer.Communicated += PlayerAnalyzer_Communicated;
            analyzer.CommunicateToGetEntryTeam();

            // Sets the initial button state from what the model reports before any list exists.
            RefreshDoneButton();
            RefreshSelectAllButton();
        }

        protected override void OnUninitialize()
        {
            // Every subscription made in OnInitialize is removed here. A missing removal would
            // leave the model calling a torn-down view.
            DeregisterTransferHandlers();
            Model.OnSelectPlayer -= PlayerSelectionChanged;

            //各変更イベントの削除
            Model.ChangedEnabledPlayerCount -= OnChangeEnabledPlayerCount;//移籍可能プレイヤー数

            Model.ChangedAllPlayerCount -= OnChangeAllPlayerCount;//全プレイヤー数
            
            Model.ChangedSelectedPlayerCount -= OnChangeSelectedPlayerCount;//選択プレイヤー数
            
            Model.ChangedAcquireTeamPoint -= OnChangeAcquireTeamPoint;//獲得TP

            //条件分析イベントの削除
            UserPlayerStatusAnalyzer analyzer = this.Model.PlayerAnalyzer;
            analyzer.Communicating -= PlayerAnalyzer_Communicating;
            analyzer.Communicated -= PlayerAnalyzer_Communicated;

            // TeamUtility is also where SceneUserSearchPopupClosed reads the search result from.
            TeamUtility.DataClear();

            Debug.Log("<color=gray>選手移籍メイン画面の終了</color>");
        }

        private void SetPlayerList(IEnumerable<Network.UserPlayerData> userPlayers)
        {
            Debug.Log("<color=gray>選手リスト作成</color>\n" + userPlayers.ToDebugString());

            // Selection is cleared before the rebuild, so no selected id refers to a player that
            // is no longer listed.
            Model.SetSelectAllPlayer(false);

            m_playerList.Destroy();
            m_playerList.Create(userPlayers);

            // Counts and buttons are refreshed only after the rebuild, so they reflect the new
            // list.
            Model.RefreshNumbers();
            RefreshDoneButton();
            RefreshSelectAllButton();
        }

        private void PlayerSelectionChanged(Network.UserPlayerData userPlayer, bool selected)
        {
            // The row can be missing when no pooled item currently shows this player. The buttons
            // are refreshed regardless.
            PlayerListItem item = FindPlayerListItem(userPlayer.user_player_id);
            if (item != null) item.IsSelected = selected;

            RefreshDoneButton();
            RefreshSelectAllButton();
        }

        private PlayerListItem FindPlayerListItem(int userPlayerId)
        {
            // Linear scan of the pool's children, matching on user_player_id. Returns null when no
            // row shows that player, and skips rows with no player bound.
            foreach (Transform child in m_memberList.ItemPool)
            {
                var plItem = child.GetComponent<PlayerListItem>();
                if (plItem != null && plItem.UserPlayer != null && plItem.UserPlayer.user_player_id == userPlayerId) {
                    return plItem;
                }
            }
            return null;
        }

        private void OnSelectPlayerInList(int playerListIndex)
        {
            // The list index is expected to line up with Model.CurrentUserPlayers. The tap only
            // flips the selection in the model; the row changes through PlayerSelectionChanged
            // when the model raises OnSelectPlayer.
            Network.UserPlayerData userPlayer = Model.CurrentUserPlayers[playerListIndex];
            bool willSelected = !Model.IsPlayerSelected(userPlayer.user_player_id);
            Model.SetSelectPlayer(userPlayer, willSelected);
        }

        private void RefreshDoneButton()
        {
            // Enabled only with a model and at least one selected player, so this button never
            // opens the confirm popup with an empty selection.
            m_doneButton.isEnabled = (Model != null && Model.SelectedPlayerCount > 0);
        }

        private void RefreshSelectAllButton()
        {
        }

        public void OnClickDone()
        {
            Debug.Log("<color=gray>移籍実行</color>");

            // The popup reads the selection from this same model when it opens.
            Model.Scene.ConfirmPopup.Open();
        }

        public void OnClickSelectAll()
        {
            Debug.Log("<color=gray>全選択</color>");

            // CanSelectAll decides the direction: true selects the selectable players and false
            // deselects them.
            bool willSelect = Model.CanSelectAll;
            Model.SetSelectAllPlayer(willSelect);

            PlayerListItem item = null;
            foreach (var player in Model.CurrentUserPlayers)
            {
                // Rows for players the model says cannot be selected are left as they are.
                if (!Model.CanSelect(player.user_player_id)) { continue; }
                
                item = FindPlayerListItem(player.user_player_id);
                if (item != null) item.IsSelected = willSelect;

                item = null;
            }

            RefreshSelectAllButton();
        }

        public void OnClickSearch()
        {
            Debug.Log("<color=gray>選手検索</color>");
            // The search popup gets the full source list. Its outcome returns through
            // SceneUserSearchPopupClosed.
            Model.Scene.OpenUserSearchPopup(Model.SourceUserPlayers);
        }

        public override void SceneUserSearchPopupClosed(bool isDecide)
        {
            Debug.Log("<color=gray>選手検索が閉じられた（決定？: " + isDecide + "）</color>");
            // On cancel nothing changes and the current list stays. On decide, the search result
            // becomes the conditioned list and is shown.
            if (isDecide)
            {
                // The result array is copied into a new list before use.
                List<Network.UserPlayerData> players = new List<Network.UserPlayerData>(TeamUtility._UserPlayerDataArray);
                Model.SetSelectAllPlayer(false);
                Model.ConditionedUserPlayers = players.ToArray();
                SetPlayerList(players);
            }
        }
        
        /// <summary>
        /// デフォルトGUIパネル位置から左に出るように設定する
        /// </summary>
        void SetupToBeginUIAnimation()
        {
            //初期アニメーションは左から入ってくるようにする
            Vector3 offset = Vector3.left * Model.Scene.Panel.width;
            // Each TweenPosition's start point is pushed left by the panel width, and the object
            // is moved there. For example, width 720 and position (0,0) give from (-720,0), so
            // playing the tween slides it in from the left.
            var tweens = GetComponentsInChildren<TweenPosition>();
            foreach (var tween in tweens)
            {
                tween.from = tween.transform.localPosition + offset;
                tween.transform.localPosition = tween.from;
            }
        }

        /// <summary>
        /// 開始時のTweenを演出をする
        /// </summary>
        public void RunBeginUIAnimation()
        {
            var tween = GetComponent<UIPlayTween>();
            // Does nothing if this object has no UIPlayTween.
            if (tween != null) { tween.Play(true); }
        }

        private void RegisterTransferHandlers()
        {
            Model.Transfering += OnTransfering;
            Model.Transfered += OnTransfered;
        }

        private void DeregisterTransferHandlers()
        {
            Model.Transfering -= OnTransfering;
            Model.Transfered -= OnTransfered;
        }

        private void OnTransfering(Model sender, TransferingEventArgs e)
        {}

        private void OnTransfered(Model sender, TransferedEventArgs e)
        {
            // After a transfer, the code shows a one-button dialog that closes itself and plays
            // the sound. It then reloads the source players and rebuilds the list from
            // CurrentUserPlayers, which also clears the selection.
            string message = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("TRANS_FINISH_MESSAGE");
            Debug.Log("<color=gray>" + message + "</color>");

            SimpleDialogManager dialog = SimpleDialogManager.Instance;
            dialog.PopUp(DialogParam.BUTTON_NUM.ONE, message, delegate(){ dialog.Exit(); });

            SoundManager.Instance.PlaySe("306_get");

            Model.InitializeSourcePlayers();
            SetPlayerList(Model.CurrentUserPlayers);
        }
    }
}
