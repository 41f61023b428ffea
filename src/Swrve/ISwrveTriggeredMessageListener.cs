/*
 * Receives a SwrveMessage when one fires, and offers a way to dismiss the message currently shown.
 */
namespace Swrve
{
    namespace Messaging
    {

        /**
         * Handling messages triggered from code.
         */

        public interface ISwrveTriggeredMessageListener
        {
            void OnMessageTriggered(SwrveMessage message);
            void DismissCurrentMessage(); 
        }
    }
}
