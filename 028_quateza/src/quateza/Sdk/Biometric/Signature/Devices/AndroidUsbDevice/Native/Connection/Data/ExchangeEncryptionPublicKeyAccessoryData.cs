/*
 * Carries the X and Y coordinates of an elliptic-curve public key used for encryption. They are
 * written to and read from a data-type list as two consecutive byte-array fields, with X first.
 */
using System.Collections.Generic;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public class ExchangeEncryptionPublicKeyAccessoryData : AbstractAccessoryData
    {
        /// <summary>
        /// The arrays are stored as given rather than copied, so later changes made by the caller
        /// show through.
        /// </summary>
        public ExchangeEncryptionPublicKeyAccessoryData(byte[] ellipticCurveX, byte[] ellipticCurveY)
            : base(AccessoryType.ExchangeEncryptionPublicKeyAccessoryData)
        {
            EncryptionPublicKeyEllipticCurveX = ellipticCurveX;
            EncryptionPublicKeyEllipticCurveY = ellipticCurveY;
        }

        public byte[] EncryptionPublicKeyEllipticCurveX { get; private set; }
        public byte[] EncryptionPublicKeyEllipticCurveY { get; private set; }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            // Null coordinates become empty arrays, so two fields are always written to match the
            // two reads below. A round trip therefore turns null into an empty array.
            dataTypeList?.Add(new ByteArrayDataType(EncryptionPublicKeyEllipticCurveX ?? new byte[0]));
            dataTypeList?.Add(new ByteArrayDataType(EncryptionPublicKeyEllipticCurveY ?? new byte[0]));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            // Consumes two entries from startIdx and returns the index just past them; for
            // example, startIdx 0 returns 2. The cast throws if an entry is not a byte array.
            EncryptionPublicKeyEllipticCurveX = (byte[])dataTypeList[startIdx++].GetValue();
            EncryptionPublicKeyEllipticCurveY = (byte[])dataTypeList[startIdx++].GetValue();
            return startIdx;
        }
    }
}
