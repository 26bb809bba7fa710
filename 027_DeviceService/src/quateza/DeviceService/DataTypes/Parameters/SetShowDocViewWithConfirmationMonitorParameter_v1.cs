using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Version 1. This new service function allows setting signature device data after the session has already been started. So there is no need to redo all parameters, but just the ones that have changed
    /// </summary>
    /// <seealso cref="quateza.DeviceService.DataTypes.Parameters.DeviceAccessTokenParameter_v1" />
    [DataContract]
    public sealed class SetShowDocViewWithConfirmationMonitorParameter_v1 : DeviceAccessTokenParameter_v1
    {
        /// <summary>
        /// Defaults to true when the object is constructed in code. Whether an omitted member keeps
        /// this default depends on whether the deserializer runs the initializer.
        /// </summary>
        [DataMember]
        public bool ShowDocViewMonitor { get; set; } = true;
        /// <summary>
        /// Gets or sets the location of DocView on the client.
        /// </summary>
        /// <value>The location.</value>
        [DataMember]
        public Point_v1 Location { get; set; }
    }
}
