/*
 * Serializable width and height as doubles. They convert to SizeD, or to a whole-pixel
 * System.Drawing.Size.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using quateza.Sdk.Utilities.Types;

namespace quateza.DeviceService.DataTypes.Types
{
	[DataContract]
	public sealed class Size_v1
	{
		public Size_v1() { }

		[DataMember]
		public Double Width;
		[DataMember]
		public Double Height;



		public SizeD ToSizeD() =>
			new SizeD(Width, Height);

		/// <summary>
		/// Truncates each value and clamps it to at least 1. For example, 0.6 by 10.9 becomes 1 by
		/// 10.
		/// </summary>
		public System.Drawing.Size ToDrawingSize()
			=> new System.Drawing.Size(Math.Max(1, (Int32)Width), Math.Max(1, (Int32)Height));
	}
}
