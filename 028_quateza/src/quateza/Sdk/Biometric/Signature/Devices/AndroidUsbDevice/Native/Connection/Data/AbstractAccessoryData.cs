/*
 * Sets the serialized type id of an accessory message from an `AccessoryType` value. The id is
 * assigned directly when building outgoing messages, or passed to the deserializing base
 * constructor for incoming data.
 */
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public abstract class AbstractAccessoryData : SerializableObjectList
    {
        protected AbstractAccessoryData(AccessoryType expectedTypeId)
        {
            TypeId = (short)expectedTypeId;
        }

        protected AbstractAccessoryData(byte[] data, int startIdx, AccessoryType expectedTypeId)
            : base(data, startIdx, (short)expectedTypeId)
        {
        }
    }
}
