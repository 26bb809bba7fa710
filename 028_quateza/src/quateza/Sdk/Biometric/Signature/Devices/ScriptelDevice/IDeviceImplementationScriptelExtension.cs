/*
 * Opens and closes the direct connection to a Scriptel pad.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice
{
    public interface IDeviceImplementationScriptelExtension
    {
        void ScriptelPadOpenConnection();

        void ScriptelPadCloseConnection();
    }
}
