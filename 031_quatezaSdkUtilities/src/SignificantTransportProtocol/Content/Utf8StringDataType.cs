/*
 * Encodes a string as the short tag 2, an int32 byte count and that many UTF-8 bytes. It can also
 * pack a list of strings into one value joined by ListEntrySeparator. ToList splits the value
 * back, so an entry that contains the separator comes back as several entries.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Text;

  public partial class Utf8StringDataType : DataType
  {
    public Utf8StringDataType(byte[] data, int startIdx) : base(data, startIdx, 2)
    {
    }

    public Utf8StringDataType(string value) : base(value)
    {
    }

    public const string ListEntrySeparator = "#%#";
    public const int TypeHeaderLength = sizeof(int) + sizeof(short);

    protected override int InitWithBytes(byte[] data, int startIdx)
    {
      var stringLength = BitConverter.ToInt32(data, startIdx + sizeof(short));
      // The count is in bytes, not characters: é takes two bytes, so café stores 5.
      Value = Encoding.UTF8.GetString(data, startIdx + 2 + 4, stringLength);
      return 2 + 4 + stringLength;
    }

    public override byte[] ToBytes()
    {
      // A null value is written as an empty string, so it reads back as "" rather than null.
      var valueAsBytes = Encoding.UTF8.GetBytes((string)Value ?? string.Empty);

      using (var memoryStream = new MemoryStream())
      {
        using (var writer = new BinaryWriter(memoryStream))
        {
          writer.Write((short)2);
          writer.Write(valueAsBytes.Length);
          writer.Write(valueAsBytes);
        }

        return memoryStream.ToArray();
      }
    }

    public static Utf8StringDataType FromList(List<string> value)
    {
      if (value == null)
      {
        return null;
      }

      var stringBuilder = new StringBuilder();
      foreach (var line in value)
      {
        // A separator goes in only once the builder holds text, so leading empty entries vanish:
        // ["", "a"] becomes "a" and reads back as ["a"].
        if (stringBuilder.Length > 0)
        {
          stringBuilder.Append(ListEntrySeparator);
        }

        stringBuilder.Append(line);
      }

      return new Utf8StringDataType(stringBuilder.ToString());
    }

    public List<string> ToList()
    {
      if (!string.IsNullOrEmpty((string)this.Value))
      {
        return ((string)this.Value).Split(new[] { ListEntrySeparator }, StringSplitOptions.None).ToList();
      }

      return new List<string>();
    }
  }
}
