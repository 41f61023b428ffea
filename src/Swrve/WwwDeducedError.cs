namespace Swrve
{
    namespace Helpers
    {
        /**
         * Deduce the error type so we know the reason we got a WWW error.
         */

        public enum WwwDeducedError : int
        {
            /// <summary>
            /// NoError is 0 and the default; the other three separate network from application
            /// failures.
            /// </summary>
            NoError, 
            NetworkError,
            ApplicationErrorHeader,
            ApplicationErrorBody
        }
    }
}
