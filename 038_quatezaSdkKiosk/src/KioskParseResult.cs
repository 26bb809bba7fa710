using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// One place where a pattern was found: the pattern, the page (from 1), and the found text's
    /// position and size in points from the lower left corner.
    /// </summary>
    public class KioskParseResult : SerializableKioskObject
    {
        private string _pattern;
        private int _page;
        private KioskPoint _locationInPointsFromLowerLeft;
        private KioskSize _sizeInPoints;

        public KioskParseResult()
        {
        }

        public string Pattern
        {
            get { return _pattern; }
            set { _pattern = value; }
        }

        public int Page
        {
            get { return _page; }
            set { _page = value; }
        }

        public KioskPoint LocationInPointsFromLowerLeft
        {
            get { return _locationInPointsFromLowerLeft; }
            set { _locationInPointsFromLowerLeft = value; }
        }

        public KioskSize SizeInPoints
        {
            get { return _sizeInPoints; }
            set { _sizeInPoints = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new Utf8StringDataType(Pattern ?? string.Empty));
            dataTypeList.Add(new SignedInt32DataType(Page));
            (LocationInPointsFromLowerLeft ?? new KioskPoint()).SerializeTo(dataTypeList);
            (SizeInPoints ?? new KioskSize()).SerializeTo(dataTypeList);
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Pattern = (string)dataTypeList[startIdx].GetValue();
            Page = (int)dataTypeList[startIdx + 1].GetValue();
            LocationInPointsFromLowerLeft = new KioskPoint();
            startIdx = LocationInPointsFromLowerLeft.DeserializeFrom(dataTypeList, startIdx + 2);
            SizeInPoints = new KioskSize();
            return SizeInPoints.DeserializeFrom(dataTypeList, startIdx);
        }
    }
}
