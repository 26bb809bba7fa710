/*
 * Base class for the protocol's typed values: each value keeps its payload in Value and is encoded
 * behind a 16-bit type id taken from the constants below. FromBytes reads that id at startIdx and
 * constructs the matching subclass, which passes the bytes and its expected id on to
 * SerializableObject. Both constructors refuse to run on big-endian platforms, because
 * BitConverter decodes in machine byte order.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
    using System;
    using quateza.Sdk.Utilities.SignificantTransportProtocol.Exceptions;

    public abstract class DataType : SerializableObject
    {
        public const byte TypeVoid = 0;
        public const byte TypeSignedInt32 = 1;
        public const byte TypeUtf8String = 2;
        public const byte TypeByteArray = 3;
        public const byte TypeBool = 4;
        public const byte TypeSignedFloat64 = 5;
        public const byte TypeZlibCompressedByteArray = 6;
        public const byte TypeSignedInt8 = 7;
        public const byte TypeDictionary = 8;
        public const byte TypeSignedInt16 = 9;
        public const byte TypeSignedInt64 = 10;
        /// <summary>
        /// Boxed payload; subclasses cast it to their own type when encoding.
        /// </summary>
        protected object Value;
        
        /// <summary>
        /// Decoding constructor; the expected id is widened to short for the base class.
        /// </summary>
        protected DataType(byte[] data, int startIdx, byte expectedTypeId) : base(data, startIdx, (short)expectedTypeId)
        {
            DataType.EnsureLittleEndian();
        }
        
        /// <summary>
        /// Encoding constructor for a value already in hand; nothing is parsed.
        /// </summary>
        protected DataType(object value)
        {
            DataType.EnsureLittleEndian();
            this.Value = value;
        }

        public static DataType FromBytes(byte[] data, int startIdx)
        {
            // Only the low byte of the 16-bit id is switched on, so an id of 256 would select case
            // 0.
            byte b = (byte)System.BitConverter.ToInt16(data, startIdx);
            switch (b) {
            case 0:
                return new VoidDataType(data, startIdx);
            case 1:
                return new SignedInt32DataType(data, startIdx);
            case 2:
                return new Utf8StringDataType(data, startIdx);
            case 3:
                return new ByteArrayDataType(data, startIdx);
            case 4:
                return new BoolDataType(data, startIdx);
            case 5:
                return new SignedFloat64DataType(data, startIdx);
            case 6:
                return new ZlibCompressedByteArrayDataType(data, startIdx);
            case 7:
                return new SignedInt8DataType(data, startIdx);
            case 8:
                return new DictionaryDataType<DataType, DataType>(data, startIdx);
            case 9:
                return new SignedInt16DataType(data, startIdx);
            case 10:
                return new SignedInt64DataType(data, startIdx);
            default:
                throw new SignificantTransportProtocolException(string.Format("Unknown DataType '{0}'.", b));
            }
        }
        
        private static void EnsureLittleEndian()
        {
            if (!System.BitConverter.IsLittleEndian) {
                throw new SignificantTransportProtocolException("This platform is big-endian. Significant Transport Protocol requires little-endian.");
            }
        }

        /// <summary>
        /// Returns the payload untyped; callers cast it to the subclass's type, for example bool
        /// for BoolDataType.
        /// </summary>
        public object GetValue()
        {
            return this.Value;
        }
    }
}
