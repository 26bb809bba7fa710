using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public abstract class AbstractAccessoryData : SerializableObjectList
    {
        /// <summary>
        /// The type id is written into the serialized form, so the receiver can recognize which
        /// message this is.
        /// </summary>
        protected AbstractAccessoryData(AccessoryType expectedTypeId)
        {
            TypeId = (short)expectedTypeId;
        }
    }
}
