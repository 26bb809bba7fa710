using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// A width and height; the unit (points or pixels) is given by the property that holds it.
    /// </summary>
    public class KioskSize : SerializableKioskObject
    {
        private double _width;
        private double _height;

        public KioskSize()
        {
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new SignedFloat64DataType(Width));
            dataTypeList.Add(new SignedFloat64DataType(Height));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Width = (double)dataTypeList[startIdx].GetValue();
            Height = (double)dataTypeList[startIdx + 1].GetValue();
            return startIdx + 2;
        }
    }
}
