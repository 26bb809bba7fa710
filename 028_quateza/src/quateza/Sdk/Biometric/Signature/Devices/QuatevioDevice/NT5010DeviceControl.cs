/*
 * Adds the pad-specific operations to a device control by forwarding each call to the
 * NT5010DeviceImplementation that the constructor installs. Each method casts DeviceImplementation
 * to that type and returns its result unchanged, so these calls rely on that implementation
 * staying in place. The members cover connection handling, pen width and colour, a background
 * image, and loading and controlling video.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NativeType = quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native.ViewSonicTabletCoreDriver;

namespace quateza.Sdk.Biometric.Signature.Devices.QuatevioDevice
{
  public class NT5010DeviceControl : DeviceControl, IDeviceImplementationQuatevioPadExtension
  {
    public NT5010DeviceControl() : base(true)
    {
      // The implementation gets a reference back to this control. Every cast below depends on
      // DeviceImplementation being this type; if it were replaced by another type, each call would
      // throw InvalidCastException.
      this.SetImplementation(new NT5010DeviceImplementation(this));
    }

    /// <summary>
    /// Every argument is optional and is passed on as it is, including nulls, so the implementation
    /// decides what a missing value means.
    /// </summary>
    public void QuatevioPadOpenConnection(IntPtr? hwnd = null, int? nPort = null, int? deviceId = null, uint? deviceUid = null)
    {
      ((NT5010DeviceImplementation)this.DeviceImplementation).QuatevioPadOpenConnection(hwnd, nPort, deviceId, deviceUid);
    }

    public bool QuatevioPadConnectionIsOpen()
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).QuatevioPadConnectionIsOpen();
    }

    public void QuatevioPadCloseConnection()
    {
      ((NT5010DeviceImplementation)this.DeviceImplementation).QuatevioPadCloseConnection();
    }

    public uint GetPenWidth()
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).GetPenWidth();
    }

    /// <summary>
    /// The colour is packed as RGB565. SetPenColor takes its argument in the same packed form.
    /// </summary>
    public uint GetPenColorAsRGB565()
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).GetPenColorAsRGB565();
    }

    public bool SetPenWidth(uint penWidth)
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).SetPenWidth(penWidth);
    }

    public bool SetPenColor(uint rgb565)
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).SetPenColor(rgb565);
    }

    public bool SetImage(Image image)
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).SetImage(image);
    }

    /// <summary>
    /// The progress callback uses the native driver's delegate type, so callers need that
    /// declaration to report load progress.
    /// </summary>
    public bool VideoLoad(byte[] data, NativeType.VSProgressCallBack progressCallBack)
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).VideoLoad(data, progressCallBack);
    }

    public bool VideoPlay()
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).VideoPlay();
    }

    public bool VideoPause()
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).VideoPause();
    }

    public bool VideoStop()
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).VideoStop();
    }

    public bool VideoClear()
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).VideoClear();
    }

    public bool IsVideoPlaying()
    {
      return ((NT5010DeviceImplementation)this.DeviceImplementation).IsVideoPlaying();
    }
  }
}
