/*
 * Exposes ViewSonic pad operations on a device control by forwarding each call to the
 * ViewSonicDeviceImplementation created in its constructor. Every method casts the base
 * DeviceImplementation to that type and returns its result unchanged. The control adds no state or
 * checks of its own: connection, pen, image and video behaviour all live in the implementation.
 */
using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
    public abstract class AbstractViewSonicDeviceControl : DeviceControl, IDeviceImplementationViewSonicPadExtension
    {
        /// <summary>
        /// Registers the implementation during construction, before any forwarding method can run.
        /// The casts below depend on it being this ViewSonicDeviceImplementation.
        /// </summary>
        protected AbstractViewSonicDeviceControl(ViewSonicDeviceType vsDeviceType, bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            SetImplementation(new ViewSonicDeviceImplementation(this, vsDeviceType));
        }

        public void ViewSonicPadOpenConnection(IntPtr? hwnd = null, int? nPort = null, int? deviceId = null, uint? deviceUid = null)
        {
            ((ViewSonicDeviceImplementation)DeviceImplementation).ViewSonicPadOpenConnection(hwnd, nPort, deviceId, deviceUid);
        }

        public bool ViewSonicPadConnectionIsOpen()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).ViewSonicPadConnectionIsOpen();
        }

        public void ViewSonicPadCloseConnection()
        {
            ((ViewSonicDeviceImplementation)DeviceImplementation).ViewSonicPadCloseConnection();
        }

        public uint GetPenWidth()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).GetPenWidth();
        }

        /// <summary>
        /// RGB565 packs a colour into 16 bits (5 red, 6 green, 5 blue), carried here in a uint.
        /// SetPenColor takes the same format.
        /// </summary>
        public uint GetPenColorAsRGB565()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).GetPenColorAsRGB565();
        }

        public bool SetPenWidth(uint penWidth)
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).SetPenWidth(penWidth);
        }

        public bool SetPenColor(uint rgb565)
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).SetPenColor(rgb565);
        }

        public bool SetImage(Image image)
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).SetImage(image);
        }

        /// <summary>
        /// The progress callback is the native driver's delegate type and is handed straight
        /// through.
        /// </summary>
        public bool VideoLoad(byte[] data, ViewSonicTabletCoreDriver.VSProgressCallBack progressCallBack)
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).VideoLoad(data, progressCallBack);
        }

        public bool VideoPlay()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).VideoPlay();
        }

        public bool VideoPause()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).VideoPause();
        }

        public bool VideoStop()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).VideoStop();
        }

        public bool VideoClear()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).VideoClear();
        }

        public bool IsVideoPlaying()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).IsVideoPlaying();
        }
    }
}
