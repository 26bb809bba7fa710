/*
 * Exposes a native signature-tablet library to managed code. A static constructor loads the
 * library from an embedded resource, and P/Invoke declarations cover connecting, capture, pen and
 * screen settings, images, video, logos and reboot. Calls that take byte arrays go through one
 * helper: it copies the array into unmanaged memory, passes the pointer and length to the native
 * function, and frees the memory afterwards. Calls that return a structure by pointer are wrapped
 * so that a null pointer becomes a null nullable value. Pen samples and video progress reach
 * managed code through the two delegate types, which native code invokes after they are
 * registered.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native
{
    /// <summary>
    /// A wrapper class to interface with the non-API DLL function.
    /// </summary>
    public static class ViewSonicTabletCoreDriver
    {
        #region Initialization

        /// <summary>
        /// Runs once, before any member of this class is first used. Its load call therefore
        /// happens ahead of the first native call, which is when the runtime resolves the library
        /// named in the DllImport attributes. The resource name joins the signature assembly name
        /// with the device folder and file name, separated by dots.
        /// </summary>
        static ViewSonicTabletCoreDriver()
        {
            // Load this API to the current context
            NativeDllManager.LoadEmbeddedResourceDll(
                Sdk.Common.InternalAssemblyName.Signature + ".Devices.ViewSonicDevice" + ".VSTabletCore.dll");
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Native code invokes this for pen input and receives the same user pointer that was
        /// passed when it was registered. The marshaler builds a function pointer for the delegate,
        /// and the garbage collector does not track native references to it. The caller must keep
        /// the delegate referenced for as long as native code may call it.
        /// </summary>
        public delegate bool VSCallBack(VS_PENINPUT pen, IntPtr ptrUser);
        /// <summary>
        /// Passed with each video upload to report progress. The same keep-alive rule applies as
        /// for the pen callback.
        /// </summary>
        public delegate void VSProgressCallBack(VS_Status status, int progress);
        #endregion

        #region Structures

        /// <summary>
        /// Filled by copying from the native pointer in GetCapabilities. C# structs default to
        /// sequential layout, so the field order here must match the native layout exactly: six
        /// 4-byte ints, 24 bytes.
        /// </summary>
        public struct VS_CAPS
        {
            public int GotCapabilities;
            public int MaxX;
            public int MaxY;
            public int MaxPressure;
            public int LcdWidth;
            public int LcdHeight;
        }

        /// <summary>
        /// Passed by value to the pen callback, so field order and sizes must match what native
        /// code pushes for each sample.
        /// </summary>
        public struct VS_PENINPUT
        {
            public int X;
            public int Y;
            public int Pressure;
            public int SW;
            public int Time;
        }

        /// <summary>
        /// Two unsigned 32-bit fields, read from native memory by GetPenProperties.
        /// </summary>
        public struct VS_PENPROPERTIES
        {
            public uint Width;//Line width
            public uint Color;//Line color
        }

        #endregion

        #region DLL Imports

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error read the native error code after any of
        /// these calls. A bool return is marshaled as a 4-byte Win32 BOOL, where any nonzero value
        /// reads as true.
        /// </summary>
        [DllImport("VSTabletCore.dll", EntryPoint = "isConnected"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool IsConnected();

        [DllImport("VSTabletCore.dll", EntryPoint = "Connect"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool Connect(IntPtr hwnd, int nPort);

        [DllImport("VSTabletCore.dll", EntryPoint = "ConnectByUid"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool ConnectByUid(IntPtr hwnd, int nPort, int deviceId, uint deviceUid);

        [DllImport("VSTabletCore.dll", EntryPoint = "Disconnect"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern int Disconnect();

        [DllImport("VSTabletCore.dll", EntryPoint = "GetUID"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetUID();

        [DllImport("VSTabletCore.dll", EntryPoint = "GetCapabilities"
            , CharSet = CharSet.Ansi
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr GetCapabilitiesNative();

        /// <summary>
        /// Returns null when the native call yields a null pointer. Otherwise it copies the
        /// pointed-to bytes into a managed VS_CAPS. The native memory is read but not freed here.
        /// </summary>
        public static VS_CAPS? GetCapabilities()
        {
            var intPtr = GetCapabilitiesNative();
            if (intPtr == IntPtr.Zero)
                return null;
            return (VS_CAPS)Marshal.PtrToStructure(intPtr, typeof(VS_CAPS));
        }

        [DllImport("VSTabletCore.dll", EntryPoint = "GetPenProperties"
            , CharSet = CharSet.Ansi
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr GetPenPropertiesNative();

        /// <summary>
        /// Returns null when the native getter yields a null pointer. Otherwise it copies the
        /// structure into a managed value.
        /// </summary>
        public static VS_PENPROPERTIES? GetPenProperties()
        {
            if (GetPenPropertiesNative() == IntPtr.Zero)
                return null;
            return (VS_PENPROPERTIES)Marshal.PtrToStructure(GetPenPropertiesNative(), typeof(VS_PENPROPERTIES));
        }

        [DllImport("VSTabletCore.dll", EntryPoint = "SetPenProperties"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool SetPenProperties(uint width, uint color);

        [DllImport("VSTabletCore.dll", EntryPoint = "GetClearScreenColour"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetClearScreenColor();

        [DllImport("VSTabletCore.dll", EntryPoint = "SetClearScreenColour"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool SetClearScreenColor(uint color);


        /// <summary>
        /// The StringBuilder is marshaled as a writable character buffer. With no CharSet given,
        /// DllImport uses ANSI characters.
        /// </summary>
        [DllImport("VSTabletCore.dll", EntryPoint = "setImage"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern void SetImage(System.Text.StringBuilder imageName);


        [DllImport("VSTabletCore.dll", EntryPoint = "setnoZImage"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        private static extern int SetnoZImageNative(uint uiImgFileSize, IntPtr ptrImgData);

        /// <summary>
        /// Returns false without calling native code when the array is null or empty. For a
        /// 1024-byte array, 1024 bytes are allocated and copied, and 1024 is passed as the size.
        /// Success means the native result is greater than zero, so both zero and negative results
        /// map to false.
        /// </summary>
        public static bool SetnoZImage(byte[] imageData)
        {
            return WithByteArrayMemoryLocation(
                imageData,
                (ptrImageData) =>
                {
                    return
                        SetnoZImageNative(
                            (uint)imageData.Length,
                            ptrImageData) > 0;
                });
        }

        [DllImport("VSTabletCore.dll", EntryPoint = "setZImage"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        private static extern int SetZImageNative(uint pImgFileSize, IntPtr ptrImgData);

        /// <summary>
        /// Same flow as SetnoZImage, but it passes compressed image data to a different entry
        /// point. The size argument is the length of the compressed array.
        /// </summary>
        public static bool SetZImage(byte[] zippedImageData)
        {
            return WithByteArrayMemoryLocation(
                zippedImageData,
                (ptrImageData) =>
                {
                    return
                        SetZImageNative(
                            (uint) zippedImageData.Length,
                            ptrImageData) > 0;
                });
        }



        /// <summary>
        /// The native side writes its error value into the out parameter; the bool return is the
        /// success flag.
        /// </summary>
        [DllImport("VSTabletCore.dll", EntryPoint = "BeginCapture"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool BeginCapture(bool zeroPressure, int sessionId, out VS_Error error);

        [DllImport("VSTabletCore.dll", EntryPoint = "EndCapture"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool EndCapture(out VS_Error error);

        [DllImport("VSTabletCore.dll", EntryPoint = "ClearScreen"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern void ClearScreen();

        [DllImport("VSTabletCore.dll", EntryPoint = "ClearWriting"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern void ClearWriting();

        [DllImport("VSTabletCore.dll", EntryPoint = "setInkingMode"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool SetInkingMode(int mode);


        [DllImport("VSTabletCore.dll", EntryPoint = "setHandwritingArea"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool SetHandwritingArea(
            int upperLeftX,
            int upperLeftY,
            int lowerRightX,
            int lowerRightY,
            out VS_Error error);


        [DllImport("VSTabletCore.dll", EntryPoint = "enableTimecount"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool EnableTimecount(out VS_Error error);

        [DllImport("VSTabletCore.dll", EntryPoint = "disableTimecount"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool DisableTimecount(out VS_Error error);

        /// <summary>
        /// Registers the pen callback together with an opaque user pointer, which native code hands
        /// back on every call. The returned int is passed through unchanged.
        /// </summary>
        [DllImport("VSTabletCore.dll", EntryPoint = "onCDllCallback_ext"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern int onCDllCallback_ext(VSCallBack callback, IntPtr ptrUser);


        [DllImport("VSTabletCore.dll", EntryPoint = "VideoLoad"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        private static extern bool VideoLoadNative(IntPtr videoDataPointer, uint iVideoSize, VSProgressCallBack progressCallBack);

        /// <summary>
        /// The unmanaged copy of the video is freed as soon as VideoLoadNative returns, so the
        /// pointer is valid only during that call. Unlike the other byte-array wrappers, the native
        /// bool result is returned directly. A null or empty array yields false.
        /// </summary>
        public static bool VideoLoad(byte[] videoData, VSProgressCallBack progressCallBack)
        {
            return WithByteArrayMemoryLocation(
                videoData,
                (videoDataPointer) =>
                    VideoLoadNative(videoDataPointer, (uint)videoData.Length, progressCallBack));
        }

        [DllImport("VSTabletCore.dll", EntryPoint = "VideoPlay"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool VideoPlay();
        
        [DllImport("VSTabletCore.dll", EntryPoint = "VideoPause"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool VideoPause();

        [DllImport("VSTabletCore.dll", EntryPoint = "VideoStop"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool VideoStop();

        [DllImport("VSTabletCore.dll", EntryPoint = "VideoClear"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool VideoClear();

        [DllImport("VSTabletCore.dll", EntryPoint = "IsVideoPlaying"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern bool IsVideoPlaying();

        [DllImport("VSTabletCore.dll", EntryPoint = "UploadLogo"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        private static extern int UploadLogoNative(uint size, IntPtr data);

        /// <summary>
        /// A positive native result is success, as in the image wrappers. A null or empty array
        /// returns false without calling native code.
        /// </summary>
        public static bool UploadLogo(byte[] logoData)
        {
            return WithByteArrayMemoryLocation(
                logoData,
                (logoDataPointer) =>
                {
                    return 
                        UploadLogoNative((uint)logoData.Length, logoDataPointer) > 0;
                });
        }

        /// <summary>
        /// This and RebootDevice return the raw native int without interpreting it.
        /// </summary>
        [DllImport("VSTabletCore.dll", EntryPoint = "DefaultLogo"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern int DefaultLogo();

        [DllImport("VSTabletCore.dll", EntryPoint = "RebootDevice"
            , SetLastError = true
            , CallingConvention = CallingConvention.StdCall)]
        public static extern int RebootDevice();



        /// <summary>
        /// Shared by all byte-array calls. It allocates unmanaged memory the size of the array,
        /// copies the bytes in, runs the action with the pointer, and frees the memory whether the
        /// action returns or throws. The memory is owned here; the action may use the pointer only
        /// until it returns.
        /// </summary>
        private static bool WithByteArrayMemoryLocation(
            byte[] data,
            Func<IntPtr, bool> actionWithMemoryLocation)
        {
            if (data != null &&
                data.Length > 0 &&
                actionWithMemoryLocation != null)
            {
                // Allocation and copy happen only after the null, empty and null-action checks
                // pass, so a zero-size allocation is never requested.
                var ptrData = Marshal.AllocHGlobal(data.Length);
                Marshal.Copy(data, 0, ptrData, data.Length);
                try
                {
                    // The action's result becomes the helper's result. The finally block still
                    // runs before the value reaches the caller.
                    return actionWithMemoryLocation(ptrData);
                }
                finally
                {
                    // Free the buffers
                    Marshal.FreeHGlobal(ptrData);
                }
            }
            // Reached for null or empty data or a null action. In those cases nothing is allocated
            // and the native function is never called.
            return false;
        }

        #endregion
    }
}
