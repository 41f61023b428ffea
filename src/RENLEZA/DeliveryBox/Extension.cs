/*
 * Extension helpers for the delivery box: toggling between the not-received and received-history
 * views, and expiry checks for the three delivered data types. Each expiry check treats expires of
 * 0 as no limit and otherwise compares expires_at_time with the current UTC time.
 */
using Network;
using System;

namespace RENLEZA.DeliveryBox
{
    /// <summary>
    /// 配信ボックスの拡張メソッドを集めたクラスです。
    /// </summary>
    public static class Extension
    {
        #region ポータルタブ

        /// <summary>
        /// 切り替え後の次のViewTypeを返します。
        /// </summary>
        /// <returns>
        /// 受領済みは受領可能、受領可能は受領済み、未知はエラーを返します。
        /// </returns>
        public static ViewType GetSwitchNextViewType(this ViewType viewType)
        {
            // Any value other than the two handled ones, including Unknown, maps to Unknown.
            ViewType viewTypeResult = ViewType.Unknown;

            switch (viewType)
            {
                case ViewType.NotReceived:
                    viewTypeResult = ViewType.ReceivedHistory;
                    break;
                case ViewType.ReceivedHistory:
                    viewTypeResult = ViewType.NotReceived;
                    break;
            }

            return viewTypeResult;
        }

        #endregion ポータルタブ

        /// <summary>
        /// 現在の時間から期限までの経過時間を返します。
        /// </summary>
        public static TimeSpan GetSpanFromNowTo(this DateTime toDateTime)
        {
            // Subtracts UtcNow, and DateTime subtraction ignores Kind, so toDateTime must hold UTC
            // for the span to be right. A time in the past gives a negative span.
            return toDateTime - DateTime.UtcNow;
        }

        #region 有効期限 - 経過時間

        /// <summary>
        /// 期限までの経過時間を返します。
        /// </summary>
        public static TimeSpan GetSpanToExpire(this DeliveryBoxItemData deliveryItem)
        {
            return GetSpanFromNowTo(deliveryItem.expires_at_time);
        }

        /// <summary>
        /// 期限までの経過時間を返します。
        /// </summary>
        public static TimeSpan GetSpanToExpire(this DeliveryBoxPlayerData deliveryPlayer)
        {
            return GetSpanFromNowTo(deliveryPlayer.expires_at_time);
        }

        /// <summary>
        /// 期限までの経過時間を返します。
        /// </summary>
        public static TimeSpan GetSpanToExpire(this DeliveryBoxInventoryItemData _deliveryAccessory)
        {
            // Also serves medals, which share DeliveryBoxInventoryItemData with accessories.
            return GetSpanFromNowTo(_deliveryAccessory.expires_at_time);
        }

        #endregion 有効期限 - 経過時間

        #region 有効期限 - 期限確認

        /// <summary>
        /// 期限が無期限であるか判定します。
        /// </summary>
        public static bool IsExpireInfinity(this DeliveryBoxItemData deliveryItem)
        {
            // An expires value of 0 marks no limit; IsExpired then never reads expires_at_time.
            return deliveryItem.expires == 0;
        }

        /// <summary>
        /// 期限が無期限であるか判定します。
        /// </summary>
        public static bool IsExpireInfinity(this DeliveryBoxPlayerData deliveryPlayer)
        {
            return deliveryPlayer.expires == 0;
        }

        /// <summary>
        /// 期限が無期限であるか判定します。
        /// </summary>
        public static bool IsExpireInfinity(this DeliveryBoxInventoryItemData _deliveryAccessory)
        {
            return _deliveryAccessory.expires == 0;
        }

        /// <summary>
        /// 期限切れであるか判定します。
        /// </summary>
        public static bool IsExpired(this DeliveryBoxItemData deliveryItem)
        {
            // The no-limit check short-circuits, so expires_at_time is read only for limited
            // entries. A span of exactly 0 counts as expired. An entry that expired 5 seconds ago
            // gives -5 and is expired; one due in 30 seconds gives 30 and is not.
            return !deliveryItem.IsExpireInfinity()
                && deliveryItem.GetSpanToExpire().TotalSeconds <= 0;
        }

        /// <summary>
        /// 期限切れであるか判定します。
        /// </summary>
        public static bool IsExpired(this DeliveryBoxPlayerData deliveryPlayer)
        {
            return !deliveryPlayer.IsExpireInfinity()
                && deliveryPlayer.GetSpanToExpire().TotalSeconds <= 0;
        }

        /// <summary>
        /// 期限切れであるか判定します。
        /// </summary>
        public static bool IsExpired(this DeliveryBoxInventoryItemData _deliveryAccessory)
        {
            return !_deliveryAccessory.IsExpireInfinity()
                && _deliveryAccessory.GetSpanToExpire().TotalSeconds <= 0;
        }

        #endregion 有効期限 - 期限確認
    }
}
