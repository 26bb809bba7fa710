using System.Drawing;

namespace quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice
{
    /// <summary>
    /// Handlers get only the event name as a string, so events are told apart by name.
    /// </summary>
    public delegate void ClientEventTriggeredEventHandler(string eventName);

    public interface IDeviceImplementationRemoteChannelExtension
    {
        /// <summary>
        /// If set the signing UI will display the available information instead of the default UI.
        /// To revert to the default information UI set this attribute to null.
        /// </summary>
        void SetInformationImageIdentifierToUseBeforePerformShowInformation(string informationImageIdentifier);

        event ClientEventTriggeredEventHandler ClientEventTriggered;

        void SetClientConfiguration(string clientConfigurationXml);

        void SetClientEncryptionCertificate();

        bool IsDeviceConnected();

        void CloseClientSignatureForm();

        Rectangle[] GetScreenRectangles();
    }
}
