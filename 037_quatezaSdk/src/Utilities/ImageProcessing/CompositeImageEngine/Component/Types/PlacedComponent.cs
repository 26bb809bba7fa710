/*
 * Pairs a graphic component with the rectangle it occupies inside a parent, where SizeType says
 * whether that rectangle is in points or in percent of the parent's area.
 * BackgroundComponentRenderer reads these entries from its Childs to place and render each child.
 */
using System;
using System.Drawing;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types
{
	public class PlacedComponent : ICloneable
	{
		public AbstractSealGraphicComponent Component { get; set; }

		public RectangleF AreaInPercentOrPoints { get; set; }

		public PlacedComponentSizeType SizeType { get; set; }

		public object Clone()
		{
			var clone = new PlacedComponent();
			clone.SizeType = SizeType;
			clone.AreaInPercentOrPoints = AreaInPercentOrPoints;
			// The component is cloned through its own Clone, so the copy does not share it with
			// the original; a null component stays null.
			clone.Component = Component == null ? null : (AbstractSealGraphicComponent)Component.Clone();
			return clone;
		}

		public static PlacedComponent CreateAbsolute(RectangleF points, AbstractSealGraphicComponent component)
		{
			return Create(points, PlacedComponentSizeType.Absolute, component);
		}

		public static PlacedComponent CreatePercent(RectangleF percent, AbstractSealGraphicComponent component)
		{
			return Create(percent, PlacedComponentSizeType.Percent, component);
		}

		/// <summary>
		/// Both CreateAbsolute and CreatePercent funnel through here, so the three factories differ
		/// only in the size type they pass.
		/// </summary>
		public static PlacedComponent Create(RectangleF size, PlacedComponentSizeType sizeType, AbstractSealGraphicComponent component)
		{
			var layoutItem = new PlacedComponent();
			layoutItem.AreaInPercentOrPoints = size;
			layoutItem.SizeType = sizeType;
			layoutItem.Component = component;
			return layoutItem;
		}
	}
}
