/*
 * Describes a named signature field on a custom document view with a position, size and task
 * state. It writes or reads the field as a name item, the KioskPoint and KioskSize items, and an
 * Int32 task state item.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public class KioskCustomDocViewSignatureField : SerializableKioskObject
    {
        public KioskCustomDocViewSignatureField()
        {

        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private KioskPoint _locationInPixelsFromUpperLeft;

        public KioskPoint LocationInPixelsFromUpperLeft
        {
            get { return _locationInPixelsFromUpperLeft; }
            set { _locationInPixelsFromUpperLeft = value; }
        }

        private KioskSize _sizeInPixels;

        public KioskSize SizeInPixels
        {
            get { return _sizeInPixels; }
            set { _sizeInPixels = value; }
        }

        KioskTask.TaskStateEnum _taskState;

        public KioskTask.TaskStateEnum TaskState
        {
            get { return _taskState; }
            set { _taskState = value; }
        }

        #region serializing

        /// <summary>
        /// A null Name is written as an empty string. Location and size must be set before this
        /// call, because their own SerializeTo is invoked on them.
        /// </summary>
        public override void SerializeTo(System.Collections.Generic.List<DataType> dataTypeList)
        {
            dataTypeList.Add(new Utf8StringDataType(Name ?? string.Empty));
            LocationInPixelsFromUpperLeft.SerializeTo(dataTypeList);
            SizeInPixels.SerializeTo(dataTypeList);
            dataTypeList.Add(new SignedInt32DataType((int)TaskState));
        }

        /// <summary>
        /// The point and the size each return the next index to read, so this method does not
        /// depend on how many items they use. TaskState is read at the index SizeInPixels returns,
        /// and the index one past it is returned.
        /// </summary>
        public override int DeserializeFrom(System.Collections.Generic.List<DataType> dataTypeList, int startIdx)
        {
            Name = (string)dataTypeList[startIdx].GetValue();

            LocationInPixelsFromUpperLeft = new KioskPoint();
             startIdx = LocationInPixelsFromUpperLeft.DeserializeFrom(dataTypeList, startIdx + 1);

            SizeInPixels = new KioskSize();
            startIdx = SizeInPixels.DeserializeFrom(dataTypeList, startIdx);

            // The item holds the enum as an Int32, so it is unboxed to int before the conversion
            // to TaskStateEnum.
            TaskState = (KioskTask.TaskStateEnum)(int)dataTypeList[startIdx].GetValue();

            return startIdx + 1;
        }

        #endregion
    }
}
