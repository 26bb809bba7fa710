/*
 * Wraps the EN11Driver.dll native signature-pad driver behind one shared instance that can use
 * either of two export sets: the older ENTD_-prefixed API or a newer API with plain entry names.
 * Instance builds the object once under a lock and tries to register the newer API's event
 * callback. If that export is missing, the instance switches to legacy mode, and most later driver
 * calls branch on that mode. Most driver calls return KO, null or zero when the native library
 * isn't loaded. In legacy mode, callbacks reach callers through relay objects that pad the shorter
 * legacy callback signatures into the newer delegate shapes, and registered delegates are held in
 * static fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native
{
    /// <summary>
    /// The constructor is private, so the only way to get an object is the Instance property. Every
    /// native call below is guarded by the base class's IsNativeLibraryLoaded flag.
    /// </summary>
    public class En11Driver : AbstractExportDynamicDeviceLibrary
    {
        /// <summary>
        /// Every DllImport below repeats the file name as a literal, so changing this constant
        /// alone does not change which library the imports bind to.
        /// </summary>
        public const string NativeDllName = "EN11Driver.dll";

        // Native library imports of legacy driver API
        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "ENTD_Open")]
        static extern ENTD_Retcode ENTD_Open();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "ENTD_Close")]
        static extern ENTD_Retcode ENTD_Close();

        /// <summary>
        /// Legacy touch shape: it carries a single event and no trailing value, unlike
        /// EnDriverTouchCallback, which adds a second event and an int. TouchCallbackRelay bridges
        /// the two shapes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void NativeTouchCallback(uint id, int x1, int y1, ENTD_TOUCHEVT evt, int x2, int y2, ENTD_TOUCH_GESTURE gesture);

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "ENTD_SetTouchCallback")]
        static extern ENTD_Retcode ENTD_SetTouchCallback(NativeTouchCallback tCb);

        /// <summary>
        /// Legacy pen sample with no timestamp; DigitCallbackRelay turns it into the six-argument
        /// EnDriverDigitCallback shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void NativeDigitCallback(uint id, int x, int y, ENTD_PENSTATUS status, int pressure);

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "ENTD_SetDigitCallback")]
        static extern ENTD_Retcode ENTD_SetDigitCallback(NativeDigitCallback dCb);

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "ENTD_Set")]
        static extern ENTD_Retcode ENTD_Set(ENTD_TypeMode typeMode);

        /// <summary>
        /// The driver writes the requested info as text into the caller's StringBuilder, which is
        /// marshalled as a writable buffer whose size is given by bufferSize. Only ENTD_GetString
        /// calls this.
        /// </summary>
        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "ENTD_Get")]
        static extern ENTD_Retcode ENTD_Get(ENTD_TypeInfo typeInfo, StringBuilder buffer, int bufferSize);

        /// <summary>
        /// Only GetLastError calls this, and it catches the case where the export is absent.
        /// </summary>
        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "ENTD_GetLastError")]
        static extern int ENTD_GetLastError();

        /// <summary>
        /// New-API counterparts of ENTD_Open and ENTD_Close. The public Open and Close map their
        /// Boolean results to ENTD_RET_OK or ENTD_RET_KO.
        /// </summary>
        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "Open")]
        static extern Boolean NativeOpen();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "Close")]
        static extern Boolean NativeClose();


        // Native library imports of new driver API

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void EnDriverTouchCallback(uint id, int x1, int y1, ENTD_TOUCHEVT evt1, int x2, int y2, ENTD_TOUCHEVT evt2, ENTD_TOUCH_GESTURE gesture, int val);

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "SetTouchCallback")]
        private static extern bool NativeSetTouchCallback(EnDriverTouchCallback tCb);

        /// <summary>
        /// New-API pen sample; compared with the legacy shape it adds a timestamp as its last
        /// argument.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void EnDriverDigitCallback(uint id, int x, int y, ENTD_PENSTATUS status, int pressure, uint timestamp);

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "SetDigitCallback")]
        private static extern bool NativeSetDigitCallback(EnDriverDigitCallback dCb);

        /// <summary>
        /// Registered once, from Instance, with OnEvent as its handler; it is how the new API
        /// reports errors back to this class.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void NativeEventCallback(ENTD_EventSender sender, ENTD_EventType evtType, ENTD_EventCode evtCode, String evtString);

        /// <summary>
        /// This is the first new-API export the class calls. An EntryPointNotFoundException from it
        /// is what marks the loaded DLL as legacy.
        /// </summary>
        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "SetEventCallback")]
        private static extern bool SetEventCallback(NativeEventCallback evtCb);

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "SetMode")]
        private static extern bool SetMode(ENTD_OperatingSystemMode modeType);

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "GetMode")]
        private static extern ENTD_OperatingSystemMode GetMode();

        /// <summary>
        /// The BStr return attribute makes the marshaller build the managed string from a BSTR. The
        /// firmware and library version getters below use the same marshalling.
        /// </summary>
        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "GetSerialNumber")]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string NativeGetSerialNumber();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "GetFirmwareVersion")]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string NativeGetFirmwareVersion();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "GetLibraryVersion")]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string GetLibraryVersion();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "GetDigitMaxPressure")]
        private static extern uint NativeGetDigitMaxPressure();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "GetDigitMaxWidth")]
        private static extern uint NativeGetDigitMaxWidth();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "GetDigitMaxHeight")]
        private static extern uint NativeGetDigitMaxHeight();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "StartDigit")]
        private static extern bool StartDigit();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "StopDigit")]
        private static extern bool StopDigit();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "StartTouch")]
        private static extern bool NativeStartTouch();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "StopTouch")]
        private static extern bool NativeStopTouch();

        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "GetDeviceType")]
        private static extern ENTD_DeviceType11 NativeGetDeviceType();

        /// <summary>
        /// The public Reset passes 5 as this timeout.
        /// </summary>
        [DllImport("EN11Driver.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, EntryPoint = "Reset")]
        private static extern bool Reset(uint timeout);

        /// <summary>
        /// Mode flag: 2 selects the new API, and any value below 2 selects legacy. Only Instance
        /// lowers it, to 1, when an export is missing.
        /// </summary>
        private int mState = 2;

        /// <summary>
        /// The name passed to the base is used by the base class. The DllImports bind by the
        /// literal file name instead.
        /// </summary>
        private En11Driver()
            : base("EN11Driver")
        { }

        /// <summary>
        /// The one shared object. Instance creates it lazily and Dispose clears it, both while
        /// holding syncObj.
        /// </summary>
        private static En11Driver sInstance;
        /// <summary>
        /// Held in a static field so the delegate whose function pointer the driver keeps cannot be
        /// garbage-collected while the driver may still call it.
        /// </summary>
        private static volatile NativeEventCallback sEventCB;
        /// <summary>
        /// The four callback fields follow the same keep-alive rule. The legacy pair hold relay
        /// delegates, and the new-API pair hold the caller's delegates directly.
        /// </summary>
        private static NativeTouchCallback sLegacyTouchCB;
        private static NativeDigitCallback sLegacyDigitCB;
        private static EnDriverTouchCallback sTouchCB;
        private static EnDriverDigitCallback sDigitCB;
        /// <summary>
        /// OnEvent writes these and GetLastError reads them in new-API mode. They start as
        /// ENTD_ERR_NONE and null, so GetLastError reports no error before any event arrives.
        /// </summary>
        private static ENTD_EventCode sLastErrorCode = ENTD_EventCode.ENTD_ERR_NONE;
        private static String sLastErrorString = null;
        /// <summary>
        /// Guards only the creation and clearing of sInstance. The callback and error fields are
        /// assigned without taking it.
        /// </summary>
        private static readonly Object syncObj = new Object();

        /// <summary>
        /// Only drops the cached instance, so the next Instance read builds a new object and
        /// registers the event callback again. It makes no native call, so closing the device is
        /// still up to Close.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            lock (syncObj)
            {
                sInstance = null;
            }
        }

        /// <summary>
        /// The first reader creates the instance and probes the DLL for the new API; later readers
        /// get the cached object.
        /// </summary>
        public static En11Driver Instance
        {
            get
            {
                lock (syncObj)
                {
                    if (sInstance == null)
                    {
                        sInstance = new En11Driver();

                        try
                        {
                            // On this first pass mState is still 2, so IsLegacyLibrary is false
                            // and the new-API registration is always attempted whenever the
                            // library loaded.
                            if (sInstance.IsNativeLibraryLoaded && !sInstance.IsLegacyLibrary())
                            {
                                sEventCB = OnEvent;
                                // A DLL without the SetEventCallback export throws
                                // EntryPointNotFoundException here, before any callback has been
                                // registered.
                                SetEventCallback(sEventCB);
                            }
                        }
                        catch (EntryPointNotFoundException)
                        {
                            SdkLogging.Log("WinTabPenDevice not found, only EN1... can be used", null);
                            // Setting 1 makes IsLegacyLibrary true, so every later mode check on
                            // this instance takes the ENTD_ path.
                            sInstance.mState = 1;
                        }
                        catch (Exception ex)
                        {
                            // Other failures are only logged. mState stays 2, and the instance is
                            // still cached and returned in new-API mode.
                            SdkLogging.Log("Couldn't load EN11Driver.dll", ex);
                        }
                    }
                }
                return sInstance;
            }
        }

        /// <summary>
        /// Called by the driver through sEventCB. The event is always logged, and then the stored
        /// error state is updated.
        /// </summary>
        private static void OnEvent(ENTD_EventSender sender, ENTD_EventType evtType, ENTD_EventCode evtCode, String evtString)
        {
            SdkLogging.Log(String.Format("OnEvent: {0} {1}", evtCode, evtString), null);

            // Relies on enum order: any event type whose value is at least ENTD_EVT_ERROR counts
            // as an error. Any non-error event clears the stored error, so GetLastError reflects
            // only the most recent event.
            if (evtType >= ENTD_EventType.ENTD_EVT_ERROR)
            {
                sLastErrorCode = evtCode;
                sLastErrorString = evtString;
            }
            else
            {
                sLastErrorCode = ENTD_EventCode.ENTD_ERR_NONE;
                sLastErrorString = null;
            }
        }

        public Boolean IsLegacyLibrary()
        {
            return mState < 2;
        }

        public override DynamicDeviceLibraryType GetDynamicDeviceLibraryType()
        {
            return DynamicDeviceLibraryType.EnSign11;
        }

        /// <summary>
        /// In legacy mode the driver's own return code is passed through unchanged. In new-API mode
        /// a true/false result becomes OK or KO.
        /// </summary>
        public ENTD_Retcode Open()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_Open();
                }
                return NativeOpen() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;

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
                return NativeClose() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
            }

            return ENTD_Retcode.ENTD_RET_KO;
        }

        public ENTD_Retcode SetTouchCallback(EnDriverTouchCallback tCb)
        {
            // The relay is filled before the mode check. On the new-API path, relay.Callback is
            // tCb itself, so the driver calls the caller's delegate directly, and the relay's
            // Forward is used only in legacy mode.
            TouchCallbackRelay relay = new TouchCallbackRelay();
            relay.Callback = tCb;
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    // The legacy path stores its delegate in a static field, which keeps it
                    // alive for as long as the native driver may call it. The relay is a fresh
                    // local on every call, so a later registration replaces this one and lets the
                    // earlier relay be collected.
                    sLegacyTouchCB = relay.Forward;
                    return ENTD_SetTouchCallback(sLegacyTouchCB);
                }
                // The new-API delegate is kept in a static field so it stays reachable for as
                // long as the driver may invoke it.
                sTouchCB = relay.Callback;
                return NativeSetTouchCallback(sTouchCB) ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Same registration pattern as SetTouchCallback, with DigitCallbackRelay supplying the
        /// missing timestamp in legacy mode.
        /// </summary>
        public ENTD_Retcode SetDigitCallback(EnDriverDigitCallback dCb)
        {
            DigitCallbackRelay relay = new DigitCallbackRelay();
            relay.Callback = dCb;
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    // As on the touch path, the static field keeps the relay's delegate alive. A
                    // later registration replaces it, which lets the earlier relay be collected.
                    sLegacyDigitCB = relay.Forward;
                    return ENTD_SetDigitCallback(sLegacyDigitCB);
                }
                // dCb is kept in a static field so it stays reachable for as long as callbacks may
                // arrive.
                sDigitCB = relay.Callback;
                return NativeSetDigitCallback(sDigitCB) ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Only the legacy API has a mode setter. In new-API mode this returns OK without any
        /// native call.
        /// </summary>
        public ENTD_Retcode Set(ENTD_TypeMode typeMode)
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_Set(typeMode);
                }
                return ENTD_Retcode.ENTD_RET_OK;
            }

            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Legacy mode has no start or stop export, so the digitizer is started by switching to
        /// signature mode. StopDigitzer switches back to default mode.
        /// </summary>
        public ENTD_Retcode StartDigitzer()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_Set(ENTD_TypeMode.ENTD_SIGNATURE_MODE);
                }

                return StartDigit() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        public ENTD_Retcode StopDigitzer()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_Set(ENTD_TypeMode.ENTD_DEFAULT_MODE);
                }

                return StopDigit() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Touch on and off are likewise legacy mode switches through ENTD_Set.
        /// </summary>
        public ENTD_Retcode StartTouch()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_Set(ENTD_TypeMode.ENTD_TOUCH_MODE_ON);
                }

                return NativeStartTouch() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        public ENTD_Retcode StopTouch()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_Set(ENTD_TypeMode.ENTD_TOUCH_MODE_OFF);
                }

                return NativeStopTouch() ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Legacy mode reads the value as text through ENTD_GetString, while new-API mode calls a
        /// dedicated export. The result is null when the library isn't loaded.
        /// </summary>
        public String GetSerialNumber()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_GetString(ENTD_TypeInfo.ENTD_INFO_SERIAL_NUM);
                }
                return NativeGetSerialNumber();
            }
            return null;
        }

        public String GetFirmwareVersion()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_GetString(ENTD_TypeInfo.ENTD_INFO_FIRMWARE_VER);
                }
                return NativeGetFirmwareVersion();
            }
            return null;
        }

        /// <summary>
        /// In new-API mode the driver version is taken from the library version export.
        /// </summary>
        public String GetDriverVersion()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return ENTD_GetString(ENTD_TypeInfo.ENTD_INFO_DRIVER_VER);
                }
                return GetLibraryVersion();
            }
            return null;
        }

        public UInt32 GetDigitMaxPressure()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    // Legacy mode reports numeric limits as text, which UInt32.Parse converts; for
                    // example, "1024" becomes 1024. Text that isn't an unsigned 32-bit number
                    // makes Parse throw.
                    return UInt32.Parse(ENTD_GetString(ENTD_TypeInfo.ENTD_INFO_MAXPRESSURE));
                }
                return NativeGetDigitMaxPressure();
            }
            return 0;
        }

        /// <summary>
        /// Same text-to-number path as GetDigitMaxPressure, using the X resolution in legacy mode.
        /// </summary>
        public UInt32 GetDigitMaxWidth()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return UInt32.Parse(ENTD_GetString(ENTD_TypeInfo.ENTD_INFO_DIGIT_XRES));
                }
                return NativeGetDigitMaxWidth();
            }
            return 0;
        }

        /// <summary>
        /// Same path again, using the Y resolution in legacy mode.
        /// </summary>
        public UInt32 GetDigitMaxHeight()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    return UInt32.Parse(ENTD_GetString(ENTD_TypeInfo.ENTD_INFO_DIGIT_YRES));
                }
                return NativeGetDigitMaxHeight();
            }
            return 0;
        }

        /// <summary>
        /// Unlike the other setters, this returns OK both when the library isn't loaded and in
        /// legacy mode. Only a false result from SetMode gives KO.
        /// </summary>
        public ENTD_Retcode SetOperatingSystemMode(ENTD_OperatingSystemMode opMode)
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                    return ENTD_Retcode.ENTD_RET_OK;

                if (!SetMode(opMode))
                    return ENTD_Retcode.ENTD_RET_KO;
                return ENTD_Retcode.ENTD_RET_OK;
            }
            return ENTD_Retcode.ENTD_RET_OK;
        }

        /// <summary>
        /// A null result means no mode can be read, either because the library isn't loaded or
        /// because it is the legacy DLL.
        /// </summary>
        public ENTD_OperatingSystemMode? GetOperatingSystemMode()
        {
            if (!IsNativeLibraryLoaded || IsLegacyLibrary())
                return null;

            return GetMode();
        }

        /// <summary>
        /// The Key holds the numeric error code. The Value holds a message only in new-API mode,
        /// where it comes from the last event recorded by OnEvent.
        /// </summary>
        public KeyValuePair<Int32, String> GetLastError()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    try
                    {
                        // Legacy mode supplies only a number, so the Value is always null.
                        return new KeyValuePair<Int32, String>(ENTD_GetLastError(), null);
                    }
                    catch (EntryPointNotFoundException)
                    {
                        // After logging, control falls through to the (0, null) result below.
                        SdkLogging.Log("ENTD_GetLastError symbol not found in EN11Driver.dll", null);
                    }
                }
                else
                {
                    return new KeyValuePair<int, string>((int)sLastErrorCode, sLastErrorString);
                }
            }
            // Returned when the library isn't loaded or the legacy error export is missing. The 0
            // is the same as a reading with no error.
            return new KeyValuePair<Int32, String>(0, null);
        }

        /// <summary>
        /// Only the new API can report a device type; in every other case the result is UNKNOWN.
        /// </summary>
        public ENTD_DeviceType11 GetDeviceType()
        {
            if (IsNativeLibraryLoaded && !IsLegacyLibrary())
            {
                return NativeGetDeviceType();
            }
            return ENTD_DeviceType11.UNKNOWN;
        }

        public ENTD_Retcode Reset()
        {
            if (IsNativeLibraryLoaded)
            {
                if (IsLegacyLibrary())
                {
                    // In legacy mode a reset is a mode switch as well.
                    return ENTD_Set(ENTD_TypeMode.ENTD_RESETMACHINE);
                }
                return Reset(5) ? ENTD_Retcode.ENTD_RET_OK : ENTD_Retcode.ENTD_RET_KO;
            }
            return ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Shared by all legacy getters. Before the buffer is read, the driver's result code and a
        /// description naming the info type are passed to En11DriverException.CheckResult.
        /// </summary>
        private static String ENTD_GetString(ENTD_TypeInfo infoType)
        {
            // The buffer's capacity of 32 is also passed as bufferSize, so the driver is told the
            // same size that was allocated.
            StringBuilder sb = new StringBuilder(32);
            quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions.En11DriverException.CheckResult(
                String.Format("Method ENTD_Get( {0} )", infoType), ENTD_Get(infoType, sb, sb.Capacity)
                );
            return sb.ToString();
        }

        /// <summary>
        /// Adapts the five-argument legacy pen callback to EnDriverDigitCallback. Its Forward
        /// method is what the legacy driver actually calls.
        /// </summary>
        private sealed class DigitCallbackRelay
        {
            public EnDriverDigitCallback Callback;

            internal void Forward(uint id, int x, int y, ENTD_PENSTATUS status, int pressure)
            {
                // Copying the field to a local means the null check and the call both use the same
                // delegate, even if Callback is reassigned in between.
                EnDriverDigitCallback callback = Callback;
                if (callback != null)
                {
                    // Legacy samples have no timestamp, so 0 is always passed for it.
                    callback(id, x, y, status, pressure, 0);
                }
            }
        }

        /// <summary>
        /// Adapts the seven-argument legacy touch callback to the nine-argument
        /// EnDriverTouchCallback.
        /// </summary>
        private sealed class TouchCallbackRelay
        {
            public EnDriverTouchCallback Callback;

            internal void Forward(uint id, int x1, int y1, ENTD_TOUCHEVT evt, int x2, int y2, ENTD_TOUCH_GESTURE gesture)
            {
                EnDriverTouchCallback callback = Callback;
                if (callback != null)
                {
                    // The single legacy event is passed for both evt1 and evt2, and -1 fills the
                    // trailing value that the legacy callback lacks.
                    callback(id, x1, y1, evt, x2, y2, evt, gesture, -1);
                }
            }
        }

    }
}
