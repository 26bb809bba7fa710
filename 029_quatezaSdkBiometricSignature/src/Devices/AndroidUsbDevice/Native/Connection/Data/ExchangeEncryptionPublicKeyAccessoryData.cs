using System.Collections.Generic;

using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;


namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
	/// <summary>
	/// Exchange encryption public key accessory data
	/// </summary>
	public class ExchangeEncryptionPublicKeyAccessoryData : AbstractAccessoryData
	{

        /// <summary>
        /// X point on the elliptic curve public key for encryption
        /// </summary>
        private byte[] _encryptionPublicKeyEllipticCurveX;

        /// <summary>
        /// Y point on the elliptic curve public key for encryption
        /// </summary>
        private byte[] _encryptionPublicKeyEllipticCurveY;



        /// <summary>
        /// Constructs a <see cref="ExchangeEncryptionPublicKeyAccessoryData"/>
        /// </summary>
        public ExchangeEncryptionPublicKeyAccessoryData(byte[] ellipticCurveX, byte[] ellipticCurveY) :
            base(AccessoryType.ExchangeEncryptionPublicKeyAccessoryData)
        {

            // The references are stored as given, without copying or checking length; a null is
            // only replaced by an empty array when the key is written out.
            SetEncryptionPublicKeyEllipticCurveX(ellipticCurveX);
            SetEncryptionPublicKeyEllipticCurveY(ellipticCurveY);

        }



        /// <summary>
        /// Returns the X point on the elliptic curve public key for encryption
        /// </summary>
        /// <returns>X point</returns>
        public byte[] EncryptionPublicKeyEllipticCurveX
        {

            get { return _encryptionPublicKeyEllipticCurveX; }

        }

        /// <summary>
        /// Sets the X point on the elliptic curve public key for encryption
        /// </summary>
        /// <param name="ellipticCurveX">X point</param>
        private void SetEncryptionPublicKeyEllipticCurveX(byte[] ellipticCurveX)
        {

            _encryptionPublicKeyEllipticCurveX = ellipticCurveX;

        }

        /// <summary>
        /// Returns the Y point on the elliptic curve public key for encryption
        /// </summary>
        /// <returns>Y point</returns>
        public byte[] EncryptionPublicKeyEllipticCurveY
        {

            get { return _encryptionPublicKeyEllipticCurveY; }

        }

        /// <summary>
        /// Sets the Y point on the elliptic curve public key for encryption
        /// </summary>
        /// <param name="ellipticCurveY">Y point</param>
        private void SetEncryptionPublicKeyEllipticCurveY(byte[] ellipticCurveY)
        {

            _encryptionPublicKeyEllipticCurveY = ellipticCurveY;

        }


        /// <summary>
        /// Serializes the data
        /// </summary>
        /// <param name="dataTypeList">List of data types</param>
        public override void SerializeTo(List<DataType> dataTypeList)
        {

            // X is always written before Y, and reading relies on that order; a missing coordinate
            // goes out as an empty array so that both values are always present.
            dataTypeList?.Add(new ByteArrayDataType(EncryptionPublicKeyEllipticCurveX ?? new byte[0]));
            dataTypeList?.Add(new ByteArrayDataType(EncryptionPublicKeyEllipticCurveY ?? new byte[0]));

        }

        /// <summary>
        /// Deserializes the data
        /// </summary>
        /// <param name="dataTypeList">List of data types</param>
        /// <param name="startIdx">Start index</param>
        /// <returns>The current index</returns>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {

            // The order must match writing, with X at the start index and Y at the next. The casts
            // throw if either value is not a byte array. An empty array read here stays empty and
            // is not turned back into null.
            SetEncryptionPublicKeyEllipticCurveX((byte[])dataTypeList[startIdx++].GetValue());
            SetEncryptionPublicKeyEllipticCurveY((byte[])dataTypeList[startIdx++].GetValue());

            // The returned index is two past the start index, so the caller can read whatever
            // comes next in the list.
            return startIdx;

        }
    }
}
