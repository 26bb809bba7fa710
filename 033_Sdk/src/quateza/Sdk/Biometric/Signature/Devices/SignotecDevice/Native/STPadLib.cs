/*
 * Exposes the functions of the native signature-pad library STPadLib.dll to managed code through
 * one shared wrapper instance. The instance is created lazily by Instance under a static lock, and
 * Dispose clears it so that the next access builds a new one. Each public method first checks
 * IsNativeLibraryLoaded, which comes from the base class, and then passes its arguments unchanged
 * to the matching P/Invoke import. When the library is not loaded, methods returning int give
 * CouldNotLoadDllError, methods returning bool give false, and void methods do nothing. No call
 * order is enforced here, so any sequencing rules of the native library are left to callers.
 */
using System;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.Native
{
    /// <summary>
    /// Wrapper class for STPadLib.dll
    /// </summary>
    public class STPadLib : AbstractExportDynamicDeviceLibrary
    {
        /// <summary>
        /// Every DllImport below names this file, so it is the only place the native module name is
        /// set. The runtime resolves a DllImport the first time that import is called, not when the
        /// class loads. Without the IsNativeLibraryLoaded guards, a missing DLL would show up as a
        /// DllNotFoundException at the first call rather than as an error code.
        /// </summary>
        public const string NativeDllName = "STPadLib.dll";

        // Returned when the native library could not be loaded
        private const int CouldNotLoadDllError = -2147483647;

        #region helper structs

        /// <summary>
        /// These are plain int codes that sit next to the interop declarations. RSASetHash takes
        /// its hashAlgo as an int, and this wrapper passes that value through without checking it
        /// against these constants.
        /// </summary>
        public const int StHashAlgoSha1 = 0;
        /// <summary>
        /// It has the same int type as StHashAlgoSha1 and differs from it by one. Nothing in this
        /// class maps or validates the value before it reaches the native call.
        /// </summary>
        public const int StHashAlgoSha256 = 1;

        /// <summary>
        /// The return type of the Callback function
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="data"></param>
        /// <param name="dataSize"></param>
        /// <param name="customPar"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void STPadCallback(int eventId,
                                            IntPtr data,
                                            int dataSize,
                                            IntPtr customPar);
        #endregion

        // Private fields
        private static STPadLib _STPadLib;

        /// <summary>
        /// This one lock object guards _STPadLib in both Instance and Dispose. That makes lazy
        /// creation and clearing of the shared instance atomic with respect to each other.
        /// </summary>
        static readonly object _lock = new object();

        /// <summary>
        /// Disposes the Wrapper class
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Taking the same lock as Instance means a concurrent Instance call sees either the
            // old instance or null. It never sees a half-updated field.
            lock (_lock)
            {
                // Only the static reference is cleared here. The next Instance access then
                // constructs a fresh wrapper, while anyone still holding the old reference keeps
                // using that object.
                _STPadLib = null;
            }
        }

        /// <summary>
        /// Returns the singleton instance of the Wrapper class for the native STPadLib.dll
        /// </summary>
        public static STPadLib Instance
        {
            get
            {
                // Without the lock, two threads could both see null and each construct a wrapper,
                // leaving callers with different instances.
                lock (_lock)
                {
                    // The null check runs inside the lock, so exactly one thread creates the
                    // instance after startup or after Dispose has cleared it.
                    if (_STPadLib == null)
                    {
                        _STPadLib = new STPadLib();
                    }

                    // The returned reference is shared by all callers until Dispose resets the
                    // field.
                    return _STPadLib;
                }
            }
        }

        /// <summary>
        /// Returns the type of the dynamically loaded library instance. 
        /// </summary>
        /// <returns></returns>
        public override DynamicDeviceLibraryType GetDynamicDeviceLibraryType()
        {
            // This value identifies the wrapper's library kind to code that works with the base
            // type.
            return DynamicDeviceLibraryType.Signotec;
        }

        #region function imports

        /// <summary>
        /// Every import uses the Cdecl convention and CharSet.Unicode. The charset only matters for
        /// the string parameters, which are marshaled as UTF-16. The convention must match the
        /// native exports, or the stack is left unbalanced on x86.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceGetCount();

        /// <summary>
        /// The IntPtr is a buffer that the caller allocates and owns, because the marshaler copies
        /// nothing into or out of it. The ref int is passed by address, so the native side can
        /// write a value back into the caller's variable.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceGetInfo(IntPtr p0, ref int p1, int p2);

        /// <summary>
        /// This uses the same shape as STDeviceGetInfo: a caller-owned buffer, a length passed by
        /// reference that the native code can update, and an id selecting the entry.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STControlGetErrorString(IntPtr p0, ref int p1, int p2);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceGetComPort(int p0);

        /// <summary>
        /// The buffer behind p0 must stay valid for the whole call, since only its address crosses
        /// the boundary.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceGetVersion(IntPtr p0, int p1);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STControlGetVersion(IntPtr p0);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceOpen(int p0);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceClose(int p0);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayGetWidth();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayGetHeight();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayErase();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayEraseRect(int p0, int p1, int p2, int p3);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetTarget(int p0);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetScrollPos(int p0, int p1);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayGetTargetWidth();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayGetTargetHeight();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayGetScrollSpeed();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetScrollSpeed(int p0);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorGetSampleRateMode();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorSetSampleRateMode(int p0);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorStartTimer(int p0, int p1, int p2);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorStopTimer();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorSetSignRect(int p0, int p1, int p2, int p3);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorClearSignRect();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorClearHotSpots();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorAddHotSpot(int p0, int p1, int p2, int p3);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorAddScrollHotSpot(int p0, int p1, int p2, int p3, int p4);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void STControlExit();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureStart();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureRetry();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureStop();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureConfirm();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureCancel();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureScaleToDisplay(int p0);

        /// <summary>
        /// A bool return is marshaled by default as a 4-byte Win32 BOOL, where any non-zero value
        /// becomes true.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool STSignatureGetState();

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceSetLed(int p0);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool STDeviceGetLedDefaultFlag();

        /// <summary>
        /// The bool argument is marshaled as a 4-byte BOOL, with 0 for false and 1 for true.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void STDeviceSetLedDefaultFlag(bool p0);

        /// <summary>
        /// The delegate is converted to a Cdecl function pointer, as its UnmanagedFunctionPointer
        /// attribute requires. The pointer works only while the delegate object stays reachable
        /// from managed code.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void STControlSetCallback(STPadLib.STPadCallback p0, IntPtr p1);

        /// <summary>
        /// The bitmap is passed as a raw handle or pointer. The marshaler neither copies it nor
        /// takes ownership of it.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetImage(int p0, int p1, IntPtr p2);

        /// <summary>
        /// Because of CharSet.Unicode, the path is passed as a null-terminated UTF-16 string that
        /// only lives for the duration of the call.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetImageFromFile(int p0, int p1, string p2);

        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetImageFromStore(int p0);

        /// <summary>
        /// A byte[] is blittable, so the runtime pins it for the call and the native code reads and
        /// writes the caller's array directly. The ref int lets the native side report a size back.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureGetSignData(byte[] p0, ref int p1);

        /// <summary>
        /// The path is marshaled as a BSTR, which the marshaler allocates before the call and frees
        /// after it returns. The colour goes over as an unsigned 32-bit value.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureSaveAsFileEx([MarshalAs(UnmanagedType.BStr)] string p0, short p1, int p2, int p3, short p4, short p5, uint p6, int p7);

        /// <summary>
        /// The hash bytes are pinned and passed by address. Their length is not sent, so the native
        /// side has to infer it from the other arguments.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STRSASetHash(byte[] p0, int p1, int p2);

        /// <summary>
        /// The caller owns the buffer, and the length is passed by reference so the native code can
        /// write a value back into it.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STRSAGetEncryptionCertId(IntPtr p0, ref int p1);

        /// <summary>
        /// This matches STRSAGetEncryptionCertId, with an extra options int passed by value.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int STRSAGetSignData(IntPtr p0, ref int p1, int p2);
        #endregion

        //-------------- CORE worker methods

        public int DeviceGetCount()
        {
            // Every wrapper follows this guard pattern, so no import is reached while the base
            // class reports the library as not loaded.
            if (IsNativeLibraryLoaded)
            {
                return STDeviceGetCount();
            }

            // This is the same sentinel used by every int-returning wrapper.
            return CouldNotLoadDllError;
        }

        public int DeviceGetInfo(IntPtr serialNumber, ref int type, int index)
        {
            if (IsNativeLibraryLoaded)
            {
                // The local copy is the same pointer value, so the native code writes into the
                // caller's buffer. The caller's type variable is updated through ref.
                IntPtr pps = serialNumber;
                return STDeviceGetInfo(pps, ref type, index);
            }

            return CouldNotLoadDllError;
        }

        public int ControlGetErrorString(IntPtr errorString, ref int errorStringLength, int errorId)
        {
            if (IsNativeLibraryLoaded)
            {
                IntPtr pps = errorString;
                // The buffer and length belong to the caller. After the call, errorStringLength
                // holds whatever the native function stored there.
                return STControlGetErrorString(pps, ref errorStringLength, errorId);
            }

            return CouldNotLoadDllError;
        }

        public int DeviceGetComPort(int index)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = index;
                // The index is forwarded unchanged. No range check against DeviceGetCount happens
                // on the managed side.
                return STDeviceGetComPort(ps);
            }

            return CouldNotLoadDllError;
        }

        public int DeviceGetVersion(IntPtr version, int index)
        {
            if (IsNativeLibraryLoaded)
            {
                IntPtr pps = version;
                int ps = index;
                // Both values go to the native call in their original order: buffer first, then
                // index.
                return STDeviceGetVersion(pps, ps);
            }

            return CouldNotLoadDllError;
        }

        public int ControlGetVersion(IntPtr versionString)
        {
            if (IsNativeLibraryLoaded)
            {
                IntPtr pps = versionString;
                return STControlGetVersion(pps);
            }

            return CouldNotLoadDllError;
        }

        public int DeviceOpen(int index)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = index;
                // The index is passed straight through. The return value is the native status, or
                // CouldNotLoadDllError when the library is missing.
                return STDeviceOpen(ps);
            }

            return CouldNotLoadDllError;
        }

        public int DeviceClose(int index)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = index;
                return STDeviceClose(ps);
            }

            return CouldNotLoadDllError;
        }

        public int DisplayGetWidth()
        {
            if (IsNativeLibraryLoaded)
            {
                // A dimension query returns the value in the same int as errors. When the library
                // is not loaded, the result is CouldNotLoadDllError, not a size.
                return STDisplayGetWidth();
            }

            return CouldNotLoadDllError;
        }

        public int DisplayGetHeight()
        {
            if (IsNativeLibraryLoaded)
            {
                return STDisplayGetHeight();
            }

            return CouldNotLoadDllError;
        }

        public int DisplayErase()
        {
            if (IsNativeLibraryLoaded)
            {
                return STDisplayErase();
            }

            return CouldNotLoadDllError;
        }

        public int DisplayEraseRect(int left, int top, int width, int height)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = left;
                int ps1 = top;
                int ps2 = width;
                int ps3 = height;
                // The rectangle is forwarded as left, top, width, height, in the native parameter
                // order. No bounds or sign checks are made here.
                return STDisplayEraseRect(ps, ps1, ps2, ps3);
            }

            return CouldNotLoadDllError;
        }

        public int DisplaySetTarget(int target)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = target;
                // The target value is forwarded without validation.
                return STDisplaySetTarget(ps);
            }

            return CouldNotLoadDllError;
        }

        public int DisplaySetScrollPos(int xPos, int yPos)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = xPos;
                int ps1 = yPos;
                // The x and y positions keep their order and are not clamped on the managed side.
                return STDisplaySetScrollPos(ps, ps1);
            }

            return CouldNotLoadDllError;
        }

        public int DisplayGetTargetWidth()
        {
            if (IsNativeLibraryLoaded)
            {
                // When the library is missing, the sentinel comes back instead of a width, so it
                // should be checked before the result is used as a size.
                return STDisplayGetTargetWidth();
            }

            return CouldNotLoadDllError;
        }

        public int DisplayGetTargetHeight()
        {
            if (IsNativeLibraryLoaded)
            {
                return STDisplayGetTargetHeight();
            }

            return CouldNotLoadDllError;
        }

        public int DisplayGetScrollSpeed()
        {
            if (IsNativeLibraryLoaded)
            {
                return STDisplayGetScrollSpeed();
            }

            return CouldNotLoadDllError;
        }

        public int DisplaySetScrollSpeed(int speed)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = speed;
                // The speed is forwarded as given. Range limits, if any, are up to the native
                // function.
                return STDisplaySetScrollSpeed(ps);
            }

            return CouldNotLoadDllError;
        }

        public int SensorGetSampleRateMode()
        {
            if (IsNativeLibraryLoaded)
            {
                return STSensorGetSampleRateMode();
            }

            return CouldNotLoadDllError;
        }

        public int SensorSetSampleRateMode(int mode)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = mode;
                // The mode value goes through unchecked.
                return STSensorSetSampleRateMode(ps);
            }

            return CouldNotLoadDllError;
        }

        public int SensorStartTimer(int waitBeforeAction, int waitAfterAction, int options)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = waitBeforeAction;
                int ps1 = waitAfterAction;
                int ps2 = options;
                // The three timer arguments keep their order, and zero or negative values are
                // passed as is.
                return STSensorStartTimer(ps, ps1, ps2);
            }

            return CouldNotLoadDllError;
        }

        public int SensorStopTimer()
        {
            if (IsNativeLibraryLoaded)
            {
                return STSensorStopTimer();
            }

            return CouldNotLoadDllError;
        }

        public int SensorSetSignRect(int left, int top, int width, int height)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = left;
                int ps1 = top;
                int ps2 = width;
                int ps3 = height;
                // The parameter order is the same as in DisplayEraseRect: left, top, width,
                // height.
                return STSensorSetSignRect(ps, ps1, ps2, ps3);
            }

            return CouldNotLoadDllError;
        }

        public int SensorClearSignRect()
        {
            if (IsNativeLibraryLoaded)
            {
                return STSensorClearSignRect();
            }

            return CouldNotLoadDllError;
        }

        public int SensorClearHotSpots()
        {
            if (IsNativeLibraryLoaded)
            {
                // This clears hotspots in the native library only. No managed list is kept here.
                return STSensorClearHotSpots();
            }

            return CouldNotLoadDllError;
        }

        public int SensorAddHotSpot(int left, int top, int width, int height)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = left;
                int ps1 = top;
                int ps2 = width;
                int ps3 = height;
                // Each call forwards one rectangle. Any limit on duplicates or hotspot count is
                // applied natively.
                return STSensorAddHotSpot(ps, ps1, ps2, ps3);
            }

            return CouldNotLoadDllError;
        }

        public int SensorAddScrollHotSpot(int left, int top, int width, int height, int options)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = left;
                int ps1 = top;
                int ps2 = width;
                int ps3 = height;
                int ps4 = options;
                // This is the rectangle in the usual order plus an options value, all passed
                // unchanged.
                return STSensorAddScrollHotSpot(ps, ps1, ps2, ps3, ps4);
            }

            return CouldNotLoadDllError;
        }

        public void ControlExit()
        {
            if (IsNativeLibraryLoaded)
            {
                // This method has no return value, so when the library is not loaded it silently
                // does nothing. It also leaves the shared instance in place.
                STControlExit();
            }
        }

        public int SignatureStart()
        {
            if (IsNativeLibraryLoaded)
            {
                // The returned status is the native one, or the sentinel if the library is
                // unavailable.
                return STSignatureStart();
            }

            return CouldNotLoadDllError;
        }

        public int SignatureRetry()
        {
            if (IsNativeLibraryLoaded)
            {
                return STSignatureRetry();
            }

            return CouldNotLoadDllError;
        }

        public int SignatureStop()
        {
            if (IsNativeLibraryLoaded)
            {
                // The stop, confirm and cancel wrappers are each independent calls. Nothing here
                // tracks whether a signature was started first.
                return STSignatureStop();
            }

            return CouldNotLoadDllError;
        }

        public int SignatureConfirm()
        {
            if (IsNativeLibraryLoaded)
            {
                return STSignatureConfirm();
            }

            return CouldNotLoadDllError;
        }

        public int SignatureCancel()
        {
            if (IsNativeLibraryLoaded)
            {
                return STSignatureCancel();
            }

            return CouldNotLoadDllError;
        }

        public int SignatureScaleToDisplay(int sensorValue)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = sensorValue;
                // The sensor value is forwarded, and the scaled result returns in the same int
                // that can also carry CouldNotLoadDllError.
                return STSignatureScaleToDisplay(ps);
            }

            return CouldNotLoadDllError;
        }

        public bool SignatureGetState()
        {
            if (IsNativeLibraryLoaded)
            {
                // The native BOOL is converted to a managed bool.
                return STSignatureGetState();
            }

            // Returning false when the library is not loaded looks the same as a genuine false
            // state from the device.
            return false;
        }

        public int DeviceSetLed(int ledColor)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = ledColor;
                // The LED colour value is forwarded without checks.
                return STDeviceSetLed(ps);
            }

            return CouldNotLoadDllError;
        }

        public bool DeviceGetLedDefaultFlag()
        {
            if (IsNativeLibraryLoaded)
            {
                return STDeviceGetLedDefaultFlag();
            }

            // As with SignatureGetState, a missing library and a real false flag look the same to
            // the caller.
            return false;
        }

        public void DeviceSetLedDefaultFlag(bool flag)
        {
            if (IsNativeLibraryLoaded)
            {
                // The flag is marshaled as a 4-byte BOOL, and no status is returned either way.
                STDeviceSetLedDefaultFlag(flag);
            }
        }

        public void ControlSetCallback(STPadLib.STPadCallback callback,
                                            IntPtr customPar)
        {
            if (IsNativeLibraryLoaded)
            {
                // The caller must keep its own reference to the callback delegate for as long as
                // native code may call it. Once the delegate is collected, its function pointer is
                // no longer valid. customPar is passed as is and can be any pointer value.
                STControlSetCallback(callback, customPar);
            }
        }

        public int DisplaySetImage(int xPos, int yPos, IntPtr bitmap)
        {
            if (IsNativeLibraryLoaded)
            {
                // The locals are created in a different order, but the call still passes x, y and
                // bitmap in the native parameter order.
                IntPtr pps = bitmap;
                int ps = xPos;
                int ps1 = yPos;
                return STDisplaySetImage(ps, ps1, pps);
            }

            return CouldNotLoadDllError;
        }

        public int DisplaySetImageFromFile(int xPos, int yPos, string path)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = xPos;
                int ps1 = yPos;
                string str = path;
                // The path reaches the native code as a UTF-16 string, and an empty or null string
                // is forwarded without a managed check.
                return STDisplaySetImageFromFile(ps, ps1, str);
            }

            return CouldNotLoadDllError;
        }

        public int DisplaySetImageFromStore(int storeId)
        {
            if (IsNativeLibraryLoaded)
            {
                int ps = storeId;
                // The store id goes through unchanged.
                return STDisplaySetImageFromStore(ps);
            }

            return CouldNotLoadDllError;
        }

        public int SignatureGetSignData(byte[] pbtSignData, ref int pnSize)
        {
            if (IsNativeLibraryLoaded)
            {
                byte[] numArray = pbtSignData;
                // The caller's array is pinned and used in place, and pnSize carries the value
                // written by the native side back to the caller.
                return STSignatureGetSignData(numArray, ref pnSize);
            }

            return CouldNotLoadDllError;
        }

        public int SignatureSaveAsFileEx([MarshalAs(UnmanagedType.BStr)] string bstrPath,
                                            short nResolution,
                                            int nWidth,
                                            int nHeight,
                                            short nFileType,
                                            short nPenWidth,
                                            uint clrPen,
                                            int nOptions)
        {
            if (IsNativeLibraryLoaded)
            {
                string str = bstrPath;
                short num = nResolution;
                int ps = nWidth;
                int ps1 = nHeight;
                short num1 = nFileType;
                short num2 = nPenWidth;
                uint num3 = clrPen;
                int ps2 = nOptions;
                // All eight arguments keep their positions. The path is converted to a BSTR for
                // the call only, and the colour stays an unsigned value.
                return STSignatureSaveAsFileEx(str, num, ps, ps1, num1, num2, num3, ps2);
            }

            return CouldNotLoadDllError;
        }

        public int RSASetHash(byte[] pbtHash, int hashAlgo, int options)
        {
            if (IsNativeLibraryLoaded)
            {
                byte[] numArray = pbtHash;
                int ps = hashAlgo;
                int ps1 = options;
                // The hash array, the algorithm code and the options are passed in that order. The
                // array length is neither checked nor sent here.
                return STRSASetHash(numArray, ps, ps1);
            }

            return CouldNotLoadDllError;
        }

        public int RSAGetEncryptionCertId(IntPtr szId, ref int pnStringLength)
        {
            if (IsNativeLibraryLoaded)
            {
                IntPtr pps = szId;
                // The caller allocates and frees the buffer, and pnStringLength is updated by
                // reference.
                return STRSAGetEncryptionCertId(pps, ref pnStringLength);
            }

            return CouldNotLoadDllError;
        }

        public int RSAGetSignData(IntPtr pbtSignData, ref int pnSize, int nOptions)
        {
            if (IsNativeLibraryLoaded)
            {
                IntPtr pps = pbtSignData;
                int ps = nOptions;
                // The caller owns the buffer at pbtSignData, pnSize is updated by reference, and
                // nOptions is passed by value after the pointer.
                return STRSAGetSignData(pps, ref pnSize, ps);
            }

            return CouldNotLoadDllError;
        }
    }
}
