/*
 * Integer codes for a signature tablet: information queries, touch events and gestures, pen
 * states, mode commands, return codes, LCD states and operating modes. Every member has an
 * explicit value, so the values must stay the same even if members are moved.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native
{
	/** Device Type Definitions */
	public enum ENTD_TypeInfo
	{
		ENTD_INFO_SERIAL_NUM	 = 0,
		ENTD_INFO_FIRMWARE_VER  = 1,
		ENTD_INFO_DRIVER_VER	 = 2,
		ENTD_INFO_MODEL_NAME	 = 3,
		/// <summary>
		/// Value 4 is skipped, so casting 4 to ENTD_TypeInfo gives an unnamed value.
		/// </summary>
		ENTD_INFO_DGZ			 = 5,
		ENTD_INFO_MAXPRESSURE	 = 6,
		ENTD_INFO_DIGIT_XRES	 = 7,
		ENTD_INFO_DIGIT_YRES	 = 8,
		ENTD_INFO_DIGIT_RES	 = 9,
		ENTD_INFO_MONITOR		 = 10,
	};

	public enum ENTD_TOUCHEVT
	{
		ENTD_TOUCHEVT_PUTDOWN		= 0,
		ENTD_TOUCHEVT_PUTUP		= 1,
		ENTD_TOUCHEVT_CONTACT  	= 2,
	};

	public enum ENTD_TOUCH_GESTURE
	{
		ENTD_TOUCH_GESTURE_NONE	  = 0,
		ENTD_TOUCH_GESTURE_ZOOM_IN  = 1,
		ENTD_TOUCH_GESTURE_ZOOM_OUT = 2,
	  };

	public enum ENTD_PENSTATUS
	{
		ENTD_PENSTATUS_OUTSIDE   = 0,
		ENTD_PENSTATUS_HOVERING  = 4,
		ENTD_PENSTATUS_MARKING   = 13,
	  };

	public enum ENTD_TypeMode
	{
		ENTD_SIGNATURE_MODE		= 0,
		ENTD_DEFAULT_MODE		= 1,
		ENTD_SIGNATURE_MODE_GET   = 2,
		ENTD_SIGNATURE_MODE_ON	= 102,
		ENTD_SIGNATURE_MODE_OFF   = 103,
		ENTD_TOUCH_MODE_ON		= 106,
		ENTD_TOUCH_MODE_OFF	   = 107,
		ENTD_ENCRYPTION_ON		= 108,
		ENTD_ENCRYPTION_OFF	   = 109,
		ENTD_RESETMACHINE		= 116,
	  };

			public enum ENTD_Retcode
	{
		ENTD_RET_OK          = 0,
		ENTD_RET_KO          = 1,
	};


	public enum ENTD_LCD
	{
		ENTD_LCD_OFF	   = 0,
		ENTD_LCD_ON		= 1,
		ENTD_LCD_CALIBRATE = 2,
		ENTD_LCD_MAX       = 3,
	};

			public enum ENTD_OperatingSystemMode
	{
			/// <summary>
			/// Members are listed out of numeric order: HID is 1 and RAW is 2.
			/// </summary>
			UNKNONWN = 0,
			RAW = 2,
			HID = 1,
			BOOT = 3,
		}
}
