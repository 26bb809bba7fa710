/*
 * Base for objects that serialize to bytes. The parsing constructor reads a short type id at
 * startIdx and rejects a mismatch with ArgumentException. It then calls the derived InitWithBytes
 * and keeps the returned byte count as OriginalLength.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
  using System;

  using quateza.Sdk.Utilities.SignificantTransportProtocol.Exceptions;

  public abstract class SerializableObject
  {
    private int _originalTypeLength;

    protected SerializableObject()
    {
    }

    protected SerializableObject(byte[] data, int startIdx, short expectedTypeId)
    {
      var typeId = BitConverter.ToInt16(data, startIdx);

      if (typeId != expectedTypeId)
      {
        throw new ArgumentException(string.Format("Type id: '{0}' doesn't fit to expected type id: {1}", typeId, expectedTypeId));
      }

      // InitWithBytes runs before any derived constructor body, so it can't rely on fields those
      // bodies set.
      this.OriginalLength = this.InitWithBytes(data, startIdx);
    }

    public int OriginalLength
    {
      get
      {
        return this._originalTypeLength;
      }

      protected set
      {
        this._originalTypeLength = value;
      }
    }

    public int GetByteLength()
    {
      // The length is measured by serializing in full, so each call repeats the whole ToBytes
      // work.
      long length = this.ToBytes().Length;

      if (length > int.MaxValue)
      {
        throw new SignificantTransportProtocolException(string.Format("Byte length: {0} exceeds maximum of {1}", length, int.MaxValue));
      }

      return (int)length;
    }

    protected abstract int InitWithBytes(byte[] data, int startIdx);

    public abstract byte[] ToBytes();
  }
}
