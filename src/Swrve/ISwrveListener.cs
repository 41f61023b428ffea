/*
 * Declares two listeners: one is told when a message format is about to show, is showing, or is
 * dismissed, and one receives push notification payloads as string-keyed dictionaries on arrival
 * or when the app opens from one.
 */
using System.Collections.Generic;

namespace Swrve
{
    namespace Messaging
    {
        
        public interface ISwrveMessageListener
        {
            void OnShow (SwrveMessageFormat format);
            void OnShowing (SwrveMessageFormat format);
            void OnDismiss (SwrveMessageFormat format);
        }
    }

    public interface ISwrvePushNotificationListener
    {
        void OnNotificationReceived(Dictionary<string, object> notificationJson);
        void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson);

    }
}
