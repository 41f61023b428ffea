/*
 * Runs the medal tab of the delivery box. It uses the same inventory-item list, history and
 * receive messages as the accessory tab, but stores the replies through the model's medal setup.
 * Lists and history are requested 20 rows per page with a single category ID taken directly from
 * the filter. Receiving sends string IDs and, on success, reloads the not-received list, stepping
 * back a page if the page was emptied. Each send sets Model.IsCommunicating; success callbacks end
 * with EndCommunication, and the error callback clears the flag and shows the status code. A
 * filter change resets to the first page and reloads the current view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataBase;
using Network;

namespace RENLEZA.DeliveryBox
{
#region FilterType of Medal

    public partial class MedalViewList
    {
        /// <summary>
        /// Values are declared out of numeric order (SPRAY 2, SHOES 1), so the name list built by
        /// index runs All, SHOES, SPRAY.
        /// </summary>
        public enum FilterType
        {
            /// <summary>
            /// 全て
            /// </summary>
            [TextResourceKey("DELIVERYBOX_NARROWING_ALL")]
            All = 0,

            /// <summary>
            /// スプレーカン
            /// </summary>
            [TextResourceKey("DELIVERYBOX_NARROWING_SPRAY")]
            SPRAY = 2,

            /// <summary>
            /// シューズ
            /// </summary>
            [TextResourceKey("DELIVERYBOX_NARROWING_SHOES")]
            SHOES = 1,

            /// <summary>
            /// Number of filter choices, 3. It stays correct only while SPRAY is the highest value.
            /// </summary>
            MAX = SPRAY + 1,
        }
    }

#endregion


#region MedalViewList class

    public partial class MedalViewList : ViewList<DeliveryBoxInventoryItemData>
    {
        /// <summary>
        /// 最大絞り込み種類
        /// </summary>
        public const int MaxFilterType = (int)FilterType.MAX;

#region Constructor

        /// <summary>
        /// The model passed to the base class backs the busy flag, the other tabs' counts and the
        /// medal rows.
        /// </summary>
        public MedalViewList( Model _model ) : base( _model )
        {
        }

#endregion


#region Properties

        /// <summary>
        /// 現在の絞り込み方
        /// </summary>
        public FilterType Filter { get; set; }

        /// <summary>
        /// Gives the base class the filter as an integer: All 0, SHOES 1, SPRAY 2.
        /// </summary>
        public override int FilterValue
        {
            get { return (int)Filter; }
        }

        public override string ListName
        {
            get { return TextResources.Change( "DELIVERYBOX_TAB_MEDAL" ); }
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
        /// 絞り込みの名前一覧
        /// </summary>
        public override List<string> GetFilterTypeNames()
        {
            // Capacity is preset because exactly MaxFilterType names are added.
            var names = new List<string>( MaxFilterType );

            for (int index = 0; index < MaxFilterType; ++index)
            {
                // Position i in the list is the filter whose value is i, which SetFilter(string)
                // relies on.
                names.Add( TextResources.Change( ((FilterType)index).GetTextResourceKey() ) );
            }

            return names;
        }

        /// <summary>
        /// 絞り込みの種類を設定
        /// </summary>
        public override void SetFilter( string _newFilterName )
        {
            // With duplicate localized names, IndexOf returns the first, so the later filter
            // cannot be picked by name.
            int index = GetFilterTypeNames().IndexOf( _newFilterName );

            if (index < 0)
            {
                // Any name not in the current language's list is rejected.
                throw new ArgumentException( "不正な絞り込み名が指定されました: '" + _newFilterName + "'" );
            }

            // Index 1 becomes SHOES and index 2 becomes SPRAY.
            SetFilter( (FilterType)index );
        }

        /// <summary>
        /// 通信して一括受け取りを要求する
        /// </summary>
        public override void CommunicateToAcquireAll()
        {
            // With no rows loaded, nothing is sent and the busy flag is left untouched.
            if (ItemCount <= 0)
            {
                Debug.LogWarning( "<color=yellow>受け取るメダルがいっこもない</color>" );
                return;
            }

            // Collects the string inventory IDs of the rows on the loaded page.
            var _deliveryIds = new string[ItemCount];

            for (int index = 0; index < ItemCount; ++index)
            {
                _deliveryIds[index] = Items[index].user_delivery_box_inventory_item_id;
            }

            // Hands off to the string overload, which is the one that sends a medal receive
            // request.
            CommunicateToAcquire( _deliveryIds );
        }

        /// <summary>
        /// 通信して売却を要求する（未実装）
        /// </summary>
        /// <exception cref="InvalidOperationException">メダルは受け取りしかできないのでException</exception>
        public override void CommunicateToTransfer( int[] _deliveryIds )
        {
            // Medals can only be received, so every transfer call throws.
            throw new InvalidOperationException( "メダルは売却できません。" );
        }

        /// <summary>
        /// 通信して未受取り一覧を取得する
        /// </summary>
        public override void CommunicateToGetNotReceivedList()
        {
            var message = new MessageDeliveryBoxGetInventoryItemList( _response => CallbackGetNotReceivedList( _response as MessageDeliveryBoxGetInventoryItemList ),
                                                                      ErrorOnCommunication ) ;

            // The server numbers pages from 1 while CurrentPageIndex starts at 0.
            message.Page = CurrentPageIndex + 1;
            message.PageItemCnt = 20;

            // The filter's integer value is sent directly, so All sends category 0. Unlike the
            // accessory tab, All is not expanded into several categories.
            int category = (int)Filter;

            message.CategoryIds = new List<int> { category };

            message.Sort = Order.Descending;

            message.Send();

            Model.IsCommunicating = true;

            Debug.Log( "<color=gray>通信開始 メダルの未受け取り一覧取得 (" + message.Page + " ページ目)</color>" );
        }

        /// <summary>
        /// 通信して受取り履歴を取得する
        /// </summary>
        public override void CommunicateToGetHistory()
        {
            var message = new MessageDeliveryBoxGetInventoryItemHistory( _response => CallbackGetHistory( _response as MessageDeliveryBoxGetInventoryItemHistory ),
                                                                         ErrorOnCommunication ) ;

            message.Page = CurrentPageIndex + 1;
            message.PageItemCnt = 20;

            // The history request sends the same single category as the not-received request.
            message.CategoryIds = new List<int>{(int)Filter};

            message.Sort = Order.Descending;

            message.Send();

            Model.IsCommunicating = true;

            Debug.Log( "<color=gray>通信開始 メダルの受け取り履歴取得 (" + message.Page + " ページ目)</color>" );
        }

        /// <summary>
        /// 通信して受け取りを要求する
        /// </summary>
        public override void CommunicateToAcquire( int[] _deliveryIds )
        {
        }

        /// <summary>
        /// 通信して受け取りを要求する
        /// </summary>
        public override void CommunicateToAcquire( string[] _deliveryIds )
        {
            var message = new MessageDeliveryBoxReceiveInventoryItem(
                _response => CallbackAcquire( _response as MessageDeliveryBoxReceiveInventoryItem ),
                ErrorOnCommunication );
            
            // Copies the IDs into a new list on the message; an empty array still produces a
            // request.
            message.UserDeliveryBoxInventoryItemIds = new List<string>( _deliveryIds );

            message.Send();

            Model.IsCommunicating = true;

            Debug.Log( "<color=gray>通信開始 メダル受け取り</color>" );
        }

        /// <summary>
        /// 通信して一覧を取得した結果受取り
        /// </summary>
        bool CallbackGetNotReceivedList( MessageDeliveryBoxGetInventoryItemList _response )
        {
            // The sending lambda casts with as, so a reply of another message type arrives as null
            // and throws.
            if (_response == null)
            {
                throw new ArgumentNullException( "message" );
            }

            // Totals are set to one page and zero items whatever the reply contains, so paging
            // stays on the first page and the log below always shows 0.
            TotalPageCount = 1;
            TotalItemCount = 0;
            // Writes the reply's unreceived counts into the other tabs' lists; the accessory tab
            // gets UserDeliveryBoxInventoryCnt.
            Model.GetViewListOf( TabType.Items ).TotalItemCount = _response.UserDeliveryBoxItemCnt;
            Model.GetViewListOf( TabType.Players ).TotalItemCount = _response.UserDeliveryBoxPlayerCnt;
            Model.GetViewListOf( TabType.Accessories ).TotalItemCount = _response.UserDeliveryBoxInventoryCnt;
            // Replaces the model's medal rows with this page's rows.
            Model.SetupMedals( _response.DeliveryBoxInventoryItems.ToArray() );

            Debug.Log( "<color=gray>リフレッシュ！　メダル未受け取り一覧 (" + TotalItemCount + " 件)</color>" );

            EndCommunication();

            return true;
        }

        /// <summary>
        /// 通信して一覧を取得した結果受取り
        /// </summary>
        bool CallbackGetHistory( MessageDeliveryBoxGetInventoryItemHistory _response )
        {
            if (_response == null)
            {
                throw new ArgumentNullException( "message" );
            }

            // History totals are likewise fixed at one page and zero items.
            TotalPageCount = 1;
            TotalItemCount = 0;

            Model.SetupMedals( _response.DeliveryBoxInventoryItems.ToArray() );

            Debug.Log( "<color=gray>リフレッシュ！　メダル履歴一覧 (" + TotalItemCount + " 件)</color>" );

            EndCommunication();

            return true;
        }

        /// <summary>
        /// 受け取りを要求した結果受け取り
        /// </summary>
        bool CallbackAcquire( MessageDeliveryBoxReceiveInventoryItem _response )
        {
            if (_response == null)
            {
                throw new ArgumentNullException( "message" );
            }

            // Number of rows the server reports as received.
            int acquiredCount = _response.DeliveryBoxInventoryItems.Count;
            if (acquiredCount <= 0)
            {
                Debug.Log( "<color=gray>受け取ったメダルはひとつもありません</color>" );
                return false;
            }

            // 受け取ったアイテム数とアイテムリスト内の数が同じならページを一つ戻す
            int currentPageIndex = CurrentPageIndex;
            // When the receive emptied the loaded page, step back a page before reloading.
            // Example: index 1 with 3 rows, 3 received, gives index 0, which requests page 1.
            // Index 0 stays at 0.
            if (ItemCount - acquiredCount == 0)
            {
                --currentPageIndex;
                if (currentPageIndex < 0)
                {
                    currentPageIndex = 0;
                }
            }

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
        bool ErrorOnCommunication( Message _message, ErrorType _errorType, StatusCode _statusCode )
        {
            // Logs the failing command with its error type and status code.
            Debug.LogWarning( "<color=red>受け取りボックス メダル 通信エラー: " + _message.Command + " ( Error=" + _errorType + ", " + _statusCode + " )</color>" );

            // Clears the flag set when the request was sent.
            Model.IsCommunicating = false;

            return Model.Scene.View.ShowError( _statusCode );
        }

        /// <summary>
        /// Static title lookup per view type; unhandled view types give null.
        /// </summary>
        public static string GetTitleText( ViewType viewType )
        {
            string text = null;

            switch (viewType)
            {
            case ViewType.NotReceived:
                text = TextResources.Change( "DELIVERYBOX_TITLE_MEDAL_RECEIVES" );
                break;
            case ViewType.ReceivedHistory:
                text = TextResources.Change( "DELIVERYBOX_TITLE_MEDAL_HISTORY" );
                break;
            }
            return text;
        }

        /// <summary>
        /// Empty-list message per view type; unhandled view types give null.
        /// </summary>
        public static string GetNoItemsText( ViewType _viewType )
        {
            string text = null;

            switch (_viewType)
            {
            case ViewType.NotReceived:
                text = TextResources.Change( "DELIVERYBOX_DISPLAY_NON_MEDAL_RECEIVES" );
                break;
            case ViewType.ReceivedHistory:
                text = TextResources.Change( "DELIVERYBOX_DISPLAY_NON_MEDAL_RECEIPT" );
                break;
            }
            return text;
        }

        /// <summary>
        /// 絞り込みの種類を設定
        /// </summary>
        public void SetFilter( FilterType _newFilter )
        {
            // Setting the same filter again does nothing and sends no request.
            if (Filter != _newFilter)
            {
                Filter = _newFilter;
                // Goes back to the first page whenever the filter changes.
                CurrentPageIndex = 0;

                // Only NotReceived and ReceivedHistory trigger a reload; for any other view type
                // only the filter changes.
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

#endregion
    }
#endregion
}
