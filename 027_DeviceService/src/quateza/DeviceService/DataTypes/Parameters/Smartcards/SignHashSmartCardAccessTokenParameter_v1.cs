using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Parameters.Smartcards
{
    /// <summary>
    /// Version 1. This service function signs data on a smart card with the selected certificate
    /// </summary>
    /// <seealso cref="quateza.DeviceService.DataTypes.Parameters.Smartcards.CertificateSmartCardAccessTokenParameter_v1" />
    [DataContract]
    public sealed class SignHashSmartCardAccessTokenParameter_v1 : CertificateSmartCardAccessTokenParameter_v1
    {
        /// <summary>
        /// Gets or sets the hashvalue to sign. This has to be created by the client and provided in base64
        /// </summary>
        [DataMember]
        public string HashValueBase64 { get; set; }

        /// <summary>
        /// Gets or sets the hash algorithm of the hashvalue to sign.
        /// </summary>
        [DataMember]
        public string HashAlgorithm { get; set; }
    }
}
