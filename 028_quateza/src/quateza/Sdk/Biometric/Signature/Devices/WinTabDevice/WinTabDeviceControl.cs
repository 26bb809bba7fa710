/*
 * Specializes DeviceControl so that each constructor builds a WinTabDeviceImplementation from its
 * arguments and installs it with SetImplementation. The KeepWintabContextTopMost overloads forward
 * to that implementation and do nothing when the installed implementation is null or of another
 * type.
 */
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.Detector;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice
{
	public class WinTabDeviceControl : DeviceControl
	{
		#region constructors

		public WinTabDeviceControl(bool capturesBiometricData) : base(capturesBiometricData)
		{
			this.SetImplementation(new WinTabDeviceImplementation(this));
		}

		public WinTabDeviceControl(WellKnownDevice wellKnownDevice, bool capturesBiometricData) : base(capturesBiometricData)
		{
			this.SetImplementation(new WinTabDeviceImplementation(this, wellKnownDevice));
		}

		public WinTabDeviceControl(bool isScreen, bool capturesBiometricData, string friendlyName) : base(capturesBiometricData)
		{
			this.SetImplementation(new WinTabDeviceImplementation(this, isScreen, friendlyName));
		}

		#endregion

		#region methods

		public void KeepWintabContextTopMost(Message msg)
		{
			// The pattern test is false for null as well as for other implementation types, so
			// both cases return silently.
			if (!(this.DeviceImplementation is WinTabDeviceImplementation wintab))
			{
				return;
			}

			wintab.KeepWintabContextTopMost(msg);
		}

		public void KeepWintabContextTopMost()
		{
			if (!(this.DeviceImplementation is WinTabDeviceImplementation wintab))
			{
				return;
			}

			wintab.KeepWintabContextTopMost();
		}

		#endregion
	}
}
