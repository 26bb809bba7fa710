/*
 * Declares the managed entry points into the native STPadLib.dll library through P/Invoke, every
 * one with cdecl calling and UTF-16 strings, and loads that library from an embedded resource
 * before any of them runs. Callers enumerate and open devices, set up the display and sensor,
 * capture a signature, and hash or fetch RSA data. Only the device functions take an index; the
 * rest take no handle, so they rely on state held inside the native library between calls. Buffers
 * passed as IntPtr belong to the caller, and the delegate type lets the native side call back into
 * managed code.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml.Serialization;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.Native
{
  public static class STPadLib
  {
    /// <summary>
    /// These are compile-time constants, inlined where used, so reading them does not run the
    /// static constructor; they are the values this class defines for the hashAlgo argument of
    /// STRSASetHash.
    /// </summary>
    public const int StHashAlgoSha1 = 0;
    public const int StHashAlgoSha256 = 1;

    /// <summary>
    /// The runtime runs this once, before the first call to any extern method here, so
    /// LoadEmbeddedResourceDll has finished before STPadLib.dll is first resolved; if it throws,
    /// every later use of the class throws TypeInitializationException.
    /// </summary>
    static STPadLib()
    {
      FileVersionInfo fileVersionInfo;
      // The resource name comes from StringResourceCache at run time rather than from a literal.
      NativeDllManager.LoadEmbeddedResourceDll(StringResourceCache.GetCachedString(-1440413868), out fileVersionInfo, false);
    }

    /// <summary>
    /// The native side stores only a function pointer, so the delegate instance given to
    /// STControlSetCallback must stay referenced by the caller for as long as callbacks can arrive;
    /// otherwise the garbage collector may reclaim it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void STPadCallback(int eventId, IntPtr data, int dataSize, IntPtr customPar);

    [DllImport("STPadLib.dll", EntryPoint = "STDeviceGetCount", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDeviceGetCount();

    /// <summary>
    /// serialNumber points to unmanaged memory the caller allocates and frees, and type is passed
    /// by reference so the library can write the device type back.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STDeviceGetInfo", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDeviceGetInfo(IntPtr serialNumber, ref int type, int index);

    /// <summary>
    /// errorStringLength is passed by reference, so the library can both read the buffer size and
    /// write a length back; the caller owns the memory at errorString.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STControlGetErrorString", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STControlGetErrorString(IntPtr errorString, ref int errorStringLength, int errorId);

    [DllImport("STPadLib.dll", EntryPoint = "STDeviceGetComPort", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDeviceGetComPort(int index);

    /// <summary>
    /// The caller supplies and frees the unmanaged buffer at version.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STDeviceGetVersion", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDeviceGetVersion(IntPtr version, int index);

    /// <summary>
    /// The caller supplies and frees the unmanaged buffer at versionString.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STControlGetVersion", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STControlGetVersion(IntPtr versionString);

    [DllImport("STPadLib.dll", EntryPoint = "STDeviceOpen", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDeviceOpen(int index);

    [DllImport("STPadLib.dll", EntryPoint = "STDeviceClose", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDeviceClose(int index);

    [DllImport("STPadLib.dll", EntryPoint = "STDisplayGetWidth", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplayGetWidth();

    [DllImport("STPadLib.dll", EntryPoint = "STDisplayGetHeight", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplayGetHeight();

    [DllImport("STPadLib.dll", EntryPoint = "STDisplayErase", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplayErase();

    [DllImport("STPadLib.dll", EntryPoint = "STDisplayEraseRect", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplayEraseRect(int left, int top, int width, int height);

    [DllImport("STPadLib.dll", EntryPoint = "STDisplaySetTarget", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplaySetTarget(int target);

    [DllImport("STPadLib.dll", EntryPoint = "STDisplaySetScrollPos", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplaySetScrollPos(int xPos, int yPos);

    [DllImport("STPadLib.dll", EntryPoint = "STDisplayGetTargetWidth", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplayGetTargetWidth();

    [DllImport("STPadLib.dll", EntryPoint = "STDisplayGetTargetHeight", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplayGetTargetHeight();

    [DllImport("STPadLib.dll", EntryPoint = "STDisplayGetScrollSpeed", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplayGetScrollSpeed();

    [DllImport("STPadLib.dll", EntryPoint = "STDisplaySetScrollSpeed", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplaySetScrollSpeed(int speed);

    [DllImport("STPadLib.dll", EntryPoint = "STSensorGetSampleRateMode", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSensorGetSampleRateMode();

    [DllImport("STPadLib.dll", EntryPoint = "STSensorSetSampleRateMode", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSensorSetSampleRateMode(int mode);

    /// <summary>
    /// The three ints are passed straight through; nothing on the managed side checks their range.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STSensorStartTimer", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSensorStartTimer(int waitBeforeAction, int waitAfterAction, int options);

    [DllImport("STPadLib.dll", EntryPoint = "STSensorStopTimer", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSensorStopTimer();

    [DllImport("STPadLib.dll", EntryPoint = "STSensorSetSignRect", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSensorSetSignRect(int left, int top, int width, int height);

    [DllImport("STPadLib.dll", EntryPoint = "STSensorClearSignRect", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSensorClearSignRect();

    [DllImport("STPadLib.dll", EntryPoint = "STSensorClearHotSpots", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSensorClearHotSpots();

    [DllImport("STPadLib.dll", EntryPoint = "STSensorAddHotSpot", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSensorAddHotSpot(int left, int top, int width, int height);

    [DllImport("STPadLib.dll", EntryPoint = "STSensorAddScrollHotSpot", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSensorAddScrollHotSpot(int left, int top, int width, int height, int options);

    [DllImport("STPadLib.dll", EntryPoint = "STControlExit", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern void STControlExit();

    [DllImport("STPadLib.dll", EntryPoint = "STSignatureStart", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSignatureStart();

    [DllImport("STPadLib.dll", EntryPoint = "STSignatureRetry", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSignatureRetry();

    [DllImport("STPadLib.dll", EntryPoint = "STSignatureStop", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSignatureStop();

    [DllImport("STPadLib.dll", EntryPoint = "STSignatureConfirm", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSignatureConfirm();

    [DllImport("STPadLib.dll", EntryPoint = "STSignatureCancel", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSignatureCancel();

    [DllImport("STPadLib.dll", EntryPoint = "STSignatureScaleToDisplay", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSignatureScaleToDisplay(int sensorValue);

    /// <summary>
    /// With no MarshalAs attribute, the bool return is marshaled as a 4-byte Win32 BOOL, where any
    /// nonzero value becomes true.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STSignatureGetState", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern bool STSignatureGetState();

    [DllImport("STPadLib.dll", EntryPoint = "STDeviceSetLed", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDeviceSetLed(int ledColor);

    /// <summary>
    /// Also marshaled as a 4-byte BOOL, like STSignatureGetState.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STDeviceGetLedDefaultFlag", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern bool STDeviceGetLedDefaultFlag();

    /// <summary>
    /// The flag is sent as a 4-byte BOOL, so false becomes 0 and true becomes 1.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STDeviceSetLedDefaultFlag", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern void STDeviceSetLedDefaultFlag(bool flag);

    /// <summary>
    /// customPar is passed back unchanged as the last argument of STPadCallback, so the caller can
    /// use it to carry context into the callback.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STControlSetCallback", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern void STControlSetCallback(STPadCallback callback, IntPtr customPar);

    [DllImport("STPadLib.dll", EntryPoint = "STDisplaySetImage", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplaySetImage(int xPos, int yPos, IntPtr bitmap);

    /// <summary>
    /// Because of CharSet.Unicode, path is marshaled as a null-terminated UTF-16 string that is
    /// valid only for the length of the call.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STDisplaySetImageFromFile", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplaySetImageFromFile(int xPos, int yPos, string path);

    [DllImport("STPadLib.dll", EntryPoint = "STDisplaySetImageFromStore", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STDisplaySetImageFromStore(int storeId);

    /// <summary>
    /// A byte array is blittable, so it is pinned and passed as a pointer, and any bytes the
    /// library writes appear in the caller's array; pnSize is by reference so a size can come back.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STSignatureGetSignData", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSignatureGetSignData(byte[] pbtSignData, ref int pnSize);

    /// <summary>
    /// The MarshalAs BStr attribute overrides CharSet here: the runtime allocates a BSTR for
    /// bstrPath and frees it after the call returns.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STSignatureSaveAsFileEx", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STSignatureSaveAsFileEx([MarshalAs(UnmanagedType.BStr)] string bstrPath, short nResolution, int nWidth, int nHeight, short nFileType, short nPenWidth, uint clrPen, int nOptions);

    /// <summary>
    /// No length travels with pbtHash, so the array must hold a full digest for hashAlgo: 20 bytes
    /// for StHashAlgoSha1 (0) or 32 for StHashAlgoSha256 (1).
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STRSASetHash", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STRSASetHash(byte[] pbtHash, int hashAlgo, int options);

    /// <summary>
    /// szId is a caller-owned unmanaged buffer, and pnStringLength carries its size in and a length
    /// back out.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STRSAGetEncryptionCertId", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STRSAGetEncryptionCertId(IntPtr szId, ref int pnStringLength);

    /// <summary>
    /// Unlike STSignatureGetSignData, this takes an IntPtr, so the caller allocates unmanaged
    /// memory and copies the result out, for example with Marshal.Copy, using the size written to
    /// pnSize.
    /// </summary>
    [DllImport("STPadLib.dll", EntryPoint = "STRSAGetSignData", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    public static extern int STRSAGetSignData(IntPtr pbtSignData, ref int pnSize, int nOptions);
  }
}
