using System;
using System.Drawing;
using System.Windows.Forms;

using quateza.Sdk.Biometric.Signature.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
	/// <summary>
	/// A well known WinTab device with the pressure sensitive signature tablet control footprint.
	/// </summary>
	public class WellKnownWinTabScreenDevice : WellKnownDevice
	{
		/// <summary>
		/// UniqueDeviceTypeIdentifier
		/// </summary>
		public const string UniqueDeviceTypeIdentifier = "WinTabScreenDevice";

		/// <summary>
		/// Override physical size of the display
		/// </summary>
		public Size? OverridePhysicalSize;

		/// <summary>
		/// CreateDeviceControl
		/// </summary>
		/// <param name="parentForm">parentForm</param>
		/// <returns>DeviceControl</returns>
		public override DeviceControl CreateDeviceControl(Form parentForm)
		{
			// parentForm is ignored. ControlType must have a public constructor that accepts this
			// device as its only argument; otherwise Activator throws a MissingMethodException.
			return (DeviceControl)Activator.CreateInstance(this.ControlType, new object[] { this });
		}

		/// <summary>
		/// CreateDeviceControl
		/// </summary>
		/// <param name="parentForm">parentForm</param>
		/// <param name="capturesBiometricData">capturesBiometricData</param>
		/// <returns>DeviceControl</returns>
		public override DeviceControl CreateDeviceControl(Form parentForm, bool capturesBiometricData)
		{
			// ControlType must also have a constructor taking this device and a bool.
			// OverridePhysicalSize is not passed here; the control can only read it through the
			// device instance.
			return (DeviceControl)Activator.CreateInstance(this.ControlType, new object[] { this, capturesBiometricData });
		}

	}
}
