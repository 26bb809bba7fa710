using System.Collections.Generic;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// Task to fill form fields: the base task slots followed by the field list.
    /// </summary>
    public class KioskFormFillTask : KioskTask
    {
        private KioskFormFieldList _formFields;

        public KioskFormFillTask()
        {
        }

        public KioskFormFieldList FormFields
        {
            get { return _formFields; }
            set { _formFields = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            base.SerializeTo(dataTypeList);

            if (FormFields == null)
                FormFields = new KioskFormFieldList();

            FormFields.SerializeTo(dataTypeList);
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            startIdx = base.DeserializeFrom(dataTypeList, startIdx);

            FormFields = new KioskFormFieldList();
            return FormFields.DeserializeFrom(dataTypeList, startIdx);
        }
    }
}
