/*
 * Describes each supported StepOver sign pad type as a fixed hardware profile: pad and full-screen
 * sizes in points, the signature coordinate area, display sizes and feature flags. The constructor
 * fills every readonly field once, in a switch on the device type, and throws
 * NotSupportedException for any other value, so a built instance always holds a complete profile.
 * The properties only return those fields. GetMaxPressure works out the pressure ceiling from the
 * device type, and for the Colour pad also from the build part of a firmware version string.
 */
using System;
using System.Drawing;


namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
    public class StepOverSignPadDescriptor
    {
        /// <summary>
        /// Every field is readonly and set only in the constructor, so a descriptor never changes
        /// after it is built.
        /// </summary>
        private readonly StepOverSignPadDeviceType deviceType;
        private readonly Size physicalSizeInPoints;
        private readonly Size fullScreenSizeInPoints;
        private readonly Size fullScreenSignatureArea;
        private readonly int deviceTypeSignInputHeight;
        private readonly bool deviceTypeSupportsSignBg;
        private readonly bool deviceTypeSupportsSignFg;
        private readonly bool deviceTypeSupportsSignInput;
        private readonly Size screenSize;
        private readonly Size docViewScreenSize;
        private readonly bool isExtendedFeatureSetDevice;
        private readonly bool airmovesSupported;


        /// <summary>
        /// Each case must assign all twelve profile fields, because the constructor has no common
        /// defaults to fall back on.
        /// </summary>
        public StepOverSignPadDescriptor(StepOverSignPadDeviceType deviceType)
        {
            this.deviceType = deviceType;

            switch (deviceType)
            {
                case StepOverSignPadDeviceType.NaturaSignPadColour:
                    physicalSizeInPoints = new Size(320, 85);
                    fullScreenSizeInPoints = new Size(320, 240);
                    fullScreenSignatureArea = new Size(4444, 3333);
                    deviceTypeSignInputHeight = 170;
                    deviceTypeSupportsSignBg = true;
                    deviceTypeSupportsSignFg = true;
                    deviceTypeSupportsSignInput = true;
                    screenSize = new Size(640, 480);
                    // ScreenSize returns the screenSize field, so this line must stay after the
                    // screenSize assignment above. It gives 640 x 430: the full width, with the
                    // height reduced by 50.
                    docViewScreenSize = new Size(ScreenSize.Width, ScreenSize.Height - 50);
                    isExtendedFeatureSetDevice = true;
                    airmovesSupported = false;
                    break;
                case StepOverSignPadDeviceType.NaturaSignPadMobile:
                    physicalSizeInPoints = new Size(295, 168);
                    // The full screen equals the physical pad size here, so physicalSizeInPoints
                    // must already be set when this runs. For this pad that gives 295 x 168.
                    fullScreenSizeInPoints = PhysicalSizeInPoints;
                    fullScreenSignatureArea = new Size(4095, 2328);
                    // Pads without a display get a zero sign input height, Size.Empty for both
                    // screen sizes and all display flags false.
                    deviceTypeSignInputHeight = 0;
                    deviceTypeSupportsSignBg = false;
                    deviceTypeSupportsSignFg = false;
                    deviceTypeSupportsSignInput = false;
                    screenSize = Size.Empty;
                    docViewScreenSize = Size.Empty;
                    isExtendedFeatureSetDevice = false;
                    airmovesSupported = false;
                    break;
                // Comfort and Flawless fall through to one shared profile.
                case StepOverSignPadDeviceType.NaturaSignPadComfort:
                case StepOverSignPadDeviceType.NaturaSignPadFlawless:
                    physicalSizeInPoints = new Size(269, 153);
                    fullScreenSizeInPoints = PhysicalSizeInPoints;
                    fullScreenSignatureArea = new Size(3740, 2120);
                    deviceTypeSignInputHeight = 0;
                    deviceTypeSupportsSignBg = true;
                    deviceTypeSupportsSignFg = true;
                    deviceTypeSupportsSignInput = false;
                    screenSize = new Size(480, 272);
                    // Unlike the Colour pad, the document view here loses 50 from the width rather
                    // than the height, which gives 430 x 272.
                    docViewScreenSize = new Size(ScreenSize.Width - 50, ScreenSize.Height);
                    isExtendedFeatureSetDevice = true;
                    airmovesSupported = false;
                    break;
                case StepOverSignPadDeviceType.NaturaSignPadStandard2:
                    physicalSizeInPoints = new Size(279, 74);
                    fullScreenSizeInPoints = PhysicalSizeInPoints;
                    fullScreenSignatureArea = new Size(3099, 826);
                    deviceTypeSignInputHeight = 0;
                    deviceTypeSupportsSignBg = false;
                    deviceTypeSupportsSignFg = false;
                    deviceTypeSupportsSignInput = false;
                    screenSize = Size.Empty;
                    docViewScreenSize = Size.Empty;
                    isExtendedFeatureSetDevice = false;
                    airmovesSupported = false;
                    break;

                case StepOverSignPadDeviceType.DuraSignPadBrilliance:
                    physicalSizeInPoints = new Size(280, 181);
                    fullScreenSizeInPoints = PhysicalSizeInPoints;
                    fullScreenSignatureArea = new Size(9050, 5600);
                    deviceTypeSignInputHeight = 0;
                    deviceTypeSupportsSignBg = true;
                    deviceTypeSupportsSignFg = true;
                    deviceTypeSupportsSignInput = false;
                    screenSize = new Size(800, 480);
                    // This gives 728 x 480, which is 800 minus 72 wide by the full height.
                    docViewScreenSize = new Size(ScreenSize.Width - 72, ScreenSize.Height);
                    isExtendedFeatureSetDevice = true;
                    // DuraSignPadBrilliance is the only type that sets airmovesSupported to true.
                    airmovesSupported = true;
                    break;

                default:
                    // Any enum value not listed above throws, with the value's name as the
                    // message. This includes numeric values cast to the enum.
                    throw new NotSupportedException(deviceType.ToString());
            }
        }


        public StepOverSignPadDeviceType DeviceType { get { return deviceType; } }
        public Size PhysicalSizeInPoints { get { return physicalSizeInPoints; } }
        public Size FullScreenSizeInPoints { get { return fullScreenSizeInPoints; } }
        public Size FullScreenSignatureArea { get { return fullScreenSignatureArea; } }
        public int DeviceTypeSignInputHeight { get { return deviceTypeSignInputHeight; } }
        public bool DeviceTypeSupportsSignBg { get { return deviceTypeSupportsSignBg; } }
        public bool DeviceTypeSupportsSignFg { get { return deviceTypeSupportsSignFg; } }
        public bool DeviceTypeSupportsSignInput { get { return deviceTypeSupportsSignInput; } }
        public Size ScreenSize { get { return screenSize; } }
        public Size DocViewScreenSize { get { return docViewScreenSize; } }
        public bool IsExtendedFeatureSetDevice { get { return isExtendedFeatureSetDevice; } }
        public bool AirmovesSupported { get { return airmovesSupported; } }


        /// <summary>
        /// The result is a short pressure ceiling: 1023 for Brilliance, 255 for Standard2 and
        /// Mobile, and 511 for Comfort and Flawless. For Colour it is 511 or 1023, depending on the
        /// firmware build. The version string is read only for the Colour pad.
        /// </summary>
        public short GetMaxPressure(string version)
        {
            if (DeviceType == StepOverSignPadDeviceType.DuraSignPadBrilliance)
                return 0x3FF;

            if (DeviceType == StepOverSignPadDeviceType.NaturaSignPadStandard2 || DeviceType == StepOverSignPadDeviceType.NaturaSignPadMobile)
                return 0xFF;

            if (DeviceType == StepOverSignPadDeviceType.NaturaSignPadColour)
            {
                int build;
                try { build = int.Parse(version.Split(new[] { '.' })[3].Trim()); }
                catch (Exception ex)
                {
                    SdkLogging.Log(string.Format("Unable to identify build number from fw version '{0}': {1}", version, ex), null);
                    // If the build number cannot be read, the method logs the reason and falls
                    // back to the 1023 ceiling.
                    return 0x3FF;
                }

                // Only builds 266, 483 and 776 drop to 511. Any other build, such as 500, returns
                // 1023.
                switch (build)
                {
                    case 266:
                    case 483:
                    case 776:
                        return 0x1FF;
                }

                return 0x3FF;
            }

            // Because the constructor accepts only the listed types, only Comfort and Flawless
            // reach this line.
            return 0x1FF;
        }
    }
}
