/*
 * Abstract base for kiosk form fields that holds an id, position, size, and read-only and required
 * flags. It writes and reads these as the leading DataType items of a field. The check box and
 * combo box subclasses call the base first, then append or read their own items starting at the
 * index the base returns.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public abstract class KioskFormField : SerializableKioskObject
    {
        protected KioskFormField()
        {

        }

        #region data members

        private string _id;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }


        private KioskPoint _locationInPointsFromLowerLeft;

        public KioskPoint LocationInPointsFromLowerLeft
        {
            get { return _locationInPointsFromLowerLeft; }
            set { _locationInPointsFromLowerLeft = value; }
        }

        private KioskSize _sizeInPoints;

        public KioskSize SizeInPoints
        {
            get { return _sizeInPoints; }
            set { _sizeInPoints = value; }
        }

        private bool _isReadonly;

        public bool IsReadonly
        {
            get { return _isReadonly; }
            set { _isReadonly = value; }
        }

        private bool _isRequired;

        public bool IsRequired
        {
            get { return _isRequired; }
            set { _isRequired = value; }
        }




        #endregion

        #region serializing

        /// <summary>
        /// The order is Id, location, size, IsReadonly, IsRequired. A null Id is written as an
        /// empty string. Location and size must be non-null, because their own SerializeTo is
        /// called.
        /// </summary>
        public override void SerializeTo(System.Collections.Generic.List<DataType> dataTypeList)
        {
            dataTypeList.Add(new Utf8StringDataType(Id ?? string.Empty));
            LocationInPointsFromLowerLeft.SerializeTo(dataTypeList);
            SizeInPoints.SerializeTo(dataTypeList);
            dataTypeList.Add(new BoolDataType(IsReadonly));
            dataTypeList.Add(new BoolDataType(IsRequired));
        }

        /// <summary>
        /// The point and size report where they ended, and the two flags follow. For example, if
        /// the size ends at index 9, the flags are read at 9 and 10 and 11 is returned.
        /// </summary>
        public override int DeserializeFrom(System.Collections.Generic.List<DataType> dataTypeList, int startIdx)
        {
            Id = (string)dataTypeList[startIdx].GetValue();

            LocationInPointsFromLowerLeft = new KioskPoint();
            startIdx = LocationInPointsFromLowerLeft.DeserializeFrom(dataTypeList, startIdx + 1);

            SizeInPoints = new KioskSize();
            startIdx = SizeInPoints.DeserializeFrom(dataTypeList, startIdx);

            IsReadonly = (bool)dataTypeList[startIdx].GetValue();
            IsRequired = (bool)dataTypeList[startIdx + 1].GetValue();

            return startIdx + 2;
        }

        #endregion
    }
}
