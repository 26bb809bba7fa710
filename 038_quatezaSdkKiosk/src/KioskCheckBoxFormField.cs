/*
 * Extends the form field with a checked state, which is appended as one bool item after the base
 * field's items.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public class KioskCheckBoxFormField : KioskFormField
    {
        public KioskCheckBoxFormField()
        {

        }

        private bool _checked;

        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }

        public override void SerializeTo(System.Collections.Generic.List<DataType> dataTypeList)
        {
            base.SerializeTo(dataTypeList);

            dataTypeList.Add(new BoolDataType(Checked));
        }

        /// <summary>
        /// The base items are read first, and the index they return points at the bool. For
        /// example, if the base returns 6, Checked is read at 6 and 7 is returned.
        /// </summary>
        public override int DeserializeFrom(System.Collections.Generic.List<DataType> dataTypeList, int startIdx)
        {
            startIdx = base.DeserializeFrom(dataTypeList, startIdx);

            Checked = (bool)dataTypeList[startIdx].GetValue();

            return startIdx + 1;
        }
    }
}
