/*
 * Holds three strings describing a USB device, each set once by the constructor; the private
 * setters make them read-only to other classes.
 */
namespace quateza.Sdk.Biometric.Utilities.Native {
    public class USBDeviceInfo {
        private string deviceID;
        private string pnpDeviceID;
        private string description;

        /// <summary>
        /// No argument is checked, so null or empty values are stored and returned as given.
        /// </summary>
        public USBDeviceInfo(string deviceID, string pnpDeviceID, string description) {
            this.DeviceID = deviceID;
            this.PnpDeviceID = pnpDeviceID;
            this.Description = description;
        }

        public string DeviceID {
            get { return this.deviceID; }
            private set { deviceID = value; }
        }

        public string PnpDeviceID {
            get { return this.pnpDeviceID; }
            private set { pnpDeviceID = value; }
        }

        public string Description {
            get { return this.description; }
            private set { description = value; }
        }
    }
}
