namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline
{
	/// <summary>
	///     _INTERNAL_
	///     defines how often points will be interpolated between two measuring points captured by the device
	///     note: this value has been determined during massive test series and provides normally good quality values regarding
	///     on information content and smoothness of the resulting image
	/// </summary>
	public enum RenderQuality
	{
		/// <summary>
		/// The value is the number of points interpolated between two captured points, so a larger
		/// value gives a smoother line and more work; VeryHigh adds 30 points per segment.
		/// </summary>
		VeryLow = 10,

		Low = 15,

		Average = 20,

		High = 25,

		VeryHigh = 30,
		UltraHigh = 35
	}
}
