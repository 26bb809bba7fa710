/*
 * Wraps one byte array as a serializable object that takes exactly one list element, so
 * deserializing returns startIdx + 1.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
    public class ByteArrayParameter : SerializableKioskObject
    {
        public byte[] Value;

        public ByteArrayParameter ()
        {
        }

        public override void SerializeTo (List<DataType> dataTypeList)
        {
            // A null array is written as an empty one, so after a round trip Value is an empty
            // array rather than null.
            dataTypeList.Add(new ByteArrayDataType(this.Value ?? new byte[0]));
        }

        public override int DeserializeFrom (List<DataType> dataTypeList, int startIdx)
        {
            this.Value = (byte[])dataTypeList[startIdx].GetValue();
            return startIdx + 1;
        }
    }
}
