/*
 * Shows one page of the players waiting in the delivery box, or of the box's player history, and
 * lets them be received into the owned players or sold. Each list request sends the page and
 * rarity filter. Its reply sets the page and item totals, hands the rows to Model.SetupPlayers and
 * calls EndCommunication. Receiving and selling both finish with ReloadAfter, which refetches the
 * not-received list and steps back a page when the current one would be emptied. Choosing a new
 * rarity restarts from the first page and refetches whichever view is shown.
 */
using System.Collections.Generic;
using System.Linq;
using DataBase;
using Network;

namespace RENLEZA.DeliveryBox
{
    /// <summary>
    /// 受け取りボックスの選手の一覧。レアリティで絞り込め、受け取りと移籍（売却）ができる
    /// </summary>
    public class PlayerViewList : ViewList<DeliveryBoxPlayerData>
    {
        public PlayerViewList( Model model ) : base( model )
        {
        }

        /// <summary>
        /// 絞り込むレアリティ（0 なら全て）
        /// </summary>
        public int Rarity { get; set; }

        /// <summary>
        /// Exposes Rarity as the base class's generic filter value, so 0 stands for no rarity
        /// filter.
        /// </summary>
        public override int FilterValue
        {
            get { return Rarity; }
        }

        public override string ListName
        {
            get { return TextResources.Change( "DELIVERYBOX_TAB_PLAYER" ); }
        }

        public override string TitleText
        {
            // The title follows ViewType, so it changes when the tab switches between pending
            // players and history.
            get { return TextResources.Change( ViewType == ViewType.NotReceived ? "DELIVERYBOX_TITLE_PLAYER_RECEIVES" : "DELIVERYBOX_TITLE_PLAYER_HISTORY" ); }
        }

        public override string NoItemsText
        {
            // Reuses the item tab's empty-list text, picked by the same ViewType.
            get { return ItemViewList.GetNoItemsText( ViewType ); }
        }

        // 絞り込みに出すレアリティ（先頭の 0 は全て）
        private static int[] Rarities
        {
            // Rebuilt on every access: the distinct rarities of the rarity master sorted
            // ascending, behind a leading 0. Master rarities 3, 1, 3, 5 give [0, 1, 3, 5].
            // GetFilterTypeNames and SetFilter both index this array, so a name's position always
            // maps back to its rarity.
            get { return new[] { 0 }.Concat( DataBase.Rarities.AllData.Select( n => n.rarity ).Distinct().OrderBy( n => n ) ).ToArray(); }
        }

        /// <summary>
        /// 絞り込みの名前一覧（全て、レアリティの低い順）
        /// </summary>
        public override List<string> GetFilterTypeNames()
        {
            // Index 0 gets the all text and every other entry gets the star text with its rarity
            // number, in the same order as Rarities.
            return Rarities.Select( n => n == 0 ? TextResources.Change( "DELIVERYBOX_NARROWING_ALL" ) : TextResources.Change( "COMMON_STAR_NUMBER", n ) ).ToList();
        }

        public override void SetFilter( string newFilterName )
        {
            // The name is resolved by position: with Rarities [0, 1, 3, 5], the third name gives
            // index 2 and rarity 3.
            int index = GetFilterTypeNames().IndexOf( newFilterName );
            // An unknown name (index -1) or the rarity already in force changes nothing and sends
            // no request.
            if (index < 0 || Rarities[index] == Rarity)
            {
                return;
            }
            Rarity = Rarities[index];
            // The old page may not exist under the new filter, so paging restarts at the first
            // page.
            CurrentPageIndex = 0;
            if (ViewType == ViewType.NotReceived)
            {
                CommunicateToGetNotReceivedList();
            }
            else
            {
                CommunicateToGetHistory();
            }
        }

