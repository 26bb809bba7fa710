using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// This parameter class is used for the corresponding service function
    /// </summary>
    [DataContract]
    public sealed class PerformSignatureOnDeviceParameter_v1 : DeviceAccessTokenParameter_v1
    {
        /// <summary>
        /// Sets the image the user should sign to.
        /// </summary>
        [DataMember]
        public SignImageDescriptor_v1 Image { get; set; }

        /// <summary>
        /// Gets or sets the sign timeouts.
        /// </summary>
        [DataMember]
        public SignTimeoutDescriptor_v1 SignTimeouts { get; set; }

        /// <summary>
        /// Gets or sets the binding.
        /// </summary>
        [DataMember]
        public Binding_v1 Binding { get; set; }

        /// <summary>
        /// Gets or sets the buttons.
        /// </summary>
        [DataMember]
        public List<SignatureClickableArea_v1> Buttons { get; set; }

        /// <summary>
        /// Optional: used to set a cache name from which the device is to try to read a cache named "BEnC_" + BiometricEncryptionCertificateCacheName with the biometric encryption certificate like from the ImportBiometricEncryptionCertificate or CreateBiometricEncryptionCertificate services
        /// </summary>
        [DataMember]
        public string BiometricEncryptionCertificateCacheName { get; set; }
    }
}
