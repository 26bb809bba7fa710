using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;
using quateza.DeviceService.DataTypes.Types.PinInput;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Version 3. This service function enables the client to optionally use a signing session to hold configured device settings separate to other potential clients. Also it provides optional parameters when the Device will be asked for a card pin to help the user enter the pin with the device. This only works for cards that can provide certificates that have an increased or high pin security level, where the device can not retrieve the pin automatically.
    /// </summary>
    [DataContract]
    public sealed class SignHashParameter_v3 : SignHashParameter_v2
    {
        /// <summary>
        /// Gets or sets the signing session. This parameter is optional. By default it refers to the string "DEFAULT"
        /// </summary>
        [DataMember(IsRequired = false)]
        public string SigningSession { get; set; }

        /// <summary>
        /// Gets or sets the interface language. This parameter is optional. Must be given in ISO code
        /// </summary>
        [DataMember(IsRequired = false)]
        public string InterfaceLanguage { get; set; }

        /// <summary>
        /// Gets or sets the pin input definition. This parameter is optional and is only used if a HIGH or EXTENDED pin security level is coded into the certificate. In that case the device will ask the user for the pin
        /// </summary>
        [DataMember(IsRequired = false)]
        public PinInputFormDefinition_v1 PinInput { get; set; }

        /// <summary>
        /// Gets or sets the pin input bounds. This parameter is optional and is only used if a HIGH or EXTENDED pin security level is coded into the certificate. In that case the device will try to use the bounds of the pin entry location of the device for the pin input
        /// </summary>
        [DataMember(IsRequired = false)]
        public Rectangle_v1 PinInputBounds { get; set; }
    }
}
