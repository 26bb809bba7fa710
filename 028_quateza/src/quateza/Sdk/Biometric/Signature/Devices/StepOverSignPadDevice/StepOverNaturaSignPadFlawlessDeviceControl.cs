using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
	/// <summary>
	/// This class provides an interface for natura sign pad flawless devices.
	/// 
	/// Requirements:
	///  No additional version requirements.
	/// 
	/// Necessary link libraries (application space):
	///  Quateza.LogWriter.dll
	///  Quateza.StepOverPlugin.dll
	///  OemPlugin.dll
	///  
	/// Supported devices:
	///  natura sign pad flawless
	/// </summary>
	public class StepOverNaturaSignPadFlawlessDeviceControl : StepOverSignPadDeviceControl
	{
		/// <summary>
		/// see <see cref="DeviceControl.DeviceControl(bool)"/> for details
		/// </summary>
		public StepOverNaturaSignPadFlawlessDeviceControl(bool capturesBiometricData) : base(capturesBiometricData)
		{
			// The StepOverSignPadDeviceType value picks the NaturaSignPadFlawless model, and it
			// must match this control class. The base constructor has already run with the
			// biometric flag before this implementation is attached.
			SetStepOverImplementation(new StepOverSignPadDeviceImplementation(this, StepOverSignPadDeviceType.NaturaSignPadFlawless));
		}
	}
}
