using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    /// <summary>
    /// Convenient base class for accessory data
    /// </summary>
    public abstract class AbstractAccessoryData : SerializableObjectList
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="expectedTypeId">The type id of the accessory data class</param>
        protected AbstractAccessoryData(AccessoryType expectedTypeId)
        {
            // The type id is stored as a short, so every AccessoryType value must fit into 16
            // bits.
            TypeId = (short) expectedTypeId;
        }
    }
}
