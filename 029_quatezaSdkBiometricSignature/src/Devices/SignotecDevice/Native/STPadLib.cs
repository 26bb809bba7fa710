/*
 * Wraps the native STPadLib.dll library behind one shared instance that is created lazily under a
 * lock. Private static extern declarations bind each native export with the Cdecl calling
 * convention and Unicode string marshaling, and each one has a public instance method in front of
 * it. Every public wrapper first checks the inherited IsNativeLibraryLoaded flag, so no extern is
 * entered while that flag is false. In that case the int wrappers return ErrorLibraryNotLoaded,
 * the bool wrappers return false and the void wrappers do nothing. Callers reach the wrappers
 * through Instance, and disposing the object clears the cached instance so the next access builds
 * a new one.
 */
using System;

using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.Native
{
    /// <summary>
    /// Native binding for the pad library, built on the base class that takes the DLL name. The
    /// private constructor and the static Instance property mean callers share one object, and that
    /// object's inherited IsNativeLibraryLoaded state gates every call into native code.
    /// </summary>
    public class STPadLib : AbstractExportDynamicDeviceLibrary
    {
        #region Constant values

        /// <summary>
        /// The file name of the native library.
        /// </summary>
        public const string NativeDllName = "STPadLib.dll";

        /// <summary>
        /// Private, so objects are created only through Instance; the DLL name constant is handed
        /// to the base constructor.
        /// </summary>
        private STPadLib()
            : base(NativeDllName)
        {
        }

        /// <summary>
        /// Defines the SHA1 option for use with RSASetHash.
        /// </summary>
        public const int StHashAlgoSha1 = 0x00;

        /// <summary>
        /// Defines the SHA256 option for use with RSASetHash.
        /// </summary>
        public const int StHashAlgoSha256 = 0x01;

        /// <summary>
        /// Returned when the native library is not loaded.
        /// </summary>
        private const int ErrorLibraryNotLoaded = unchecked((int)0x80000001);

        #endregion


        #region Callback

        /// <summary>
        /// Cdecl is required here because native code calls this delegate through a function
        /// pointer and must use the same stack-cleanup convention as the exports. The signature is
        /// an int event id, a pointer with its byte size and the custom pointer given at
        /// registration, all passed through unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void STPadCallback(int eventId, IntPtr data, int dataSize, IntPtr customPar);

        #endregion


        #region DLL External


        /// <summary>
        /// The extern declarations below all bind their entry point by its exact export name with
        /// Cdecl. None of them checks whether the library is loaded, so they stay private and are
        /// reached only through the guarded public wrappers.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STDeviceGetCount",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceGetCount();

        /// <summary>
        /// The IntPtr points at unmanaged memory that the caller allocates and owns. The ref Int32
        /// passes the address of the caller's variable, so the native side can read it and also
        /// write a value back into it.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STDeviceGetInfo",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceGetInfo(
                IntPtr p0,
                ref Int32 p1,
                Int32 p2);

        /// <summary>
        /// Uses the same pointer-plus-ref-length pattern as STDeviceGetInfo, with a trailing int
        /// chosen by the caller.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STControlGetErrorString",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STControlGetErrorString(
                IntPtr p0,
                ref Int32 p1,
                Int32 p2);

        [DllImport(NativeDllName,
                EntryPoint = "STDeviceGetComPort",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceGetComPort(
                Int32 p0);

        [DllImport(NativeDllName,
                EntryPoint = "STDeviceGetVersion",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceGetVersion(
                IntPtr p0,
                Int32 p1);

        [DllImport(NativeDllName,
                EntryPoint = "STControlGetVersion",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STControlGetVersion(
                IntPtr p0);

        /// <summary>
        /// Open and close each take a single int index. The wrapper names imply that index comes
        /// from the count and info queries above.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STDeviceOpen",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceOpen(
                Int32 p0);

        [DllImport(NativeDllName,
                EntryPoint = "STDeviceClose",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceClose(
                Int32 p0);

        [DllImport(NativeDllName,
                EntryPoint = "STDisplayGetWidth",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayGetWidth();

        [DllImport(NativeDllName,
                EntryPoint = "STDisplayGetHeight",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayGetHeight();

        [DllImport(NativeDllName,
                EntryPoint = "STDisplayErase",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayErase();

        /// <summary>
        /// The four ints are forwarded in the order the public wrapper receives them: left, top,
        /// width, height.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STDisplayEraseRect",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayEraseRect(
                Int32 p0,
                Int32 p1,
                Int32 p2,
                Int32 p3);

        [DllImport(NativeDllName,
                EntryPoint = "STDisplaySetTarget",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetTarget(
                Int32 p0);

        [DllImport(NativeDllName,
                EntryPoint = "STDisplaySetScrollPos",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetScrollPos(
                Int32 p0,
                Int32 p1);

        [DllImport(NativeDllName,
                EntryPoint = "STDisplayGetTargetWidth",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayGetTargetWidth();

        [DllImport(NativeDllName,
                EntryPoint = "STDisplayGetTargetHeight",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayGetTargetHeight();

        [DllImport(NativeDllName,
                EntryPoint = "STDisplayGetScrollSpeed",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplayGetScrollSpeed();

        [DllImport(NativeDllName,
                EntryPoint = "STDisplaySetScrollSpeed",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetScrollSpeed(
                Int32 p0);

        [DllImport(NativeDllName,
                EntryPoint = "STSensorGetSampleRateMode",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorGetSampleRateMode();

        [DllImport(NativeDllName,
                EntryPoint = "STSensorSetSampleRateMode",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorSetSampleRateMode(
                Int32 p0);

        [DllImport(NativeDllName,
                EntryPoint = "STSensorStartTimer",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorStartTimer(
                Int32 p0,
                Int32 p1,
                Int32 p2);

        [DllImport(NativeDllName,
                EntryPoint = "STSensorStopTimer",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorStopTimer();

        [DllImport(NativeDllName,
                EntryPoint = "STSensorSetSignRect",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorSetSignRect(
                Int32 p0,
                Int32 p1,
                Int32 p2,
                Int32 p3);

        [DllImport(NativeDllName,
                EntryPoint = "STSensorClearSignRect",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorClearSignRect();

        [DllImport(NativeDllName,
                EntryPoint = "STSensorClearHotSpots",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorClearHotSpots();

        [DllImport(NativeDllName,
                EntryPoint = "STSensorAddHotSpot",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorAddHotSpot(
                Int32 p0,
                Int32 p1,
                Int32 p2,
                Int32 p3);

        /// <summary>
        /// Same four rectangle ints as STSensorAddHotSpot, plus a fifth options value.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STSensorAddScrollHotSpot",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSensorAddScrollHotSpot(
                Int32 p0,
                Int32 p1,
                Int32 p2,
                Int32 p3,
                Int32 p4);

        /// <summary>
        /// Declared void, so there is no status code to return. Its wrapper ControlExit therefore
        /// cannot report the not-loaded case either.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STControlExit",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern void STControlExit();

        [DllImport(NativeDllName,
                EntryPoint = "STSignatureStart",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureStart();

        [DllImport(NativeDllName,
                EntryPoint = "STSignatureRetry",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureRetry();

        [DllImport(NativeDllName,
                EntryPoint = "STSignatureStop",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureStop();

        [DllImport(NativeDllName,
                EntryPoint = "STSignatureConfirm",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureConfirm();

        [DllImport(NativeDllName,
                EntryPoint = "STSignatureCancel",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureCancel();

        [DllImport(NativeDllName,
                EntryPoint = "STSignatureScaleToDisplay",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureScaleToDisplay(
                Int32 p0);

        /// <summary>
        /// A bool return with no MarshalAs attribute is marshaled as a 4-byte Win32 BOOL, where any
        /// non-zero value reads as true.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STSignatureGetState",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern bool STSignatureGetState();

        [DllImport(NativeDllName,
                EntryPoint = "STDeviceSetLed",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDeviceSetLed(
                Int32 p0);

        [DllImport(NativeDllName,
                EntryPoint = "STDeviceGetLedDefaultFlag",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern bool STDeviceGetLedDefaultFlag();

        /// <summary>
        /// The bool argument is also marshaled by default as a 4-byte BOOL, so true is sent as 1
        /// and false as 0.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STDeviceSetLedDefaultFlag",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern void STDeviceSetLedDefaultFlag(
                bool p0);

        /// <summary>
        /// The delegate is turned into a native function pointer for this call. The garbage
        /// collector cannot see that pointer, so the caller must keep the delegate reachable as
        /// long as native code may still invoke it.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STControlSetCallback",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern void STControlSetCallback(
                STPadCallback p0,
                IntPtr p1);

        /// <summary>
        /// The bitmap argument is a raw pointer that the caller supplies and owns; the declaration
        /// does no conversion on it.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STDisplaySetImage",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetImage(
                Int32 p0,
                Int32 p1,
                IntPtr p2);

        /// <summary>
        /// Because of CharSet.Unicode, the path string is passed as a null-terminated UTF-16
        /// string.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STDisplaySetImageFromFile",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetImageFromFile(
                Int32 p0,
                Int32 p1,
                string p2);

        [DllImport(NativeDllName,
                EntryPoint = "STDisplaySetImageFromStore",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STDisplaySetImageFromStore(
                Int32 p0);

        /// <summary>
        /// The byte array reaches native code as a pointer to its elements. The size goes by
        /// reference, so the native side can read the buffer length from it and update it.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STSignatureGetSignData",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureGetSignData(
                byte[] p0,
                ref Int32 p1);

        /// <summary>
        /// The path is marshaled as a BSTR instead of the Unicode string used elsewhere. Three of
        /// the numeric arguments are Int16 and the colour is unsigned, so the wrapper's short and
        /// uint parameters must keep these exact widths.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STSignatureSaveAsFileEx",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STSignatureSaveAsFileEx(
                [MarshalAs(UnmanagedType.BStr)] string p0,
                Int16 p1,
                Int32 p2,
                Int32 p3,
                Int16 p4,
                Int16 p5,
                uint p6,
                Int32 p7);

        /// <summary>
        /// The hash bytes are passed as a pointer to the array. The first int after it is where
        /// StHashAlgoSha1 (0) or StHashAlgoSha256 (1) is meant to be passed.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STRSASetHash",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STRSASetHash(
                byte[] p0,
                Int32 p1,
                Int32 p2);

        /// <summary>
        /// Pointer-plus-ref-length pattern: the caller provides the buffer, and the length variable
        /// can be read and written by the native side.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STRSAGetEncryptionCertId",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STRSAGetEncryptionCertId(
                IntPtr p0,
                ref Int32 p1);

        /// <summary>
        /// Same buffer and ref-size pattern as STRSAGetEncryptionCertId, with an extra options int.
        /// </summary>
        [DllImport(NativeDllName,
                EntryPoint = "STRSAGetSignData",
                CharSet = CharSet.Unicode,
                CallingConvention = CallingConvention.Cdecl)]
        private static extern int STRSAGetSignData(
                IntPtr p0,
                ref Int32 p1,
                Int32 p2);

        #endregion


        #region singleton
        /// <summary>
        /// Cached shared instance. It is null until Instance is first read, and again after Dispose
        /// runs.
        /// </summary>
        private static STPadLib _instance = null;

        /// <summary>
        /// Guards both creation in Instance and clearing in Dispose, so those two cannot interleave
        /// across threads.
        /// </summary>
        private static readonly object _lockInstanceObject = new object();

        /// <summary>
        /// Only drops the cached reference. This object may still be held by earlier callers, but
        /// the next Instance read builds a new one, which runs the base constructor with the DLL
        /// name again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Taking the same lock as Instance means a concurrent getter sees either the old
            // object or null, never a half-updated field.
            lock (_lockInstanceObject)
            {
                _instance = null;
            }
        }


        /// <summary>
        /// Lazily creates and returns the shared wrapper. Every read takes the lock, so two threads
        /// racing on the first read still produce a single object.
        /// </summary>
        public static STPadLib Instance
        {
            get
            {
                lock (_lockInstanceObject)
                {
                    // On the first read, or the first read after Dispose, the field is null and
                    // one new object is built. Every other read returns the cached one.
                    if (null == _instance)
                    {
                        _instance = new STPadLib();
                    }

                    return _instance;
                }
            }
        }
        #endregion
        

        #region Overrides
        /// <summary>
        /// Reports a fixed library kind from the enum, whatever state the library is in.
        /// </summary>
        public override DynamicDeviceLibraryType GetDynamicDeviceLibraryType()
        {
            return DynamicDeviceLibraryType.Signotec;
        }
        #endregion


        #region library functions


        /// <summary>
        /// Returns whatever count the native export gives, or the sentinel when the library is not
        /// loaded.
        /// </summary>
        public int DeviceGetCount()
        {
            // ErrorLibraryNotLoaded is 0x80000001 read as a signed int through unchecked, which
            // gives -2147483647. This negative value comes back in place of a native call whenever
            // the library is not loaded.
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDeviceGetCount();
        }

        /// <summary>
        /// The caller allocates the buffer behind serialNumber. The type variable is passed by
        /// reference so the native side can set it, and index selects the entry.
        /// </summary>
        public int DeviceGetInfo(IntPtr serialNumber, ref int type, int index)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDeviceGetInfo(serialNumber, ref type, index);
        }

        /// <summary>
        /// The caller supplies the buffer and its length variable, and the length is passed by
        /// reference so the native side can change it. The not-loaded sentinel is returned here
        /// too, so the message for that code cannot come from this call.
        /// </summary>
        public int ControlGetErrorString(IntPtr errorString, ref int errorStringLength, int errorId)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STControlGetErrorString(errorString, ref errorStringLength, errorId);
        }

        public int DeviceGetComPort(int index)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDeviceGetComPort(index);
        }

        /// <summary>
        /// The version pointer is caller-owned memory, passed straight through with the index.
        /// </summary>
        public int DeviceGetVersion(IntPtr version, int index)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDeviceGetVersion(version, index);
        }

        public int ControlGetVersion(IntPtr versionString)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STControlGetVersion(versionString);
        }

        /// <summary>
        /// Forwards the index unchanged; a failed open shows up only in the returned int, and
        /// nothing here throws.
        /// </summary>
        public int DeviceOpen(int index)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDeviceOpen(index);
        }

        /// <summary>
        /// Also returns the not-loaded sentinel, so a close attempted after the library is gone
        /// reports that value instead of reaching native code.
        /// </summary>
        public int DeviceClose(int index)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDeviceClose(index);
        }

        /// <summary>
        /// The width and height getters return the sentinel on an unloaded library, so a caller
        /// that uses the result as a size must check for it first.
        /// </summary>
        public int DisplayGetWidth()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplayGetWidth();
        }

        public int DisplayGetHeight()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplayGetHeight();
        }

        public int DisplayErase()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplayErase();
        }

        /// <summary>
        /// The rectangle values go through as given, with no range or sign checks on the managed
        /// side.
        /// </summary>
        public int DisplayEraseRect(int left, int top, int width, int height)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplayEraseRect(left, top, width, height);
        }

        /// <summary>
        /// The target value goes through as given. The target width, height and scroll getters
        /// below read back from the native side after this.
        /// </summary>
        public int DisplaySetTarget(int target)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplaySetTarget(target);
        }

        public int DisplaySetScrollPos(int xPos, int yPos)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplaySetScrollPos(xPos, yPos);
        }

        public int DisplayGetTargetWidth()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplayGetTargetWidth();
        }

        public int DisplayGetTargetHeight()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplayGetTargetHeight();
        }

        public int DisplayGetScrollSpeed()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplayGetScrollSpeed();
        }

        /// <summary>
        /// Sets the speed through the native export. DisplayGetScrollSpeed reads it back and
        /// returns the same sentinel when the library is not loaded.
        /// </summary>
        public int DisplaySetScrollSpeed(int speed)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplaySetScrollSpeed(speed);
        }

        public int SensorGetSampleRateMode()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSensorGetSampleRateMode();
        }

        /// <summary>
        /// The mode goes through as given; SensorGetSampleRateMode reads it back.
        /// </summary>
        public int SensorSetSampleRateMode(int mode)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSensorSetSampleRateMode(mode);
        }

        /// <summary>
        /// The two wait values and the options are forwarded in this order. SensorStopTimer is the
        /// matching call that ends the timer.
        /// </summary>
        public int SensorStartTimer(int waitBeforeAction, int waitAfterAction, int options)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSensorStartTimer(waitBeforeAction, waitAfterAction, options);
        }

        public int SensorStopTimer()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSensorStopTimer();
        }

        /// <summary>
        /// The rectangle goes through as given. SensorClearSignRect is the matching call that
        /// removes it.
        /// </summary>
        public int SensorSetSignRect(int left, int top, int width, int height)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSensorSetSignRect(left, top, width, height);
        }

        public int SensorClearSignRect()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSensorClearSignRect();
        }

        public int SensorClearHotSpots()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSensorClearHotSpots();
        }

        /// <summary>
        /// Each call passes one rectangle. SensorClearHotSpots is the separate call that removes
        /// all of them.
        /// </summary>
        public int SensorAddHotSpot(int left, int top, int width, int height)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSensorAddHotSpot(left, top, width, height);
        }

        /// <summary>
        /// Like SensorAddHotSpot, plus an options value passed as the fifth argument.
        /// </summary>
        public int SensorAddScrollHotSpot(int left, int top, int width, int height, int options)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSensorAddScrollHotSpot(left, top, width, height, options);
        }

        /// <summary>
        /// Has no return value, so when the library is not loaded it silently does nothing and the
        /// caller cannot tell that nothing happened.
        /// </summary>
        public void ControlExit()
        {
            if (IsNativeLibraryLoaded)
            {
                STControlExit();
            }
        }

        /// <summary>
        /// The start, retry, stop, confirm and cancel wrappers below are each a parameterless
        /// pass-through that returns the native status, or the sentinel.
        /// </summary>
        public int SignatureStart()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSignatureStart();
        }

        public int SignatureRetry()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSignatureRetry();
        }

        public int SignatureStop()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSignatureStop();
        }

        public int SignatureConfirm()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSignatureConfirm();
        }

        public int SignatureCancel()
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSignatureCancel();
        }

        /// <summary>
        /// Takes one sensor value and returns the native result. On an unloaded library it returns
        /// the sentinel, which a caller could mistake for a coordinate.
        /// </summary>
        public int SignatureScaleToDisplay(int sensorValue)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSignatureScaleToDisplay(sensorValue);
        }

        /// <summary>
        /// Returns false when the library is not loaded, so that case looks the same as a native
        /// false.
        /// </summary>
        public bool SignatureGetState()
        {
            if (IsNativeLibraryLoaded)
            {
                return STSignatureGetState();
            }
            return false;
        }

        /// <summary>
        /// The colour value goes through as given, and the result is a status int.
        /// </summary>
        public int DeviceSetLed(int ledColor)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDeviceSetLed(ledColor);
        }

        /// <summary>
        /// Follows the same rule as SignatureGetState: an unloaded library reads as false.
        /// </summary>
        public bool DeviceGetLedDefaultFlag()
        {
            if (IsNativeLibraryLoaded)
            {
                return STDeviceGetLedDefaultFlag();
            }
            return false;
        }

        /// <summary>
        /// A void pass-through; when the library is not loaded the flag is simply not sent.
        /// </summary>
        public void DeviceSetLedDefaultFlag(bool flag)
        {
            if (IsNativeLibraryLoaded)
            {
                STDeviceSetLedDefaultFlag(flag);
            }
        }

        /// <summary>
        /// When the library is not loaded, registration is skipped without any signal, so no events
        /// will arrive. See STControlSetCallback for keeping the delegate reachable.
        /// </summary>
        public void ControlSetCallback(STPadCallback callback, IntPtr customPar)
        {
            if (IsNativeLibraryLoaded)
            {
                STControlSetCallback(callback, customPar);
            }
        }

        /// <summary>
        /// Coordinates are forwarded unchanged; the bitmap pointer must stay valid for the whole
        /// call.
        /// </summary>
        public int DisplaySetImage(int xPos, int yPos, IntPtr bitmap)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplaySetImage(xPos, yPos, bitmap);
        }

        /// <summary>
        /// The path is sent as a UTF-16 string; a null reference is passed through as given,
        /// without any check here.
        /// </summary>
        public int DisplaySetImageFromFile(int xPos, int yPos, string path)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplaySetImageFromFile(xPos, yPos, path);
        }

        public int DisplaySetImageFromStore(int storeId)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STDisplaySetImageFromStore(storeId);
        }

        /// <summary>
        /// The caller allocates the array and sets pnSize, which is passed by reference so the
        /// native side can update it.
        /// </summary>
        public int SignatureGetSignData(byte[] pbtSignData, ref int pnSize)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSignatureGetSignData(pbtSignData, ref pnSize);
        }

        /// <summary>
        /// Forwards all eight arguments in declaration order; the path is converted to a BSTR by
        /// the extern's marshaling.
        /// </summary>
        public int SignatureSaveAsFileEx([MarshalAs(UnmanagedType.BStr)] string bstrPath, short nResolution,
                                         int nWidth, int nHeight, short nFileType, short nPenWidth, uint clrPen,
                                         int nOptions)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STSignatureSaveAsFileEx(bstrPath, nResolution, nWidth, nHeight, nFileType, nPenWidth, clrPen, nOptions);
        }

        /// <summary>
        /// Expects hashAlgo to be StHashAlgoSha1 or StHashAlgoSha256; no check is made here, so any
        /// other int is forwarded as is.
        /// </summary>
        public int RSASetHash(byte[] pbtHash, int hashAlgo, int options)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STRSASetHash(pbtHash, hashAlgo, options);
        }

        /// <summary>
        /// The caller provides the buffer behind szId, and the length variable is passed by
        /// reference so the native side can read and update it.
        /// </summary>
        public int RSAGetEncryptionCertId(IntPtr szId, ref int pnStringLength)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STRSAGetEncryptionCertId(szId, ref pnStringLength);
        }

        /// <summary>
        /// Like SignatureGetSignData, but the destination is a raw caller-owned pointer instead of
        /// a managed array, and an options value is added.
        /// </summary>
        public int RSAGetSignData(IntPtr pbtSignData, ref int pnSize, int nOptions)
        {
            if (false == IsNativeLibraryLoaded) { return ErrorLibraryNotLoaded; }
            return STRSAGetSignData(pbtSignData, ref pnSize, nOptions);
        }


        #endregion
    }
}
