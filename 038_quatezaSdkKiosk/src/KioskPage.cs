using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// A page of an opened document: the document's reference number and the page number (from 1).
    /// </summary>
    public class KioskPage : SerializableKioskObject
    {
        private int _docRefNumber;
        private int _pageNumber;

        public KioskPage()
        {
        }

        public int DocRefNumber
        {
            get { return _docRefNumber; }
            set { _docRefNumber = value; }
        }

        public int PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new SignedInt32DataType(DocRefNumber));
            dataTypeList.Add(new SignedInt32DataType(PageNumber));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            DocRefNumber = (int)dataTypeList[startIdx].GetValue();
            PageNumber = (int)dataTypeList[startIdx + 1].GetValue();
            return startIdx + 2;
        }
    }
}
