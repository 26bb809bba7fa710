using System;
using System.Drawing;
using NativeType = quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native.ViewSonicTabletCoreDriver;

namespace quateza.Sdk.Biometric.Signature.Devices.QuatevioDevice
{
    /// <summary>
    /// The Quatevio pad functions that go beyond signing: connection, pen, image and video.
    /// </summary>
    public interface IDeviceImplementationQuatevioPadExtension
    {
        void QuatevioPadOpenConnection(IntPtr? hwnd = null, int? nPort = null, int? deviceId = null, uint? deviceUid = null);

        bool QuatevioPadConnectionIsOpen();

        void QuatevioPadCloseConnection();

        uint GetPenWidth();

        uint GetPenColorAsRGB565();

        bool SetPenWidth(uint penWidth);

        bool SetPenColor(uint rgb565);

        bool SetImage(Image image);

        bool VideoLoad(byte[] data, NativeType.VSProgressCallBack progressCallBack);

        bool VideoPlay();

        bool VideoPause();

        bool VideoStop();

        bool VideoClear();

        bool IsVideoPlaying();
    }
}
