namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native
{
    /// <summary>
    /// Values are fixed integers matching the codes the native pad library reports, so each number
    /// must stay as written; renumbering or reordering would misread native results.
    /// </summary>
    public enum ENTD_TypeError
    {
        /// <summary>
        /// Zero means success.
        /// </summary>
        ENTD_ERR_NONE = 0,
        ENTD_ERR_OPENDEVICE = 1,	// could not open the device
        ENTD_ERR_INITIALIZEDEVICE = 2,	//  could not initialize the device
        ENTD_ERR_START_THREAD = 3,	//  could not start data thread
        ENTD_ERR_DELETE_THREAD = 4,	//  could not delete the thread
        ENTD_ERR_INVALIDMODESET = 5,	//  invalid mode 
        ENTD_ERR_INVALID_GETINFO= 6,	//  invalid getinfo mode 
        ENTD_ERR_INVALID_MONITOR = 7,	//  invalid monitor
        ENTD_ERR_THREAD_CREATION=  8,	//  thread creation error
        ENTD_ERR_DIGIT_STOP = 9,	//  digitizer is stopped
        ENTD_ERR_INVALIDFWVER = 10	//  invalid firmware version
    }
}
