using System;
using System.Drawing;

using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
	/// <summary>
	/// Represents the physical size of the signature
	/// </summary>
	[Serializable]
	public class SignatureRealSize
	{
		/// <summary>
		/// Gets or sets the metric unit of the size properties.
		/// </summary>
		/// <value>
		/// The metric unit.
		/// </value>
		public MetricUnits MetricUnit { get; set; }
		/// <summary>
		/// Gets or sets the position of the signature (starting from left bottom).
		/// </summary>
		/// <value>
		/// The physical position.
		/// </value>
		public PointF PhysicalPosition { get; set; }

		/// <summary>
		/// Gets or sets the physical size of the signature.
		/// </summary>
		/// <value>
		/// The physical size.
		/// </value>
		public SizeF PhysicalSize { get; set; }
		/// <summary>
		/// Gets or sets the size of the complete device physical.
		/// </summary>
		/// <value>
		/// The size of the device physical.
		/// </value>
		public SizeF DevicePhysicalSize { get; set; }
	}
}
