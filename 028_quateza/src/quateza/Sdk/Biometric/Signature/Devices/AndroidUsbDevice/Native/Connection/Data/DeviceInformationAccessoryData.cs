/*
 * Wraps a DeviceInformation value as accessory data tagged DeviceInformationAccessoryData. Reading
 * and writing of its fields in the data-type list are handed over entirely to that value.
 */
using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public class DeviceInformationAccessoryData : AbstractAccessoryData
    {
        public DeviceInformationAccessoryData(DeviceInformation deviceInformation)
            : base(AccessoryType.DeviceInformationAccessoryData)
        {
            DeviceInformation = deviceInformation;
        }

        public DeviceInformation DeviceInformation { get; private set; }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            // When DeviceInformation is null, nothing is appended, so the list holds no fields for
            // this item.
            DeviceInformation?.SerializeTo(dataTypeList);
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            // A fresh instance replaces any earlier value. The index it returns is passed through,
            // so the caller can continue with the next item.
            DeviceInformation = new DeviceInformation();
            return DeviceInformation.DeserializeFrom(dataTypeList, startIdx);
        }
    }
}
