/*
 * Shows a list of items in a popup, lets the player pick one, and closes with a positive or
 * negative answer. Callers pass the items to SetupItems before Open. Open then starts
 * SetupForItemList, which waits for the ListAdapter and feeds it one item per frame. Selections
 * come back through SelectItem, which stores the item and its list index. Each Refresh recomputes
 * row highlights and button states from that pair. Decide and Cancel set the answer flag and play
 * the closing tween, and InternalClosed, hooked to OnClose, hides the popup and destroys the rows.
 */
using System.Linq;
using UnityEngine;
using Utility = Network.Utility;

#region コメント

/*

	リストからアイテムを選択する共通ポップアップ

*/

#endregion コメント

namespace Popups.SelectItemToUse {
    /// <summary> ポップアップ自身が UIPlayTween を持っている </summary>
    [RequireComponent(typeof(UIPlayTween))]
    public class Popup : PopupBase {
        /// <summary> リストの構築、格納、表示を担うコンポーネント </summary>
        [SerializeField, Header("Select Item to Use Popup"), Tooltip("")] private ListAdapter m_listAdapter = null;

        /// <summary> 上部メッセージを表示するラベル </summary>
        [Tooltip("")] [SerializeField] private UILabel m_messageLabel = null;

        /// <summary> 決定ボタン </summary>
        [SerializeField, Tooltip("")] private UIButton m_decideButton = null;

        /// <summary> キャンセルボタン </summary>
        [SerializeField, Tooltip("")] private UIButton m_cancelButton = null;

        /// <summary> 表示するアイテム一覧 </summary>
        private Network.ItemData[] m_items;

        /// <summary> 選択中のリストインデックス </summary>
        private int m_selectedIndex = -1;

        /// <summary> 選択アイテムを見つけられなかった場合の値 </summary>
        public static readonly Network.ItemData NoSelectedItemData = null;

    #region Accessors

        /// <summary> 取得 <summary>
        public string MessageText { get { return null != m_messageLabel ? m_messageLabel.text : null; }

            /// <summary> 上部メッセージテキスト設定 </summary>
            set { if (null != m_messageLabel) { m_messageLabel.text = value; } }
        }

        /// <summary> 決定ボタン内にあるラベルコンポーネント </summary>
        private UILabel DecideLabel {
            // Looked up with GetComponentInChildren on every access, and null when the button is
            // unassigned or has no label; DecideText then reads null and its setter does nothing.
            get { return null != m_decideButton ? m_decideButton.GetComponentInChildren<UILabel>() : null; }
        }

        /// <summary> 決定ボタンの文言 </summary>
        public string DecideText {
            get { var label = DecideLabel; return label ? label.text : null; }

            /// <summary> 決定ボタンの文言設定 </summary>
            set { var label = DecideLabel; if (label) { label.text = value; } }
        }

        /// <summary> キャンセルボタン内にあるラベルコンポーネント </summary>
        private UILabel CancelLabel {
            get { return null != m_cancelButton ? m_cancelButton.GetComponentInChildren<UILabel>() : null; }
        }

        /// <summary> キャンセルボタンの文言 </summary>
        public string CancelText {
            get { var label = CancelLabel; return label ? label.text : null; }

            /// <summary> キャンセルボタンの文言設定 </summary>
            set { var label = CancelLabel; if (label) { label.text = value; } }
        }

        /// <summary> 選択したアイテム </summary>
        public Network.ItemData SelectedItem { get; protected set; }

        /// <summary> アイテム選択したか </summary>
        public bool IsItemSelected { get { return SelectedItem != NoSelectedItemData; } }

        /// <summary> リストアダプタ </summary>
        protected ListAdapter ListAdapter { get { return m_listAdapter; } }

    #endregion

        /// <summary> 初期化, Unity API </summary>
        protected override void Awake() {
            base.Awake();

            // Subscribed here and removed in OnDestroy, so every close hides the popup and clears
            // its rows without the caller doing it.
            OnClose += InternalClosed;

            InitializeTween();
        }

