using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// A position; the unit (points or pixels) and origin are given by the property that holds it.
    /// </summary>
    public class KioskPoint : SerializableKioskObject
    {
        private double _x;
        private double _y;

        public KioskPoint()
        {
        }

        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new SignedFloat64DataType(X));
            dataTypeList.Add(new SignedFloat64DataType(Y));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            X = (double)dataTypeList[startIdx].GetValue();
            Y = (double)dataTypeList[startIdx + 1].GetValue();
            return startIdx + 2;
        }
    }
}
