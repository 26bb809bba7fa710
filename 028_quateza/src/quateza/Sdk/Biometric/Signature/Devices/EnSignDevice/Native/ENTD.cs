/*
 * Native enumerations for the EnSign tablet driver covering display state, pen and touch events,
 * return and error codes, information queries and operating modes.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native
{
    #region Enums

    /// <summary>
    /// LCD states use values 0 to 2, with ENTD_LCD_MAX placed after them at 3.
    /// </summary>
    [CLSCompliant(false)]
    public enum ENTD_LCD
    {
        ENTD_LCD_OFF = 0,
        ENTD_LCD_ON = 1,
        ENTD_LCD_CALIBRATE = 2,
        ENTD_LCD_MAX = 3
    }

    /// <summary>
    /// Pen states are sparse (0, 4, 13), so they cannot serve as array indices.
    /// </summary>
    [CLSCompliant(false)]
    public enum ENTD_PENSTATUS
    {
        ENTD_PENSTATUS_OUTSIDE = 0,
        ENTD_PENSTATUS_HOVERING = 4,
        ENTD_PENSTATUS_MARKING = 13
    }

    /// <summary>
    /// 0 means success and 1 failure, the reverse of casting the code to a boolean.
    /// </summary>
    [CLSCompliant(false)]
    public enum ENTD_Retcode
    {
        ENTD_RET_OK = 0,
        ENTD_RET_KO = 1
    }

    [CLSCompliant(false)]
    public enum ENTD_TOUCHEVT
    {
        ENTD_TOUCHEVT_PUTDOWN = 0,
        ENTD_TOUCHEVT_PUTUP = 1,
        ENTD_TOUCHEVT_CONTACT = 2
    }

    [CLSCompliant(false)]
    public enum ENTD_TOUCH_GESTURE
    {
        ENTD_TOUCH_GESTURE_NONE = 0,
        ENTD_TOUCH_GESTURE_ZOOM_IN = 1,
        ENTD_TOUCH_GESTURE_ZOOM_OUT = 2
    }

    /// <summary>
    /// Error codes run 0 to 10, with 0 meaning no error.
    /// </summary>
    [CLSCompliant(false)]
    public enum ENTD_TypeError
    {
        ENTD_ERR_NONE = 0,
        ENTD_ERR_OPENDEVICE = 1,
        ENTD_ERR_INITIALIZEDEVICE = 2,
        ENTD_ERR_START_THREAD = 3,
        ENTD_ERR_DELETE_THREAD = 4,
        ENTD_ERR_INVALIDMODESET = 5,
        ENTD_ERR_INVALID_GETINFO = 6,
        ENTD_ERR_INVALID_MONITOR = 7,
        ENTD_ERR_THREAD_CREATION = 8,
        ENTD_ERR_DIGIT_STOP = 9,
        ENTD_ERR_INVALIDFWVER = 10
    }

    /// <summary>
    /// Info selectors skip 4, so ENTD_INFO_DGZ is 5 rather than the next consecutive value.
    /// </summary>
    [CLSCompliant(false)]
    public enum ENTD_TypeInfo
    {
        ENTD_INFO_SERIAL_NUM = 0,
        ENTD_INFO_FIRMWARE_VER = 1,
        ENTD_INFO_DRIVER_VER = 2,
        ENTD_INFO_MODEL_NAME = 3,
        ENTD_INFO_DGZ = 5,
        ENTD_INFO_MAXPRESSURE = 6,
        ENTD_INFO_DIGIT_XRES = 7,
        ENTD_INFO_DIGIT_YRES = 8,
        ENTD_INFO_DIGIT_RES = 9,
        ENTD_INFO_MONITOR = 10
    }

    /// <summary>
    /// Modes 0 to 2 select or query signature mode, while the on/off switches run from 102 upward
    /// in pairs.
    /// </summary>
    [CLSCompliant(false)]
    public enum ENTD_TypeMode
    {
        ENTD_SIGNATURE_MODE = 0,
        ENTD_DEFAULT_MODE = 1,
        ENTD_SIGNATURE_MODE_GET = 2,
        ENTD_SIGNATURE_MODE_ON = 102,
        ENTD_SIGNATURE_MODE_OFF = 103,
        ENTD_TOUCH_MODE_ON = 106,
        ENTD_TOUCH_MODE_OFF = 107,
        ENTD_ENCRYPTION_ON = 108,
        ENTD_ENCRYPTION_OFF = 109,
        ENTD_RESETMACHINE = 116
    }
    #endregion
}
