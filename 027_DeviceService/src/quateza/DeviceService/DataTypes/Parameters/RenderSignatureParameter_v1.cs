using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Version 1. It will render the signature to an image like taken from a Signature device and optionally merge it with the users signature image
    /// </summary>
    [DataContract]
    public sealed class RenderSignatureParameter_v1 : DeviceAccessTokenParameter_v1 
    {
        /// <summary>
        /// Gets or sets the size of the result merged image in pixel.
        /// </summary>
        [DataMember]
        public Size_v1 ResultImageSizeInPixels { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to [render signature only] or merge with the users signature.
        /// </summary>
        [DataMember]
        public bool RenderSignatureOnly { get; set; }

        /// <summary>
        /// used to set the color for the pen that renders the signature data (HTML color, ex: #00FF00AA)
        /// </summary>
        [DataMember]
        public string PenColor { get; set; }

        /// <summary>
        /// Gets or sets the width of the pen.
        /// </summary>
        [DataMember]
        public int PenWidth { get; set; }
    }
}
