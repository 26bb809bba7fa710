namespace quateza.client.Classes.DeviceHandling
{
	/// <summary>
	/// Where the result of a biometric check is answered: retry/cancel on the tablet or in the
	/// client. Read from the tablet configuration by name.
	/// </summary>
	public enum BioAuthConfirmEnum
	{
		retryCancelOnTablet,
		inClient
	}
}
