using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native.ViewSonicTabletCoreDriver;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
    /// <summary>
    /// Pen, image and video calls need the PadOpen connection open first; the open call's arguments
    /// are all optional and default to null. Pen colour is RGB565: red 0 to 31 shifted left 11,
    /// green 0 to 63 shifted left 5, blue 0 to 31. Pure red is 31 &lt;&lt; 11 = 0xF800, pure green
    /// 63 &lt;&lt; 5 = 0x07E0, white 0xFFFF. GetPenColorAsRGB565 returns 0 on failure, which is
    /// also black, and GetPenWidth returns 0 on failure too, so a zero result alone cannot tell
    /// failure from a real value.
    /// </summary>
    public interface IDeviceImplementationViewSonicPadExtension
    {
        /// <summary>
        /// Opens a connection to PadOpenDevice. 
        /// USAGE: This function is only relevant in context with PadOpen use and should not be used in conjunction with ISignOasis or else.
        /// Throws exception if Connection Type is not Viewsonic.
        /// </summary>
        void ViewSonicPadOpenConnection(IntPtr? hwnd = null, int? nPort = null, int? deviceId = null, uint? deviceUid = null);

        /// <summary>
        /// Closes the connection to PadOpenDevice. 
        /// USAGE: This function is only relevant in context with PadOpen use and should not be used in conjunction with ISignOasis or else.
        /// </summary>
        void ViewSonicPadCloseConnection();

        /// <summary>
        /// Checks if the connection to PadOpenDevice is open. 
        /// USAGE: This function is only relevant in context with PadOpen use and should not be used in conjunction with ISignOasis or else.
        /// </summary>
        /// <returns></returns>
        bool ViewSonicPadConnectionIsOpen();

        /// <summary>
        /// Returns the currently set penwidth on the viewsonic device.
        /// </summary>
        /// <returns>Returncode=uint Pen width. If call fails 0 is returned.</returns>
        uint GetPenWidth();

        /// <summary>
        /// Returns the currently set pen color on the viewsonic device.
        /// </summary>
        /// <returns>Returncode=uint Pen color. If call fails 0 is returned.</returns>
        uint GetPenColorAsRGB565();

        /// <summary>
        /// Sets pen width. The PadOpen Device has to be connected.
        /// </summary>
        /// <exception cref="ViewSonicDeviceException">
        /// This exception is thrown when Az_SetPenWidth didn't return a OK.
        /// </exception>
        bool SetPenWidth(uint penWidth);
        
        
        /// <summary>
        /// Sets the color of the drawn strokes on the viewsonic device.
        /// Enter color values 0-31 for RED / 0-63 for GREEN / 0-31 for BLUE
        /// </summary>
        /// <param name="rgb565">Color value as uint Code=(RED &lt;&lt; 11 | GREEN &lt;&lt; 5 | BLUE)</param>
        bool SetPenColor(uint rgb565);

        /// <summary>
        /// Shows an image on the viewsonic device. This method always resets the device before attempting to set the image.
        /// </summary>
        /// <param name="image">The image to show.</param>
        /// <returns>bool Sucessful</returns>
        bool SetImage(Image image);

        /// <summary>
        /// Loads the guideance video on to the viewsonic device.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The data cannot be null or empty</exception>
        bool VideoLoad(Byte[] data, VSProgressCallBack progressCallBack);
        
        /// <summary>
        /// Plays the loaded video. Viewsonic pad is locked during video is playing.
        /// </summary>
        /// <exception cref="ViewSonicDeviceException">
        /// This exception is thrown when VS_LCD_Video_Play didn't return a OK.
        /// </exception>
        bool VideoPlay();

        /// <summary>
        /// Pauses the currently playing video.
        /// </summary>
        bool VideoPause();

        /// <summary>
        /// Stops the currently playing video.
        /// </summary>
        /// <exception cref="ViewSonicDeviceException">
        /// This exception is thrown when VS_LCD_Video_Stop didn't return a OK.
        /// </exception>
        bool VideoStop();

        /// <summary>
        /// Removes the currently loaded video.
        /// </summary>
        bool VideoClear();

        /// <summary>
        /// Gets the status of the currently playing video.
        /// </summary>
        /// <exception cref="ViewSonicDeviceException">
        /// This exception is thrown when VS_LCD_IsVideoPlayed didn't return a OK.
        /// </exception>
        bool IsVideoPlaying();
    }
}
