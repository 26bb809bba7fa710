using System.Windows.Forms;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Types
{
    /// <summary>
    /// An enumeration that defines the current packets state
    /// </summary>
    public enum SignaturePacketType
    {
        /// <summary>
        /// This type should not occur
        /// </summary>
        Nothing,

        /// <summary>
        /// This type defines, that the timeout has been occured during signing the packet is defined by the timeout packet delivered.
        /// </summary>
        Timeout,
        /// <summary>
        /// This type defines, that an area has been clicked during signing
        /// </summary>
        ClickableArea
    };
}