        public override void CommunicateToGetNotReceivedList()
        {
            // The reply also carries the not-received totals of the item, accessory and medal
            // tabs, so this one request keeps every tab's total current.
            new MessageDeliveryBoxPlayerGetList( response =>
            {
                var message = (MessageDeliveryBoxPlayerGetList)response;
                // Both totals come from the server and apply to the current rarity filter.
                TotalPageCount = message.MaxPage;
                TotalItemCount = message.ConditionCnt;
                // 他のタブの未受け取り数も更新する
                Model.GetViewListOf( TabType.Items ).TotalItemCount = message.UserDeliveryBoxItemCnt;
                Model.GetViewListOf( TabType.Accessories ).TotalItemCount = message.UserDeliveryBoxAccessoryCnt;
                Model.GetViewListOf( TabType.Medals ).TotalItemCount = message.UserDeliveryBoxMedalCnt;
                Model.SetupPlayers( message.UserDeliveryBoxPlayers );
                EndCommunication();
                return true;
            }, ErrorOnCommunication )
            {
                // CurrentPageIndex counts from 0, so one is added for the page number sent.
                Page = CurrentPageIndex + 1,
                Rarity = Rarity,
                Order = (int)Order.Descending,
            }.Send();
            // Marks the model busy, which keeps IsAllGettingEnabled false.
            Model.IsCommunicating = true;
        }

        public override void CommunicateToGetHistory()
        {
            // Takes the same page and rarity parameters as the pending list, but this reply only
            // updates this tab's totals.
            new MessageDeliveryBoxGetPlayerHistory( response =>
            {
                var message = (MessageDeliveryBoxGetPlayerHistory)response;
                TotalPageCount = message.MaxPage;
                TotalItemCount = message.ConditionCnt;
                Model.SetupPlayers( message.UserDeliveryBoxPlayers );
                EndCommunication();
                return true;
            }, ErrorOnCommunication )
            {
                Page = CurrentPageIndex + 1,
                Rarity = Rarity,
                Order = (int)Order.Descending,
            }.Send();
            Model.IsCommunicating = true;
        }

        public override void CommunicateToAcquire( int[] deliveryIds )
        {
            new MessageDeliveryBoxReceivePlayer( response =>
            {
                // 獲得した選手を所持選手に加える
                var userPlayers = new List<UserPlayerData>( Singleton<GameStateManager>.Instance.UserPlayers.Value );
                // The owned list is copied before the received players are appended, so UpdateData
                // gets a new list holding both the old and the new players.
                userPlayers.AddRange( ((MessageDeliveryBoxReceivePlayer)response).UserPlayers );
                Singleton<GameStateManager>.Instance.UserPlayers.UpdateData( userPlayers );
                // The number of ids sent, not the reply, decides whether the page is treated as
                // emptied.
                ReloadAfter( deliveryIds.Length );
                return true;
            }, ErrorOnCommunication )
            {
                // The ids are user_delivery_box_player_id values of delivery box rows, not user
                // player ids.
                UserDeliveryBoxPlayerIds = new List<int>( deliveryIds ),
            }.Send();
            Model.IsCommunicating = true;
        }

        public override void CommunicateToAcquire( string[] deliveryIds )
        {
        }

        public override void CommunicateToAcquireAll()
        {
            // Items holds only the current page, so this receives that page's rows; an empty page
            // sends nothing.
            if (ItemCount > 0)
            {
                CommunicateToAcquire( Items.Select( n => n.user_delivery_box_player_id ).ToArray() );
            }
        }

        /// <summary>
        /// 選手を移籍（売却）してチームポイントにする
        /// </summary>
        public override void CommunicateToTransfer( int[] deliveryIds )
        {
            // The reply's user replaces the stored user, and the grand menu's cost point info is
            // refreshed.
            new MessageDeliveryBoxSellPlayer( response =>
            {
                Singleton<GameStateManager>.Instance.User.UpdateData( ((MessageDeliveryBoxSellPlayer)response).User );
                Singleton<GrandMenuManager>.Instance.SetCostPointInfo();
                ReloadAfter( deliveryIds.Length );
                return true;
            }, ErrorOnCommunication )
            {
                UserDeliveryBoxPlayerIds = new List<int>( deliveryIds ),
            }.Send();
            Model.IsCommunicating = true;
        }

        /// <summary>
        /// 受け取り・移籍の後に一覧を取り直す（ページが空になるなら一つ前のページ）
        /// </summary>
        private void ReloadAfter( int removedCount )
        {
            // Example: page index 2 holding 3 rows with 3 removed gives 0 <= 0, so page index 1 is
            // fetched instead; on page 0 the index stays 0.
            if (ItemCount - removedCount <= 0 && CurrentPageIndex > 0)
            {
                --CurrentPageIndex;
            }
            CommunicateToGetNotReceivedList();
        }
    }
}
