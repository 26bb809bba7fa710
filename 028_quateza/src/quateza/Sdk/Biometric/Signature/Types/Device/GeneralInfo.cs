/*
 * Holds a device's identifier, version and name as strings, and flattens them into, and restores
 * them from, a list of typed values in one shared three-entry order.
 */
using System.Collections.Generic;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Device
{
    public class GeneralInfo : SerializableObjectList
    {
        private string deviceIdentifier;
        private string deviceVersion;
        private string name;

        public string DeviceIdentifier
        {
            get { return deviceIdentifier; }
            set { this.deviceIdentifier = value; }
        }

        public string DeviceVersion
        {
            get { return deviceVersion; }
            set { this.deviceVersion = value; }
        }

        public string Name
        {
            get { return name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Writes identifier, version and name in that order, and a null list adds nothing.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new Utf8StringDataType(DeviceIdentifier));
            dataTypeList?.Add(new Utf8StringDataType(DeviceVersion));
            dataTypeList?.Add(new Utf8StringDataType(Name));
        }

        /// <summary>
        /// Reads the three entries in the same order and returns the next index; starting from 5,
        /// it reads 5, 6 and 7 and returns 8. A non-string entry throws on the cast.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            DeviceIdentifier = (string)dataTypeList[startIdx++].GetValue();
            DeviceVersion = (string)dataTypeList[startIdx++].GetValue();
            Name = (string)dataTypeList[startIdx++].GetValue();
            return startIdx;
        }
    }
}
