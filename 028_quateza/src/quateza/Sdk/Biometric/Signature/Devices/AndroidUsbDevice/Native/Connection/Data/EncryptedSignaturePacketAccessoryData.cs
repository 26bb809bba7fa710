/*
 * Carries an encrypted signature packet as two fields in a data-type list: first the original
 * packet's byte length as a signed 32-bit integer, then the encrypted bytes.
 * DecryptedSignaturePacket is not written or read by these methods and must be set separately.
 */
using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public class EncryptedSignaturePacketAccessoryData : AbstractAccessoryData
    {
        public EncryptedSignaturePacketAccessoryData(byte[] data) : base(data, 0, AccessoryType.EncryptedSignaturePacketAccessoryData)
        { }

        public int OriginalSignaturePacketByteLength { get; private set; }
        public byte[] EncryptedSignaturePacket { get; private set; }
        public SignaturePacket DecryptedSignaturePacket { get; set; }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new SignedInt32DataType(OriginalSignaturePacketByteLength));
            // A null packet is written as an empty byte array, so the list always gains two
            // entries and matches the two reads in DeserializeFrom.
            dataTypeList?.Add(new ByteArrayDataType(EncryptedSignaturePacket ?? new byte[0]));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            // Reads in the order SerializeTo writes. The casts throw if an entry holds another
            // type. Starting at index 3, entries 3 and 4 are read and 5 is returned.
            OriginalSignaturePacketByteLength = (int)dataTypeList[startIdx++].GetValue();
            EncryptedSignaturePacket = (byte[])dataTypeList[startIdx++].GetValue();
            return startIdx;
        }
    }
}
