/*
 * Reuses the v1 exception in the v2 namespace by subclassing it, so handlers catching v1 also
 * catch this.
 */
namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
	/// <summary>
	/// Plugin.GenericSigning Exception class
	/// </summary>
    public class GenericSigningPluginException : v1.Types.GenericSigningPluginException
    {
        /// <summary>
        /// Passes both arguments unchanged to the v1 base constructor.
        /// </summary>
        public GenericSigningPluginException(string errorCode, string message) : base(errorCode, message)
        {
        }
    }
}
