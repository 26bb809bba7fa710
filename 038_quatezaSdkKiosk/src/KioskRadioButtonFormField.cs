/*
 * Adds a radio button's checked flag and group id to the form-field record exchanged with the
 * kiosk, writing and reading them as two values right after whatever the base form field
 * serializes.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public class KioskRadioButtonFormField : KioskFormField
    {
        public KioskRadioButtonFormField()
        {
        }


        bool _Checked;
        /// <summary>
        /// Flag if the radio button is checked.
        /// </summary>
        public bool Checked
        {
            get { return _Checked; }
            set { _Checked = value; }
        }

        string _GroupId;
        /// <summary>
        /// Id of the radio button group to which this button belongs.
        /// </summary>
        public string GroupId
        {
            get { return _GroupId; }
            set { _GroupId = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            base.SerializeTo(dataTypeList);
            dataTypeList.Add(new BoolDataType(Checked));
            // A null GroupId is written as an empty string, so this slot is always present and the
            // position of every later value stays fixed.
            dataTypeList.Add(new Utf8StringDataType(GroupId ?? ""));
        }

        /// <summary>
        /// Reads from the two slots after the base fields and returns the next unread index. For
        /// example, if the base stops at index 5, Checked comes from 5, GroupId from 6, and 7 is
        /// returned.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            startIdx = base.DeserializeFrom(dataTypeList, startIdx);
            Checked = (bool)dataTypeList[startIdx].GetValue();
            GroupId = (string)dataTypeList[startIdx + 1].GetValue();
            return startIdx + 2;
        }
    }
}
