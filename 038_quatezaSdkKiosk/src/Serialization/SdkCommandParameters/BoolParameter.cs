/*
 * Wraps a single bool as a serializable object. It takes exactly one list element, so
 * DeserializeFrom reads the value at startIdx and returns startIdx + 1.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
    public class BoolParameter : SerializableKioskObject
    {
        public bool Value;

        public BoolParameter ()
        {
        }

        public override void SerializeTo (List<DataType> dataTypeList)
        {
            dataTypeList.Add (new BoolDataType (this.Value));
        }

        public override int DeserializeFrom (List<DataType> dataTypeList, int startIdx)
        {
            this.Value = (bool)dataTypeList[startIdx].GetValue ();
            return startIdx + 1;
        }
    }
}
