/*
 * Encodes a double as the short tag 5 followed by its eight bytes, ten bytes in all. Parsing reads
 * the value after the tag and always reports that fixed length.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
  using System;
  using System.IO;

  public class SignedFloat64DataType : DataType
  {
    public SignedFloat64DataType(byte[] data, int startIdx) : base(data, startIdx, 5)
    {
    }

    public SignedFloat64DataType(double value) : base(value)
    {
    }

    public static int TypeLength = 2 + sizeof(double);

    protected override int InitWithBytes(byte[] data, int startIdx)
    {
      Value = BitConverter.ToDouble(data, startIdx + 2);
      return TypeLength;
    }

    public override byte[] ToBytes()
    {
      using (var memoryStream = new MemoryStream())
      {
        using (var writer = new BinaryWriter(memoryStream))
        {
          writer.Write((short)5);
          // BitConverter.GetBytes yields exactly eight bytes here, matching TypeLength minus the
          // tag.
          writer.Write(BitConverter.GetBytes((double)Value));
        }

        return memoryStream.ToArray();
      }
    }
  }
}
