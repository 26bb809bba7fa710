/*
 * Describes a sign pad model by a fixed set of sizes and feature flags, all picked once in the
 * constructor from the device type and afterwards only read through properties. Each known model
 * has its own branch of the switch, Comfort and Flawless share one, and any other type is
 * rejected. GetMaxPressure adds the pressure ceiling, which for the Colour model also depends on
 * the build number inside a firmware version string.
 */
using System;
using System.Drawing;
using System.Management;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
    public class StepOverSignPadDescriptor
    {
        #region members

        private readonly StepOverSignPadDeviceType _deviceType;
        private readonly Size _physicalSizeInPoints;
        private readonly Size _fullScreenSizeInPoints;
        private readonly Size _fullScreenSignatureArea;
        private readonly int _signInputHeight;
        private readonly bool _supportsSignBg;
        private readonly bool _supportsSignFg;
        private readonly bool _supportsSignInput;
        private readonly Size _screenSize;
        private readonly Size _docViewScreenSize;
        private readonly bool _isExtendedFeatureSetDevice;
        private readonly bool _airmovesSupported;

        #endregion

        #region constructors

        /// <summary>
        /// Every field is readonly, so a descriptor never changes after construction; a new model
        /// needs its own case here, because the default branch throws NotSupportedException
        /// carrying the enum name.
        /// </summary>
        public StepOverSignPadDescriptor(StepOverSignPadDeviceType deviceType)
        {
            _deviceType = deviceType;
            switch (deviceType)
            {
                case StepOverSignPadDeviceType.NaturaSignPadColour:
                    _physicalSizeInPoints = new Size(320, 85);
                    _fullScreenSizeInPoints = new Size(320, 240);
                    _fullScreenSignatureArea = new Size(4444, 3333);
                    _signInputHeight = 170;
                    _supportsSignBg = true; // supports the 'full screen background image'-command
                    _supportsSignFg = true; // supports the 'full screen signing'-command
                    _supportsSignInput = true;
                    _screenSize = new Size(640, 480);
                    // ScreenSize reads _screenSize, so that field must already be set on the line
                    // above; here 640x480 gives a document view of 640x430.
                    _docViewScreenSize = new Size(ScreenSize.Width, ScreenSize.Height - 50); // at the given width we need some space for the user at the bottom
                    _isExtendedFeatureSetDevice = true; // define wether additional capabilities of newer devices (textlines) are supported
                    _airmovesSupported = false; // define wether airmove values are recorded
                    break;
                case StepOverSignPadDeviceType.NaturaSignPadMobile:
                    _physicalSizeInPoints = new Size(295, 168);
                    // PhysicalSizeInPoints reads the field assigned just above, so full screen
                    // equals the physical size, 295x168; moving this line above that assignment
                    // would copy an empty 0x0 size instead.
                    _fullScreenSizeInPoints = PhysicalSizeInPoints;
                    _fullScreenSignatureArea = new Size(4095, 2328);
                    _signInputHeight = 0; // NOT SUPPORTED
                    _supportsSignBg = false; //doesn't support the 'full screen background image'-command
                    _supportsSignFg = false; //doesn't support the 'full screen signing'-command
                    _supportsSignInput = false; // doesn't support OffScreenSigning
                    // Size.Empty marks a model without a screen, so both screen sizes stay 0x0 and
                    // callers must not lay out a display from them.
                    _screenSize = Size.Empty; // n/a
                    _docViewScreenSize = Size.Empty; // n/a
                    _isExtendedFeatureSetDevice = false; // n/a
                    _airmovesSupported = false; // n/a
                    break;
                // Comfort and Flawless fall through to one branch and so get identical values.
                case StepOverSignPadDeviceType.NaturaSignPadComfort:
                case StepOverSignPadDeviceType.NaturaSignPadFlawless:
                    _physicalSizeInPoints = new Size(269, 153);
                    _fullScreenSizeInPoints = PhysicalSizeInPoints;
                    _fullScreenSignatureArea = new Size(3740, 2120);
                    _signInputHeight = 0; // NOT SUPPORTED
                    _supportsSignBg = true; // supports the 'full screen background image'-command
                    _supportsSignFg = true; // supports the 'full screen signing'-command
                    _supportsSignInput = false; // doesn't support OffScreenSigning
                    _screenSize = new Size(480, 272);
                    // Here the width is reduced instead of the height: 480x272 becomes 430x272.
                    _docViewScreenSize = new Size(ScreenSize.Width - 50, ScreenSize.Height);
                    _isExtendedFeatureSetDevice = true;
                    _airmovesSupported = false; // n/a
                    break;
                case StepOverSignPadDeviceType.NaturaSignPadStandard2:
                    _physicalSizeInPoints = new Size(279, 74);
                    _fullScreenSizeInPoints = PhysicalSizeInPoints;
                    _fullScreenSignatureArea = new Size(3099, 826);
                    _signInputHeight = 0; // NOT SUPPORTED
                    _supportsSignBg = false; //doesn't support the 'full screen background image'-command
                    _supportsSignFg = false; //doesn't support the 'full screen signing'-command
                    _supportsSignInput = false; // doesn't support OffScreenSigning
                    _screenSize = Size.Empty; // n/a
                    _docViewScreenSize = Size.Empty; // n/a
                    _isExtendedFeatureSetDevice = false; // n/a
                    _airmovesSupported = false; // n/a
                    break;
                case StepOverSignPadDeviceType.DuraSignPadBrilliance:
                    _physicalSizeInPoints = new Size(280, 181);
                    _fullScreenSizeInPoints = PhysicalSizeInPoints;
                    _fullScreenSignatureArea = new Size(9050, 5600);
                    _signInputHeight = 0; // NOT SUPPORTED
                    _supportsSignBg = true;
                    _supportsSignFg = true;
                    _supportsSignInput = false;
                    _screenSize = new Size(800, 480);
                    // 800x480 minus 72 in width gives a document view of 728x480.
                    _docViewScreenSize = new Size(ScreenSize.Width - 72, ScreenSize.Height);
                    _isExtendedFeatureSetDevice = true;
                    // This is the only model in the switch that reports airmove support.
                    _airmovesSupported = true;
                    break;
                default:
                    throw new NotSupportedException(deviceType.ToString());
            }
        }

        #endregion

        public StepOverSignPadDeviceType DeviceType => _deviceType;

        public Size PhysicalSizeInPoints => _physicalSizeInPoints;

        public Size FullScreenSizeInPoints => _fullScreenSizeInPoints;

        public Size FullScreenSignatureArea => _fullScreenSignatureArea;

        public int DeviceTypeSignInputHeight => _signInputHeight;

        public bool DeviceTypeSupportsSignBg => _supportsSignBg;

        public bool DeviceTypeSupportsSignFg => _supportsSignFg;

        public bool DeviceTypeSupportsSignInput => _supportsSignInput;

        public Size ScreenSize => _screenSize;

        public Size DocViewScreenSize => _docViewScreenSize;


        public bool IsExtendedFeatureSetDevice => _isExtendedFeatureSetDevice;

        public bool AirmovesSupported => _airmovesSupported;

        /// <summary>
        /// Returns the top pressure value for the model, fixed per type except for Colour, whose
        /// value comes from the fourth dot-separated part of version; Comfort and Flawless reach
        /// the final else and get 511, and version is only read for Colour.
        /// </summary>
        public short GetMaxPressure(string version)
        {
            if (DeviceType == StepOverSignPadDeviceType.DuraSignPadBrilliance)
            {
                return 1023;
            }
            if (DeviceType == StepOverSignPadDeviceType.NaturaSignPadStandard2 || DeviceType == StepOverSignPadDeviceType.NaturaSignPadMobile)
            {
                return 255;
            }

            if (DeviceType == StepOverSignPadDeviceType.NaturaSignPadColour)
            {
                try
                {
                    var buildVersion = int.Parse(version.Split('.')[3].Trim());
                    switch (buildVersion)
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
                        // Unlisted builds get the same 1023 as the explicit group, so only the
                        // three builds above report 511.
                        default:
                            return 1023;
                    }
                }
                catch (Exception ex)
                {
                    // A parse failure is logged with the raw version and the exception, then the
                    // method falls back to 1023 instead of letting the exception escape.
                    SdkLogging.Log($"Couldn't read detailed device info about the build version, version={version}, ex={ex}");
                    return 1023;
                }
            }
            else
            {
                return 511;
            }
        }
    }
}
