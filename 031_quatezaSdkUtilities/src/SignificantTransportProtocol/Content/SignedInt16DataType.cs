/*
 * Encodes a short as the short tag 9 followed by two value bytes, four bytes in all. Parsing reads
 * the value after the tag and always reports that fixed length.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
  using System;
  using System.IO;

  public class SignedInt16DataType : DataType
  {
    public SignedInt16DataType(byte[] data, int startIdx) : base(data, startIdx, 9)
    {
    }

    public SignedInt16DataType(short value) : base(value)
    {
    }

    /// <summary>
    /// sizeof(ushort) equals sizeof(short), so this is 2 + 2 = 4.
    /// </summary>
    public static int TypeLength = 2 + sizeof(ushort);

    protected override int InitWithBytes(byte[] data, int startIdx)
    {
      Value = BitConverter.ToInt16(data, startIdx + 2);
      return TypeLength;
    }

    public override byte[] ToBytes()
    {
      using (var memoryStream = new MemoryStream())
      {
        using (var writer = new BinaryWriter(memoryStream))
        {
          writer.Write((short)9);
          writer.Write(BitConverter.GetBytes((short)Value));
        }

        return memoryStream.ToArray();
      }
    }
  }
}
