using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// Size of the captured signature on the pad, in millimetres.
    /// </summary>
    public class KioskSignatureRealSize : SerializableKioskObject
    {
        private double _widthInMm;
        private double _heightInMm;

        public KioskSignatureRealSize()
        {
        }

        public double WidthInMm
        {
            get { return _widthInMm; }
            set { _widthInMm = value; }
        }

        public double HeightInMm
        {
            get { return _heightInMm; }
            set { _heightInMm = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new SignedFloat64DataType(WidthInMm));
            dataTypeList.Add(new SignedFloat64DataType(HeightInMm));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            WidthInMm = (double)dataTypeList[startIdx].GetValue();
            HeightInMm = (double)dataTypeList[startIdx + 1].GetValue();
            return startIdx + 2;
        }
    }
}
