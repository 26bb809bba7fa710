using System;
using System.Text;
using System.Runtime.InteropServices;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native
{
  /// <summary>
  /// Wrapper to native EnSign driver library "EN11Driver"
  /// 
  /// NOTE: Always check <see cref="En11Driver.HasNativeLibraryBeenLoaded"/> before calling methods on this
  /// NOTE: Trying to capture signatures without registering callback via <see cref="En11Driver.SetTouchCallback"/> may result in eternal blocking
  /// </summary>
  public static class En11Driver
  {
    // Loads the dll
    static En11Driver()
    {
      // Same load pattern as En10Driver, but no version information is kept, so this wrapper has
      // no version branching.
      try
      {
        const string javaCaptureDllFileName = "EN11Driver.dll";
        const bool useSubfolder = true;
        NativeDllManager.LoadEmbeddedResourceDll(javaCaptureDllFileName, out _, useSubfolder);
        mNativeLibraryLoaded = true;
      }
      catch (Exception exc)
      {
        SdkLogging.Log("Error loading EN11Driver driver, glass devices won't work", exc);
        mNativeLibraryLoaded = false;
      }
    }


    private static readonly bool mNativeLibraryLoaded;


    /// <summary>
    /// Check this before calling any methods on this for the first time
    /// </summary>
    /// <returns>Whether the native library has been loaded successfully or an error occurred</returns>
    public static bool HasNativeLibraryBeenLoaded()
    {
      return mNativeLibraryLoaded;
    }



    /// <summary>
    /// Initiates communication with the pen, video and digitizer.
    /// This function must be always the first to be called.
    /// </summary>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode Open()
    {
      // Every wrapper in this class returns KO when the library is not loaded, except
      // GetLastError.
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeOpen();
    }

    [DllImport("EN11Driver.dll", EntryPoint = "ENTD_Open", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    static private extern ENTD_Retcode NativeOpen();



    /// <summary>
    /// Finishes the communication with the pen, video and digitizer.
    /// This function must be always the latest to be called
    /// </summary>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode Close()
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeClose();
    }

    [DllImport("EN11Driver.dll", EntryPoint = "ENTD_Close", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    static private extern ENTD_Retcode NativeClose();




    /// <summary>
    /// Inserts callback function to manage the events of the pointer touch.
    /// </summary>
    /// <param name="tCb">Own callback function of touch screen.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode SetTouchCallback(EnDriverTouchCallback tCb)
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      // As with the EN10 callback, the delegate has to stay referenced by the caller for as long
      // as the driver may invoke it.
      return NativeSetTouchCallback(tCb);
    }

    [DllImport("EN11Driver.dll", EntryPoint = "ENTD_SetTouchCallback", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    static private extern ENTD_Retcode NativeSetTouchCallback(EnDriverTouchCallback p0);




    /// <summary>
    /// Inserts callback function to manage the events of internal pen of digitizer.
    /// </summary>
    /// <param name="dCb">Own callback function of the digitizer's pen</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode SetDigitCallback(EnDriverDigitCallback dCb)
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeSetDigitCallback(dCb);
    }

    [DllImport("EN11Driver.dll", EntryPoint = "ENTD_SetDigitCallback", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    static private extern ENTD_Retcode NativeSetDigitCallback(EnDriverDigitCallback p0);




    /// <summary>
    /// Sets internal configuration typeMode.
    /// </summary>
    /// <param name="typeMode">Configuration typeMode to set.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode Set(ENTD_TypeMode typeMode)
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      ENTD_TypeMode m = typeMode;
      return NativeSet(m);
    }

    [DllImport("EN11Driver.dll", EntryPoint = "ENTD_Set", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    static private extern ENTD_Retcode NativeSet(ENTD_TypeMode p0);




    /// <summary>
    /// Gets the pen info requested.
    /// </summary>
    /// <param name="info">Info of pen to ask for</param>
    /// <param name="resp">Response buffer.</param>
    /// <param name="iLen">Length of buffer.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode Get(ENTD_TypeInfo info, System.Text.StringBuilder resp, int iLen)
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeGet(info, resp, iLen);
    }

    [DllImport("EN11Driver.dll", EntryPoint = "ENTD_Get", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    static private extern ENTD_Retcode NativeGet(ENTD_TypeInfo p0, System.Text.StringBuilder p1, int p2);




    /// <summary>
    /// Gets the digitised data from the moment the signature starts.
    /// </summary>
    /// <param name="id">Identifier of the digitised data.</param>
    /// <param name="x">Screen x coordinate of the pen.</param>
    /// <param name="y">Screen Y coordinate of the pen.</param>
    /// <param name="pressure">Pressure of the pen.</param>
    /// <param name="status">State of the pen.</param>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode GetData(ref int id, ref int x, ref int y, ref int pressure, ref ENTD_PENSTATUS status)
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      // The native side treats these as out parameters, so the values passed in by the caller are
      // ignored and overwritten.
      return NativeGetData(out id, out x, out y, out pressure, out status);
    }

    [DllImport("EN11Driver.dll", EntryPoint = "ENTD_GetData", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    static private extern ENTD_Retcode NativeGetData(out int p0, out int p1, out int p2, out int p3, out ENTD_PENSTATUS p4);




    /// <summary>
    /// Gets the error codes of this driver and its associated signature.
    /// </summary>
    /// <returns></returns>
    public static ENTD_TypeError GetLastError()
    {
      // When the library is not loaded, ENTD_ERR_OPENDEVICE is reported as the error, since the
      // driver cannot be asked.
      if (!mNativeLibraryLoaded)
        return ENTD_TypeError.ENTD_ERR_OPENDEVICE;
      return NativeGetLastError();
    }

    [DllImport("EN11Driver.dll", EntryPoint = "ENTD_GetLastError", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    static private extern ENTD_TypeError NativeGetLastError();




    /// <summary>
    /// Registers the log.
    /// </summary>
    /// <returns><see cref="ENTD_Retcode.ENTD_RET_OK"/> if success, otherwise failed</returns>
    public static ENTD_Retcode Logger()
    {
      if (!mNativeLibraryLoaded)
        return ENTD_Retcode.ENTD_RET_KO;
      return NativeLogger();
    }

    /// <summary>
    /// This import names EN11Driver.dll, so it binds to the same library that the static
    /// constructor loads.
    /// </summary>
    [DllImport("EN11Driver.dll", EntryPoint = "ENTD_Logger", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    static private extern ENTD_Retcode NativeLogger();


    #region Callback delegates

    /// <summary>
    /// Touch events carry two coordinate pairs and a gesture value. The layout must match the
    /// native callback.
    /// </summary>
    public delegate void EnDriverTouchCallback(uint id, int x1, int y1, ENTD_TOUCHEVT evt, int x2, int y2, ENTD_TOUCH_GESTURE gesture);

    public delegate void EnDriverDigitCallback(uint id, int x, int y, ENTD_PENSTATUS status, int pressure);

    #endregion
  }
}
