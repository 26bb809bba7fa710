/*
 * Wraps a DeviceInformation as accessory data and hands all its serialization work to that
 * object's SerializableObjectList methods. Deserializing replaces the held instance with a fresh
 * one.
 */
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public class DeviceInformationAccessoryData : AbstractAccessoryData
    {
        private DeviceInformation _DeviceInformation;
        
        public DeviceInformationAccessoryData(DeviceInformation deviceInformation) : base(AccessoryType.DeviceInformationAccessoryData)
        {
            _DeviceInformation = deviceInformation;
        }
        
        /// <summary>
        /// Nothing is assigned here, so the property stays null unless DeserializeFrom runs.
        /// </summary>
        public DeviceInformationAccessoryData(byte[] data) : base(data, 0, AccessoryType.DeviceInformationAccessoryData)
        {
        }

        public DeviceInformation DeviceInformation
        {
            get { return _DeviceInformation; }
        }

        public override void SerializeTo(System.Collections.Generic.List<DataType> dataTypeList)
        {
            var serializableData = DeviceInformation as SerializableObjectList;
            // A null value, or one that is not a SerializableObjectList, adds nothing to the list.
            if(serializableData == null)
            {
                return;
            }
            serializableData.SerializeTo(dataTypeList);
        }

        public override int DeserializeFrom(System.Collections.Generic.List<DataType> dataTypeList, int startIdx)
        {
            // Any earlier value is discarded. The returned index is whatever the new object
            // reports after reading its entries.
            _DeviceInformation = new DeviceInformation();
            return (_DeviceInformation as SerializableObjectList).DeserializeFrom(dataTypeList, startIdx);
        }
    }
}
