/*
 * Carries one signing method of a batch, with an id, batch id, label, info text and required flag,
 * and writes or reads it as five consecutive DataType items.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public class KioskBatchSigningMethod : SerializableKioskObject
    {
        string _id;
        string _batchId;
        string _label;
        string _info;
        bool _required;

        public KioskBatchSigningMethod()
        {
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string BatchId
        {
            get { return _batchId; }
            set { _batchId = value; }
        }

        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        public string Info
        {
            get { return _info; }
            set { _info = value; }
        }

        public bool Required
        {
            get { return _required; }
            set { _required = value; }
        }

        #region serializing

        /// <summary>
        /// Null strings are written as empty strings, so a null Id, BatchId, Label or Info comes
        /// back as "" after a round trip.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new Utf8StringDataType(Id ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(BatchId ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(Label ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(Info ?? string.Empty));
            dataTypeList.Add(new BoolDataType(Required));
        }

        /// <summary>
        /// Returns the first unread index. For example, starting at 3 it reads items 3 through 7
        /// and returns 8.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Id = (string)dataTypeList[startIdx].GetValue();
            BatchId = (string)dataTypeList[startIdx + 1].GetValue();
            Label = (string)dataTypeList[startIdx + 2].GetValue();
            Info = (string)dataTypeList[startIdx + 3].GetValue();
            Required = (bool)dataTypeList[startIdx + 4].GetValue();

            return startIdx + 5;
        }

        #endregion
    }
}
