using System.Collections.Generic;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandResults
{
    /// <summary>
    /// Content of an event message: the kiosk event and its two parameters.
    /// </summary>
    public class EventResult : SerializableKioskObject
    {
        public KioskProtocol.Event Event;
        public string Parameter1;
        public string Parameter2;

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new SignedInt32DataType((int)Event));
            dataTypeList.Add(new Utf8StringDataType(Parameter1 ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(Parameter2 ?? string.Empty));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Event = (KioskProtocol.Event)(int)dataTypeList[startIdx].GetValue();
            Parameter1 = (string)dataTypeList[startIdx + 1].GetValue();
            Parameter2 = (string)dataTypeList[startIdx + 2].GetValue();
            return startIdx + 3;
        }
    }
}
