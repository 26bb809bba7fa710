using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native
{
  /// <summary>
  /// Wrapper to native EnSign driver library "EN10Driver"
  /// 
  /// NOTE: Always check <see cref="HasNativeLibraryBeenLoaded()"/> before calling any methods on this class.
  /// </summary>
  public static class En10Driver
  {
    // Loads the dll
    static En10Driver()
    {
      // A failed load is logged and swallowed rather than rethrown, so a missing or broken driver
      // never throws from the type initializer; callers see it only through
      // HasNativeLibraryBeenLoaded and the KO return codes.
      try
      {
        var fileName = "EN10Driver.dll";
        const bool useBitnessSubfolder = true;
        // The DLL has to be in place before any DllImport below is first called; every wrapper
        // relies on this static constructor having run first, which the CLR guarantees on first
        // access to the class.
        NativeDllManager.LoadEmbeddedResourceDll(fileName, out mFileVersionInfo, useBitnessSubfolder);
        // Set only after the load call returns without throwing. When the load fails,
        // mFileVersionInfo is still null, so IsLibraryV1 and IsLibraryV2 both return false.
        mNativeLibraryLoaded = true;
      }
      catch (Exception exc)
      {
        SdkLogging.Log("Error loading EN10Driver driver, signature device implementation not available", exc);
        mNativeLibraryLoaded = false;
      }
    }


    /// <summary>
    /// Readonly and assigned only in the static constructor, so the load result is fixed for the
    /// lifetime of the process.
    /// </summary>
    private static readonly bool mNativeLibraryLoaded;


    /// <summary>
    /// Filled in by the loader and used only to tell driver major versions apart. It stays null if
    /// loading failed.
    /// </summary>
    private static readonly FileVersionInfo mFileVersionInfo;


    /// <summary>
    /// Check this before calling any methods on this for the first time
    /// </summary>
    /// <returns>Whether the native library has been loaded successfully or an error occurred</returns>
    public static bool HasNativeLibraryBeenLoaded()
    {
      return mNativeLibraryLoaded;
    }

    /// <summary>
    /// Whether loaded dll is version 1
    /// </summary>
    /// <returns></returns>
    public static bool IsLibraryV1()
    {
      // Returns false whenever version information is missing, so the V1-only wrappers report KO
      // instead of calling into an unknown driver.
      return mFileVersionInfo != null && mFileVersionInfo.FileMajorPart == 1;
    }

    /// <summary>
    /// Whether loaded dll is version 2
    /// </summary>
    /// <returns></returns>
    public static bool IsLibraryV2()
    {
      return mFileVersionInfo != null && mFileVersionInfo.FileMajorPart == 2;
    }



    /// <summary>
    /// Driver initialization.
    /// 
    /// --------------------------------------------------------------------------
    /// Dependent on dll version (see <see cref="En10Driver.IsLibraryV1"/>, <see cref="En10Driver.IsLibraryV2"/>)!
    /// </summary>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode Init()
    {
      if (mNativeLibraryLoaded)
      {
        // Anything that is not positively version 2 is treated as version 1, including a driver
        // whose major version is unknown or some other number. The V1 entry points are the
        // default.
        if (!IsLibraryV2())
        {
          return NativeInit();
        }
        else
        {
          // Version 2 exports ENTD_Open instead of ENTD_Init. Calling the wrong export would fail
          // when the entry point is looked up.
          return NativeOpen();
        }
      }
      // Also reached when the library failed to load, so no DllImport is ever resolved against a
      // missing DLL.
      return ENTD_Retcode.ENTD_RET_KO;
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_Init")]
    static private extern ENTD_Retcode NativeInit();

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_Open")]
    static private extern ENTD_Retcode NativeOpen();




    /// <summary>
    /// Driver mode setting.
    /// 
    /// --------------------------------------------------------------------------
    /// Dependent on dll version (see <see cref="En10Driver.IsLibraryV1"/>, <see cref="En10Driver.IsLibraryV2"/>)!
    /// </summary>
    /// <param name="typeMode">Driver mode selection.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode SetMode(ENTD_TypeMode typeMode)
    {
      if (mNativeLibraryLoaded)
      {
        // Same version split as Init: version 2 renamed ENTD_SetMode to ENTD_Set, and both take
        // the same mode argument.
        if (!IsLibraryV2())
        {
          ENTD_TypeMode m = typeMode;
          return NativeSetMode(m);
        }
        else
        {
          ENTD_TypeMode m = typeMode;
          return NativeSet(m);
        }
      }
      return ENTD_Retcode.ENTD_RET_KO;
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_SetMode")]
    static private extern ENTD_Retcode NativeSetMode(ENTD_TypeMode p0);

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_Set")]
    static private extern ENTD_Retcode NativeSet(ENTD_TypeMode p0);




    /// <summary>
    /// Gets the maximum pressure supported by the digitizer.
    /// 
    /// This function should not be used while using ENTD_Open/ENTD_Close in case of v2.
    /// </summary>
    /// <param name="maxPressure">Maximum pressure supported.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode GetMaxPressure(ref int maxPressure)
    {
      // Shared by both versions. Per the summary above, version 2 callers using Open/Close are not
      // supposed to call this.
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeGetMaxPressure(ref maxPressure);
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_GetMaxPressure")]
    static private extern ENTD_Retcode NativeGetMaxPressure(ref int p0);




    /// <summary>
    /// Gets the number of the monitor and monitor coordinates in where the tablet is located.
    /// </summary>
    /// <param name="monitorNumber">Number of the monitor associated with the tablet.</param>
    /// <param name="top">Top coordinate of the monitor.</param>
    /// <param name="left">Left coordinate of the monitor.</param>
    /// <param name="right">Right coordinate of the monitor.</param>
    /// <param name="bottom">Bottom coordinate of the monitor.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode GetTabletMonitorNumber(ref int monitorNumber, ref int top, ref int left, ref int right, ref int bottom)
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeGetTabletMonitorNumber(ref monitorNumber, ref top, ref left, ref right, ref bottom);
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_GetTabletMonitorNumber")]
    static private extern ENTD_Retcode NativeGetTabletMonitorNumber(ref int p0, ref int p1, ref int p2, ref int p3, ref int p4);




    /// <summary>
    /// Gets the maximum hardware-reported X and Y values.
    /// 
    /// Before using this function, it is necessary to execute the Av_SetMode(TDMODE_ON).
    /// </summary>
    /// <param name="w">Maximum value in the X axis.</param>
    /// <param name="h">Maximum value in the Y axis.</param>
    /// <returns>AV_RET_OK if success, otherwise failed value.</returns>
    public static ENTD_Retcode GetDigitizerMaxValues(ref int w, ref int h)
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeGetDigitizerMaxValues(ref w, ref h);
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_GetDigitizerMaxValues")]
    static private extern ENTD_Retcode NativeGetDigitizerMaxValues(ref int p0, ref int p1);




    /// <summary>
    /// Returns the the monitor size width and height accordind to the operating system.
    /// </summary>
    /// <param name="w">Monitor width.</param>
    /// <param name="h">Monitor height.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode GetMonitorSize(ref int w, ref int h)
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeGetMonitorSize(ref w, ref h);
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_GetMonitorSize")]
    static private extern ENTD_Retcode NativeGetMonitorSize(ref int p0, ref int p1);




    /// <summary>
    /// Gets the pen info requested
    /// 
    /// --------------------------------------------------------------------------
    /// Dependent on dll version (see <see cref="En10Driver.IsLibraryV1"/>, <see cref="En10Driver.IsLibraryV2"/>)!
    /// </summary>
    /// <param name="info">Info to query</param>
    /// <param name="resp">Buffer to store driver's response</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode GetInfo(ENTD_TypeInfo info, System.Text.StringBuilder resp)
    {
      if (mNativeLibraryLoaded)
      {
        // Version 1 takes no buffer length, so the driver writes into resp without being told its
        // size. Version 2 is passed the capacity.
        if (!IsLibraryV2())
        {
          ENTD_TypeInfo inf = info;
          System.Text.StringBuilder pResp = resp;
          return NativeGetInfo(inf, pResp);
        }
        else
        {
          ENTD_TypeInfo inf = info;
          System.Text.StringBuilder pResp = resp;
          // The StringBuilder's Capacity is taken as the buffer length. Callers must size resp
          // before the call, because the marshaller allocates the native buffer from the capacity.
          int iLen = resp.Capacity;
          return NativeGet(inf, pResp, iLen);
        }
      }
      return ENTD_Retcode.ENTD_RET_KO;
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_GetInfo")]
    static private extern ENTD_Retcode NativeGetInfo(ENTD_TypeInfo p0, System.Text.StringBuilder p1);

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_Get")]
    static private extern ENTD_Retcode NativeGet(ENTD_TypeInfo p0, System.Text.StringBuilder p1, int p2);




    /// <summary>
    /// Sets digitizer to LCD mode selection.
    /// 
    /// --------------------------------------------------------------------------
    /// Dependent on dll version (see <see cref="En10Driver.IsLibraryV1"/>, <see cref="En10Driver.IsLibraryV1"/>)!
    /// </summary>
    /// <param name="lcdMode">LCD mode selection.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode SetLcd(ENTD_LCD lcdMode)
    {
      // Version 1 only. With a version 2 driver, or when the version is unknown, this returns KO
      // without calling the driver.
      if (mNativeLibraryLoaded && IsLibraryV1())
      {
        ENTD_LCD m = lcdMode;
        return NativeSetLcd(m);
      }
      return ENTD_Retcode.ENTD_RET_KO;
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_SetLcd")]
    static private extern ENTD_Retcode NativeSetLcd(ENTD_LCD p0);




    /// <summary>
    /// Sets up a callback function.
    /// </summary>
    /// <param name="pCb">Funcion of the callback.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode SetCallback(EnDriverCallback pCb)
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      // The native side keeps the function pointer. The caller must hold a reference to pCb for as
      // long as the callback is registered, or the GC may collect the delegate while the driver
      // can still call it.
      return NativeSetCallback(pCb);
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_SetCallback")]
    static private extern ENTD_Retcode NativeSetCallback(EnDriverCallback p0);




    /// <summary>
    /// Perform a soft reset.
    /// </summary>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode Reset()
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeReset();
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_Reset")]
    static private extern ENTD_Retcode NativeReset();




    /// <summary>
    /// Cleaning of the driver.
    /// 
    /// --------------------------------------------------------------------------
    /// Dependent on dll version (see <see cref="En10Driver.IsLibraryV1"/>, <see cref="En10Driver.IsLibraryV2"/>)!
    /// </summary>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode Close()
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      // Both versions export ENTD_Close, so no version branch is needed here, unlike Init.
      return NativeClose();
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_Close")]
    static private extern ENTD_Retcode NativeClose();




    /// <summary>
    /// Forces an immediate pen calibration.
    /// 
    /// --------------------------------------------------------------------------
    /// Dependent on dll version (see <see cref="En10Driver.IsLibraryV1"/>, <see cref="En10Driver.IsLibraryV1"/>)!
    /// </summary>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode Calibrate()
    {
      // Restricted to version 1, like SetLcd and GetVideoConnection.
      if (!mNativeLibraryLoaded || !IsLibraryV1())
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeCalibrate();
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_Calibrate")]
    static private extern ENTD_Retcode NativeCalibrate();




    /// <summary>
    /// Gets the LPI resolution to the tablet of signature.
    /// </summary>
    /// <param name="lpi">This variable is filled with LPI resolution to the tablet.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode GetDigitizerResolution(ref int lpi)
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeGetDigitizerResolution(ref lpi);
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_GetDigitizerResolution")]
    static private extern ENTD_Retcode NativeGetDigitizerResolution(ref int p0);




    /// <summary>
    /// Gets the product identifier Product IDs and Vendor IDs of the connected USB digitizer.
    /// 
    /// Before using this function, it is necessary to execute the Av_SetMode(TDMODE_ON).
    /// </summary>
    /// <param name="pid">Value Product ID number.</param>
    /// <param name="vid">Value Vendor ID number.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode GetPidVid(ref int pid, ref int vid)
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeGetPidVid(ref pid, ref vid);
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_GetPidVid")]
    static private extern ENTD_Retcode NativeGetPidVid(ref int p0, ref int p1);




    /// <summary>
    /// Gets the digitizer data connection mode.
    /// 
    /// --------------------------------------------------------------------------
    /// Dependent on dll version (see <see cref="En10Driver.IsLibraryV1"/>, <see cref="En10Driver.IsLibraryV1"/>)!
    /// </summary>
    /// <param name="connectionMode">This variable is filled with connection mode (0 no connected, 1 USB connected, 2 Viga connected, 3 BT connected)</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode GetVideoConnection(ref int connectionMode)
    {
      if (!mNativeLibraryLoaded || !IsLibraryV1())
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeGetVideoConnection(ref connectionMode);
    }

    [DllImport("EN10Driver.dll", CharSet = CharSet.Ansi, EntryPoint = "ENTD_GetVideoConnection")]
    static private extern ENTD_Retcode NativeGetVideoConnection(ref int p0);


    #region Callback delegates

    /// <summary>
    /// Signature of the native callback. Parameter order and types must match the driver exactly,
    /// since marshalling relies on them.
    /// </summary>
    public delegate void EnDriverCallback(System.UInt32 id, int x, int y, int xCal, int yCal, int prssr, ENTD_PENSTATUS status, int timeref);

    #endregion
  }
}
