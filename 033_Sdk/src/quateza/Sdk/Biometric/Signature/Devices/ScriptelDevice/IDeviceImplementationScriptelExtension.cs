/*
 * Pad-specific calls that open and close the device connection explicitly.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice
{
	public interface IDeviceImplementationScriptelExtension
	{
		void ScriptelPadOpenConnection();

		void ScriptelPadCloseConnection();
	}
}
