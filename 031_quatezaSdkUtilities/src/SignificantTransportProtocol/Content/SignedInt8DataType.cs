/*
 * Encodes an sbyte as the short tag 7 followed by one byte, three bytes in all. Parsing reads that
 * byte after the tag and always reports the fixed length.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
  using System.IO;

  public class SignedInt8DataType : DataType
  {
    public SignedInt8DataType(byte[] data, int startIdx) : base(data, startIdx, 7)
    {
    }

    public SignedInt8DataType(sbyte value) : base(value)
    {
    }

    public static int TypeLength = 2 + sizeof(sbyte);

    protected override int InitWithBytes(byte[] data, int startIdx)
    {
      // The sbyte cast restores the sign, so a stored byte 255 reads back as -1.
      Value = (sbyte)data[startIdx + 2];
      return TypeLength;
    }

    public override byte[] ToBytes()
    {
      using (var memoryStream = new MemoryStream())
      {
        using (var writer = new BinaryWriter(memoryStream))
        {
          writer.Write((short)7);
          writer.Write((sbyte)Value);
        }

        return memoryStream.ToArray();
      }
    }
  }
}
