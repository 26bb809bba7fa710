/*
 * Connection settings for a HID device: a path plus HID and USB handle values. All three are set
 * once by the constructor and exposed read-only, since their setters are private.
 */
namespace quateza.Sdk.Biometric.Signature.Types.Connection
{
	public class HidConnectionSettings : IConnectionSettings
	{
		private string hidPath;

		private uint hidDeviceHandle;

		private uint usbDeviceHandle;

		public string HidPath
		{
			get
			{
				return hidPath;
			}
		}

		public uint HidDeviceHandle
		{
			get
			{
				return hidDeviceHandle;
			}
		}

		public uint UsbDeviceHandle
		{
			get
			{
				return usbDeviceHandle;
			}
		}

		/// <summary>
		/// Stores each value exactly as given, with no validation, so a null path stays null.
		/// </summary>
		public HidConnectionSettings(string hidPath, uint hidDeviceHandle, uint usbDeviceHandle)
		{
			SetHidPath(hidPath);
			SetHidDeviceHandle(hidDeviceHandle);
			SetUsbDeviceHandle(usbDeviceHandle);
		}

		private void SetHidPath(string value)
		{
			hidPath = value;
		}

		private void SetHidDeviceHandle(uint value)
		{
			hidDeviceHandle = value;
		}

		private void SetUsbDeviceHandle(uint value)
		{
			usbDeviceHandle = value;
		}
	}
}
