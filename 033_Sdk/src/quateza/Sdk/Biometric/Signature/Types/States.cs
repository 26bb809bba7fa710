namespace quateza.Sdk.Biometric.Signature.Types
{
	/// <summary>
	///     _INTERNAL_
	///     The states of for a pad
	/// </summary>
	public enum States : int
	{
		/// <summary>
		/// Idle (0) is the default value of a field of this type.
		/// </summary>
		Idle = 0,
		PerformingSigning = 1,
		PerformingConfirmation = 2,
		Busy = 3,
		Disconnected = 4,
		ClickableAreaActive = 5
	}
}
