/*
 * Pad-specific calls that open, close and query the state of the pad connection.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice
{
    public interface IDeviceImplementationSignotecExtension
    {
        void SignotecPadOpenConnection();

        void SignotecPadCloseConnection();

        bool SignotecPadConnectionIsOpen();
    }
}
