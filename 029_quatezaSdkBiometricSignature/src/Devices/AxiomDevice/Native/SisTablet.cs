namespace quateza.Sdk.Biometric.Signature.Devices.AxiomDevice.Native
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Managed wrapper over the native tablet driver. Every public call first checks
    /// IsNativeLibraryLoaded and returns -2147483647 (int.MinValue + 1) when the library is
    /// missing, so callers see a failure code instead of a DllNotFoundException from the P/Invoke.
    /// </summary>
    public class SisTablet : AbstractExportDynamicDeviceLibrary
    {
// ReSharper disable InconsistentNaming
        public const string NativeDllName = "SiSTabletW.dll";

        private SisTablet()
            : base(NativeDllName)
        {
        }

        #region Return Value constants

        /// <summary>
        /// Driver return codes. Zero means success and every failure is negative, so callers can
        /// compare against SIST_RET_OK or test for a value below zero.
        /// </summary>
        public const int SIST_RET_OK = 0;
        public const int SIST_RET_DRIVER_ERROR = -1000;
        public const int SIST_RET_DEVICE_NOT_PRESENT = -1001;
        public const int SIST_RET_CALLBACK_NOT_DEFINED = -1002;
        public const int SIST_RET_INVALID_PARAMETER = -1003;
        public const int SIST_RET_FUNCTION_NOT_YET_IMPLEMENTED = -1004;
        public const int SIST_RET_DLL_NOT_INITALIZED = -1005;
        public const int SIST_RET_COMMAND_ERROR = -1006;
        public const int SIST_RET_INVALID_COMMAND = -1007;
        public const int SIST_DRIVER_NOT_RUNNING = -1008;
        public const int SIST_RET_CALIBRATE_ABORT = -1009;
        public const int SIST_RET_NO_DATA = -1010;
        public const int SIST_RET_SYNC_ERROR = -1011;
        public const int SIST_RET_CALIB_TIMEOUT = -1012;

        #endregion

        /// <summary>
        /// Disposing only clears the cached singleton, so the next Instance access builds a fresh
        /// wrapper. It does not call Close or EndSignature on the driver.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (padlock)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Lazily creates the single shared wrapper under the lock, so concurrent first calls
        /// cannot create two instances.
        /// </summary>
        public static SisTablet Instance
        {
            get
            {
                lock (padlock)
                {
                    return instance ?? (instance = new SisTablet());
                }
            }
        }

        private static SisTablet instance;
        private static readonly object padlock = new object();

        #region public functions
    
        public override DynamicDeviceLibraryType GetDynamicDeviceLibraryType() { return DynamicDeviceLibraryType.Axiom; }

        /// <summary>
        /// This function initializes the device driver. This function should 
        /// be called prior to any other functions. This function also loads 
        /// up the signature driver THREAD. This thread is very important in 
        /// operation of the library. </summary>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int Init()
        {
            // -2147483647 lies outside the SIST_RET_* range, which keeps "library not loaded"
            // distinguishable from any driver error.
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            return SISTW_Init();
        }

        /// <summary>
        /// This function Closes the device driver. This function should be 
        /// called prior to closing the process involved. This function will 
        /// also close the signature driver THREAD.</summary>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int Close()
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            return SISTW_Close();
        }

        /// <summary>
        /// This function must be called in order to talk to the device. 
        /// This function will initialize the driver, the device and also pass 
        /// the callback which will be called by the driver THREAD.</summary>
        /// <param name="pCb">Callback function to be called by the driver
        /// thread.</param>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int StartSignature(SisTabletCallback pCb)
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            // The driver thread calls pCb. The caller must keep the delegate referenced for the
            // whole signing session, because the marshalled function pointer stays valid only
            // while the delegate object is alive.
            return SISTW_StartSignature(pCb);
        }

        /// <summary>
        /// To end the signature. The device will require to be re-initialized.</summary>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int EndSignature()
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            return SISTW_EndSignature();
        }

        /// <summary>
        /// This function returns the maximum value of Pressure that could be 
        /// read from the device. This information may be required by some to
        /// normalize the device pressure values. The value reported is based 
        /// on the tablet resolution setting in the How To setting of the 
        ///control panel.</summary>
        /// <param name="maxPressure">Store value of Pressure.</param>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int MaxPressure(ref int maxPressure)
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            // maxPressure is passed by ref, so on failure it keeps whatever value the caller put
            // in.
            return SISTW_MaxPressure(ref maxPressure);
        }

        /// <summary>
        /// This function returns the device serial number. Each device has a 
        /// Unique Serial Number which will change if a new firmware is loaded.
        /// In essence, this is also an Id string.</summary>
        /// <param name="resp">Store value of the serial number.</param>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int SerialNumber(StringBuilder resp)
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            // The StringBuilder's capacity is the buffer the driver writes into. The caller must
            // size it before the call, and with CharSet.Unicode it is marshalled as UTF-16.
            return SISTW_SerialNumber(resp);
        }

        /// <summary>
        /// This function returns the library version. Each version of this
        /// library will have a different version string.</summary>
        /// <param name="resp">Store the value of the version.</param>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int LibVersion(StringBuilder resp)
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            return SISTW_LibVersion(resp);
        }

        /// <summary>
        /// This function gets the co-ordinates of the tablet matrix. 
        /// Standard Error codes (SIST_RET_OK if OK)</summary>
        /// <param name="w">Width of the tablet matrix.</param>
        /// <param name="h">Height of the tablet matrix.</param>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int MaxDigitizerCoord(ref int w, ref int h)
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            return SISTW_MaxDigitizerCoord(ref w, ref h);
        }

        /// <summary>
        /// This Function returns the position of the Tablet default Monitor. 
        /// </summary>
        /// <param name="w">Position of X-Axis of the monitor.</param>
        /// <param name="h">Position of Y-Axis of the monitor.</param>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int MonitorDim(ref int w, ref int h)
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            return SISTW_MonitorDim(ref w, ref h);
        }

        /// <summary>
        /// This function returns the resolution of the Digitizer. (in Lines per Inch)
        /// </summary>
        /// <param name="maxPressure">Parameter to return the resolution of the digitizer. (in Lines per Inch)</param>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int DigitizerRes(ref int maxPressure)
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            return SISTW_DigitizerRes(ref maxPressure);
        }

        /// <summary>
        /// This function calls the tablet calibration procedure.</summary>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int TabletCalibration()
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            return SISTW_TabletCalibration();
        }

        /// <summary>
        /// This function returns the Product Id (Pid) and Vendor Id (Vid) of the currently connected device.</summary>
        /// <param name="pid">Product ID to be returned.</param>
        /// <param name="vid">Vendor ID to be returned.</param>
        /// <returns>Standard Error codes (SIST_RET_OK if OK)</returns>

        public int PidVid(ref int pid, ref int vid)
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            return SISTW_PidVid(ref pid, ref vid);
        }

        #endregion

        #region public delegates

        /// <summary>
        /// Callback signature must match the native callback parameter for parameter. Changing the
        /// order or the types breaks the marshalling silently.
        /// </summary>
        public delegate void SisTabletCallback(int id, int x, int y, int xCal, int yCal, int prssr, int status, int timeref);

        public int GetData(ref int id, ref int x, ref int y, ref int xCal, ref int yCal, ref int prssr, ref int status, ref int timeref)
        {
            if (!IsNativeLibraryLoaded)
                return -2147483647;

            return SISTW_GetData(ref id, ref x, ref y, ref xCal, ref yCal, ref prssr, ref status, ref timeref);
        }


        #endregion public delegates

        #region imported native functions

        /// <summary>
        /// National function to initialize the device.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_Init();

        /// <summary>
        /// National function to close the device.
        /// </summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_Close();

        /// <summary>
        /// National function to start the signature. This will automatically attempt
        /// to connect to a device and provide the required feedback.</summary>
        /// <param name="pCb">Delegate to the Signature callback.</param>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_StartSignature(SisTabletCallback pCb); // start signature control

        /// <summary>
        /// National function to end to the signature.</summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_EndSignature(); // Release the Signtaure device

        /// <summary>
        /// National function to return coordinates of pressure sensor.</summary>
        /// <param name="maxPressure">Co-ordinates of the pressue sensor.</param>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_MaxPressure(ref int maxPressure);

        /// <summary>
        /// National function to return device serial number.</summary>
        /// <param name="resp">StringBuilder for the returned value.</param>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_SerialNumber(StringBuilder resp);

        /// <summary>
        /// National function to return library version number.</summary>
        /// <param name="resp">StringBuilder for the returned value.</param>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_LibVersion(StringBuilder resp);

        /// <summary>
        /// National function to return digitizer co-ordinates.</summary>
        /// <param name="w">Width of the digitizer.</param>
        /// <param name="h">Height of the digitizer.</param>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_MaxDigitizerCoord(ref int w, ref int h);

        /// <summary>
        /// National function to return monitor co-ordinates.</summary>
        /// <param name="w">Point of x-axis.</param>
        /// <param name="h">Point of y-axis.</param>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_MonitorDim(ref int w, ref int h);

        /// <summary>
        /// National function to return digitizer resolution.</summary>
        /// <param name="maxPressure">Pressure of Digitizer.</param>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_DigitizerRes(ref int maxPressure);

        /// <summary>
        /// National function for device calibration.</summary>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_TabletCalibration();

        /// <summary>
        /// National function to return device product ID and Vendor ID.</summary>
        /// <param name="pid">Product ID to be returned.</param>
        /// <param name="vid">Vendor ID to be returned.</param>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_PidVid(ref int pid, ref int vid);

        /// <summary>
        /// National function to return data.</summary>
        /// <param name="id">Id to be returned.</param>
        /// <param name="x">X position to be returned.</param>
        /// <param name="y">Y position to be returned.</param>
        /// <param name="xCal">Raw X position to be returned.</param>
        /// <param name="yCal">Raw Y position to be returned.</param>
        /// <param name="prssr">Pressure to be returned.</param>
        /// <param name="status">Status of the data.</param>
        /// <param name="timeref">Time of the data.</param>
        [DllImport(NativeDllName, CharSet = CharSet.Unicode)]
        private extern static int SISTW_GetData(ref int id, ref int x, ref int y, ref int xCal, ref int yCal, ref int prssr, ref int status, ref int timeref);

        #endregion
// ReSharper restore InconsistentNaming
    }
}
