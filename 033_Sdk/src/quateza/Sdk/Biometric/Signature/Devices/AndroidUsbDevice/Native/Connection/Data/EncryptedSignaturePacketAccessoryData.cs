using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public class EncryptedSignaturePacketAccessoryData : AbstractAccessoryData
    {
        public EncryptedSignaturePacketAccessoryData(byte[] data) : base(data, 0, AccessoryType.EncryptedSignaturePacketAccessoryData)
        {
        }

        #region Accessors

        /// <summary>
        /// Property that indicates the original length of the signature packet
        /// </summary>
        public int OriginalSignaturePacketByteLength
        {
            get; private set;
        }

        /// <summary>
        /// Property that indicates the byte data of the encrypted signature packet
        /// to be sent over to the host
        /// </summary>
        public byte[] EncryptedSignaturePacket
        {
            get; private set;
        }
        
        /// <summary>
        /// Property that indicates the decrypted signature packet
        /// </summary>
        public SignaturePacket DecryptedSignaturePacket
        {
            get; set;
        }

        #endregion

        #region serialization and deserialization

        public override void SerializeTo(System.Collections.Generic.List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new SignedInt32DataType(this.OriginalSignaturePacketByteLength));
            // A null packet is written as an empty array, so reading back yields a zero-length
            // array instead of null.
            dataTypeList?.Add(new ByteArrayDataType(this.EncryptedSignaturePacket ?? new byte[0]));
        }

        public override int DeserializeFrom(System.Collections.Generic.List<DataType> dataTypeList, int startIdx)
        {
            // Fields are read in the order SerializeTo writes them: the original length first,
            // then the encrypted bytes. Changing either side alone shifts every later read by one
            // field.
            OriginalSignaturePacketByteLength = (int)dataTypeList[startIdx++].GetValue();
            EncryptedSignaturePacket = (byte[])dataTypeList[startIdx++].GetValue();

            // Returns the index just past the two fields consumed, e.g. startIdx 3 returns 5, so
            // the caller can continue with the next payload.
            return startIdx;
        }

        #endregion
    }
}
