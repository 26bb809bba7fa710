using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Version 1. This is the Service Function class for SignHash Service Methods of all different versions. This class supports you in calculating the actual service functions parameter values
    /// </summary>
    [DataContract]
    public sealed class SignHashParameter_v1 : AccessTokenParameter_v1
    {
        /// <summary>
        /// Gets or sets the digital certificate to use.
        /// </summary>
        [DataMember]
        public Certificate_v1 Certificate { get; set; }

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
