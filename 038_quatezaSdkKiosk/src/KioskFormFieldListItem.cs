using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// One entry of a combo box or list box: shown label, exported value and whether it is selected.
    /// </summary>
    public class KioskFormFieldListItem : SerializableKioskObject
    {
        private string _label;
        private string _value;
        private bool _isSelected;

        public KioskFormFieldListItem()
        {
        }

        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new Utf8StringDataType(Label ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(Value ?? string.Empty));
            dataTypeList.Add(new BoolDataType(IsSelected));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Label = (string)dataTypeList[startIdx].GetValue();
            Value = (string)dataTypeList[startIdx + 1].GetValue();
            IsSelected = (bool)dataTypeList[startIdx + 2].GetValue();
            return startIdx + 3;
        }
    }
}
