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

        /// <summary>
        /// Reads the data from its serialized form, which must carry the expected type id.
        /// </summary>
        protected AbstractAccessoryData(byte[] data, int startIdx, AccessoryType expectedTypeId)
            : base(data, startIdx, (short)expectedTypeId)
        {
        }
    }
}
