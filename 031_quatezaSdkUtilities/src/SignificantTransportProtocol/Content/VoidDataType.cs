/*
 * Represents an empty value: the short tag 0 and nothing else, two bytes in all. The no-argument
 * constructor passes null as the value, and parsing reads no payload and reports those two bytes.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
  using System.IO;

  public class VoidDataType : DataType
  {
    public VoidDataType(byte[] data, int startIdx) : base(data, startIdx, 0)
    {
    }

    public VoidDataType() : base(null)
    {
    }

    public static int TypeLength = 2;

    protected override int InitWithBytes(byte[] data, int startIdx)
    {
      return TypeLength;
    }

    public override byte[] ToBytes()
    {
      using (var memoryStream = new MemoryStream())
      {
        using (var writer = new BinaryWriter(memoryStream))
        {
          writer.Write((short)0);
        }

        return memoryStream.ToArray();
      }
    }
  }
}
