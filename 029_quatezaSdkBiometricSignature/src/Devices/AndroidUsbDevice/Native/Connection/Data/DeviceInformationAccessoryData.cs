using System.Collections.Generic;

using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;


namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
	/// <summary>
	/// Device information accessory data
	/// </summary>
	public class DeviceInformationAccessoryData : AbstractAccessoryData
	{

        /// <summary>
        /// Device information
        /// </summary>
        private DeviceInformation _deviceInformation;

        /// <summary>
        /// Constructs a <see cref="DeviceInformationAccessoryData"/>
        /// </summary>
        /// <param name="deviceInformation">Device information</param>
        public DeviceInformationAccessoryData(DeviceInformation deviceInformation) : 
			base(AccessoryType.DeviceInformationAccessoryData)
		{

            SetDeviceInformation(deviceInformation);

        }

        /// <summary>
        /// Returns the device information
        /// </summary>
        /// <returns>Device information</returns>
        public DeviceInformation DeviceInformation
        {

            get { return _deviceInformation; }

        }


        /// <summary>
        /// Sets the device information
        /// </summary>
        /// <param name="deviceInformation">Device information</param>
        private void SetDeviceInformation(DeviceInformation deviceInformation)
        {

            _deviceInformation = deviceInformation;

        }



        /// <summary>
        /// Serializes the data
        /// </summary>
        /// <param name="dataTypeList">List of data types</param>
        public override void SerializeTo(List<DataType> dataTypeList)
        {

            DeviceInformation deviceInformation = DeviceInformation;
            // A null device information writes nothing at all, so a reader expecting the device
            // information's values at this position would read whatever follows instead.
            if (deviceInformation == null) return;

            // The device information writes its own values, so their count and order are set by
            // its serializer, not by this class.
            deviceInformation.SerializeTo(dataTypeList);

        }

        /// <summary>
        /// Deserializes the data
        /// </summary>
        /// <param name="dataTypeList">List of data types</param>
        /// <param name="startIdx">Start index</param>
        /// <returns>The current index</returns>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {

            // A fresh instance is created on every read, so values from an earlier read never
            // carry over into this one.
            SetDeviceInformation(new DeviceInformation());
            // The returned index already points past the values the device information consumed;
            // it is passed through unchanged so the caller can keep reading.
            int idx = DeviceInformation.DeserializeFrom(dataTypeList, startIdx);

            return idx;

        }
        
    }
}
