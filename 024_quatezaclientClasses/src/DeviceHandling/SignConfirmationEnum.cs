namespace quateza.client.Classes.DeviceHandling
{
	/// <summary>
	/// How a signature on the pad is finished: by a confirm click or after a time without input.
	/// Read from the tablet configuration by name.
	/// </summary>
	public enum SignConfirmationEnum
	{
		waitForConfirm,
		waitForTimeout
	}
}
