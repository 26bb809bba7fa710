/*
 * Maps each supported StepOver sign pad device type to a fixed set of sizes and capability flags.
 * The constructor picks these values once with a switch and stores them in read-only fields, which
 * the properties return unchanged. GetMaxPressure adds the pressure ceiling: for most types it
 * depends only on the device type, and for NaturaSignPadColour it also depends on a dotted version
 * string. A descriptor never changes after it is built, so it can be created once per device type
 * and read as often as needed.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
    public class StepOverSignPadDescriptor
    {
        private readonly StepOverSignPadDeviceType m_deviceType;
        private readonly Size m_physicalSizeInPoints;
        private readonly Size m_fullScreenSizeInPoints;
        private readonly Size m_fullScreenSignatureArea;
        private readonly Int32 m_signInputHeight;
        private readonly Boolean m_signBgSupported;
        private readonly Boolean m_signFgSupported;
        private readonly Boolean m_signInputSupported;
        private readonly Size m_screenSize;
        private readonly Size m_docViewScreenSize;
        private readonly Boolean m_isExtendedFeatureSetDevice;
        private readonly Boolean m_airmovesSupported;

        /// <summary>
        /// Any device type without a case below throws NotSupportedException carrying the enum
        /// name, so a new enum member needs its own case here before a descriptor can be built for
        /// it.
        /// </summary>
        public StepOverSignPadDescriptor(StepOverSignPadDeviceType deviceType)
        {
            m_deviceType = deviceType;

            switch (deviceType)
            {
                case StepOverSignPadDeviceType.NaturaSignPadColour:
                    m_physicalSizeInPoints = new Size(320, 85);
                    m_fullScreenSizeInPoints = new Size(320, 240);
                    m_fullScreenSignatureArea = new Size(4444, 3333);
                    m_signInputHeight = 170;
                    m_signBgSupported = true;
                    m_signFgSupported = true;
                    m_signInputSupported = true;
                    m_screenSize = new Size(640, 480);
                    // This reads ScreenSize, so m_screenSize must already be set on the line
                    // above; 640x480 gives a 640x430 document view, with 50 taken off the height.
                    m_docViewScreenSize = new Size(ScreenSize.Width, ScreenSize.Height - 50);
                    m_isExtendedFeatureSetDevice = true;
                    m_airmovesSupported = false;
                    break;

                case StepOverSignPadDeviceType.NaturaSignPadMobile:
                    m_physicalSizeInPoints = new Size(295, 168);
                    // The copy goes through the property, so it works only because
                    // m_physicalSizeInPoints is assigned first; these types report the same
                    // full-screen and physical size.
                    m_fullScreenSizeInPoints = this.PhysicalSizeInPoints;
                    m_fullScreenSignatureArea = new Size(4095, 2328);
                    // A zero sign input height goes with m_signInputSupported being false; only
                    // NaturaSignPadColour has a nonzero height.
                    m_signInputHeight = 0;
                    m_signBgSupported = false;
                    m_signFgSupported = false;
                    m_signInputSupported = false;
                    // Size.Empty marks a type without a screen, and the document view size follows
                    // it.
                    m_screenSize = Size.Empty;
                    m_docViewScreenSize = Size.Empty;
                    m_isExtendedFeatureSetDevice = false;
                    m_airmovesSupported = false;
                    break;

                // Comfort and Flawless share every value here, and they also get the same result
                // from GetMaxPressure.
                case StepOverSignPadDeviceType.NaturaSignPadComfort:
                case StepOverSignPadDeviceType.NaturaSignPadFlawless:
                    m_physicalSizeInPoints = new Size(269, 153);
                    m_fullScreenSizeInPoints = this.PhysicalSizeInPoints;
                    m_fullScreenSignatureArea = new Size(3740, 2120);
                    m_signInputHeight = 0;
                    m_signBgSupported = true;
                    m_signFgSupported = true;
                    m_signInputSupported = false;
                    m_screenSize = new Size(480, 272);
                    // Here the 50 comes off the width rather than the height, so 480x272 gives
                    // 430x272.
                    m_docViewScreenSize = new Size(ScreenSize.Width - 50, ScreenSize.Height);
                    m_isExtendedFeatureSetDevice = true;
                    m_airmovesSupported = false;
                    break;

                case StepOverSignPadDeviceType.NaturaSignPadStandard2:
                    m_physicalSizeInPoints = new Size(279, 74);
                    m_fullScreenSizeInPoints = this.PhysicalSizeInPoints;
                    m_fullScreenSignatureArea = new Size(3099, 826);
                    m_signInputHeight = 0;
                    m_signBgSupported = false;
                    m_signFgSupported = false;
                    m_signInputSupported = false;
                    m_screenSize = Size.Empty;
                    m_docViewScreenSize = Size.Empty;
                    m_isExtendedFeatureSetDevice = false;
                    m_airmovesSupported = false;
                    break;

                case StepOverSignPadDeviceType.DuraSignPadBrilliance:
                    m_physicalSizeInPoints = new Size(280, 181);
                    m_fullScreenSizeInPoints = this.PhysicalSizeInPoints;
                    m_fullScreenSignatureArea = new Size(9050, 5600);
                    m_signInputHeight = 0;
                    m_signBgSupported = true;
                    m_signFgSupported = true;
                    m_signInputSupported = false;
                    m_screenSize = new Size(800, 480);
                    // Here 72 comes off the width, so 800x480 gives a 728x480 document view; this
                    // is the only type with airmoves enabled.
                    m_docViewScreenSize = new Size(ScreenSize.Width - 72, ScreenSize.Height);
                    m_isExtendedFeatureSetDevice = true;
                    m_airmovesSupported = true;
                    break;

                default:
                    throw new NotSupportedException(deviceType.ToString());
            }
        }

        public StepOverSignPadDeviceType DeviceType
        {
            get { return this.m_deviceType; }
        }

        public Size PhysicalSizeInPoints
        {
            get { return this.m_physicalSizeInPoints; }
        }

        public Size FullScreenSizeInPoints
        {
            get { return this.m_fullScreenSizeInPoints; }
        }

        public Size FullScreenSignatureArea
        {
            get { return this.m_fullScreenSignatureArea; }
        }

        public Int32 DeviceTypeSignInputHeight
        {
            get { return this.m_signInputHeight; }
        }

        public Boolean DeviceTypeSupportsSignBg
        {
            get { return this.m_signBgSupported; }
        }

        public Boolean DeviceTypeSupportsSignFg
        {
            get { return this.m_signFgSupported; }
        }

        public Boolean DeviceTypeSupportsSignInput
        {
            get { return this.m_signInputSupported; }
        }

        public Size ScreenSize
        {
            get { return this.m_screenSize; }
        }

        public Size DocViewScreenSize
        {
            get { return this.m_docViewScreenSize; }
        }

        public Boolean IsExtendedFeatureSetDevice
        {
            get { return this.m_isExtendedFeatureSetDevice; }
        }

        public Boolean AirmovesSupported
        {
            get { return this.m_airmovesSupported; }
        }

        /// <summary>
        /// Returns the highest pressure value for the device type; version is read only for
        /// NaturaSignPadColour, and for every other type it may hold anything, including null.
        /// </summary>
        public Int16 GetMaxPressure(String version)
        {
            if (this.DeviceType == StepOverSignPadDeviceType.DuraSignPadBrilliance)
            {
                return 1023;
            }

            if (this.DeviceType == StepOverSignPadDeviceType.NaturaSignPadStandard2 ||
                this.DeviceType == StepOverSignPadDeviceType.NaturaSignPadMobile)
            {
                return 255;
            }

            if (this.DeviceType == StepOverSignPadDeviceType.NaturaSignPadColour)
            {
                try
                {
                    Int32 versionInfo = Int32.Parse(version.Split('.')[3].Trim());
                    switch (versionInfo)
                    {
                        case 266:
                        case 483:
                        case 776:
                            return 511;
                        case 305:
                        case 899:
                        case 1025:
                        case 1182:
                        case 1183:
                            return 1023;
                        // Any build number not listed above also gets 1023.
                        default:
                            return 1023;
                    }
                }
                catch (Exception ex)
                {
                    // The failure is logged with the version and the exception text instead of
                    // being rethrown, and control falls through to the 1023 return below.
                    SdkLogging.Log(String.Format(CultureInfo.InvariantCulture, "[MicroSoftPressureMaxFromSpecificVersion] Unexpected version format '{0}', {1}", version, ex));
                }

                return 1023;
            }

            // Reached only by NaturaSignPadComfort and NaturaSignPadFlawless, because the
            // constructor rejects every other type not handled above.
            return 511;
        }
    }
}
