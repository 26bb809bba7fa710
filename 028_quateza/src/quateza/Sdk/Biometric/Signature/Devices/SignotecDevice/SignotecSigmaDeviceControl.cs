namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice
{
	/// <summary>
	/// This class provides an interface for a SignotecSigma device.
	/// 
	/// Requirements:
	///  JhSigLib 4.31.26
	/// 
	/// Necessary link libraries (application space):
	///  SigPlus.NET.dll
	///  JhSigLib4b.DLL
	///  JHLogWriter.dll
	///  
	/// Supported devices:
	///  Sigma
	/// </summary>
	public class SignotecSigmaDeviceControl : DeviceControl, IDeviceImplementationSignotecExtension
	{
		/// <summary>
		/// see <see cref="DeviceControl.DeviceControl(bool)"/> for details
		/// </summary>
		public SignotecSigmaDeviceControl(bool capturesBiometricData, bool useSignotecEncryption) : base(capturesBiometricData)
		{
			// Sigma controls must pass SignotecDeviceType.Sigma, because the encryption firmware
			// check uses a lower minimum for Sigma than for Omega. The pad methods below cast
			// DeviceImplementation back to SignotecDeviceImplementation and depend on this
			// assignment.
			SetImplementation(new SignotecDeviceImplementation(SignotecDeviceType.Sigma, this, useSignotecEncryption));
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
			// The cast fails with InvalidCastException if another implementation replaced the one
			// set in the constructor.
			return ((SignotecDeviceImplementation)DeviceImplementation).SignotecPadConnectionIsOpen();
		}
	}
}
