using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public class ExchangeEncryptionPublicKeyAccessoryData : AbstractAccessoryData
    {
        #region Accessors
        
        /// <summary>
        /// Property that indicates the x-part of the exchange encryption public key that
        /// is used by the signing device to encrypt the signature packet during transfer
        /// </summary>
        public byte[] EncryptionPublicKeyEllipticCurveX
        {
            get; private set;
        }

        /// <summary>
        /// Property that indicates the y-part of the exchange encryption public key that
        /// is used by the signing device to encrypt the signature packet during transfer
        /// </summary>
        public byte[] EncryptionPublicKeyEllipticCurveY
        {
            get; private set;
        }

        #endregion

        /// <summary>
        /// The constructor keeps the given arrays as they are and accepts null; null is only turned
        /// into an empty array when written.
        /// </summary>
        public ExchangeEncryptionPublicKeyAccessoryData(byte[] ellipticCurveX, byte[] ellipticCurveY) : base(AccessoryType.ExchangeEncryptionPublicKeyAccessoryData)
        {
            EncryptionPublicKeyEllipticCurveX = ellipticCurveX;
            EncryptionPublicKeyEllipticCurveY = ellipticCurveY;
        }

        #region serialization and deserialization

        public ExchangeEncryptionPublicKeyAccessoryData(byte[] data) : base(data, 0, AccessoryType.ExchangeEncryptionPublicKeyAccessoryData)
        {
        }

        public override void SerializeTo(System.Collections.Generic.List<DataType> dataTypeList)
        { 
            dataTypeList?.Add(new ByteArrayDataType(this.EncryptionPublicKeyEllipticCurveX ?? new byte[0]));
            dataTypeList?.Add(new ByteArrayDataType(this.EncryptionPublicKeyEllipticCurveY ?? new byte[0]));
        }

        public override int DeserializeFrom(System.Collections.Generic.List<DataType> dataTypeList, int startIdx)
        {
            // X must be read before Y to match the write order; both are cast straight to byte
            // arrays, so a field of another type at either position throws InvalidCastException.
            EncryptionPublicKeyEllipticCurveX = (byte[])dataTypeList[startIdx++].GetValue();
            EncryptionPublicKeyEllipticCurveY = (byte[])dataTypeList[startIdx++].GetValue();
            
            // Two fields are consumed, so the returned index is startIdx plus two, e.g. 0 gives 2.
            return startIdx;
        }

        #endregion
    }
}
