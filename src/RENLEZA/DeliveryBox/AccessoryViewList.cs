/*
 * Runs the accessory tab of the delivery box. It builds paged list, history and receive requests,
 * and stores the server's replies in the model. Changing the filter resets to the first page and
 * reloads whichever list the current view type shows. A successful receive reloads the
 * not-received list, stepping back one page if the whole page was taken. Every send sets
 * Model.IsCommunicating; the success callbacks finish with EndCommunication, and the error
 * callback clears the flag and passes the status code to the scene's error display. Filter names
 * shown to the user are mapped back to enum values by their position in the name list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataBase;
using Network;

namespace RENLEZA.DeliveryBox
{
#region FilterType of Accessory

    /// <summary>
    /// 絞り込みの種類
    /// </summary>
    public partial class AccessoryViewList
    {
        /// <summary>
        /// Values are declared out of numeric order (SPRAY is 2, SHOES is 1). The name list is
        /// built by casting each index, so it runs All, SHOES, SPRAY whatever order the members are
        /// declared in.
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
            /// Number of filter choices: SPRAY + 1 = 3. It serves as the loop bound and list
            /// capacity, which only holds while SPRAY stays the highest value.
            /// </summary>
            MAX = SPRAY + 1,
        }
    }

#endregion


#region AccessoryViewList class

    public partial class AccessoryViewList : ViewList<DeliveryBoxInventoryItemData>
    {
        /// <summary>
        /// 最大絞り込み種類
        /// </summary>
        public const int MaxFilterType = (int)FilterType.MAX;

#region Constructor

        /// <summary>
        /// The model passed to the base class is what the callbacks below use for the busy flag,
        /// the other tabs' counts and storing received rows.
        /// </summary>
        public AccessoryViewList( Model _model ) : base( _model )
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
            get { return TextResources.Change( "DELIVERYBOX_TAB_ACCESSORY" ); }
        }

        /// <summary>
        /// Uses the base class's ViewType; any view type other than NotReceived and ReceivedHistory
        /// yields null.
        /// </summary>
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
                // Index i is cast to FilterType and its resource key is localized, so position i
                // in the list is the filter whose value is i. SetFilter(string) depends on this
                // position-to-value match.
                names.Add( TextResources.Change( ((FilterType)index).GetTextResourceKey() ) );
            }

            return names;
        }

        /// <summary>
        /// 絞り込みの種類を設定
        /// </summary>
        public override void SetFilter( string _newFilterName )
        {
            // Finds the localized name by position in a freshly built list. If two filters
            // localize to the same text, IndexOf returns the first, so the later one cannot be
            // picked by name.
            int index = GetFilterTypeNames().IndexOf( _newFilterName );

            if (index < 0)
            {
                // Rejects any name not in the current language's list, so callers must pass a name
                // taken from GetFilterTypeNames.
                throw new ArgumentException( "不正な絞り込み名が指定されました: '" + _newFilterName + "'" );
            }

            // Position maps straight to the enum value, e.g. index 1 becomes SHOES and index 2
            // becomes SPRAY.
            SetFilter( (FilterType)index );
        }

        /// <summary>
        /// 通信して一括受け取りを要求する
        /// </summary>
        public override void CommunicateToAcquireAll()
        {
            // With no rows loaded, nothing is sent and Model.IsCommunicating is left untouched.
            if (ItemCount <= 0)
            {
                Debug.LogWarning( "<color=yellow>受け取る装備品がいっこもない</color>" );
                return;
            }

            // Collects the string inventory IDs of the rows currently loaded, which is the current
            // page rather than the whole box.
            var _deliveryIds = new string[ItemCount];

            for (int index = 0; index < ItemCount; ++index)
            {
                _deliveryIds[index] = Items[index].user_delivery_box_inventory_item_id;
            }

            // Hands off to the string overload, which is the one that builds an accessory receive
            // request.
            CommunicateToAcquire( _deliveryIds );
        }

        /// <summary>
        /// 通信して売却を要求する（未実装）
        /// </summary>
        /// <exception cref="InvalidOperationException">装備品は受け取りしかできないのでException</exception>
        public override void CommunicateToTransfer( int[] _deliveryIds )
        {
            // Accessories can only be received, so every transfer call throws.
            throw new InvalidOperationException( "装備品は売却できません。" );
        }

        /// <summary>
        /// 通信して未受取り一覧を取得する
        /// </summary>
        public override void CommunicateToGetNotReceivedList()
        {
            var message = new MessageDeliveryBoxGetInventoryItemList( _response => CallbackGetNotReceivedList( _response as MessageDeliveryBoxGetInventoryItemList ),
                                                                      ErrorOnCommunication ) ;

            // The server numbers pages from 1 while CurrentPageIndex starts at 0, so index 0
            // requests page 1.
            message.Page = CurrentPageIndex + 1;
            // Each request asks for 20 rows per page.
            message.PageItemCnt = 20;

            message.CategoryIds = new List<int>();
            // All is expanded into three category IDs (Armor, Shoes, SprayCan) in one request; any
            // other filter sends its own integer value as the single category ID.
            if (this.Filter == FilterType.All)
            {
                // 全表示
                message.CategoryIds.Add( (int)ItemCategory.Armor );
                message.CategoryIds.Add( (int)ItemCategory.Shoes );
                message.CategoryIds.Add( (int)ItemCategory.SprayCan );
            }else
            {
                message.CategoryIds.Add( (int)Filter );
            }

            // Requests descending order from the server.
            message.Sort = Order.Descending;

            message.Send();

            // Stays set until a success callback calls EndCommunication or ErrorOnCommunication
            // clears it.
            Model.IsCommunicating = true;

            Debug.Log( "<color=gray>通信開始 装備品の未受け取り一覧取得 (" + message.Page + " ページ目)</color>" );
        }

        /// <summary>
        /// 通信して受取り履歴を取得する
        /// </summary>
        public override void CommunicateToGetHistory()
        {
            // Same page, page-size, category and ordering rules as the not-received request, sent
            // to the history endpoint instead.
            var message = new MessageDeliveryBoxGetInventoryItemHistory( _response => CallbackGetHistory( _response as MessageDeliveryBoxGetInventoryItemHistory ),
                                                                         ErrorOnCommunication ) ;

            message.Page = CurrentPageIndex + 1;
            message.PageItemCnt = 20;

            message.CategoryIds = new List<int>();
            if (this.Filter == FilterType.All)
            {
                // 全表示
                message.CategoryIds.Add( (int)ItemCategory.Armor );
                message.CategoryIds.Add( (int)ItemCategory.Shoes );
                message.CategoryIds.Add( (int)ItemCategory.SprayCan );
            }
            else
            {
                message.CategoryIds.Add( (int)Filter );
            }

            message.Sort = Order.Descending;

            message.Send();

            Model.IsCommunicating = true;

            Debug.Log( "<color=gray>通信開始 装備品の受け取り履歴取得 (" + message.Page + " ページ目)</color>" );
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

            Debug.Log( "<color=gray>通信開始 装備品受け取り</color>" );
        }

        /// <summary>
        /// 通信して一覧を取得した結果受取り
        /// </summary>
        bool CallbackGetNotReceivedList( MessageDeliveryBoxGetInventoryItemList _response )
        {
            // The sending lambda casts the reply with as, so a reply of any other message type
            // arrives here as null and throws.
            if (_response == null)
            {
                throw new ArgumentNullException( "message" );
            }

            // Page and item totals come from the reply so the view can bound page navigation.
            TotalPageCount = _response.MaxPage;
            TotalItemCount = _response.ConditionCnt;

            // The not-received reply also carries unreceived counts for the other tabs. These are
            // written into those tabs' lists so their totals refresh without extra requests.
            Model.GetViewListOf( TabType.Items ).TotalItemCount = _response.UserDeliveryBoxItemCnt;
            Model.GetViewListOf( TabType.Players ).TotalItemCount = _response.UserDeliveryBoxPlayerCnt;
            Model.GetViewListOf( TabType.Medals ).TotalItemCount = _response.UserDeliveryBoxInventoryCnt;
            // Replaces the model's accessory rows with the rows of this page.
            Model.SetupAccessories( _response.DeliveryBoxInventoryItems.ToArray() );

            Debug.Log( "<color=gray>リフレッシュ！　装備品未受け取り一覧 (" + TotalItemCount + " 件)</color>" );

            // Ends the communicating state only after the model has been updated.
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

            TotalPageCount = _response.MaxPage;
            TotalItemCount = _response.ConditionCnt;

            // The history reply updates only this tab; the other tabs' counts are left as they
            // are.
            Model.SetupAccessories( _response.DeliveryBoxInventoryItems.ToArray() );

            Debug.Log( "<color=gray>リフレッシュ！　装備品履歴一覧 (" + TotalItemCount + " 件)</color>" );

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

            // Number of rows the server reports as received by this request.
            int acquiredCount = _response.DeliveryBoxInventoryItems.Count;
            // If nothing was received, no refresh is requested and false is returned.
            if (acquiredCount <= 0)
            {
                Debug.Log( "<color=gray>受け取った装備品はひとつもありません</color>" );
                return false;
            }

            // 受け取ったアイテム数とアイテムリスト内の数が同じならページを一つ戻す
            int currentPageIndex = CurrentPageIndex;
            // When the receive emptied the loaded page, step back a page so the refresh does not
            // ask for a page that may no longer exist. Example: index 2 with 5 rows, 5 received,
            // gives index 1, so page 2 is requested. Index 0 is clamped at 0.
            if (ItemCount - acquiredCount == 0)
            {
                --currentPageIndex;
                if (currentPageIndex < 0)
                {
                    currentPageIndex = 0;
                }
            }

            // CurrentPageIndex is written only when the value actually changed.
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
            Debug.LogWarning( "<color=red>受け取りボックス 装備品 通信エラー: " + _message.Command + " ( Error=" + _errorType + ", " + _statusCode + " )</color>" );

            // Clears the flag that was set when the request was sent.
            Model.IsCommunicating = false;

            // The error display's result becomes the callback's return value.
            return Model.Scene.View.ShowError( _statusCode );
        }

        /// <summary>
        /// Static, so a title can be resolved for any view type without an instance; unhandled view
        /// types give null.
        /// </summary>
        public static string GetTitleText( ViewType viewType )
        {
            string text = null;

            switch (viewType)
            {
            case ViewType.NotReceived:
                text = TextResources.Change( "DELIVERYBOX_TITLE_ACCESSORY_RECEIVES" );
                break;
            case ViewType.ReceivedHistory:
                text = TextResources.Change( "DELIVERYBOX_TITLE_ACCESSORY_HISTORY" );
                break;
            }
            return text;
        }

        /// <summary>
        /// Empty-list message for the given view type; unhandled view types give null.
        /// </summary>
        public static string GetNoItemsText( ViewType _viewType )
        {
            string text = null;

            switch (_viewType)
            {
            case ViewType.NotReceived:
                text = TextResources.Change( "DELIVERYBOX_DISPLAY_NON_ACCESSORY_RECEIVES" );
                break;
            case ViewType.ReceivedHistory:
                text = TextResources.Change( "DELIVERYBOX_DISPLAY_NON_ACCESSORY_RECEIPT" );
                break;
            }
            return text;
        }

        /// <summary>
        /// 絞り込みの種類を設定
        /// </summary>
        public void SetFilter( FilterType _newFilter )
        {
            // Setting the same filter again does nothing, so no duplicate request is sent.
            if (Filter != _newFilter)
            {
                Filter = _newFilter;
                // Goes back to the first page because the new filter's results start over.
                CurrentPageIndex = 0;

                // Only the two known view types trigger a reload; for any other, the filter
                // changes without a request.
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
