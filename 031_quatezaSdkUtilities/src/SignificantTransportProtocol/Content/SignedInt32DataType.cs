/*
 * Encodes an int as the short tag 1 followed by four value bytes, six bytes in all. Parsing reads
 * the value after the tag and always reports that fixed length.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
  using System;
  using System.IO;

  public class SignedInt32DataType : DataType
  {
    public SignedInt32DataType(byte[] data, int startIdx) : base(data, startIdx, 1)
    {
    }

    public SignedInt32DataType(int value) : base(value)
    {
    }

    public static int TypeLength = 2 + sizeof(int);

    protected override int InitWithBytes(byte[] data, int startIdx)
    {
      Value = BitConverter.ToInt32(data, startIdx + 2);
      return TypeLength;
    }

    public override byte[] ToBytes()
    {
      using (var memoryStream = new MemoryStream())
      {
        using (var writer = new BinaryWriter(memoryStream))
        {
          writer.Write((short)1);
          // The cast to int picks the four-byte GetBytes overload, which keeps the item at
          // TypeLength.
          writer.Write(BitConverter.GetBytes((int)Value));
        }

        return memoryStream.ToArray();
      }
    }
  }
}
