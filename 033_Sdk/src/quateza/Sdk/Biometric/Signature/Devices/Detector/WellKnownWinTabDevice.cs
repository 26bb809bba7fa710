using System;
using System.Windows.Forms;

using quateza.Sdk.Biometric.Signature.Types;


namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
	/// <summary>
	/// A well known WinTab device with the pressure sensitive signature pad footprint.
	/// </summary>
	public class WellKnownWinTabDevice : WellKnownDevice
	{
		/// <summary>
		/// UniqueDeviceTypeIdentifier
		/// </summary>
		public const string UniqueDeviceTypeIdentifier = "WinTabPadDevice";

		/// <summary>
		/// CreateDeviceControl
		/// </summary>
		/// <param name="parentForm">form</param>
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
		/// <param name="parentForm">form</param>
		/// <param name="capturesBiometricData">capturesBiometricData</param>
		/// <returns>DeviceControl</returns>
		public override DeviceControl CreateDeviceControl(Form parentForm, bool capturesBiometricData)
		{
			// ControlType must also have a constructor taking this device and a bool. The flag is
			// passed through unchanged.
			return (DeviceControl)Activator.CreateInstance(this.ControlType, new object[] { this, capturesBiometricData });
		}
	}
}
