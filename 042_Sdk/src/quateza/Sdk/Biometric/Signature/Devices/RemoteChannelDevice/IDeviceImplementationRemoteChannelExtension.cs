namespace quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice
{
	/// <summary>
	/// The delegate carries only the event name, so any data tied to a client event has to be
	/// fetched separately.
	/// </summary>
	public delegate void ClientEventTriggeredEventHandler(string eventName);

	public interface IDeviceImplementationRemoteChannelExtension
	{
		/// <summary>
		/// Set and prepare the informationImageIdentifier to use before
		///  PerformShowInformation.
		/// 
		/// </summary>
		void SetInformationImageIdentifierToUseBeforePerformShowInformation(string informationImageIdentifier);

		event ClientEventTriggeredEventHandler ClientEventTriggered;

		/// <summary>
		/// Sets the client configuration.
		/// </summary>
		/// <param name="clientConfigurationXml"> The client configuration, defined as XML format.</param>
		void SetClientConfiguration(string clientConfigurationXml);

		/// <summary>
		/// Sets the client encryption certificate.
		/// Connect the device implementation to the client encryption certificate.
		/// </summary>
		void SetClientEncryptionCertificate();

		/// <summary>
		/// Defines if the device is completely ready for use i.e. server and client have established a connection.
		/// </summary>
		bool IsDeviceConnected();

		/// <summary>
		/// Closes only the signature form shown on the client side.
		/// </summary>
		void CloseClientSignatureForm();

		/// <summary>
		/// Each rectangle is one screen area of the client device.
		/// </summary>
		System.Drawing.Rectangle[] GetScreenRectangles();

	}
} // namespace
