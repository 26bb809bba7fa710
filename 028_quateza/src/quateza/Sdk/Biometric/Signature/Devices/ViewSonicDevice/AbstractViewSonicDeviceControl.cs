/*
 * An abstract DeviceControl that installs a ViewSonicDeviceImplementation for the given device
 * type in its constructor. It exposes the IDeviceImplementationViewSonicPadExtension members by
 * casting DeviceImplementation to that type and forwarding each call and its arguments unchanged.
 * These members rely on DeviceImplementation still holding that implementation; if it holds
 * another type, the cast throws InvalidCastException. Connection control, pen settings, background
 * image and video playback all go through this one path, and results and exceptions pass back to
 * the caller as they are.
 */
using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
    /// <summary>
    /// This class extends <see cref="DeviceControl"/> to provide low level links to the ViewSonicPad implementation (DeviceControl.DeviceImplementation).
    /// </summary>    
    public abstract class AbstractViewSonicDeviceControl : DeviceControl, IDeviceImplementationViewSonicPadExtension
    {
        /// <summary>
        /// Creates new instance of ViewSonicDeviceControl.
        /// </summary>
        /// <param name="capturesBiometricData">Allows to define whether an implementation shall be prepared to deliver signature data only or biometric signature data as well.</param>
        /// <param name="vsDeviceType">ViewSonic device type.</param>
        protected AbstractViewSonicDeviceControl(ViewSonicDeviceType vsDeviceType, bool capturesBiometricData) :
            base(capturesBiometricData)
        {
            // The implementation receives this control and the device type; capturesBiometricData
            // is handled by the base constructor.
            SetImplementation(new ViewSonicDeviceImplementation(this, vsDeviceType));
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.ViewSonicPadOpenConnection"/>
        public void ViewSonicPadOpenConnection(IntPtr? hwnd = null, int? nPort = null, int? deviceId = null,
            uint? deviceUid = null)
        {
            ((ViewSonicDeviceImplementation) DeviceImplementation).ViewSonicPadOpenConnection(hwnd, nPort, deviceId,
                deviceUid);
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.ViewSonicPadConnectionIsOpen"/>
        public bool ViewSonicPadConnectionIsOpen()
        {
            // The open state is queried from the implementation on each call; nothing is cached
            // here.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).ViewSonicPadConnectionIsOpen();
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.ViewSonicPadCloseConnection"/>
        public void ViewSonicPadCloseConnection()
        {
            ((ViewSonicDeviceImplementation) DeviceImplementation).ViewSonicPadCloseConnection();
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.GetPenWidth"/>
        public uint GetPenWidth()
        {
            // The pen width is read from the implementation each time it is requested.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).GetPenWidth();
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.GetPenColorAsRGB565"/>
        public uint GetPenColorAsRGB565()
        {
            // The colour is packed as RGB565, 5 bits red, 6 green and 5 blue, so pure red is
            // 0xF800.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).GetPenColorAsRGB565();
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.SetPenWidth"/>
        public bool SetPenWidth(uint penWidth)
        {
            // The implementation's bool result is returned unchanged.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).SetPenWidth(penWidth);
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.SetPenColor"/>
        public bool SetPenColor(uint rgb565)
        {
            // Expects the same RGB565 layout that GetPenColorAsRGB565 returns.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).SetPenColor(rgb565);
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.SetImage"/>
        public bool SetImage(Image image)
        {
            // The image is forwarded as given, and the implementation's bool result is returned.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).SetImage(image);
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.VideoLoad"/>
        public bool VideoLoad(byte[] data, ViewSonicTabletCoreDriver.VSProgressCallBack progressCallBack)
        {
            // The raw video bytes and the progress callback, whose delegate type comes from the
            // native driver, are passed straight through.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).VideoLoad(data, progressCallBack);
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.VideoPlay"/>
        public bool VideoPlay()
        {
            // Playback control, like the members that follow, has no state of its own in this
            // class.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).VideoPlay();
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.VideoPause"/>
        public bool VideoPause()
        {
            // Pausing is forwarded, and its bool result is returned as given.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).VideoPause();
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.VideoStop"/>
        public bool VideoStop()
        {
            // Stopping is forwarded, and its bool result is returned as given.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).VideoStop();
        }

        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.VideoClear"/>
        public bool VideoClear()
        {
            // Clearing the loaded video is forwarded, and its bool result is returned as given.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).VideoClear();
        }
        
        /// <inheritdoc cref="IDeviceImplementationViewSonicPadExtension.IsVideoPlaying"/>
        public bool IsVideoPlaying()
        {
            // Whether a video is playing is answered by the implementation on each call.
            return ((ViewSonicDeviceImplementation) DeviceImplementation).IsVideoPlaying();
        }
    }
}
