namespace Swrve
{
    namespace IAP
    {
        /// <summary>
        /// Receipt access sits behind one method returning Base64 text.
        /// </summary>
        public interface IapReceipt
        {
            /// <summary>
            /// Returns the receipt from the store as a Base64 encoded string
            /// </summary>
            string GetBase64EncodedReceipt();

        }
    }
}
