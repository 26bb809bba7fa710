/*
 * Encodes a long as the short tag 10 followed by eight value bytes, ten bytes in all. Parsing
 * reads the value after the tag and always reports that fixed length.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
  using System;
  using System.IO;

  public class SignedInt64DataType : DataType
  {
    public SignedInt64DataType(byte[] data, int startIdx) : base(data, startIdx, 10)
    {
    }

    public SignedInt64DataType(long value) : base(value)
    {
    }

    public static int TypeLength = 2 + sizeof(long);

    protected override int InitWithBytes(byte[] data, int startIdx)
    {
      Value = BitConverter.ToInt64(data, startIdx + 2);
      return TypeLength;
    }

    public override byte[] ToBytes()
    {
      using (var memoryStream = new MemoryStream())
      {
        using (var writer = new BinaryWriter(memoryStream))
        {
          writer.Write((short)10);
          // The cast to long selects the eight-byte GetBytes overload; any other width would not
          // match the fixed length InitWithBytes reports.
          writer.Write(BitConverter.GetBytes((long)Value));
        }

        return memoryStream.ToArray();
      }
    }
  }
}
