using System;
using System.Text;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native
{
    /// <summary>
    /// Marshalls the general throug the EN10 Driver for pads manufactured by the Signotec-Company.
    /// </summary>
    public class En10Driver : AbstractExportDynamicDeviceLibrary
    {
        /// <summary>
        /// Get the DLL-Name.
        /// </summary>
        public const string NativeDllName = "EN10Driver.dll";

        private En10Driver()
            : base(NativeDllName)
        {
        }

        /// <summary>
        /// The static instance of the <see cref="En10Driver"/>-Class.
        /// </summary>
        private static En10Driver _instance = null;

        /// <summary>
        /// Used to block further threads until finished.
        /// </summary>
        private static readonly object padLock = new object();


        /// <summary>
        /// Disposes the object driver and all native objects / references.
        /// </summary>
        /// <param name="disposing">If <c>true</c>, native resources as well are disposed.</param>
        protected override void Dispose( bool disposing )
        {
            // Clearing the cached instance under the same lock as the getter means the next
            // Instance call builds a fresh driver instead of returning a disposed one.
            lock ( padLock )
            {
                // Only the static reference is cleared here; the driver is not closed, so Close
                // has to be called beforehand if the device is open.
                _instance = null;
            }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static En10Driver Instance
        {
            get
            {
                // The lock makes the check and the creation one step, so concurrent first callers
                // all get the same object.
                lock ( padLock )
                {
                    // Creates the instance lazily on first access and after every Dispose.
                    return _instance ?? ( _instance = new En10Driver() );
                }
            }
        }

        /// <summary>
        /// Gets the type of the dynamic device library (version 1 or 2 or ...) that is currently
        /// set by the PIC file.
        /// </summary>
        /// <returns>
        /// The according enumeration value of <see cref="DynamicDeviceLibraryType"/>.
        /// </returns>
        public override DynamicDeviceLibraryType GetDynamicDeviceLibraryType()
        {
            // Always EnSign10, whatever major version the loaded library reports; the version
            // split is made by IsLibraryV1 and IsLibraryV2.
            return DynamicDeviceLibraryType.EnSign10;
        }

        /// <summary>
        /// Determines whether this instance is library V1.
        /// </summary>
        /// <returns>True is major library version number is 1.</returns>
        public bool IsLibraryV1()
        {
            // A null DllVersionInfo means neither IsLibraryV1 nor IsLibraryV2 is true, which
            // blocks the version-1-only calls.
            return DllVersionInfo != null && DllVersionInfo.Major == 1;
        }

        /// <summary>
        /// Determines whether this instance is library V2.
        /// </summary>
        /// <returns>True is major library version number is 2.</returns>
        public bool IsLibraryV2()
        {
            // Returns false when the version is unknown, so the dispatching methods fall back to
            // the version-1 entry points.
            return DllVersionInfo != null && DllVersionInfo.Major == 2;
        }

        /// <summary>
        /// Intitalizes this instance.
        /// </summary>
        public ENTD_Retcode Init()
        {
            // Every public call checks this first, so an unloaded library yields ENTD_RET_KO
            // instead of a DllNotFoundException or EntryPointNotFoundException.
            if ( !IsNativeLibraryLoaded )
            {
                return ENTD_Retcode.ENTD_RET_KO;
            }

            // Version 2 of the driver opens the device with ENTD_Open, while version 1 and any
            // library whose version is unknown fall through to ENTD_Init.
            if ( IsLibraryV2() )
            {
                return ENTD_Open();
            }

            // Reached when DllVersionInfo is null or its major number is anything other than 2, so
            // an unknown version is treated like version 1.
            return ENTD_Init();
        }

        /// <summary>
        /// Sets the mode.
        /// </summary>
        /// <param name="typeMode">The type mode.</param>
        public ENTD_Retcode SetMode( ENTD_TypeMode typeMode )
        {
            if ( !IsNativeLibraryLoaded )
            {
                return ENTD_Retcode.ENTD_RET_KO;
            }

            // Version 2 sets the mode through ENTD_Set; every other version, including an unknown
            // one, uses ENTD_SetMode.
            if ( IsLibraryV2() )
            {
                return ENTD_Set( typeMode );
            }

            return ENTD_SetMode( typeMode );
        }


        /// <summary>
        /// Retrieves the maximal pressure of the signature pen.
        /// </summary>
        /// <param name="maxPressure">The handed integer reference variable into which the max pressure is copied into.</param>
        /// <returns>Depending on success of the action, returns 0 in case of success, otherwise -1.</returns>
        public ENTD_Retcode GetMaxPressure( ref int maxPressure )
        {
            // When the library is not loaded, maxPressure keeps the value the caller passed in.
            return IsNativeLibraryLoaded
                ? ENTD_GetMaxPressure( ref maxPressure )
                : ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Retrieves the "dimensions" of the coordinate system covering the monitor. Only multi-monitor systems.
        /// </summary>
        /// <param name="monitorNumber">Number of adjacent monitors.</param>
        /// <param name="top">The top value of the coordinate system.</param>
        /// <param name="left">The left value of the coordinate system.</param>
        /// <param name="right">The right value of the coordinate system.</param>
        /// <param name="bottom">The botton value of the coordinate system.</param>
        /// <returns>Depending on success of the action, returns 0 in case of success, otherwise -1.</returns>
        public ENTD_Retcode GetTabletMonitorNumber( ref int monitorNumber, ref int top, ref int left, ref int right, ref int bottom )
        {
            // All five values are left as passed in when the library is not loaded, so callers
            // should check the return code before using them.
            return IsNativeLibraryLoaded
                ? ENTD_GetTabletMonitorNumber( ref monitorNumber, ref top, ref left, ref right, ref bottom )
                : ENTD_Retcode.ENTD_RET_KO;
        }


        /// <summary>
        /// Retrieves the maximal width and height of the digitizer.
        /// </summary>
        /// <param name="w">The reference integer variable into which the width is copied into.</param>
        /// <param name="h">The reference integer variable into which the height is copied into.</param>
        /// <returns>Depending on success of the action, returns 0 in case of success, otherwise -1.</returns>
        public ENTD_Retcode GetDigitizerMaxValues( ref int w, ref int h )
        {
            // On failure w and h are left as the caller set them; only the return code tells
            // whether they were filled.
            return IsNativeLibraryLoaded
                ? ENTD_GetDigitizerMaxValues( ref w, ref h )
                : ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Retrieves the size (resolution) of the monitor connected to the digitizer.
        /// </summary>
        /// <param name="w">The reference integer variable into which the width is copied into.</param>
        /// <param name="h">The reference integer variable into which the height is copied into.</param>
        /// <returns>Depending on success of the action, returns 0 in case of success, otherwise -1.</returns>
        public ENTD_Retcode GetMonitorSize( ref int w, ref int h )
        {
            // The returned size belongs to the monitor attached to the digitizer, not the
            // digitizer's own coordinate range from GetDigitizerMaxValues.
            return IsNativeLibraryLoaded
                ? ENTD_GetMonitorSize( ref w, ref h )
                : ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Retrieves certain information of the digitizer.
        /// </summary>
        /// <param name="info">Type of information to be retrieved.</param>
        /// <param name="resp">The string builder object to write the information into.</param>
        /// <returns>Depending on success of the action, returns 0 in case of success, otherwise -1.</returns>
        public ENTD_Retcode GetInfo( ENTD_TypeInfo info, StringBuilder resp )
        {
            // Checked before resp is touched, so a null resp with an unloaded library still
            // returns ENTD_RET_KO.
            if ( !IsNativeLibraryLoaded )
            {
                return ENTD_Retcode.ENTD_RET_KO;
            }

            // Only the version-2 entry point takes the buffer size, so resp.Capacity is passed to
            // bound the write; resp must be non-null here or a NullReferenceException is thrown
            // before any native call.
            return IsLibraryV2() ? ENTD_Get( info, resp, resp.Capacity ) : ENTD_GetInfo( info, resp );
        }

        /// <summary>
        /// Sets the mode of the display.
        /// </summary>
        /// <param name="lcdMode">The mode, either monochrome or off.</param>
        /// <returns>Depending on success of the action, returns 0 in case of success, otherwise -1.</returns>
        public ENTD_Retcode SetLcd( ENTD_LCD lcdMode )
        {
            // This call is limited to version 1; on version 2 or an unknown version it returns
            // ENTD_RET_KO without calling the driver, even when the library is loaded.
            return IsNativeLibraryLoaded && IsLibraryV1()
                ? ENTD_SetLcd( lcdMode )
                : ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Sets the callback function.
        /// </summary>
        /// <param name="pCb">The P cb.</param>
        public ENTD_Retcode SetCallback( EnDriverCallback pCb )
        {
            // The delegate is handed to native code, which keeps only a function pointer; the
            // caller has to hold a reference to pCb for as long as the driver may call it, or the
            // garbage collector can reclaim it while the pen is still reporting.
            return IsNativeLibraryLoaded
                ? ENTD_SetCallback( pCb )
                : ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Used by delegate for callback.
        /// </summary>
        /// <param name="id"> The id of the Contact (unsigned integer index representing the viewport) </param>
        /// <param name="x"> The x position of the pen (relative to the viewport) </param>
        /// <param name="y"> The y position of the pen (relative to the viewport) </param>
        /// <param name="xCal"> The x corrected position of the pen (relative to the viewport) </param>
        /// <param name="yCal"> The y corrected position of the pen (relative to the viewport) </param>
        /// <param name="prssr"> The pen presuure </param>
        /// <param name="status"> The pen status </param>
        /// <param name="timeref"> The time (in ms) elapsed from function initialization. </param>
        public delegate void EnDriverCallback( UInt32 id, Int32 x, Int32 y, Int32 xCal, Int32 yCal, Int32 prssr, ENTD_PENSTATUS status, Int32 timeref );

        /// <summary>
        /// Resets all internal parameters.
        /// </summary>
        /// <returns>Depending on success of the action, returns 0 in case of success, otherwise -1.</returns>
        public ENTD_Retcode Reset()
        {
            // Forwarded unchanged to both versions; no version check applies here.
            return IsNativeLibraryLoaded
                ? ENTD_Reset()
                : ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Retrieves the p id v id.
        /// </summary>
        /// <param name="pid">The PID.</param>
        /// <param name="vid">The VID.</param>
        public ENTD_Retcode GetPidVid( ref int pid, ref int vid )
        {
            // Both values come back through ref and stay unchanged when the library is not loaded.
            return IsNativeLibraryLoaded
                ? ENTD_GetPidVid( ref pid, ref vid )
                : ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public ENTD_Retcode Close()
        {
            // Close is used for both versions, pairing with either ENTD_Open or ENTD_Init from
            // Init.
            return IsNativeLibraryLoaded
                ? ENTD_Close()
                : ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Shows a little modal window (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_CalibrateMonitor.html" />).
        /// </summary>
        public ENTD_Retcode Calibrate()
        {
            // As with SetLcd, calibration is only forwarded for version 1; every other version
            // gets ENTD_RET_KO.
            return IsNativeLibraryLoaded && IsLibraryV1()
                ? ENTD_Calibrate()
                : ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Get LPI of the Tablet (only version 1) that is currently connected to the display with <c>SB_SC_SETVIDEO</c>.
        /// </summary>
        /// <param name="lpi">The returned LPI, zero in case of an error.</param>
        /// <returns>ENTD_RET_OK (0) in case of success or ENTD_RET_KO (-1) in case of an error or
        /// when the driver library is not loaded.</returns>
        public ENTD_Retcode GetDigitizerResolution( ref int lpi )
        {
            // Unlike the other version-1 methods, this does not check the version and always calls
            // the driver when it is loaded.
            return IsNativeLibraryLoaded
                ? ENTD_GetDigitizerResolution( ref lpi )
                : ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Gets the video connection.
        /// </summary>
        /// <param name="connectionMode">The connection mode.</param>
        public ENTD_Retcode GetVideoConnection( ref int connectionMode )
        {
            // Only version 1 is queried; any other version reports ENTD_RET_KO and leaves
            // connectionMode unchanged.
            return IsNativeLibraryLoaded && IsLibraryV1()
                ? ENTD_GetVideoConnection( ref connectionMode )
                : ENTD_Retcode.ENTD_RET_KO;
        }

        /// <summary>
        /// Initializes the driver.
        /// </summary>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_Init();

        /// <summary>
        /// Sets the modifier.
        /// </summary>
        /// <param name="typeMode">The type mode.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_SetMode( ENTD_TypeMode typeMode );

        /// <summary>
        /// Gets the information of the digitizer.
        /// </summary>
        /// <param name="info">The information (e.g., the serial number or firmware version).</param>
        /// <param name="resp">The string builder in which the information will be stored.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_GetInfo( ENTD_TypeInfo info, StringBuilder resp );

        /// <summary>
        /// Sets the liquid crystal display mode.
        /// </summary>
        /// <param name="lcdMode">The LCD mode.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_SetLcd( ENTD_LCD lcdMode );

        /// <summary>
        /// Retrieves the video connection.
        /// </summary>
        /// <param name="connectionMode">The connection mode.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_GetVideoConnection( ref int connectionMode );

        /// <summary>
        /// (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_CalibrateMonitor.html" />).
        /// </summary>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_Calibrate();

        /// <summary>
        /// (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_Open.html" />).
        /// </summary>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_Open();

        /// <summary>
        /// (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_Set.html" />).
        /// </summary>
        /// <param name="typeMode">The type mode.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_Set( ENTD_TypeMode typeMode );

        /// <summary>
        /// (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_Get.html" />).
        /// </summary>
        /// <param name="info">The information (e.g., the serial number or firmware version).</param>
        /// <param name="resp">The string builder in which the information will be stored.</param>
        /// <param name="capacity">The capacity.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_Get( ENTD_TypeInfo info, StringBuilder resp, int capacity );

        /// <summary>
        /// (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_Close.html" />).
        /// </summary>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_Close();

        /// <summary>
        /// (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_GetMaxPressure.html" />).
        /// </summary>
        /// <param name="maxPressure">The maximum pressure.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_GetMaxPressure( ref int maxPressure );

        /// <summary>
        /// (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_GetMonitorNumber.html" />).
        /// </summary>
        /// <param name="monitorNumber">The monitor number.</param>
        /// <param name="top">The top.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="bottom">The bottom.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_GetTabletMonitorNumber( ref int monitorNumber, ref int top, ref int left, ref int right, ref int bottom );

        /// <summary>
        /// (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_GetDigitizerMaxValues.html" />).
        /// </summary>
        /// <param name="w">The w.</param>
        /// <param name="h">The h.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_GetDigitizerMaxValues( ref int w, ref int h );

        /// <summary>
        /// (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_GetMonitorSize.html" />).
        /// </summary>
        /// <param name="w">The w.</param>
        /// <param name="h">The h.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_GetMonitorSize( ref int w, ref int h );

        /// <summary>
        /// (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_GetDigitizerResolution.html" />).
        /// </summary>
        /// <param name="lpi">The lpi.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_GetDigitizerResolution( ref int lpi );

        /// <summary>
        /// (<see cref="https://doc.signotec.com/SIGNP/Functions/ENTD_GetPidVid.html" />).
        /// </summary>
        /// <param name="pid">The pid.</param>
        /// <param name="vid">The vid.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_GetPidVid( ref int pid, ref int vid );

        /// <summary>
        /// Resets the driver.
        /// </summary>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_Reset();

        /// <summary>
        /// Sets the callback.
        /// </summary>
        /// <param name="pCb">The p cb.</param>
        [DllImport( NativeDllName, CharSet = CharSet.Ansi )]
        private static extern ENTD_Retcode ENTD_SetCallback( EnDriverCallback pCb );
    }
}
