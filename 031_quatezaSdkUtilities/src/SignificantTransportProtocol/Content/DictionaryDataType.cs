/*
 * Encodes a dictionary of typed values as a 16-bit type id of 8 and a 32-bit entry count, followed
 * by a length-prefixed key and a length-prefixed value for each entry. Each key and value is
 * itself a full DataType encoding. Decoding walks the entries with a running offset and decodes
 * each key and value through DataType.FromBytes on a copied slice. Any failure is wrapped in a
 * SignificantTransportProtocolException that carries the offset reached.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using quateza.Sdk.Utilities.SignificantTransportProtocol.Exceptions;

    public partial class DictionaryDataType<TK, TV> : DataType where TK : DataType where TV : DataType
    {
        public DictionaryDataType(byte[] data, int startIdx) : base(data, startIdx, 8)
        {
        }

        public DictionaryDataType(IDictionary<TK, TV> value) : base(value)
        {
        }

        protected override int InitWithBytes(byte[] data, int startIdx)
        {
            Dictionary<TK, TV> dictionary = new System.Collections.Generic.Dictionary<TK, TV>();
            // The offset is relative to startIdx and begins past the two-byte type id; when the
            // loop ends, it is the number of bytes consumed.
            int offset = 2;
            // A count of zero or less skips the loop and yields an empty dictionary.
            int count = System.BitConverter.ToInt32(data, startIdx + offset);
            offset += 4;
            try {
                for (int i = 0; i < count; i++) {
                    int keyLength = System.BitConverter.ToInt32(data, startIdx + offset);
                    offset += 4;
                    // Checks the length against the bytes left after the prefix; for example, 30
                    // bytes with startIdx 0 and offset 10 allow a key of at most 20 bytes.
                    if (keyLength < 0 || keyLength > data.Length - startIdx - offset) {
                        throw new SignificantTransportProtocolException(string.Format("Dictionary key length {0} exceeds available data.", keyLength));
                    }
                    byte[] keyBytes = new byte[keyLength];
                    System.Array.Copy(data, startIdx + offset, keyBytes, 0, keyLength);
                    // The key slice is decoded on its own, so the cast fails if the decoded type
                    // does not match TK.
                    TK key = (TK)DataType.FromBytes(keyBytes, 0);
                    offset += keyLength;
                    int valueLength = System.BitConverter.ToInt32(data, startIdx + offset);
                    offset += 4;
                    if (valueLength < 0 || valueLength > data.Length - startIdx - offset) {
                        throw new SignificantTransportProtocolException(string.Format("Dictionary value length {0} exceeds available data.", valueLength));
                    }
                    byte[] valueBytes = new byte[valueLength];
                    System.Array.Copy(data, startIdx + offset, valueBytes, 0, valueLength);
                    TV value = (TV)DataType.FromBytes(valueBytes, 0);
                    offset += valueLength;
                    // Add throws on a duplicate key, and the catch wraps that like any other
                    // failure.
                    dictionary.Add(key, value);
                }
            } catch (Exception ex) {
                // Inner exceptions, including the length checks above, are rewrapped here with the
                // offset reached.
                throw new SignificantTransportProtocolException(string.Format("Byte Array data: data.Length {0}, startIdx {1}, dataBytes {2}.", data.Length, startIdx, offset), ex);
            }
            this.Value = dictionary;
            return offset;
        }

        public override byte[] ToBytes()
        {
            using (MemoryStream memoryStream = new System.IO.MemoryStream()) {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream)) {
                    // A Value that is null or not this dictionary type is written as a count of
                    // zero with no entries.
                    IDictionary<TK, TV> dictionary = this.Value as System.Collections.Generic.IDictionary<TK, TV>;
                    binaryWriter.Write((short)8);
                    binaryWriter.Write((dictionary != null) ? dictionary.Count : 0);
                    if (dictionary != null && dictionary.Count > 0) {
                        foreach (KeyValuePair<TK, TV> keyValuePair in dictionary) {
                            byte[] keyBytes = keyValuePair.Key.ToBytes();
                            binaryWriter.Write(keyBytes.Length);
                            binaryWriter.Write(keyBytes);
                            byte[] valueBytes = keyValuePair.Value.ToBytes();
                            binaryWriter.Write(valueBytes.Length);
                            binaryWriter.Write(valueBytes);
                        }
                    }
                }
                return memoryStream.ToArray();
            }
        }
    }
}
