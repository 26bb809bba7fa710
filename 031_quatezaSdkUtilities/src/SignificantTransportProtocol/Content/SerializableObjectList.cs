/*
 * Base for lists encoded as a SignedInt16DataType item that carries the type id, followed by
 * DataType items running to the end of the array. Parsing collects every item and passes them to
 * the derived DeserializeFrom starting at index 0. ToBytes asks SerializeTo for the items that
 * follow the id item and writes them in order. An id plus two SignedInt32DataType items takes 4 +
 * 6 + 6 = 16 bytes.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  public abstract class SerializableObjectList : SerializableObject
  {
    private short _typeId;

    protected SerializableObjectList()
    {
    }

    /// <summary>
    /// Skips the base checking constructor because the id here is a full tagged four-byte item, not
    /// a bare short.
    /// </summary>
    protected SerializableObjectList(byte[] data, int startIdx, short expectedTypeId)
    {
      var typeIdAsType = new SignedInt16DataType(data, startIdx);
      startIdx += typeIdAsType.OriginalLength;
      this.TypeId = (short)typeIdAsType.GetValue();
      if (this.TypeId != expectedTypeId)
      {
        throw new ArgumentException(string.Format("Type id: '{0}' doesn't fit to expected type id: {1}", this.TypeId, expectedTypeId));
      }

      this.OriginalLength = this.InitWithBytes(data, startIdx) + typeIdAsType.OriginalLength;
    }

    public short TypeId { get => this._typeId; protected set => this._typeId = value; }

    protected override int InitWithBytes(byte[] data, int startIdx)
    {
      var containedTypes = new List<DataType>();
      var currentIdx = startIdx;
      // Reads until the array ends, so the list must be the last thing in data; any trailing bytes
      // are parsed as items.
      while (currentIdx < data.Length)
      {
        DataType type = DataType.FromBytes(data, currentIdx);
        currentIdx += type.OriginalLength;
        containedTypes.Add(type);
      }

      this.DeserializeFrom(containedTypes, 0);

      return currentIdx - startIdx;
    }

    public override byte[] ToBytes()
    {
      var containedTypes = new List<DataType>()
      {
        new SignedInt16DataType(this.TypeId)
      };
      this.SerializeTo(containedTypes);

      using (var stream = new MemoryStream())
      {
        using (var writer = new BinaryWriter(stream))
        {
          foreach (var type in containedTypes)
          {
            writer.Write(type.ToBytes());
          }
        }

        return stream.ToArray();
      }
    }

    public abstract void SerializeTo(List<DataType> dataTypeList);

    public abstract int DeserializeFrom(List<DataType> dataTypeList, int startIdx);
  }
}
