/*
 * Wraps the EN11 native driver DLL and gives one API over two sets of exports: the older
 * ENTD_-prefixed functions and the newer ones that return bool. The Instance getter builds the
 * singleton under a lock and tries to bind the native event callback. If that export is missing,
 * the instance is marked as version 1, and from then on every version-dependent method takes the
 * legacy branch. Each public method first checks the base class's IsNativeLibraryLoaded, and if it
 * is false returns KO, null, 0 or UNKNOWN. Newer bool results become ENTD_RET_OK or ENTD_RET_KO.
 * On the legacy path, start, stop and reset become Set mode calls, and info reads go through a
 * text buffer. Callback delegates live in static fields, and the event callback fills the static
 * error pair that GetLastError reads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native
{
    public class En11Driver : AbstractExportDynamicDeviceLibrary
    {
        
        /// <summary>
        /// Public digit callback shape: pen id, coordinates, pen status, pressure and timestamp.
        /// The newer DLL receives it as is, and the legacy path adapts to it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void EnDriverDigitCallback(UInt32 id, int x, int y, ENTD_PENSTATUS status, int pressure, uint timestamp);

        /// <summary>
        /// Public touch callback shape: two contact points, each with its own event, plus a gesture
        /// and an extra int value. The newer DLL receives it directly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void EnDriverTouchCallback(UInt32 id, int x1, int y1, ENTD_TOUCHEVT evt1, int x2, int y2, ENTD_TOUCHEVT evt2, ENTD_TOUCH_GESTURE gesture, int val);

        /// <summary>
        /// Legacy touch shape with a single event and no extra value. It is only created by the
        /// adapter lambda in SetTouchCallback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void EnDriverTouchCallbackL(UInt32 id, int x1, int y1, ENTD_TOUCHEVT evt1, int x2, int y2, ENTD_TOUCH_GESTURE gesture);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void EnDriverDigitCallbackL(UInt32 id, int x, int y, ENTD_PENSTATUS status, int pressure);

        /// <summary>
        /// Shape of the native event callback, bound only to EnDriverErrorCallback in the Instance
        /// getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void EnDriverEventCallbackL(int retcode, int wmsg, int evt, string info);

        #region #### Native functions

        /// <summary>
        /// Legacy exports report their outcome as an ENTD_Retcode, and the wrappers return it
        /// unchanged.
        /// </summary>
        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern ENTD_Retcode ENTD_Open();

        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern ENTD_Retcode ENTD_Close();

        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern ENTD_Retcode ENTD_SetTouchCallback(EnDriverTouchCallbackL p0);

        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern ENTD_Retcode ENTD_SetDigitCallback(EnDriverDigitCallbackL p0);

        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern ENTD_Retcode ENTD_Set(ENTD_TypeMode p0);

        /// <summary>
        /// Fills the caller's StringBuilder with up to p2 characters of the requested info. Only
        /// GetLegacyValue calls it.
        /// </summary>
        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern ENTD_Retcode ENTD_Get(ENTD_TypeInfo p0, StringBuilder p1, int p2);

        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ENTD_GetLastError();

        /// <summary>
        /// Newer exports are renamed through EntryPoint to Native* so they do not clash with the
        /// public wrappers of the same name. They report success as a bool.
        /// </summary>
        [DllImport(NativeDllName, EntryPoint = "Open", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool NativeOpen();

        [DllImport(NativeDllName, EntryPoint = "Close", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool NativeClose();

        [DllImport(NativeDllName, EntryPoint = "SetDigitCallback", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool NativeSetDigitCallback(EnDriverDigitCallback p0);

        [DllImport(NativeDllName, EntryPoint = "SetTouchCallback", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool NativeSetTouchCallback(EnDriverTouchCallback p0);

        [DllImport(NativeDllName, EntryPoint = "SetEventCallback", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool NativeSetEventCallback(EnDriverEventCallbackL p0);

        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool SetMode(ENTD_OperatingSystemMode p0);

        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern ENTD_OperatingSystemMode GetMode();


        /// <summary>
        /// With a BStr return, the interop marshaller copies the native string into a managed
        /// string and frees the BSTR.
        /// </summary>
        [DllImport(NativeDllName, EntryPoint = "GetSerialNumber", SetLastError = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string NativeGetSerialNumber();

        [DllImport(NativeDllName, EntryPoint = "GetFirmwareVersion", SetLastError = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string NativeGetFirmwareVersion();

        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string GetLibraryVersion();

        [DllImport(NativeDllName, EntryPoint = "GetDigitMaxPressure", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern uint NativeGetDigitMaxPressure();

        [DllImport(NativeDllName, EntryPoint = "GetDigitMaxWidth", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern uint NativeGetDigitMaxWidth();

        [DllImport(NativeDllName, EntryPoint = "GetDigitMaxHeight", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern uint NativeGetDigitMaxHeight();


        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool StartDigit();

        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool StopDigit();

        [DllImport(NativeDllName, EntryPoint = "StartTouch", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool NativeStartTouch();

        [DllImport(NativeDllName, EntryPoint = "StopTouch", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool NativeStopTouch();

        [DllImport(NativeDllName, EntryPoint = "GetDeviceType", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern ENTD_DeviceType11 NativeGetDeviceType();

        /// <summary>
        /// Overload taking raw flags. It is picked over the public parameterless Reset by its
        /// signature.
        /// </summary>
        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool Reset(uint flags);

        #endregion

        /// <summary>
        /// Single DLL name used by every DllImport in this class.
        /// </summary>
        public const string NativeDllName = "EN11Driver.dll";

        /// <summary>
        /// A value of 2 selects the newer API. Only the Instance getter lowers it to 1, when the
        /// event-callback export is missing.
        /// </summary>
        private int _nativeVersion = 2;

        /// <summary>
        /// Singleton reference, created lazily by Instance and cleared by Dispose.
        /// </summary>
        private static En11Driver instance;

        /// <summary>
        /// Delegates handed to native code are kept in static fields so the garbage collector
        /// cannot reclaim them while the DLL may still call them. Each Set*Callback call replaces
        /// the previously stored delegate.
        /// </summary>
        private static EnDriverEventCallbackL enDriverEventCallbackLegacy;
        private static EnDriverTouchCallbackL touchCallbackLegacy;
        private static EnDriverDigitCallbackL digitCallbackLegacy;
        private static EnDriverTouchCallback touchCallback;
        private static EnDriverDigitCallback digitCallback;
        /// <summary>
        /// Written by EnDriverErrorCallback and read by GetLastError on the newer path. Because the
        /// fields are static, they outlive a disposed instance.
        /// </summary>
        private static int lastErrorLegacyErrorCode = 0;
        private static string lastErrorLegacyMessage;

        #region #### Native version dependend methods

        /// <summary>
        /// On the legacy path the driver's own code is returned. On the newer path the bool becomes
        /// OK or KO.
        /// </summary>
        public ENTD_Retcode Open()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_Open();
                }
                else
                {
                    return NativeOpen() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
                }
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        public ENTD_Retcode Close()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_Close();
                }
                else
                {
                    return NativeClose() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
                }
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <param name="tCb">Une fonction de rappel qui sera appelée lors d'une évènement tactile</param>
        public ENTD_Retcode SetTouchCallback(EnDriverTouchCallback tCb)
        {
            // Whichever path runs, the previous touch delegate field is overwritten, so only the
            // latest callback is kept alive.
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    // The legacy callback has no second event, no gesture value or timestamp, so
                    // evt1 is repeated and -1 is passed as the value. The lambda is kept in a
                    // static field so it stays reachable while native code holds it.
                    touchCallbackLegacy = (id, x1, y1, evt1, x2, y2, gesture) => { tCb?.Invoke(id, x1, y1, evt1, x2, y2, evt1, gesture, -1); };
                    return ENTD_SetTouchCallback(touchCallbackLegacy);
                }
                else
                {
                    // The caller's delegate is stored before the call so native code never holds a
                    // delegate that nothing managed references.
                    touchCallback = tCb;
                    return NativeSetTouchCallback(touchCallback) ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
                }
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        public ENTD_Retcode SetDigitCallback(EnDriverDigitCallback dCb)
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    // The legacy driver gives no timestamp, so 0 is passed. This lambda is also
                    // kept in a static field so it stays reachable.
                    digitCallbackLegacy = (id, x, y, status, pressure) => { dCb?.Invoke(id, x, y, status, pressure, 0); };
                    return ENTD_SetDigitCallback(digitCallbackLegacy);
                }
                else
                {
                    // The caller's delegate is kept in a static field too, so it stays reachable
                    // for as long as capture runs.
                    digitCallback = dCb;
                    return NativeSetDigitCallback(digitCallback) ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
                }
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Only has an effect on the legacy path. StartDigitzer, StopDigitzer, StartTouch,
        /// StopTouch and Reset reach the legacy driver through this method.
        /// </summary>
        public ENTD_Retcode Set(ENTD_TypeMode typeMode)
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_Set(typeMode);
                }
                else
                {
                    // Do nothing. With new library API the concept of "modes" are obsolete.
                    return ENTD_Retcode.ENTD_RET_OK;
                }
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// On the legacy path, capture starts by switching to signature mode. The newer DLL has a
        /// dedicated StartDigit export.
        /// </summary>
        public ENTD_Retcode StartDigitzer()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return Set(ENTD_TypeMode.ENTD_SIGNATURE_MODE);
                }
                else
                {
                    return StartDigit() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
                }
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// On the legacy path, capture stops by returning to the default mode rather than through a
        /// dedicated stop call.
        /// </summary>
        public ENTD_Retcode StopDigitzer()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return Set(ENTD_TypeMode.ENTD_DEFAULT_MODE);
                }
                else
                {
                    return StopDigit() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
                }
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// On the legacy path, touch is a mode toggle, so StartTouch and StopTouch map to
        /// ENTD_TOUCH_MODE_ON and ENTD_TOUCH_MODE_OFF.
        /// </summary>
        public ENTD_Retcode StartTouch()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return Set(ENTD_TypeMode.ENTD_TOUCH_MODE_ON);
                }
                else
                {
                    return NativeStartTouch() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
                }
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        public ENTD_Retcode StopTouch()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return Set(ENTD_TypeMode.ENTD_TOUCH_MODE_OFF);
                }
                else
                {
                    return NativeStopTouch() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
                }
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Returns null when the library is not loaded. On the legacy path the value is read
        /// through the 32-character buffer in GetLegacyValue.
        /// </summary>
        public string GetSerialNumber()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return GetLegacyValue(ENTD_TypeInfo.ENTD_INFO_SERIAL_NUM);
                }
                else
                {
                    return NativeGetSerialNumber();
                }
            }
            return null;
        }

        public string GetFirmwareVersion()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return GetLegacyValue(ENTD_TypeInfo.ENTD_INFO_FIRMWARE_VER);
                }
                else
                {
                    return NativeGetFirmwareVersion();
                }
            }
            return null;
        }

        /// <summary>
        /// The legacy path reads ENTD_INFO_DRIVER_VER. The newer path returns the library version
        /// export instead.
        /// </summary>
        public string GetDriverVersion()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return GetLegacyValue(ENTD_TypeInfo.ENTD_INFO_DRIVER_VER);
                }
                else
                {
                    return GetLibraryVersion();
                }
            }
            return null;
        }

        /// <summary>
        /// The legacy path parses the driver's text with uint.Parse. That throws FormatException
        /// for non-numeric text, for example "abc", and OverflowException above uint.MaxValue. The
        /// method returns 0 when the library is not loaded.
        /// </summary>
        public uint GetDigitMaxPressure()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return uint.Parse(GetLegacyValue(ENTD_TypeInfo.ENTD_INFO_MAXPRESSURE));
                }
                else
                {
                    return NativeGetDigitMaxPressure();
                }
            }
            return 0;
        }

        /// <summary>
        /// Same pattern as GetDigitMaxPressure, here for ENTD_INFO_DIGIT_XRES on the legacy path.
        /// </summary>
        public uint GetDigitMaxWidth()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return uint.Parse(GetLegacyValue(ENTD_TypeInfo.ENTD_INFO_DIGIT_XRES));
                }
                else
                {
                    return NativeGetDigitMaxWidth();
                }
            }
            return 0;
        }

        /// <summary>
        /// Same pattern, for ENTD_INFO_DIGIT_YRES.
        /// </summary>
        public uint GetDigitMaxHeight()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return uint.Parse(GetLegacyValue(ENTD_TypeInfo.ENTD_INFO_DIGIT_YRES));
                }
                else
                {
                    return NativeGetDigitMaxHeight();
                }
            }
            return 0;
        }

        /// <summary>
        /// When the library is legacy or not loaded, no native call is made and OK is returned, so
        /// callers always see success in those cases.
        /// </summary>
        public ENTD_Retcode SetOperatingSystemMode(ENTD_OperatingSystemMode opMode)
        {
            if (IsNativeLibraryLoaded && !IsLegacyLibrary())
            {
                return SetMode(opMode) ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
            }
            return ENTD_Retcode.ENTD_RET_OK;
        }

        /// <returns>Returns <c>null</c> if library is legacy library, which does not support this function.</returns>
        public ENTD_OperatingSystemMode? GetOperatingSystemMode()
        {
            // GetMode is only called on the newer API. Every other case yields null.
            if (IsNativeLibraryLoaded && !IsLegacyLibrary())
            {
                return GetMode();
            }
            return null;
        }

        /// <summary>
        /// The legacy path asks the driver for a code and returns it with a null message. If that
        /// export is absent, it logs and returns (0, null). The newer path returns the pair last
        /// recorded by EnDriverErrorCallback. When the library is not loaded, the result is (0,
        /// null).
        /// </summary>
        public KeyValuePair<int, string> GetLastError()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    try
                    {
                        return new KeyValuePair<int, string>(ENTD_GetLastError(), null);
                    }
                    catch (EntryPointNotFoundException)
                    {
                        SdkLogging.Log("EN11: error retrieval for obsolete in use. Upgrate your EN11 driver to newer version.");
                        return new KeyValuePair<int, string>(0, null);
                    }
                }
                return new KeyValuePair<int, string>(lastErrorLegacyErrorCode, lastErrorLegacyMessage);
            }
            return new KeyValuePair<int, string>(0, null);
        }

        public ENTD_DeviceType11 GetDeviceType()
        {
            // The legacy library has no device-type export, so UNKNOWN is returned there, as it is
            // when nothing is loaded.
            if (IsNativeLibraryLoaded && !IsLegacyLibrary())
            {
                return NativeGetDeviceType();
            }
            return ENTD_DeviceType11.UNKNOWN;
        }

        /// <summary>
        /// The legacy path resets through the ENTD_RESETMACHINE mode. The newer path passes a fixed
        /// flags value to the native Reset.
        /// </summary>
        public ENTD_Retcode Reset()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return Set(ENTD_TypeMode.ENTD_RESETMACHINE);
                }
                else
                {
                    return Reset(5) ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
                }
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        #endregion

        #region #### Singleton implemenatation

        /// <summary>
        /// Guards both lazy creation in Instance and clearing in Dispose, so the two cannot
        /// interleave.
        /// </summary>
        private static object _locker = new object();

        /// <summary>
        /// Only drops the singleton reference. The next Instance access builds a fresh driver and
        /// binds the event callback again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (_locker)
                instance = null;
        }

        /// <summary>
        /// Private constructor so instances come only from the Instance getter.
        /// </summary>
        private En11Driver() : 
            base("EN11D")
        {
        }

        /// <summary>
        /// returns a singleton object of this driver
        /// </summary>
        public static En11Driver Instance
        {
            get
            {
                lock (_locker)
                {
                    if (instance == null)
                    {

                        // The instance is assigned before the binding attempt, so it is kept and
                        // returned even if binding throws.
                        instance = new En11Driver();
                        try
                        {
                            // Binding the event callback doubles as version detection. It is only
                            // tried while the library is loaded and the version is still 2.
                            if (instance.IsNativeLibraryLoaded && !instance.IsLegacyLibrary())
                            {
                                // The delegate is stored in a static field before it is passed, so
                                // it stays reachable for the DLL.
                                enDriverEventCallbackLegacy = EnDriverErrorCallback;
                                NativeSetEventCallback(enDriverEventCallbackLegacy);
                            }
                        }
                        catch (EntryPointNotFoundException)
                        {
                            SdkLogging.Log("Error callback not possible. Upgrade your EN11 driver to newer version.");
                            // A missing SetEventCallback export marks the DLL as the older API.
                            // From here on, IsLegacyLibrary returns true for this instance.
                            instance._nativeVersion = 1;
                        }
                        catch (Exception e)
                        {
                            // Any other failure is only logged, and the instance keeps using the
                            // newer API.
                            SdkLogging.Log("Error callback not bound exception thrown.", e);
                        }
                    }                    
                }
                return instance;
            }
        }

        #region #### Support methods

        /// <summary>
        /// Events with wmsg of 4 or more are recorded as errors. Lower values clear the pair, so
        /// GetLastError reflects only the latest event. Example: wmsg 4, evt 17, info "x" gives
        /// (17, "x"); a following wmsg 1 resets it to (0, null).
        /// </summary>
        private static void EnDriverErrorCallback(int retcode, int wmsg, int evt, string info)
        {
            const int ENTD_ERR_MESSAGE = 4;
            if (wmsg >= ENTD_ERR_MESSAGE)
            {
                SdkLogging.Log($"Callback code: {evt}, Message: {info}");
                lastErrorLegacyErrorCode = evt;
                lastErrorLegacyMessage = info;
            }
            else
            {
                lastErrorLegacyErrorCode = 0;
                lastErrorLegacyMessage = null;
            }
        }

        public bool IsLegacyLibrary()
        {
            // True only after the Instance getter set the version to 1.
            return _nativeVersion < 2;
        }

        private static string GetLegacyValue(ENTD_TypeInfo type)
        {
            // The buffer's capacity of 32 is passed as its length. The return code goes to
            // En11DriverException.CheckResult, together with a description naming the info type,
            // before the text is read.
            StringBuilder sb = new StringBuilder(32);
            En11DriverException.CheckResult($"Getting value with type: {type}", ENTD_Get(type, sb, sb.Capacity));
            return sb.ToString();
        }
        #endregion
        #endregion

        public override DynamicDeviceLibraryType GetDynamicDeviceLibraryType()
        {
            // Tells the base class which library type this driver represents.
            return DynamicDeviceLibraryType.EnSign11;
        }
    }
}
