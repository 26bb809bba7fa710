using System.Collections.Generic;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Adds clickable buttons and an idle timeout to the shown image. The base lists this type as
    /// known, so it deserializes where the base is declared.
    /// </summary>
    [DataContract]
    public sealed class PerformConfirmationOnDeviceParameter_v1 : ShowImageOnDeviceParameter_v1
    {
        /// <summary>
        /// Gets or sets the no user interaction timeout in MS. This is the time the service will wait if there has been no user action (for example no user touch on the screen)
        /// on the device. After this timeout has passed the service returns a proper error to the client that requested it
        /// </summary>
        [DataMember]
        public int NoUserInteractionTimeoutInMs { get; set; }

        /// <summary>
        /// Gets or sets the buttons.
        /// </summary>
        [DataMember]
        public List<ConfirmationClickableArea_v1> Buttons { get; set; }
    }
}
