/*
 * Mirrors the Win32 DEVMODE structure for platform invoke, with the fields in native order so that
 * sequential marshaling matches the native layout. With no CharSet given, the two ByValTStr names
 * marshal as inline 32-character ANSI strings.
 */
using System.Runtime.InteropServices;

namespace quateza.Sdk.Utilities.Native
{
  public struct DEVMODE
  {
    // ReSharper disable InconsistentNaming
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string dmDeviceName;
    public short dmSpecVersion;
    public short dmDriverVersion;
    public short dmSize;
    public short dmDriverExtra;
    public int dmFields;

    public int dmPositionX;
    public int dmPositionY;
    public ScreenOrientation dmDisplayOrientation;
    public int dmDisplayFixedOutput;

    public short dmColor;
    public short dmDuplex;
    public short dmYResolution;
    public short dmTTOption;
    public short dmCollate;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string dmFormName;
    public short dmLogPixels;
    public int dmBitsPerPel;
    public int dmPelsWidth;
    public int dmPelsHeight;
    public int dmDisplayFlags;
    public int dmDisplayFrequency;
    public int dmICMMethod;
    public int dmICMIntent;
    public int dmMediaType;
    public int dmDitherType;
    public int dmReserved1;
    public int dmReserved2;
    public int dmPanningWidth;
    public int dmPanningHeight;
    /// <summary>
    /// Constants add nothing to the marshaled layout. These two are the special mode indexes that
    /// ask Win32 for the current or the registry-stored display settings.
    /// </summary>
    public const int ENUM_CURRENT_SETTINGS = -1;
    public const int ENUM_REGISTRY_SETTINGS = -2;
    // ReSharper restore InconsistentNaming
  }
}