        /// <summary> 解放, Unity API </summary>
        protected virtual void OnDestroy() {
            // アニメーション解除
            ReleaseTween();

            OnClose -= InternalClosed;
        }

        /// <summary> 背景をクリック </summary>
        protected virtual void OnClick() {
            // A background click before the tween is set up is only logged; after that it acts
            // like the cancel button, but without the expiry check that OnClickCancel does.
            if (!IsTweenInitialized) {
                Debug.Log("<color=red>not initialized</color>");
                return;
            }

            Debug.Log("<color=gray>ウィンドウ外をクリック</color>");
            Cancel();
        }

        /// <summary> 開いている場合に true </summary>
        public override bool IsOpened {
            get { return base.IsOpened && IsTweenInitialized; }
        }

        /// <summary> 開く, Util.OpenPopup から呼ぶ </summary>
        public override bool Open() {
            // Refuses to reopen an open popup, so a second call cannot start a second fill
            // coroutine over the same list.
            if (IsOpened) { return false; }

            SetVisible(true);
            FitToScreenSize();

            m_isPositiveAnswer = false;

            // ポップアップ内にアイテムを準備する
            StartCoroutine(SetupForItemList());

            // Runs before any rows exist, so at this point it only sets the buttons;
            // SetupForItemList refreshes again once the rows are added.
            Refresh();

            PlayTween(false);

            return true;
        }

        /// <summary> 閉じる </summary>
        public override bool Close() {
            if (!IsTweenInitialized) { return false; }

            // 開いていない状態では何もしない
            if (!IsOpened) { return false; }

            // Only starts the closing tween; hiding and list teardown happen in InternalClosed
            // through OnClose.
            PlayTween(true);

            return true;
        }

        /// <summary> ポップアップを決定して閉じる </summary>
        protected override bool Decide() {
            // Decide and Cancel both ignore input while a tween runs, so a double tap during an
            // animation cannot change the answer or close twice.
            if (!IsTweenInitialized) { return false; }

            // アニメーション中は無視
            if (IsTweenRunning) { return false; }

            m_isPositiveAnswer = true;
            return Close();
        }

        /// <summary> ポップアップをキャンセルして閉じる </summary>
        protected override bool Cancel() {
            if (!IsTweenInitialized) { return false; }

            // アニメーション中は無視
            if (IsTweenRunning) { return false; }

            m_isPositiveAnswer = false;
            return Close();
        }

        /// <summary> ポップアップに表示するアイテムセットを登録 </summary>
        public void SetupItems(System.Collections.Generic.IEnumerable<Network.ItemData> items) {
            // Copied into an array, so later changes to the caller's sequence do not reach the
            // popup. It must be called before Open, because the fill coroutine iterates this
            // array.
            m_items = items.ToArray();

            // 選択情報をリセット
            SelectedItem = NoSelectedItemData;

            // 既存のアイテムを解放
            m_listAdapter.DestroyList();
            m_listAdapter.Popup = this;
        }

        /// <summary> アイテムリストにデータを登録 </summary>
        private System.Collections.IEnumerator SetupForItemList(System.Action callback = null) {
            // リスト初期化完了まで待機
            while (!m_listAdapter.IsInitialized) { yield return new WaitForSeconds(0.2f); }

            // リストにデータ追加
            foreach (var anItem in m_items) {
                // Each item is added and the list rearranged, then the coroutine yields one frame,
                // so 30 items take at least 30 frames instead of one long frame.
                m_listAdapter.AddItem(anItem);

                // 要素数が膨大になるとなかなか処理が終わらない
                // ブロックしすぎ防止に追加個所ごとに再配置
                m_listAdapter.ArrangeListItems();
                yield return null;
            }

            Refresh();

            // リスト内のアイテムを更新
            m_listAdapter.RefreshList();

            // コールバック呼び出し
            if (callback != null) {
                callback();
            }

            yield return true;
        }

