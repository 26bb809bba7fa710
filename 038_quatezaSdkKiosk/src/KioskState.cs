using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// State of the kiosk application: the mode it runs in.
    /// </summary>
    public class KioskState : SerializableKioskObject
    {
        private KioskProtocol.Mode _mode;

        public KioskState()
        {
        }

        public KioskProtocol.Mode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new SignedInt32DataType((int)Mode));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Mode = (KioskProtocol.Mode)(int)dataTypeList[startIdx].GetValue();
            return startIdx + 1;
        }
    }
}
