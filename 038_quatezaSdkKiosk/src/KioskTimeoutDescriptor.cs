using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// How long the kiosk waits for a signature, in seconds; 0 waits without limit.
    /// </summary>
    public class KioskTimeoutDescriptor : SerializableKioskObject
    {
        private int _timeoutInSeconds;

        public KioskTimeoutDescriptor()
        {
        }

        public int TimeoutInSeconds
        {
            get { return _timeoutInSeconds; }
            set { _timeoutInSeconds = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new SignedInt32DataType(TimeoutInSeconds));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            TimeoutInSeconds = (int)dataTypeList[startIdx].GetValue();
            return startIdx + 1;
        }
    }
}