        /// <summary> 選択状態を適用 </summary>
        public virtual void SelectItem(ListAdapter.ListData listData) {
            // A null entry clears the selection: SelectedItem becomes null, Refresh disables the
            // decide button and removes every highlight, and the index goes back to -1.
            if (listData == null) {
                DeselectItem();
                
                // 選択解除したのでデフォルトのインデックスに戻す
                m_selectedIndex = -1;

            } else {

                Debug.Log("アイテムを選択: '" + listData.Item.name + "'\n" + listData.Item);

                // The item and its Index are stored together, because RefreshHighlight matches row
                // positions against the index, not against the item.
                SelectedItem = listData.Item;
                
                // リストアイテム再構築でヘンな値が入らないように拾っておく
                m_selectedIndex = listData.Index;

                Refresh();
            }
        }

        /// <summary> アイテムの選択状態を解除 </summary>
        protected void DeselectItem() {
            Debug.Log("アイテム選択解除");

            SelectedItem = NoSelectedItemData;

            Refresh();
        }

        /// <summary> クローズ処理 </summary>
        private void InternalClosed(bool isPositive) {
            Debug.Log("Internal Closed");

            SetVisible(false);

            m_listAdapter.DestroyList();
        }

        /// <summary> 決定ボタン押下 </summary>
        public void OnClickDecide() {
            Debug.Log("決定押下");

            Decide();
        }

        /// <summary> キャンセルボタン押下 </summary>
        public void OnClickCancel() {
            Debug.Log("キャンセル押下");

            bool isHit=false;
            // Looks for any item whose expires_at is nonzero and already past by local time.
            // Example: if one of five items has expired, isHit is set and the scan stops.
            for( int  idx=0 ;idx<m_items.Length ;idx++){
                // 有効期限「0」は無期限とする
                if (m_items[idx].expires_at != 0 && System.DateTime.Now > Utility.ToDateTime(m_items[idx].expires_at)){
                    isHit=true;
                    break;
                }
            }

            if(isHit){
                // When something has expired, the item stacks are fetched from the server first,
                // and Cancel runs in the callback whatever isSuccess is; otherwise Cancel runs at
                // once.
                Singleton<GameStateManager>.Instance.UserItemStacks.GetServer( delegate(bool isSuccess){ 
                    Cancel(); 
                }, true);
            } else{
                Cancel(); 
            }
        }

        /// <summary> 表示更新 </summary>
        protected void Refresh() {
            RefreshHighlight();
            RefreshDecideButton();
            RefreshCancelButton();
        }

        /// <summary> 決定ボタンの有効無効 </summary>
        private void RefreshDecideButton() {
            if (m_decideButton != null) {
                // The decide button is usable only while an item is selected; the cancel button
                // stays enabled.
                m_decideButton.isEnabled = IsItemSelected;
            }
        }

        /// <summary> キャンセルボタンの有効無効 </summary>
        private void RefreshCancelButton() {
            if (m_cancelButton != null) {
                m_cancelButton.isEnabled = true;
            }
        }

        /// <summary> ハイライト表示 </summary>
        private void RefreshHighlight() {
            // Rows without a ListAdapterItem are logged and skipped. Example: with an item
            // selected and m_selectedIndex 2, only row 2 is highlighted; with nothing selected,
            // none are.
            for (var index = 0; index < m_listAdapter.ItemCount; index++) {
                var content   = m_listAdapter.GetListContent(index);
                var component = content.GetComponentInChildren<ListAdapterItem>();

                if (component == null) {
                    Debug.Log("<color=yellow>ListAdapterItem が見つからない（" + content + "）</color>");
                    continue;
                }

                component.IsHighlighted = IsItemSelected && (m_selectedIndex == index);
            }
        }
    }
}
