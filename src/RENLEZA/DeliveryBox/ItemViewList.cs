/*
 * Runs the item tab of the delivery box. It sends paged list, history and receive requests, and
 * applies the replies to the model and to the player's stored game state. On a successful receive
 * it also merges the granted item stacks into the stored stacks and replaces the user record. It
 * may update the stored IAP point value and its menu display, then reloads the not-received list.
 * A filter change resets to the first page and reloads the current view. Each send sets
 * Model.IsCommunicating; success callbacks end with EndCommunication, and errors clear the flag
 * and show the status code. Receive requests use integer item IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataBase;
using Network;
using ItemData = Network.ItemData;

namespace RENLEZA.DeliveryBox
{
#region FilterType of Item

    /// <summary>
    /// 絞り込みの種類
    /// </summary>
    public partial class ItemViewList
    {
        /// <summary>
        /// Values count up from 0 in declaration order, so the name list built by index follows
        /// this order.
        /// </summary>
        public enum FilterType
        {
            /// <summary>
            /// 全て
            /// </summary>
            [TextResourceKey("DELIVERYBOX_NARROWING_ALL")]
            All = 0,

            /// <summary>
            /// チームポイント
            /// </summary>
            [TextResourceKey("DELIVERYBOX_NARROWING_TEAMPOINT")]
            TeamPoints,

            /// <summary>
            /// 補助アイテム
            /// </summary>
            [TextResourceKey("DELIVERYBOX_NARROWING_AID_ITEM")]
            SupportingItems,

            /// <summary>
            /// チケット
            /// </summary>
            [TextResourceKey("DELIVERYBOX_NARROWING_TICKET")]
            Tickets,

            /// <summary>
            /// ガチャチケット
            /// </summary>
            [TextResourceKey("SPECIAL_MATCH_TICKET_NAME")]
            GachaTickets,

            /// <summary>
            /// Number of filters, 5. It must stay last, because the name list and MaxFilterType
            /// both use it as their bound.
            /// </summary>
            Max,
        }
    }
#endregion


#region ItemViewList class

    public partial class ItemViewList : ViewList<DeliveryBoxItemData>
    {
        /// <summary>
        /// 最大絞り込み種類
        /// </summary>
        public const int MaxFilterType = (int)FilterType.Max;


#region Constructor

        /// <summary>
        /// The model passed to the base class is what the callbacks use for the busy flag, the
        /// other tabs' counts and storing received rows.
        /// </summary>
        public ItemViewList( Model model ) :base(model)
        {
        }

#endregion


#region Properties

        /// <summary>
        /// 現在の絞り込み方
        /// </summary>
        public FilterType Filter { get; set; }

        /// <summary>
        /// Gives the base class the filter as an integer, from All = 0 up to GachaTickets = 4.
        /// </summary>
        public override int FilterValue
        {
            get { return (int)Filter; }
        }

        public override string ListName
        {
            get { return TextResources.Change( "DELIVERYBOX_TAB_ITEM" ); }
        }

        public override string TitleText
        {
            get { return GetTitleText( ViewType ); }
        }

        public override string NoItemsText
        {
            get { return GetNoItemsText( ViewType ); }
        }

#endregion


#region Public

        /// <summary>
        /// Static title lookup per view type; unhandled view types give null.
        /// </summary>
        public static string GetTitleText( ViewType viewType )
        {
            string text = null;

            switch (viewType)
            {
            case ViewType.NotReceived:
                text = TextResources.Change( "DELIVERYBOX_TITLE_ITEM_RECEIVES" );
                break;
            case ViewType.ReceivedHistory:
                text = TextResources.Change( "DELIVERYBOX_TITLE_ITEM_HISTORY" );
                break;
            }
            return text;
        }

        /// <summary>
        /// Empty-list message per view type; unhandled view types give null.
        /// </summary>
        public static string GetNoItemsText( ViewType viewType )
        {
            string text = null;

            switch (viewType)
            {
            case ViewType.NotReceived:
                text = TextResources.Change( "DELIVERYBOX_DISPLAY_NON_RECEIVES" );
                break;
            case ViewType.ReceivedHistory:
                text = TextResources.Change( "DELIVERYBOX_DISPLAY_NON_RECEIPT" );
                break;
            }
            return text;
        }

        /// <summary>
        /// 絞り込みの名前一覧
        /// </summary>
        public override List<string> GetFilterTypeNames()
        {
            // Bound taken directly from Max, which equals MaxFilterType.
            const int max = (int)FilterType.Max;
            var names = new List<string>( max );

            for (int index = 0; index < max; ++index)
            {
                // Index i is cast to FilterType, so position i in the list is the filter with
                // value i; SetFilter(string) depends on this.
                names.Add( TextResources.Change( ((FilterType)index).GetTextResourceKey() ) );
            }
            return names;
        }

        /// <summary>
        /// 絞り込みの種類を設定
        /// </summary>
        public override void SetFilter (string newFilterName)
        {
            // If two filters localize to the same text, IndexOf returns the first, so the later
            // one cannot be selected by name.
            int index = GetFilterTypeNames().IndexOf (newFilterName);

            if (index < 0)
            {
                throw new ArgumentException ("不正な絞り込み名が指定されました: '" + newFilterName + "'" );
            }

            // Position maps straight to the enum value because the values count up from 0.
            SetFilter ((FilterType)index);
        }

        /// <summary>
        /// 絞り込みの種類を設定
        /// </summary>
        public void SetFilter (FilterType newFilter)
        {
            // Setting the same filter again does nothing and sends no request.
            if (Filter != newFilter)
            {
                Filter = newFilter;
                // Goes back to the first page whenever the filter changes.
                CurrentPageIndex = 0;

                if (ViewType == ViewType.NotReceived)
                {
                    CommunicateToGetNotReceivedList();
                }
                else if (ViewType == ViewType.ReceivedHistory)
                {
                    CommunicateToGetHistory();
                }
            }
        }

        /// <summary>
        /// 通信して未受取り一覧を取得する
        /// </summary>
        public override void CommunicateToGetNotReceivedList()
        {
            var message = new MessageDeliveryBoxItemGetList(
                _response => CallbackGetNotReceivedList( _response as MessageDeliveryBoxItemGetList ),
                ErrorOnCommunication );
            
            // The server numbers pages from 1 while CurrentPageIndex starts at 0.
            message.Page = CurrentPageIndex + 1;
            // The filter's integer value is sent as the category ID, so All sends 0 and TeamPoints
            // sends 1. Only GachaTickets is replaced with ItemCategory.GachaTicket.
            int category = (int)Filter;
            if (this.Filter == FilterType.GachaTickets)
            {
                category = (int)ItemCategory.GachaTicket;
            }
            // Always exactly one category ID, including for All.
            message.CategoryIds = new List<int>{ category };
            // No page size is set here, unlike the inventory-item requests in the other tabs.
            message.Order    = Order.Descending;
            message.Send();

            // Stays set until a success callback calls EndCommunication or ErrorOnCommunication
            // clears it.
            Model.IsCommunicating = true;

            Debug.Log( "<color=gray>通信開始 アイテムの未受け取り一覧取得 (" + message.Page + " ページ目)</color>" );
        }
        
        /// <summary>
        /// 通信して受取り履歴を取得する
        /// </summary>
        public override void CommunicateToGetHistory()
        {
            // Same paging, category and ordering rules as the not-received request, sent to the
            // history endpoint.
            var message = new MessageDeliveryBoxGetItemHistory(
                _response => CallbackGetHistory( _response as MessageDeliveryBoxGetItemHistory ),
                ErrorOnCommunication );
            
            message.Page = CurrentPageIndex + 1;
            int category = (int)Filter;
            if (this.Filter == FilterType.GachaTickets)
            {
                category = (int)ItemCategory.GachaTicket;
            }
            message.CategoryIds = new List<int>{ category };
            message.Order    = Order.Descending;
            message.Send();

            Model.IsCommunicating = true;

            Debug.Log( "<color=gray>通信開始 アイテムの受け取り履歴取得 (" + message.Page + " ページ目)</color>" );
        }

        /// <summary>
        /// 通信して受け取りを要求する
        /// </summary>
        public override void CommunicateToAcquire( int[] deliveryIds )
        {
            var message = new MessageDeliveryBoxReceiveItem(
                _response => CallbackAcquire( _response as MessageDeliveryBoxReceiveItem ),
                ErrorOnCommunication );

            // Copies the integer IDs into a new list on the message; an empty array still produces
            // a request.
            message.UserDeliveryBoxItemIds = new List<int>( deliveryIds );

            message.Send();

            Model.IsCommunicating = true;

            Debug.Log( "<color=gray>通信開始 アイテム受け取り</color>" );
        }

        /// <summary>
        /// 通信して受け取りを要求する
        /// </summary>
        public override void CommunicateToAcquire( string[] _deliveryIds )
        {
        }

        /// <summary>
        /// 通信して一括受け取りを要求する
        /// </summary>
        public override void CommunicateToAcquireAll()
        {
            // With no rows loaded, nothing is sent and the busy flag is left untouched.
            if (ItemCount <= 0)
            {
                Debug.LogWarning( "<color=yellow>受け取るアイテムがいっこもない</color>" );
                return;
            }

            // Gathers the integer IDs of the rows currently loaded, which is the current page
            // only.
            var _deliveryIds = new int[ItemCount];
            
            for (int index = 0; index < ItemCount; ++index)
            {
                _deliveryIds[index] = Items[index].user_delivery_box_item_id;
            }

            // Hands off to the integer overload, which is the one that sends item receive
            // requests.
            CommunicateToAcquire( _deliveryIds );
        }

        /// <summary>
        /// 通信して売却を要求する（未実装）
        /// </summary>
        /// <exception cref="InvalidOperationException">アイテムは受け取りしかできないのでException</exception>
        public override void CommunicateToTransfer( int[] deliveryIds )
        {
            // Items can only be received, so every transfer call throws.
            throw new InvalidOperationException ("アイテムは売却できません。");
        }

        /// <summary>
        /// 通信して一覧を取得した結果受取り
        /// </summary>
        bool CallbackGetNotReceivedList( MessageDeliveryBoxItemGetList message )
        {
            // The sending lambda casts with as, so a reply of another message type arrives as null
            // and throws.
            if (message == null)
            {
                throw new ArgumentNullException( "message" );
            }

            // Totals come from the reply so page navigation is bounded by the server's counts.
            TotalPageCount = message.MaxPage;
            TotalItemCount = message.ConditionCnt;

            // The reply carries unreceived counts for the other three tabs. They are written into
            // those tabs' lists so their totals refresh without separate requests.
            Model.GetViewListOf( TabType.Players ).TotalItemCount = message.UserDeliveryBoxPlayerCnt;
            Model.GetViewListOf( TabType.Accessories ).TotalItemCount = message.UserDeliveryBoxAccessoryCnt;
            Model.GetViewListOf( TabType.Medals ).TotalItemCount = message.UserDeliveryBoxMedalCnt;
            // Replaces the model's item rows with this page.
            Model.SetupItems( message.UserDeliveryBoxItems.ToArray() );

            Debug.Log( "<color=gray>リフレッシュ！　アイテム未受け取り一覧 (" + TotalItemCount + " 件)</color>" );

            EndCommunication();

            return true;
        }

        /// <summary>
        /// 通信して一覧を取得した結果受取り
        /// </summary>
        bool CallbackGetHistory( MessageDeliveryBoxGetItemHistory message )
        {
            if (message == null)
            {
                throw new ArgumentNullException( "message" );
            }

            TotalPageCount = message.MaxPage;
            TotalItemCount = message.ConditionCnt;

            // The history reply updates only this tab's rows and totals.
            Model.SetupItems( message.UserDeliveryBoxItems.ToArray() );

            Debug.Log( "<color=gray>リフレッシュ！　アイテム履歴一覧 (" + TotalItemCount + " 件)</color>" );

            EndCommunication();

            return true;
        }

        /// <summary>
        /// 受け取りを要求した結果受け取り
        /// </summary>
        bool CallbackAcquire( MessageDeliveryBoxReceiveItem message )
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            // Number of delivery-box rows the server reports as received.
            int acquiredCount = message.UserDeliveryBoxItems.Count;
            if (acquiredCount <= 0 )
            {
                Debug.Log( "<color=gray>受け取ったアイテムはひとつもありません</color>" );
                // With nothing received, the stored stacks, user record, points and list are all
                // left unchanged, and false is returned.
                return false;
            }

            bool isUpdated = false;

            // 増えたアイテムの適用
            var userItemStackList = new List<ItemData>( Singleton<GameStateManager>.Instance.UserItemStacks.Value );
            foreach (var acquiredItem in message.UserItemStacks)
            {
                // Finds an owned stack with the same item and expiry; null means no such stack is
                // held.
                var targetData = ItemUtility.GetItemDataByItemIdAndExpire( userItemStackList, acquiredItem );
                if (targetData != null)// nullでないということはexpire_atが同じ＝既に所持中だということ
                {
                    // The received stack's values are copied over the matching owned stack rather
                    // than added as a second entry.
                    targetData.CopyFrom( acquiredItem );
                    Debug.Log( "<color=gray>" + acquiredItem.name + " " + acquiredItem.cnt + " 個を追加入手した\n" + acquiredItem + "</color>" );
                }
                else                    // expire_atが違うなどはここに来る
                {
                    // A new item, or one with a different expiry, becomes a separate stack.
                    userItemStackList.Add( acquiredItem );
                    Debug.Log( "<color=gray>" + acquiredItem.name + " " + acquiredItem.cnt + " 個を新しく手持ちに加えた\n" + acquiredItem + "</color>" );
                }

                // Set for every received stack, so any non-empty UserItemStacks leads to the sort
                // and store below.
                isUpdated = true;
            }

            // アイテムが更新されていた場合に更新通知
            if (isUpdated)
            {
                // Re-sorts ascending in default order, since appended stacks would otherwise sit
                // at the end of the list.
                userItemStackList = ItemUtility.SortByDefault( userItemStackList, SortOrder.Ascending ).ToList();
                Debug.Log( ItemUtility.ToDebugString( userItemStackList ) );
                // Stores the merged list in one call once all stacks are applied.
                Singleton<GameStateManager>.Instance.UserItemStacks.UpdateData( userItemStackList );
            }

            // ユーザー情報を現在のものと差し替え
            Singleton<GameStateManager>.Instance.User.UpdateData( message.User );
            Debug.Log( "<color=gray>ユーザー情報の更新\n" + message.User + "</color>");

            // An IapPoint of -1 leaves the stored point value and the menu display unchanged; any
            // other value replaces both.
            if (message.IapPoint != -1)
            {
                Singleton<GameStateManager>.Instance.IapPoint = message.IapPoint;
                Singleton<GrandMenuManager>.Instance.UpdateCtPoint( Singleton<GameStateManager>.Instance.IapPoint );
            }
            

            // 受け取ったアイテム数とアイテムリスト内の数が同じならページを一つ戻す
            int currentPageIndex = CurrentPageIndex;
            // When the receive emptied the loaded page, step back a page before reloading.
            // Example: index 3 with 4 rows, 4 received, gives index 2, which requests page 3.
            // Index 0 stays at 0.
            if (ItemCount - acquiredCount == 0)
            {
                --currentPageIndex;
                if (currentPageIndex < 0)
                {
                    currentPageIndex = 0;
                }
            }

            // CurrentPageIndex is written only when the value changed.
            if (currentPageIndex != CurrentPageIndex)
            {
                CurrentPageIndex = currentPageIndex;
            }

            // リストを更新
            CommunicateToGetNotReceivedList();

            return true;
        }

        /// <summary>
        /// 通信エラーのコールバック
        /// </summary>
        bool ErrorOnCommunication( Message message, ErrorType errorType, StatusCode statusCode )
        {
            // Logs the failing command with its error type and status code.
            Debug.LogWarning( "<color=red>受け取りボックス アイテム 通信エラー: " + message.Command + " ( Error=" + errorType + ", " + statusCode + " )</color>" );

            // Clears the flag set when the request was sent.
            Model.IsCommunicating = false;

            // The error display's result becomes the callback's return value.
            return Model.Scene.View.ShowError( statusCode );
        }
#endregion
    }
#endregion
}
