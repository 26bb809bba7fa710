using System.Collections.Generic;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandResults
{
    /// <summary>
    /// Content of an error message: the kiosk error code and its text.
    /// </summary>
    public class ErrorResult : SerializableKioskObject
    {
        public KioskProtocol.ErrorCode Code;
        public string Message;

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new SignedInt32DataType((int)Code));
            dataTypeList.Add(new Utf8StringDataType(Message ?? string.Empty));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Code = (KioskProtocol.ErrorCode)(int)dataTypeList[startIdx].GetValue();
            Message = (string)dataTypeList[startIdx + 1].GetValue();
            return startIdx + 2;
        }
    }
}
