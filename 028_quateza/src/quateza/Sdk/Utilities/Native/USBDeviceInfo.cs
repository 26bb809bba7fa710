/*
 * Record of a device's ID, PnP ID and description, assigned once by the constructor and readable
 * but not settable from outside the class.
 */
namespace quateza.Sdk.Utilities.Native
{
	public class USBDeviceInfo
	{
		public USBDeviceInfo(string deviceID, string pnpDeviceID, string description)
		{
			DeviceID = deviceID;
			PnpDeviceID = pnpDeviceID;

			Description = description;
        }

		public string DeviceID { get; private set; }
        public string PnpDeviceID { get; private set; }
        public string Description { get; private set; }
    }
}
