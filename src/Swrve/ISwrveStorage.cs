namespace Swrve
{
    using System; 

    /// <summary>
    /// A class that implements ISwrveStorage is responsible for providing platform
    /// specific ways to store data, with one file per user. The settings for the location
    /// and behavior are expected to be configured in the INIT when a class implements
    /// this interface.
    /// </summary>
    public interface ISwrveStorage
    {

        /// <summary>
        /// Save the data with the associated tag attached. The data is expected to passed
        /// / in it's raw &quot;string&quot; form. The method used to save the data can be
        /// platform specific although in general it's recommended not to use 32 bit
        /// &quot;int&quot; hash types as the key. The userId is optional.
        /// </summary>

        void Save(string tag, string data, string userId = null);

        /// <summary>
        /// Load the data with the associated tag attached. The respective data opaque to the
        /// user of the call (i.e. anything). The string data is stored in their &quot;raw&quot;
        /// format. The userId is optional.
        /// </summary>

        string Load(string tag, string userId = null);

        /// <summary>
        /// Remove the data with the associated tag. The method is expecetd already to
        /// exist (see Save / Load). The userId is optional.
        /// </summary>

        void Remove (string tag, string userId = null);

        /// <summary>
        /// Secure storage failed. Only resolution is to downgrade to normal storage.
        /// </summary>

        void SetSecureFailedListener(Action callback);

        /// <summary>
        /// Add data to secure file.
        /// </summary>

        void SaveSecure(string tag, string data, string userId = null);

        /// <summary>
        /// Load data from secure file.
        /// </summary>

        string LoadSecure(string tag, string userId = null);

    }
}
