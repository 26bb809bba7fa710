/*
 * Ties the generic DeviceControl to a Delta sign pad by installing a Signotec implementation at
 * construction and sending the Signotec connection calls on to it.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice
{
  public class SignotecDeltaSignPadDeviceControl : DeviceControl, IDeviceImplementationSignotecExtension
  {
    public SignotecDeltaSignPadDeviceControl(bool capturesBiometricData, bool useSignotecEncryption) : base(capturesBiometricData)
    {
      SetImplementation(new SignotecDeviceImplementation(
        SignotecDeviceType.DeltaSignPad,
        this,
        useSignotecEncryption));
    }

    /// <summary>
    /// These casts work only while DeviceImplementation holds the Signotec object set in the
    /// constructor; any other type throws InvalidCastException.
    /// </summary>
    public void SignotecPadOpenConnection()
    {
      ((SignotecDeviceImplementation) DeviceImplementation).SignotecPadOpenConnection();
    }

    public void SignotecPadCloseConnection()
    {
      ((SignotecDeviceImplementation)DeviceImplementation).SignotecPadCloseConnection();
    }

    public bool SignotecPadConnectionIsOpen()
    {
      return ((SignotecDeviceImplementation)DeviceImplementation).SignotecPadConnectionIsOpen();
    }
  }
}
