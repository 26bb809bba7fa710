namespace quateza.Sdk.Biometric.Signature.Types
{
	/// <summary>
	/// Describes how SetPositionRect relates to the signature field.
	/// </summary>
	public enum SigPositioningType
	{
		/// <summary>
		///     SetPositionRect Info in Datarule overriding the location in documens hints
		/// </summary>
		onPage = 0,

		/// <summary>
		///     SetPositionRect defines the whole new position of field
		/// </summary>
		withinField = 1,

		/// <summary>
		///     is shifted over the ref position
		/// </summary>
		intersectsWithField = 2
	}
}
