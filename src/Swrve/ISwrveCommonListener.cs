/*
 * Declares button callbacks: one takes a custom action string, and one takes a store URL and
 * returns a bool.
 */
namespace Swrve
{
    namespace Messaging
    {
        public interface ISwrveCustomButtonListener
        {
            void OnAction(string customAction);
        }

        public interface ISwrveInstallButtonListener
        {
            bool OnAction(string gameAppStoreUrl);
        }

    }
}
