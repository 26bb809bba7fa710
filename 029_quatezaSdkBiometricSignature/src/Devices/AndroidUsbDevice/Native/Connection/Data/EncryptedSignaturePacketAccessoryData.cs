using System.Collections.Generic;

using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

using quateza.Sdk.Biometric.Signature.Types.Signature;


namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
	/// <summary>
	/// Encrypted signature packet accessory data
	/// </summary>
	public class EncryptedSignaturePacketAccessoryData : AbstractAccessoryData
	{

        /// <summary>
        /// Length of the original signature packet
        /// </summary>
        private int _originalSignaturePacketByteLength;

        /// <summary>
        /// encrypted signature packet
        /// </summary>
        private byte[] _encryptedSignaturePacket;

		/// <summary>
		/// decrypted signature packet
		/// </summary>
		private SignaturePacket _decryptedSignaturePacket;

        /// <summary>
        /// Constructs a <see cref="EncryptedSignaturePacketAccessoryData"/>
        /// </summary>
        public EncryptedSignaturePacketAccessoryData() :
            base(AccessoryType.EncryptedSignaturePacketAccessoryData)
        {
        }



        /// <summary>
        /// Returns the length n of the original signature packet
        /// </summary>
        /// <returns>Length n</returns>
        public int OriginalSignaturePacketByteLength
        {

            get { return _originalSignaturePacketByteLength; }

        }

        /// <summary>
        /// Sets the length of the signature packet
        /// </summary>
        /// <param name="byteLength">Length n</param>
        private void SetOriginalSignaturePacketLength(int byteLength)
        {

            _originalSignaturePacketByteLength = byteLength;

        }

        /// <summary>
        /// Returns the encrypted signature packet
        /// </summary>
        /// <returns>Encrypted signature packet</returns>
        public byte[] EncryptedSignaturePacket
        {

            get { return _encryptedSignaturePacket; }

        }

        /// <summary>
        /// Sets the encrypted signature packet
        /// </summary>
        /// <param name="encryptedSignaturePacket">Encrypted signature packet</param>
        private void SetEncryptedSignaturePacket(byte[] encryptedSignaturePacket)
        {

            _encryptedSignaturePacket = encryptedSignaturePacket;

        }

        /// <summary>
        /// Returns the decrypted signature packet
        /// </summary>
        /// <returns>Decrypted signature packet</returns>
        public SignaturePacket DecryptedSignaturePacket
        {

            // This value is never written or read by the serializer; it only holds a packet that
            // has already been decrypted, and it stays null until something assigns it.
            get { return _decryptedSignaturePacket; }
			set { _decryptedSignaturePacket = value; }

        }




        /// <summary>
		/// Serializes the data
		/// </summary>
		/// <param name="dataTypeList">List of data types</param>
		public override void SerializeTo(List<DataType> dataTypeList)
		{

            // The length is written before the bytes, and the reader takes them in the same order:
            // length at the start index, bytes at the next one.
            dataTypeList?.Add(new SignedInt32DataType(OriginalSignaturePacketByteLength));
            // A null packet is written as an empty array, so the message always holds exactly two
            // values and a reader gets an empty array back, never null.
            dataTypeList?.Add(new ByteArrayDataType(EncryptedSignaturePacket ?? new byte[0]));

        }
		
		/// <summary>
		/// Deserializes the data
		/// </summary>
		/// <param name="dataTypeList">List of data types</param>
		/// <param name="startIdx">Start index</param>
		/// <returns>The current index</returns>
		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{

            // The casts assume an Int32 at the start index and a byte array after it; any other
            // value type throws InvalidCastException, and a list that is too short throws
            // ArgumentOutOfRangeException.
            SetOriginalSignaturePacketLength((int)dataTypeList[startIdx++].GetValue());
            SetEncryptedSignaturePacket((byte[])dataTypeList[startIdx++].GetValue());

            // Example: with a start index of 4, the values at 4 and 5 are read and 6 is returned.
            return startIdx;
			
		}
		
	}
}
