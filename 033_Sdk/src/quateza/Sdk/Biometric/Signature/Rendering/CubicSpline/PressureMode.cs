namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline
{
	/// <summary>
	///     defines how the recorded pressure data should be used during rendering
	/// </summary>
	public enum PressureMode
	{
		/// <summary>
		/// Pressure is ignored and the brush width stays fixed.
		/// </summary>
		None = 0x00,

		/// <summary>
		///     normalizes the brush width on a max pressure value which the pad is able to detect
		/// </summary>
		DeviceMaxPressure = 0x01,

		/// <summary>
		///     normalizes the brush width on the biggest recorded pressure value within the signature
		/// </summary>
		SignatureMaxPressure = 0x02,
		Simulate = 0x03
	}
}
