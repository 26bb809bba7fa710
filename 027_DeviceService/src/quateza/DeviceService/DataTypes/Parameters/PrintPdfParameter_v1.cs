using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Parameter Object for the PrintPdf method
    /// </summary>
    [DataContract]
    public sealed class PrintPdfParameter_v1 : AccessTokenParameter_v1
    {
        /// <summary>
        /// Gets or sets the PDF data as base64 encoded content
        /// </summary>
        [DataMember]
        public string PdfDataBase64 { get; set; }

        /// <summary>
        /// Gets or sets the PDF password, empty string if none needed
        /// </summary>
        [DataMember]
        public string PdfPassword { get; set; }

        /// <summary>
        /// Gets or sets Name of print job
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
}
