/*
 * Represents one protocol message as a short type id, an int32 item count and that many DataType
 * items laid end to end. The parsing constructor lets the base class check the leading id and then
 * call InitWithBytes, which walks the items and returns the bytes consumed. ToBytes writes the
 * same layout back. One SignedInt32DataType item gives 2 + 4 + 6 = 12 bytes.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  using quateza.Sdk.Utilities.SignificantTransportProtocol.Exceptions;

  public class Message : SerializableObject
  {
    public const int TypeHeaderLength = 2 + 4;
    /// <summary>
    /// Negative ids keep message kinds apart from the non-negative tags written by the data types
    /// here.
    /// </summary>
    public const short MessageMethod = -1;
    public const short MessageMethodResult = -2;
    public const short MessageException = -3;
    public const short MessageEvent = -4;
    public const short MessageHandshake = -5;

    private readonly short _messageType;
    /// <summary>
    /// C# runs this initializer before the base constructor, so the list exists when InitWithBytes
    /// fills it during base construction.
    /// </summary>
    private readonly List<DataType> _content = new List<DataType>();

    public Message(byte[] data, int startIdx, short expectedTypeId)
      : base(data, startIdx, expectedTypeId)
    {
      this._messageType = expectedTypeId;
    }

    public Message(IEnumerable<DataType> content, short typeId)
    {
      this._content = new List<DataType>(content);
      this._messageType = typeId;
    }

    public List<DataType> Content
    {
      get
      {
        return this._content;
      }
    }

    public short GetTypeId()
    {
      return this._messageType;
    }

    protected override int InitWithBytes(byte[] data, int startIdx)
    {
      try
      {
        // The count sits after the two id bytes; a count of zero or less leaves Content empty.
        var expectedNumberOfContentItems = BitConverter.ToInt32(data, startIdx + 2);
        var currentIdx = startIdx + TypeHeaderLength;
        var foundContentItems = 0;

        while (foundContentItems < expectedNumberOfContentItems)
        {
          DataType type;
          try
          {
            type = DataType.FromBytes(data, currentIdx);
          }
          catch (Exception exception)
          {
            // Content.Count + 1 is the one-based number of the item that failed.
            throw new SignificantTransportProtocolMessageParseException(string.Format("Parsing failed @ contentItem: {0}, arrayIndex: {1}, arrayLength: {2}, startIdx: {3}, expectedNumberOfContentItems: {4}", this.Content.Count + 1, currentIdx, data.Length, startIdx, expectedNumberOfContentItems), exception);
          }

          currentIdx += type.OriginalLength;
          this.Content.Add(type);
          ++foundContentItems;
        }

        // The header is included, so the stored OriginalLength lets a caller step past this whole
        // message.
        return currentIdx - startIdx;
      }
      catch (Exception ex)
      {
        throw new SignificantTransportProtocolMessageParseException("SIGNIFICANT_TRANSPORT_PROTOCOL_MESSAGE Parsing failed", ex);
      }
    }

    public override byte[] ToBytes()
    {
      byte[] temp;
      var typesAsBytes = new List<byte[]>();
      foreach (var dataType in this.Content)
      {
        typesAsBytes.Add(temp = dataType.ToBytes());
      }

      using (var stream = new MemoryStream())
      {
        using (var writer = new BinaryWriter(stream))
        {
          writer.Write(this._messageType);
          writer.Write(this.Content.Count);
          foreach (var typeAsBytes in typesAsBytes)
          {
            writer.Write(typeAsBytes);
          }
        }

        return stream.ToArray();
      }
    }
  }
}
