/*
 * Opens, closes and checks the direct connection to an EnSign signing pad.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
    public interface IDeviceImplementationEnSignExtension
    {
        void EnSignPadOpenConnection();
        void EnSignPadCloseConnection();
        bool EnSignPadConnectionIsOpen();
    }
}
