namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native
{
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Housing all EN10Driver.dll native functions for later use in each EN10 type.
    /// </summary>
    public class En10Driver : AbstractExportDynamicDeviceLibrary
    {
        /// <summary>
        /// Dll name.
        /// </summary>
        public const string NativeDllName = "EN10Driver.dll";

        #region Singleton

        private static En10Driver instance;
        private static readonly object lockObject = new object();

        /// <summary>
        /// This class follows the singleton design pattern. Thus
        /// it is accessed via the Instance property.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Dispose only clears the cached field under the same lock as Instance. The next
            // Instance call builds a fresh object, and callers still holding the old reference
            // keep using it.
            lock (lockObject)
            {
                instance = null;
            }
        }

        /// <summary>
        /// The singleton property by which you can access this particular instance of the class.
        /// </summary>
        public static En10Driver Instance
        {
            get
            {
                lock (lockObject)
                {
                    // Created lazily on first access and again after Dispose clears the field, so
                    // a disposed instance is never handed out. The lock keeps two threads from
                    // each creating one.
                    return instance ?? (instance = new En10Driver());
                }
            }
        }

        #endregion Singleton

        #region Overrides of AbstractExportDynamicDeviceLibrary

        public override DynamicDeviceLibraryType GetDynamicDeviceLibraryType()
        {
            return DynamicDeviceLibraryType.EnSign10;
        }

        #endregion

        #region Native Methods

        /// <summary>
        /// Checks if loaded library is V1
        /// </summary>
        public bool IsLibraryV1()
        {
            // DllVersionInfo is null until a version has been read. In that state both IsLibraryV1
            // and IsLibraryV2 return false, and every version switch falls through to the v1/v3
            // entry points.
            return DllVersionInfo != null && DllVersionInfo.Major == 1;
        }

        /// <summary>
        /// Checks if loaded library is V2
        /// </summary>
        public bool IsLibraryV2()
        {
            return DllVersionInfo != null && DllVersionInfo.Major == 2;
        }

        /// <summary>
        /// Calls ENTD_Init, or ENTD_Open for V2 libraries
        /// </summary>
        public ENTD_Retcode Init()
        {
            // Every public wrapper returns ENTD_RET_KO when the DLL is not loaded, so the P/Invoke
            // is never reached and no DllNotFoundException or EntryPointNotFoundException can come
            // from here. Callers must treat KO as "not loaded" as well as "device failed".
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            // Only major version 2 takes the ENTD_Open path. Major 1, 3 and any other major value,
            // including an unknown version, use ENTD_Init.
            if (IsLibraryV2())
            {
                return ENTD_Open();
            }

            return ENTD_Init_v1_v3();
        }

        /// <summary>
        /// Calls ENTD_SetMode, or ENTD_Set for V2 libraries
        /// </summary>
        public ENTD_Retcode SetMode(ENTD_TypeMode typeMode)
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            if (IsLibraryV2())
            {
                return ENTD_SetMode_v2(typeMode);
            }

            return ENTD_SetMode_v1_v3(typeMode);
        }

        /// <summary>
        /// Calls ENTD_GetMaxPressure
        /// </summary>
        /// <param name="maxPressure"></param>
        /// <returns></returns>
        public ENTD_Retcode GetMaxPressure(ref int maxPressure)
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            return ENTD_GetMaxPressure(ref maxPressure);
        }

        /// <summary>
        /// Calls ENTD_GetTabletMonitorNumber
        /// </summary>
        /// <returns></returns>
        public ENTD_Retcode GetTabletMonitorNumber(ref int monitorNumber, ref int top, ref int left, ref int right, ref int bottom)
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            return ENTD_GetTabletMonitorNumber(ref monitorNumber, ref top, ref left, ref right, ref bottom);
        }

        /// <summary>
        /// Calls ENTD_GetDigitizerMaxValues
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        public ENTD_Retcode GetDigitizerMaxValues(ref int w, ref int h)
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            return ENTD_GetDigitizerMaxValues(ref w, ref h);
        }

        /// <summary>
        ///  Calls ENTD_GetMonitorSize
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        public ENTD_Retcode GetMonitorSize(ref int w, ref int h)
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            return ENTD_GetMonitorSize(ref w, ref h);
        }

        /// <summary>
        /// Calls ENTD_GetInfo, or ENTD_Get for V2 libraries
        /// </summary>
        public ENTD_Retcode GetInfo(ENTD_TypeInfo info, StringBuilder resp)
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            if (IsLibraryV2())
            {
                // The v2 ENTD_Get takes an explicit buffer length, so the caller must allocate
                // resp with enough Capacity first. For example, new StringBuilder(256) passes 256.
                // The v1/v3 call gets no length at all.
                return ENTD_Get_v2(info, resp, resp.Capacity);
            }

            return ENTD_GetInfo_v1_v3(info, resp);
        }

        /// <summary>
        /// Calls ENTD_SetLcd
        /// </summary>
        public ENTD_Retcode SetLcd(ENTD_LCD lcdMode)
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;
            // SetLcd, Calibrate and GetVideoConnection answer KO on anything but major version 1,
            // including v3. These entry points are never called on other versions.
            if (!IsLibraryV1()) return ENTD_Retcode.ENTD_RET_KO;

            return ENTD_SetLcd(lcdMode);
        }

        /// <summary>
        /// Calls ENTD_SetCallback
        /// </summary>
        public ENTD_Retcode SetCallback(EnDriverCallback pCb)
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            // The native side keeps this delegate, but the marshaler does not keep it alive. The
            // caller must hold a reference to pCb for as long as the driver may call back, or the
            // garbage collector can reclaim it and the native call will jump into freed memory.
            return ENTD_SetCallback(pCb);
        }
        
        /// <summary>
        /// Calls ENTD_Reset
        /// </summary>
        public ENTD_Retcode Reset()
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            return ENTD_Reset();
        }

        /// <summary>
        /// Calls ENTD_Close
        /// </summary>
        public ENTD_Retcode Close()
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            return ENTD_Close();
        }

        /// <summary>
        /// Calls ENTD_Calibrate
        /// </summary>
        public ENTD_Retcode Calibrate()
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;
            if (!IsLibraryV1()) return ENTD_Retcode.ENTD_RET_KO;

            return ENTD_Calibrate();
        }

        /// <summary>
        /// Calls ENTD_GetDigitizerResolution
        /// </summary>
        public ENTD_Retcode GetDigitizerResolution(ref int lpi)
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            return ENTD_GetDigitizerResolution(ref lpi);
        }

        /// <summary>
        /// Calls ENTD_GetPidVid
        /// </summary>
        public ENTD_Retcode GetPidVid(ref int pid, ref int vid)
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;

            return ENTD_GetPidVid(ref pid, ref vid);
        }

        /// <summary>
        /// Calls ENTD_GetVideoConnection
        /// </summary>
        public ENTD_Retcode GetVideoConnection(ref int connectionMode)
        {
            if (!IsNativeLibraryLoaded) return ENTD_Retcode.ENTD_RET_KO;
            if (!IsLibraryV1()) return ENTD_Retcode.ENTD_RET_KO;

            return ENTD_GetVideoConnection(ref connectionMode);
        }

        #endregion

        #region Native Method Imports

        /// <summary>
        /// The _v1_v3 and _v2 suffixes exist only on the managed side. EntryPoint maps each one to
        /// the real export name, so two managed methods can bind different exports for the same
        /// operation.
        /// </summary>
        [DllImport(NativeDllName, EntryPoint = "ENTD_Init", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_Init_v1_v3();

        [DllImport(NativeDllName, EntryPoint = "ENTD_SetMode", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_SetMode_v1_v3(ENTD_TypeMode typeMode);

        [DllImport(NativeDllName, EntryPoint = "ENTD_GetInfo", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_GetInfo_v1_v3(ENTD_TypeInfo info, StringBuilder resp);

        [DllImport(NativeDllName, EntryPoint = "ENTD_SetLcd", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_SetLcd(ENTD_LCD lcdMode);

        [DllImport(NativeDllName, EntryPoint = "ENTD_GetVideoConnection", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_GetVideoConnection(ref int connectionMode);

        [DllImport(NativeDllName, EntryPoint = "ENTD_Calibrate", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_Calibrate();

        [DllImport(NativeDllName, EntryPoint = "ENTD_Open", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_Open();

        /// <summary>
        /// The managed name says SetMode, but it binds the v2 export ENTD_Set.
        /// </summary>
        [DllImport(NativeDllName, EntryPoint = "ENTD_Set", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_SetMode_v2(ENTD_TypeMode typeMode);

        /// <summary>
        /// The managed name says Get_v2, and it binds the export ENTD_Get. Its third argument is
        /// the buffer length that the v1/v3 ENTD_GetInfo lacks.
        /// </summary>
        [DllImport(NativeDllName, EntryPoint = "ENTD_Get", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_Get_v2(ENTD_TypeInfo info, StringBuilder resp, int respLength);

        [DllImport(NativeDllName, EntryPoint = "ENTD_Close", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_Close();

        [DllImport(NativeDllName, EntryPoint = "ENTD_GetMaxPressure", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_GetMaxPressure(ref int maxPressure);

        [DllImport(NativeDllName, EntryPoint = "ENTD_GetTabletMonitorNumber", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_GetTabletMonitorNumber(ref int monitorNumber, ref int top, ref int left, ref int right, ref int bottom);

        [DllImport(NativeDllName, EntryPoint = "ENTD_GetDigitizerMaxValues", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_GetDigitizerMaxValues(ref int w, ref int h);

        [DllImport(NativeDllName, EntryPoint = "ENTD_GetMonitorSize", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_GetMonitorSize(ref int w, ref int h);

        [DllImport(NativeDllName, EntryPoint = "ENTD_GetDigitizerResolution", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_GetDigitizerResolution(ref int lpi);

        [DllImport(NativeDllName, EntryPoint = "ENTD_GetPidVid", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_GetPidVid(ref int pid, ref int vid);

        [DllImport(NativeDllName, EntryPoint = "ENTD_Reset", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_Reset();

        /// <summary>
        /// The delegate is marshaled as a native function pointer with the platform's default
        /// calling convention, because no UnmanagedFunctionPointer attribute is given.
        /// </summary>
        [DllImport(NativeDllName, EntryPoint = "ENTD_SetCallback", CharSet = CharSet.Ansi)]
        private static extern ENTD_Retcode ENTD_SetCallback(EnDriverCallback callback);

        /// <summary>
        /// Used to set Callback Function for ENTD_SetCallback.
        /// </summary>
        /// <param name="id">The Id of event type</param>
        /// <param name="x">Cursor X unadjusted pixel positions</param>
        /// <param name="y">Cursor Y pixel positions</param>
        /// <param name="xCal">Cursor calibrated X pixel positions</param>
        /// <param name="yCal">Cursor calibrated Y pixel positions</param>
        /// <param name="prssr">pressure value</param>
        /// <param name="status">Pen Status (Enter, Hover, Leave)</param>
        /// <param name="timeref">Time difference in milliseconds between that event and the prior one</param>  
        public delegate void EnDriverCallback(uint id, int x, int y, int xCal, int yCal, int prssr, ENTD_PENSTATUS status, int timeref);

        #endregion
    }


}
