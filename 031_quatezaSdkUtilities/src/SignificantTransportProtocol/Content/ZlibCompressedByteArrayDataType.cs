/*
 * Encodes a byte array as the short tag 6, the uncompressed length, the compressed length and the
 * compressed bytes, with a ten-byte header in all. ToBytes compresses with CompressionUtility at
 * CompressionLevel.Optimal. InitWithBytes bounds-checks the stored compressed length, copies that
 * slice out and decompresses it. It then rejects a result whose length differs from the stored
 * one.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
  using System;
  using System.IO;
  using System.IO.Compression;

  using quateza.Sdk.Utilities.Compression;
  using quateza.Sdk.Utilities.SignificantTransportProtocol.Exceptions;

  public class ZlibCompressedByteArrayDataType : DataType
  {
    public ZlibCompressedByteArrayDataType(byte[] data, int startIdx) : base(data, startIdx, 6)
    {
    }

    public ZlibCompressedByteArrayDataType(byte[] value) : base(value)
    {
    }

    public const int TypeHeaderLength = sizeof(short) + 2 * sizeof(int);

    protected override int InitWithBytes(byte[] data, int startIdx)
    {
      var originalLength = BitConverter.ToInt32(data, startIdx + 2);
      var compressedLength = BitConverter.ToInt32(data, startIdx + 2 + 4);

      // Keeps the copy inside the array: with data.Length 100 and startIdx 20, at most 100 - 20 -
      // 10 = 70 compressed bytes are allowed.
      if (compressedLength < 0 || compressedLength > data.Length - startIdx - TypeHeaderLength)
      {
        throw new SignificantTransportProtocolException(string.Format("Could not copy bytes from position {1} with length {2} to new array (source length: {0})", data.Length, startIdx, compressedLength));
      }

      var compressedBytes = new byte[compressedLength];
      try
      {
        Array.Copy(data, startIdx + TypeHeaderLength, compressedBytes, 0, compressedLength);
      }
      catch (Exception ex)
      {
        throw new SignificantTransportProtocolException(string.Format("Could not copy bytes from position {1} with length {2} to new array (source length: {0})", data.Length, startIdx, compressedLength), ex);
      }

      var uncompressedBytes = CompressionUtility.Uncompress(compressedBytes);

      // Catches a header that disagrees with the payload even when decompression itself succeeds.
      if (!originalLength.Equals(uncompressedBytes.Length))
      {
        throw new SignificantTransportProtocolException(string.Format("Mismatch in uncompressed length: expected {0}, got: {1}", originalLength, uncompressedBytes.Length));
      }

      Value = uncompressedBytes;

      // Only the compressed size counts toward the bytes consumed, since that is what sits in
      // data.
      return TypeHeaderLength + compressedLength;
    }

    public override byte[] ToBytes()
    {
      var compressed = CompressionUtility.Compress((byte[])Value, CompressionLevel.Optimal);

      using (var memoryStream = new MemoryStream())
      {
        using (var writer = new BinaryWriter(memoryStream))
        {
          writer.Write((short)6);
          writer.Write(((byte[])Value).Length);
          writer.Write(compressed.Length);
          writer.Write(compressed);
        }

        return memoryStream.ToArray();
      }
    }
  }
}
