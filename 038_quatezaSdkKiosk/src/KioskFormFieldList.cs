/*
 * Serializes a mixed list of form fields by writing the count, then, for each field, an Int32 type
 * id followed by the field's own items. DeserializeFrom reads each id to decide which concrete
 * field to create before that field reads its items. The four FormType constants are the only ids
 * understood in either direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public class KioskFormFieldList : SerializableKioskObject
    {
        public const int FormTypeCheckBox = 1;
        public const int FormTypeRadioButton = 2;
        public const int FormTypeComboBox = 3;
        public const int FormTypeListBox = 4;

        public List<KioskFormField> FormFields = new List<KioskFormField>();

        public KioskFormFieldList()
        {

        }

        #region serializing

        /// <summary>
        /// A null list is replaced by an empty one, so a count of 0 is written. Example for a check
        /// box and a combo box: 2, 1, the check box items, 3, the combo box items.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            if (FormFields == null)
            {
                FormFields = new List<KioskFormField>();
            }

            dataTypeList.Add(new SignedInt32DataType(FormFields.Count));
            foreach (KioskFormField field in FormFields)
            {
                // write a type ID first, depending on the actual type this must be deserialized into
                if (field is KioskCheckBoxFormField)
                {
                    dataTypeList.Add(new SignedInt32DataType(FormTypeCheckBox));
                }
                else if (field is KioskRadioButtonFormField)
                {
                    dataTypeList.Add(new SignedInt32DataType(FormTypeRadioButton));
                }
                else if (field is KioskComboBoxFormField)
                {
                    dataTypeList.Add(new SignedInt32DataType(FormTypeComboBox));
                }
                else if (field is KioskListBoxFormField)
                {
                    dataTypeList.Add(new SignedInt32DataType(FormTypeListBox));
                }
                else
                {
                    // This is reached for a null entry or for any field that matches none of the
                    // four checks. Because "is" also matches subclasses, the first check that
                    // matches decides the id.
                    throw new ApplicationException("Unknown form field type");
                }

                field.SerializeTo(dataTypeList);
            }
        }

        /// <summary>
        /// Replaces any existing list. Each field reads from the index after its type id, and the
        /// index it returns is where the next type id sits. The final value is therefore the first
        /// index after the list.
        /// </summary>
        public override int DeserializeFrom(System.Collections.Generic.List<DataType> dataTypeList, int startIdx)
        {
            FormFields = new List<KioskFormField>();

            int nFormFields = (int)dataTypeList[startIdx].GetValue();
            startIdx++;
            for (int i = 0; i < nFormFields; i++)
            {
                int typeId = (int)dataTypeList[startIdx].GetValue();
                KioskFormField field;
                switch (typeId)
                {
                    case FormTypeCheckBox:
                        field = new KioskCheckBoxFormField();
                        break;
                    case FormTypeRadioButton:
                        field = new KioskRadioButtonFormField();
                        break;
                    case FormTypeComboBox:
                        field = new KioskComboBoxFormField();
                        break;
                    case FormTypeListBox:
                        field = new KioskListBoxFormField();
                        break;
                    default :
                        // An unrecognised id stops reading with an exception, and the fields read
                        // before it stay in FormFields.
                        throw new ApplicationException("Unknown form field type");
                }

                startIdx = field.DeserializeFrom(dataTypeList, startIdx + 1);
                FormFields.Add(field);
            }

            return startIdx;
        }

        #endregion
    }
}
