using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// An input made on the kiosk and handed on to the host: the element it came from and its value.
    /// </summary>
    public class KioskInputData : SerializableKioskObject
    {
        private string _id;
        private string _value;

        public KioskInputData()
        {
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new Utf8StringDataType(Id ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(Value ?? string.Empty));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Id = (string)dataTypeList[startIdx].GetValue();
            Value = (string)dataTypeList[startIdx + 1].GetValue();
            return startIdx + 2;
        }
    }
}
