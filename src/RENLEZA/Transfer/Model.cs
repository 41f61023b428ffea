/*
 * Tracks which owned players are picked for transfer and sends the sale. InitializeSourcePlayers
 * must run first, because it snapshots SourceUserPlayers, which CanSelect, GetSelectedPlayers and
 * RefreshNumbers all read. The selection is kept as user_player_id values. Select-all takes them
 * from the search-filtered list, while counting and selling resolve them against the full list.
 * Each selection change calls RefreshNumbers to push counts and the team point sum to the Changed
 * events. Transfer raises Transfering, sends the ids, updates the game state from the reply and
 * raises Transfered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Network;

namespace RENLEZA.Transfer
{
    /// <summary>
    /// 選手移籍のモデル。所持選手のうち移籍させる選手の選択と、移籍の通信を受け持つ
    /// </summary>
    public class Model
    {
        public delegate void SelectPlayerEventHandler(UserPlayerData userPlayer, bool selected);
        public delegate void ChangedNumberEventHandler(int number);
        public delegate void TransferingEventHandler(Model sender, TransferingEventArgs e);
        public delegate void TransferedEventHandler(Model sender, TransferedEventArgs e);

        private readonly TransferScene m_scene;

        // 選択中の選手（user_player_id）
        private readonly List<int> m_selectedIds = new List<int>();

        public Model(TransferScene scene)
        {
            m_scene = scene;
            PlayerAnalyzer = new UserPlayerStatusAnalyzer();
        }

        /// <summary>選手の選択が変わった</summary>
        public event SelectPlayerEventHandler OnSelectPlayer;
        /// <summary>移籍できる選手の数が変わった</summary>
        public event ChangedNumberEventHandler ChangedEnabledPlayerCount;
        /// <summary>所持選手の数が変わった</summary>
        public event ChangedNumberEventHandler ChangedAllPlayerCount;
        /// <summary>選択中の選手の数が変わった</summary>
        public event ChangedNumberEventHandler ChangedSelectedPlayerCount;
        /// <summary>移籍で得られるチームポイントが変わった</summary>
        public event ChangedNumberEventHandler ChangedAcquireTeamPoint;
        /// <summary>移籍の通信を始める</summary>
        public event TransferingEventHandler Transfering;
        /// <summary>移籍が終わった</summary>
        public event TransferedEventHandler Transfered;

        public TransferScene Scene
        {
            get { return m_scene; }
        }

        /// <summary>選手の状態（チーム・エントリー所属）の分析</summary>
        public UserPlayerStatusAnalyzer PlayerAnalyzer { get; private set; }

        /// <summary>所持選手すべて</summary>
        public UserPlayerData[] SourceUserPlayers { get; private set; }

        /// <summary>検索で絞り込んだ選手（一覧に出す選手）</summary>
        public UserPlayerData[] ConditionedUserPlayers { get; set; }

        /// <summary>一覧に出している選手</summary>
        public UserPlayerData[] CurrentUserPlayers
        {
            // A null ConditionedUserPlayers means no search is applied, so the whole owned list is
            // shown.
            get { return ConditionedUserPlayers ?? SourceUserPlayers; }
        }

        public int SelectedPlayerCount
        {
            get { return m_selectedIds.Count; }
        }

        /// <summary>選択中の選手の移籍で得られるチームポイント</summary>
        public int AcquireTeamPoint
        {
            // Recomputed on each read by summing CalculateTransferPrice over the selected players;
            // with nothing selected it is 0.
            get { return GetSelectedPlayers().Sum(n => n.CalculateTransferPrice()); }
        }

        /// <summary>一覧のうち選択できる選手がまだ全部は選ばれていない（全選択できる）</summary>
        public bool CanSelectAll
        {
            // False when the shown list is empty or when every selectable player in it is already
            // chosen.
            get { return CurrentUserPlayers.Any(n => CanSelect(n) && !IsPlayerSelected(n.user_player_id)); }
        }

        /// <summary>
        /// 所持選手を読み直し、選択と絞り込みを解く
        /// </summary>
        public void InitializeSourcePlayers()
        {
            // ToArray takes its own array, so later changes to the game state's list do not reach
            // it until this runs again.
            SourceUserPlayers = Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray();
            ConditionedUserPlayers = null;
            // Old selections and search results are dropped together with the old list.
            m_selectedIds.Clear();
            RefreshNumbers();
        }

        /// <summary>
        /// 移籍できる選手か（移籍可能な選手で、チームにも大会エントリーにも入っていない）
        /// </summary>
        public bool CanSelect(int userPlayerId)
        {
            // An id that is not among SourceUserPlayers is never selectable.
            UserPlayerData userPlayer = PlayerDataUtility.GetUserPlayerData(SourceUserPlayers, userPlayerId);
            return userPlayer != null && CanSelect(userPlayer);
        }

        private bool CanSelect(UserPlayerData userPlayer)
        {
            // Both the player's own transfer check and its team or entry status must allow it.
            return userPlayer.CanTransfer() && PlayerAnalyzer.GetStatus(userPlayer.user_player_id).IsEnabledForMaterial();
        }

        public bool IsPlayerSelected(int userPlayerId)
        {
            return m_selectedIds.Contains(userPlayerId);
        }

        /// <summary>
        /// 選手を選択・選択解除する。選択できない選手は選ばない
        /// </summary>
        public void SetSelectPlayer(UserPlayerData userPlayer, bool selected)
        {
            // Nothing changes and no event fires when the player already has the requested state,
            // or when an unselectable player is being selected. Because of this check, an id is
            // never added twice.
            if (IsPlayerSelected(userPlayer.user_player_id) == selected || (selected && !CanSelect(userPlayer)))
            {
                return;
            }
            if (selected)
            {
                m_selectedIds.Add(userPlayer.user_player_id);
            }
            else
            {
                m_selectedIds.Remove(userPlayer.user_player_id);
            }
            // Only single changes raise OnSelectPlayer; SetSelectAllPlayer only refreshes the
            // counts.
            if (OnSelectPlayer != null) { OnSelectPlayer(userPlayer, selected); }
            RefreshNumbers();
        }

        /// <summary>
        /// 一覧の選択できる選手をすべて選択、またはすべて選択解除する
        /// </summary>
        public void SetSelectAllPlayer(bool selected)
        {
            if (!selected)
            {
                // Deselecting clears every id, including those of players hidden by the current
                // search.
                m_selectedIds.Clear();
            }
            else
            {
                // Selecting covers only the shown list and skips players already chosen, so no id
                // is added twice.
                foreach (UserPlayerData userPlayer in CurrentUserPlayers)
                {
                    if (CanSelect(userPlayer) && !IsPlayerSelected(userPlayer.user_player_id))
                    {
                        m_selectedIds.Add(userPlayer.user_player_id);
                    }
                }
            }
            RefreshNumbers();
        }

        public UserPlayerData[] GetSelectedPlayers()
        {
            // Walks the full owned list, so the result follows its order and leaves out any id not
            // found in it.
            return SourceUserPlayers.Where(n => IsPlayerSelected(n.user_player_id)).ToArray();
        }

        /// <summary>
        /// 数の表示を今の状態で更新させる
        /// </summary>
        public void RefreshNumbers()
        {
            // Example: 10 owned players with 4 transferable and 2 selected send 4, 10 and 2,
            // followed by the summed price.
            if (ChangedEnabledPlayerCount != null) { ChangedEnabledPlayerCount(SourceUserPlayers.Count(CanSelect)); }
            if (ChangedAllPlayerCount != null) { ChangedAllPlayerCount(SourceUserPlayers.Length); }
            if (ChangedSelectedPlayerCount != null) { ChangedSelectedPlayerCount(SelectedPlayerCount); }
            if (ChangedAcquireTeamPoint != null) { ChangedAcquireTeamPoint(AcquireTeamPoint); }
        }

        /// <summary>
        /// 選択中の選手を移籍させる
        /// </summary>
        public void Transfer()
        {
            UserPlayerData[] players = GetSelectedPlayers();
            // With nothing selected no event fires and no request is sent.
            if (players.Length == 0)
            {
                return;
            }
            // Raised before the request so listeners see exactly the players being sold.
            if (Transfering != null) { Transfering(this, new TransferingEventArgs(players)); }

            // The loading overlay is shown here and removed in both the success and the error
            // handler.
            LoadingManager.Instance.ShortLoadingDraw(true);
            new MessagePlayerSell(message =>
            {
                LoadingManager.Instance.DestroyForceObj();
                var reply = (MessagePlayerSell)message;
                GameStateManager gameState = Singleton<GameStateManager>.Instance;
                // The reply's player list replaces the owned players, and its user replaces the
                // stored user.
                gameState.UserPlayers.UpdateData(reply.UserPlayers);
                gameState.User.UpdateData(reply.User);
                Singleton<GrandMenuManager>.Instance.SetCostPointInfo();
                if (Transfered != null) { Transfered(this, new TransferedEventArgs(reply.TeamPoint)); }
                return true;
            }, (message, error, status) =>
            {
                // 既定のエラー表示に任せる
                LoadingManager.Instance.DestroyForceObj();
                return false;
            })
            {
                // Sends user_player_id values in the order of GetSelectedPlayers.
                UserPlayerIds = players.Select(n => n.user_player_id).ToList(),
            }.Send();
        }
    }
}
