namespace Swrve
{
    namespace Messaging
    {
        /**
         * How did the event end?
         */
        public enum SwrveActionType : int
        {
            /// <summary>
            /// Values are explicit, so the integers stay fixed if members are reordered.
            /// </summary>
            Install = 0, Dismiss = 1, Custom = 2
        }

    }

}
