using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// Text to search for in the document's pages (a signature string).
    /// </summary>
    public class KioskParsePattern : SerializableKioskObject
    {
        private string _pattern;

        public KioskParsePattern()
        {
        }

        public string Pattern
        {
            get { return _pattern; }
            set { _pattern = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new Utf8StringDataType(Pattern ?? string.Empty));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Pattern = (string)dataTypeList[startIdx].GetValue();
            return startIdx + 1;
        }
    }
}
