using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;
using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice;
using quateza.Sdk.Biometric.Signature.Devices;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
    /// <summary>
    /// Abstract class to use to implement a device type control customized for ViewSonic signpads.
    /// </summary>
    public abstract class AbstractViewSonicDeviceControl : DeviceControl, IDeviceImplementationViewSonicPadExtension
    {
		/// <summary>
		/// Abstract constructor
		/// </summary>
		/// <param name="vsDeviceType">Device type of the ViewSonic device to provide backend support for.</param>
		protected AbstractViewSonicDeviceControl(ViewSonicDeviceType vsDeviceType, bool capturesBiometricData) : base(capturesBiometricData)
		{
            // The wrapper methods below cast DeviceImplementation to
            // ViewSonicDeviceImplementation, which depends on this implementation staying in
            // place.
            SetImplementation(new ViewSonicDeviceImplementation(this, vsDeviceType));
		}

        /// <summary>
        /// Opens a connection to a ViewSonic signpad
        /// </summary>
        /// <param name="hwnd">window handle of the form you display the device on</param>
        /// <param name="nPort">port selection, if set to -1, the Driver will use the first found device based on the nDeviceID combination. </param>
        /// <param name="deviceId">can be used to select a device in a multi device production environment. Combined with nPort it will be the second selection criteria only if the same USB hub port as nPort would support multiple different devices.</param>
        /// <param name="deviceUid">use the GetSystemConfig function to test if the dwUID value of the system config matches your device UIDs.</param>
        public void ViewSonicPadOpenConnection(IntPtr? hwnd = null, Int32? nPort = null, Int32? deviceId = null, uint? deviceUid = null)
        {
            ((ViewSonicDeviceImplementation)DeviceImplementation).ViewSonicPadOpenConnection(hwnd, nPort, deviceId, deviceUid);
        }

        /// <summary>
        /// Checks if a connection to the ViewSonic signpad is currently open
        /// </summary>
        public bool ViewSonicPadConnectionIsOpen()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).ViewSonicPadConnectionIsOpen();
        }

        /// <summary>
        /// Closes the connection to the ViewSonic signpad
        /// </summary>
        public void ViewSonicPadCloseConnection()
        {
            ((ViewSonicDeviceImplementation)DeviceImplementation).ViewSonicPadCloseConnection();
        }

        /// <summary>
        /// Gets the current pen width
        /// </summary>
        public uint GetPenWidth()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).GetPenWidth();
        }

        /// <summary>
        /// Gets the current pen color represented as a RGB565 value
        /// </summary>
        public uint GetPenColorAsRGB565()
        {
            // In RGB565 the top 5 bits hold red, the middle 6 green and the low 5 blue. For
            // example, pure red is 0xF800.
            return ((ViewSonicDeviceImplementation)DeviceImplementation).GetPenColorAsRGB565();
        }

        /// <summary>
        /// Sets a user provided pen width. Use the returned code to check for the maximum possible pen width.
        /// </summary>
        public bool SetPenWidth(uint penWidth)
        {
            // The result is passed straight through; a false result can mean the width is above
            // the pad's maximum.
            return ((ViewSonicDeviceImplementation)DeviceImplementation).SetPenWidth(penWidth);
        }

        /// <summary>
        /// Sets the pen color based on a rgb565 value. The value is given as RGB with RGB565 bit range (R 0-255, G 0-255, B 0-255) 
        /// into: (top) RRRRRGGG|GGGBBBBB (bottom)
        /// </summary>
        public bool SetPenColor(uint rgb565)
        {
            // The value is passed on unchanged, so only the low 16 bits carry the RGB565 colour.
            return ((ViewSonicDeviceImplementation)DeviceImplementation).SetPenColor(rgb565);
        }

        /// <summary>
        /// Translates the image to a 16Bit RGB565 LCD representation and sends it to the tablet.
        /// </summary>
        public bool SetImage(Image image)
        {
            // The image is converted to 16-bit RGB565 before it is sent to the pad.
            return ((ViewSonicDeviceImplementation)DeviceImplementation).SetImage(image);
        }

        /// <summary>
        /// Loads (copies)  an externally provided video file into the internal video playback buffer.
        /// </summary>
        /// <param name="data">Bytes of the video data</param>
        /// <param name="progressCallBack">Callback handler for logging, which is called occasionally while the computer data is uploaded to the device</param>
        public bool VideoLoad(byte[] data, ViewSonicTabletCoreDriver.VSProgressCallBack progressCallBack)
        {
            // The data is copied into the device buffer, and the callback may run many times
            // during the upload.
            return ((ViewSonicDeviceImplementation)DeviceImplementation).VideoLoad(data, progressCallBack);
        }

        /// <summary>
        /// Starts playing the video. VideoLoad must be called at least once before calling this function.
        /// </summary>
        public bool VideoPlay()
        {
            // Video playback needs VideoLoad to have been called at least once first.
            return ((ViewSonicDeviceImplementation)DeviceImplementation).VideoPlay();
        }

        /// <summary>
        /// Stops playing the video. VideoLoad must be called at least once before calling this function.
        /// </summary>
        public bool VideoPause()
        {
            // Video playback needs VideoLoad to have been called at least once first.
            return ((ViewSonicDeviceImplementation)DeviceImplementation).VideoPause();
        }

        /// <summary>
        /// Resets the playback to the start.
        /// </summary>
        public bool VideoStop()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).VideoStop();
        }

        /// <summary>
        /// Clears the display and deletes the video buffer.
        /// </summary>
        public bool VideoClear()
        {
            // Clearing deletes the video buffer, so VideoLoad is needed again before playback.
            return ((ViewSonicDeviceImplementation)DeviceImplementation).VideoClear();
        }

        /// <summary>
        /// Determines whether the backend is currently playing a video
        /// </summary>
        public bool IsVideoPlaying()
        {
            return ((ViewSonicDeviceImplementation)DeviceImplementation).IsVideoPlaying();
        }
    }
}
