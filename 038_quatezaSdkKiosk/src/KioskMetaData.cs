using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// Name of the signing device of the kiosk and the version of the kiosk application.
    /// </summary>
    public class KioskMetaData : SerializableKioskObject
    {
        private string _deviceName;
        private string _version;

        public KioskMetaData()
        {
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new Utf8StringDataType(DeviceName ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(Version ?? string.Empty));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            DeviceName = (string)dataTypeList[startIdx].GetValue();
            Version = (string)dataTypeList[startIdx + 1].GetValue();
            return startIdx + 2;
        }
    }
}
