using System.Xml.XPath;

namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Class containing the result of preparation information
    /// </summary>
    public class PrepareResult : BasePrepareResult
    {
        /// <summary>
        /// Certificate of signer
        /// </summary>
        public byte[] Certificate { get; set; }
    }
}
