namespace quatevio.Sdk.Log4Net
{
	public enum TelemetryType
	{
		Information
	}
}
