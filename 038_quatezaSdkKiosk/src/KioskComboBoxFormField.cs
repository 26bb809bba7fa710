/*
 * Adds an editable flag to the item-based form field and stores it as one bool item after
 * everything the item-based base writes.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public class KioskComboBoxFormField : KioskItemBasedFormField
    {
        public KioskComboBoxFormField() : base()
        {

        }

        public KioskComboBoxFormField(List<KioskFormFieldListItem> items) : base(items)
        {
        }

        private bool _isEditable;

        public bool IsEditable
        {
            get { return _isEditable; }
            set { _isEditable = value; }
        }

        /// <summary>
        /// The flag must stay last, because DeserializeFrom reads it at the index the base returns.
        /// </summary>
        public override void SerializeTo(System.Collections.Generic.List<DataType> dataTypeList)
        {
            base.SerializeTo(dataTypeList);

            dataTypeList.Add(new BoolDataType(IsEditable));
        }

        public override int DeserializeFrom(System.Collections.Generic.List<DataType> dataTypeList, int startIdx)
        {
            startIdx = base.DeserializeFrom(dataTypeList, startIdx);

            IsEditable = (bool)dataTypeList[startIdx].GetValue();

            return startIdx + 1;
        }
    }
}
