using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Version 2. This service function is the current default to sign data with a certificate
    /// </summary>
    [DataContract]
    [KnownType(typeof(SignHashParameter_v3))]
    public class SignHashParameter_v2 : AccessTokenParameter_v1
    {
        /// <summary>
        /// Gets or sets the digital certificate to use.
        /// </summary>
        [DataMember]
        public Certificate_v2 Certificate { get; set; }

        /// <summary>
        /// Gets or sets the hash value to sign. This has to be created by the client and provided in base64
        /// </summary>
        [DataMember]
        public string HashValueBase64 { get; set; }

        /// <summary>
        /// Gets or sets the hash algorithm of the above hash. Supported are: SHA1, SHA256, SHA512
        /// </summary>
        [DataMember]
        public string HashAlgorithm { get; set; }
    }
}
