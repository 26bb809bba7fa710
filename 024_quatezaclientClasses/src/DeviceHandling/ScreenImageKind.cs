namespace quateza.client.Classes.DeviceHandling
{
	/// <summary>
	/// The screens shown on a signature pad with a display.
	/// </summary>
	public enum ScreenImageKind
	{
		defaultImage,
		idleImage,
		signImage,
		signContentImage,
		signConfirmImage,
		signConfirmSkipImage,
		signTimeoutImage,
		noConfirmImage,
		positiveCancelImage,
		retryCancelImage,
		repeatImage,
		thankYouImage
	}
}
