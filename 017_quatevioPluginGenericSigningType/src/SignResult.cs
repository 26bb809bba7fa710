namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Class containing the result of the sign information
    /// </summary>
    public class SignResult : v1.Types.SignResult
    {
        /// <summary>
        /// Only forwards to the base constructor; adds no state of its own.
        /// </summary>
        public SignResult() : base() { }
    }
}
