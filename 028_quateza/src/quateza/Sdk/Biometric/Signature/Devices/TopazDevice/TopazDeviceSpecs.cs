using System;
using System.Drawing;
using System.Linq;

using Topaz;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
	// This is the combination of licensable device type for the Topaz driver
	// (currently SigGem and Sig4x5SE) and a model number that is returned by the
	// SigPlus interface to determine the pixel curve etc. This is a quick and
	// dodgy way of dealing with this till Topaz give us some better
	// functional info.

	public class TopazDeviceSpecs
	{
		// The next two lines are used when the user requests a specific device
		public TopazSignPadDeviceType DeviceType;
		public string UniqueDeviceTypeIdentifier;

		// This is the description from Topaz
		public string FriendlyName;

		/// <summary>
		/// Resolution of the pad screen in pixels, separate from the physical size.
		/// </summary>
		public Size PixelSize;
		public short MaxPressure;
		public Size PhysicalSizeInPoints; // Used as the default value but can be overridden
		/// <summary>
		/// Any listed model number counts as a match.
		/// </summary>
		public int[] ExpectedModelNumber;
		/// <summary>
		/// Zero or below accepts any serial number; a positive value must match exactly.
		/// </summary>
		public int ExpectedSerialNumber;
		public Type ControlType;
		public short PixelDepth;

		public bool IsMatchingDevice(int modelNumber, int serialNumber)
		{
			// return false if the model number is wrong
			if (!ExpectedModelNumber.Any(id => id == modelNumber))
				return false;

			// return false if we specify a device id and it does not match
			if (ExpectedSerialNumber > 0 && serialNumber != ExpectedSerialNumber)
				return false;

			return true;
		}

		/// <summary>
		/// Reads model and serial number from the attached pad and returns the first listed device
		/// type that matches, or null if none does.
		/// </summary>
		public static TopazDeviceSpecs Find()
		{
			var device = new SigPlusNET();
			int modelNumber = 0;
			int serialNumber = 0;

			// Put the device into the ready state
			device.SetTabletState(1);
			try
			{
				modelNumber = device.TabletModelNumber();
				serialNumber = device.TabletSerialNumber();
			}
			finally
			{
				// Put the device back into the idle state
				device.SetTabletState(0);
			}

			// return the first result that matched the model number
			foreach (TopazSignPadDeviceType deviceType in Enum.GetValues(typeof(TopazSignPadDeviceType)))
			{
				TopazDeviceSpecs spec = TopazDeviceSpecs.Get(deviceType);
				if (spec.IsMatchingDevice(modelNumber, serialNumber))
					return spec;
			}

			return null;  // No matches
		}

		public static TopazDeviceSpecs Get(TopazSignPadDeviceType deviceType)
		{
			switch (deviceType)
			{
				case TopazSignPadDeviceType.SigGemColor57:
					return new TopazDeviceSpecs
					{
						PixelSize = new Size(640, 480),
						PhysicalSizeInPoints = new Size(325, 240),
						MaxPressure = 1,
						FriendlyName = "signPad image 4.7 LCD TFT",
						UniqueDeviceTypeIdentifier = "TOPAZ_SIGGEM_195PPI",
						ExpectedModelNumber = new int[] { 57 },
						ExpectedSerialNumber = -1,
						DeviceType = deviceType,
						ControlType = typeof(TopazSigGemColor57DeviceControl),
						PixelDepth = 8,
					};

				case TopazSignPadDeviceType.SigGem4x5SE:
					return new TopazDeviceSpecs
					{
						PixelSize = new Size(320, 240),
						PhysicalSizeInPoints = new Size(325, 240),
						MaxPressure = 1,
						FriendlyName = "signPad 4.5 LCD",
						UniqueDeviceTypeIdentifier = "TOPAZ_SIGGEM_91PPI",
						ExpectedModelNumber = new int[] { 58 },
						ExpectedSerialNumber = 550,
						DeviceType = deviceType,
						ControlType = typeof(TopazSigGemLcd4x5SeDeviceControl),
						PixelDepth = 8,
					};

				case TopazSignPadDeviceType.SigGem1x5:
					return new TopazDeviceSpecs
					{
						PixelSize = new Size(240, 64),
						PhysicalSizeInPoints = new Size(325, 80),
						MaxPressure = 1,
						FriendlyName = "signPad LCD 1x5",
						UniqueDeviceTypeIdentifier = "TOPAZ_SIGGEM_65PPI",
						ExpectedModelNumber = new int[] { 11, 12 },
						ExpectedSerialNumber = -1,
						DeviceType = deviceType,
						ControlType = typeof(TopazSigGemLcd1x5DeviceControl),
						PixelDepth = 1,
					};
			}

			// Every enum value needs a case here, otherwise both Get and Find throw for it.
			throw new ApplicationException($"Unknown Topaz SigPad device type {deviceType}");
		}
	}
}
