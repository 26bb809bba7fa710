/*
 * Describes the supported signature pads and works out which one is attached. Find opens the
 * tablet, reads its model and serial numbers, and then closes it. It then tries the specs for each
 * device type in enum order and returns the first one that IsMatchingDevice accepts, or null if
 * none does. Get builds a fresh specs object on every call. The abstract control base binds a
 * control to its device type.
 */
using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.TopazDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{

	public class TopazDeviceSpecs
	{
		public TopazSignPadDeviceType DeviceType;
		public string UniqueDeviceTypeIdentifier;
		public string FriendlyName;
		public Size PixelSize;
		public Int16 MaxPressure;
		public Size PhysicalSizeInPoints;
		/// <summary>
		/// The reported model number must equal one entry in this array. The array must be
		/// non-null, because foreach over null throws NullReferenceException.
		/// </summary>
		public int[] ExpectedModelNumber;
		/// <summary>
		/// Only positive values are enforced. The -1 used by two of the specs accepts any serial
		/// number.
		/// </summary>
		public int ExpectedSerialNumber;
		public Type ControlType;
		public Int16 PixelDepth;

		/// <summary>
		/// Example: for the SigGem4x5SE specs, model 58 with serial 550 matches, but model 58 with
		/// serial 551 fails the serial test, and model 57 fails the model test first.
		/// </summary>
		public bool IsMatchingDevice(int modelNumber, long serialNumber)
		{
			// test the model number
			bool foundModelNumber = false;
			foreach (int modelNo in ExpectedModelNumber)
			{
				if (modelNo == modelNumber)
				{
					foundModelNumber = true;
					break;
				}
			}
			if (foundModelNumber == false)
				return false;

			// match serial number if the type demands it
			if (ExpectedSerialNumber > 0)
			{
				if (serialNumber != ExpectedSerialNumber)
				{
					return false;
				}
			}
			return true;
		}

		public static TopazDeviceSpecs Find()
		{
			int modelNumber;
			long modelSerial;

			// open tablet
			SigPlusNetLib.Instance.SetTabletState(1);
			// The finally block closes the tablet (state 0) even when reading either number
			// throws.
			try
			{
				// A missing value becomes -1, and -1 appears in none of the expected model lists
				// here, so an unreadable model number makes Find return null.
				modelNumber = SigPlusNetLib.Instance.TabletModelNumber() ?? -1;
				modelSerial = SigPlusNetLib.Instance.TabletSerialNumber() ?? -1;
			}
			finally
			{
				// close tablet
				SigPlusNetLib.Instance.SetTabletState(0);
			}

			// see if the device matches any specs
			foreach (TopazSignPadDeviceType device in Enum.GetValues(typeof(TopazSignPadDeviceType)))
			{
				// Get throws for any enum value that has no case, so such a value aborts the whole
				// search instead of being skipped.
				var specs = TopazDeviceSpecs.Get(device);
				// The first match wins. If two specs could both accept the same device, their
				// order in the enum decides which one is returned.
				if (specs.IsMatchingDevice(modelNumber, modelSerial))
				{
					return specs;
				}
			}

			return null;
		}

		/// <summary>
		/// Every call returns a new object, so a caller can change its fields without affecting the
		/// specs other callers receive.
		/// </summary>
		public static TopazDeviceSpecs Get(TopazSignPadDeviceType deviceType)
		{
			switch (deviceType)
			{
				case TopazSignPadDeviceType.SigGemColor57: return new TopazDeviceSpecs
				{
					PixelSize = new Size(640, 480),
                    PhysicalSizeInPoints = new Size(325, 240),
                    MaxPressure = 1,
					FriendlyName = "SigGem Color LCD 5.7 \"",
					UniqueDeviceTypeIdentifier = "siggem-color-lcd-5-7",
					ExpectedModelNumber = new[] { 57 },
					ExpectedSerialNumber = -1,
					DeviceType = deviceType,
					ControlType = typeof(TopazSigGemColor57DeviceControl),
					PixelDepth = 8,
				};

				case TopazSignPadDeviceType.SigGem4x5SE: return new TopazDeviceSpecs
				{
					PixelSize = new Size(320, 240),
                    PhysicalSizeInPoints = new Size(325, 240),
                    MaxPressure = 1,
					FriendlyName = "SigGem LCD 4.1 \" SE",
					UniqueDeviceTypeIdentifier = "siggem-4x5-se-lcd-4-1-se",
					ExpectedModelNumber = new[] { 58 },
					ExpectedSerialNumber = 550,
					DeviceType = deviceType,
					ControlType = typeof(TopazSigGemLcd4x5SeDeviceControl),
					PixelDepth = 8,
				};


				case TopazSignPadDeviceType.SigGem1x5: return new TopazDeviceSpecs
				{
					PixelSize = new Size(240, 64),
                    PhysicalSizeInPoints = new Size(325, 80),
                    MaxPressure = 1,
					FriendlyName = "Topaz SigGem LCD 1X5",
					UniqueDeviceTypeIdentifier = "topaz-siggem-lcd-1x5",
					ExpectedModelNumber = new[] { 11, 12 },
					ExpectedSerialNumber = -1,
					DeviceType = deviceType,
					ControlType = typeof(TopazSigGemLcd1x5DeviceControl),
					PixelDepth = 1,
				};

				default:
					throw new ApplicationException(String.Format("internal error (unknown device type '{0}')", deviceType));
			}
		}
	}

	/// <summary>
	/// A derived control names its device type. The constructor passes the capture flag to
	/// DeviceControl and then installs a TopazSignPadDeviceImplementation bound to this control and
	/// that type.
	/// </summary>
	public abstract class TopazSignPadDeviceControl : DeviceControl
	{
		protected TopazSignPadDeviceControl(TopazSignPadDeviceType deviceType, bool capturesBiometricData)
			: base(capturesBiometricData)
		{
			this.SetImplementation(new TopazSignPadDeviceImplementation(this, deviceType));
		}
	}
}
