namespace Swrve
{

    /// <summary>
    /// The stack for the REST service. Currently only supports US and EU.
    /// </summary>

    public enum Stack : int
    {
        /// <summary>
        /// US is 0 and so the default stack.
        /// </summary>
        US = 0, 
        EU = 1
    }
}
