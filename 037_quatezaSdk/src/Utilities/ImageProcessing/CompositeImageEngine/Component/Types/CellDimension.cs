/*
 * Describes one size of a cell: a SizeType picks how SizeInPercentOrPoints is read, as points for
 * Absolute, as a percent for RemainingPercent, and not at all for Auto. The factories pair each
 * type with its value, Clone copies both fields into a new instance, and ToString prints them.
 */
using System;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types
{
	public class CellDimension : ICloneable
	{
		public CellDimensionSizeType SizeType { get; set; }

		public float SizeInPercentOrPoints { get; set; }

		public object Clone()
		{
			var clone = new CellDimension();
			clone.SizeInPercentOrPoints = SizeInPercentOrPoints;
			clone.SizeType = SizeType;
			return clone;
		}

		public static CellDimension CreateAuto()
		{
			// Auto carries no size, so the value is pinned to 0.
			return new CellDimension { SizeInPercentOrPoints = 0, SizeType = CellDimensionSizeType.Auto };
		}

		public static CellDimension CreateAbsolute(float points)
		{
			var dim = new CellDimension();
			dim.SizeInPercentOrPoints = points;
			dim.SizeType = CellDimensionSizeType.Absolute;
			return dim;
		}

		public static CellDimension CreatePercent(float percent)
		{
			var dim = new CellDimension();
			dim.SizeInPercentOrPoints = percent;
			dim.SizeType = CellDimensionSizeType.RemainingPercent;
			return dim;
		}

		public override string ToString()
		{
			// Auto prints a dash instead of its unused value, e.g. "CellDimension[Auto:(-)]"
			// against "CellDimension[Absolute:12]".
			return $"CellDimension[{SizeType}:{(SizeType == CellDimensionSizeType.Auto ? "(-)" : SizeInPercentOrPoints.ToString())}]";
		}
	}
}
