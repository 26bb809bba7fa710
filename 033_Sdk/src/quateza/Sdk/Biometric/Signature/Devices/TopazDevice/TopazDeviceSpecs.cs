/*
 * Describes each supported Topaz signature pad model and identifies which one is attached. Find
 * switches the tablet on through SigPlusNetLib, reads its model and serial numbers, and switches
 * it off again. It then walks every TopazSignPadDeviceType value, builds its specs with Get, and
 * returns the first whose IsMatchingDevice accepts the numbers. Get builds a new object on each
 * call, with a fixed pixel size, pixel depth and expected identifiers for each model.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.TopazDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
    public class TopazDeviceSpecs
    {
        public TopazSignPadDeviceType DeviceType;
        public string UniqueDeviceTypeIdentifier;
        public string FriendlyName;
        public Size PixelSize;
        public short MaxPressure;
        public Size PhysicalSizeInPoints;
        /// <summary>
        /// A device matches if its model number equals any entry; an empty array matches nothing,
        /// and null makes IsMatchingDevice throw.
        /// </summary>
        public int[] ExpectedModelNumber;
        /// <summary>
        /// Zero or negative means any serial number is accepted.
        /// </summary>
        public int ExpectedSerialNumber;
        public Type ControlType;
        public short PixelDepth;

        // used to determine the current device
        public bool IsMatchingDevice(int modelNumber, long serialNumber)
        {
            var foundModel = false;

            // check model id
            foreach (var m in ExpectedModelNumber)
            {
                if (m != modelNumber) continue;
                foundModel = true;
                break;
            }
            if (!foundModel) return false;

            // check serial number if required
            if (ExpectedSerialNumber > 0 && serialNumber != ExpectedSerialNumber)
                return false;

            // we actually have a match
            return true;
        }

        // gets the specs for the currently plugged-in device, null if no device is found
        public static TopazDeviceSpecs Find()
        {
            int initialModelNumber;
            long initialSerialNumber;
                
            // find out the type of device that's plugged in
            SigPlusNetLib.Instance.SetTabletState(1);
            // The finally resets the tablet to state 0 even if a read throws.
            try
            {
                // A missing value becomes -1, which appears in no ExpectedModelNumber list below,
                // so Find then returns null.
                initialModelNumber = SigPlusNetLib.Instance.TabletModelNumber() ?? -1;
                initialSerialNumber = SigPlusNetLib.Instance.TabletSerialNumber() ?? -1;
            }
            finally
            {
                SigPlusNetLib.Instance.SetTabletState(0);
            }

            // find the device specs of the currently attached device
            foreach (TopazSignPadDeviceType deviceType in System.Enum.GetValues(typeof(TopazSignPadDeviceType)))
            {
                var specs = Get(deviceType);
                if (specs.IsMatchingDevice(initialModelNumber, initialSerialNumber))
                    return specs;
            }

            return null;
        }

        // returns specs for the given device type
        public static TopazDeviceSpecs Get(TopazSignPadDeviceType deviceType)
        {
            switch (deviceType)
            {
                case TopazSignPadDeviceType.SigGemColor57:
                    return new TopazDeviceSpecs
                    {
                        PixelSize = new Size(640, 480),
                        PhysicalSizeInPoints = new Size(325, 240),
                        MaxPressure = 1,
                        FriendlyName = StringLookup.GetString(-1542802491),
                        UniqueDeviceTypeIdentifier = StringLookup.GetString(-1542802656),
                        ExpectedModelNumber = new[] {57},
                        ExpectedSerialNumber = -1,
                        DeviceType = deviceType,
                        ControlType = typeof(TopazSigGemColor57DeviceControl),
                        PixelDepth = 8,
                    };
                case TopazSignPadDeviceType.SigGem4x5SE:
                    return new TopazDeviceSpecs
                    {
                        PixelSize = new Size(320, 240),
                        PhysicalSizeInPoints = new Size(325, 240),
                        MaxPressure = 1,
                        FriendlyName = StringLookup.GetString(-1542802630),
                        UniqueDeviceTypeIdentifier = StringLookup.GetString(-1542802664),
                        ExpectedModelNumber = new[] {58},
                        ExpectedSerialNumber = 550,
                        DeviceType = deviceType,
                        ControlType = typeof(TopazSigGemLcd4x5SeDeviceControl),
                        PixelDepth = 8,
                    };
                // This model is accepted under either model number 11 or 12, and its LCD uses a
                // pixel depth of 1 rather than 8.
                case TopazSignPadDeviceType.SigGem1x5:
                    return new TopazDeviceSpecs
                    {
                        PixelSize = new Size(240, 64),
                        PhysicalSizeInPoints = new Size(325, 80),
                        MaxPressure = 1,
                        FriendlyName = StringLookup.GetString(-1542802573),
                        UniqueDeviceTypeIdentifier = StringLookup.GetString(-1542802612),
                        ExpectedModelNumber = new[] { 11, 12 },
                        ExpectedSerialNumber = -1,
                        DeviceType = deviceType,
                        ControlType = typeof(TopazSigGemLcd1x5DeviceControl),
                        PixelDepth = 1,
                    };
            }
            // Reached only for enum values with no case above; the device type is formatted into
            // the looked-up message.
            throw new ApplicationException(string.Format(StringLookup.GetString(-1542806720), deviceType));
        }
    }
}
