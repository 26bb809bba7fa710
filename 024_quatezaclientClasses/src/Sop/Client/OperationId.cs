namespace quateza.client.Classes.Sop.Client
{
	/// <summary>
	/// Operations a signature session peer asks for over the pipe. No source names their texts, so
	/// each operation is sent as its own name.
	/// </summary>
	public static class OperationId
	{
		public const string SIGNOFFLINE_KEEP_ALIVE = "SIGNOFFLINE_KEEP_ALIVE";
		public const string INITIALIZE = "INITIALIZE";
		public const string RELEASE = "RELEASE";
		public const string CONSENT_DIALOG = "CONSENT_DIALOG";
		public const string MSPOS_DIALOG = "MSPOS_DIALOG";
	}
}
