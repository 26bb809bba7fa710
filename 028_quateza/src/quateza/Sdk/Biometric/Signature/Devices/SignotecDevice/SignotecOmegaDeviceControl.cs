namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice
{
	/// <summary>
	/// This class provides an interface for a SignotecOmega device.
	/// 
	/// Requirements:
	///  Artemis driver v 1.20.10
	/// 
	/// Necessary link libraries (application space):
	///  SigPlus.NET.dll
	///  JHSigPluginLib.pyd
	///  JHPenPlugin.dll
	///  JHLogWriter.dll
	///  
	/// Supported devices:
	///  Omega & Omega plus
	/// </summary>
	public class SignotecOmegaDeviceControl : DeviceControl, IDeviceImplementationSignotecExtension
	{
		/// <summary>
		/// see <see cref="DeviceControl.DeviceControl(bool)"/> for details
		/// </summary>
		public SignotecOmegaDeviceControl(bool capturesBiometricData, bool useSignotecEncryption) : base(capturesBiometricData)
		{
			// The device type passed here decides which firmware threshold applies when encryption
			// is checked, so Omega controls must stay paired with SignotecDeviceType.Omega. The
			// public pad methods below cast DeviceImplementation to SignotecDeviceImplementation
			// and rely on this being the implementation set.
			SetImplementation(new SignotecDeviceImplementation(SignotecDeviceType.Omega, this, useSignotecEncryption));
		}

		/// <summary>
		/// opens the connection to the signature pad
		/// </summary>
		public void SignotecPadOpenConnection()
		{
			((SignotecDeviceImplementation)DeviceImplementation).SignotecPadOpenConnection();
		}

		/// <summary>
		/// closes the connection to the signature pad
		/// </summary>
		public void SignotecPadCloseConnection()
		{
			((SignotecDeviceImplementation)DeviceImplementation).SignotecPadCloseConnection();
		}

		/// <summary>
		/// checks whether the connection to the signature pad is open or not
		/// </summary>
		/// <returns>true, if the connection is open, false otherwise</returns>
		public bool SignotecPadConnectionIsOpen()
		{
			// The cast throws InvalidCastException if a different implementation was set after
			// construction.
			return ((SignotecDeviceImplementation)DeviceImplementation).SignotecPadConnectionIsOpen();
		}
	}
}
