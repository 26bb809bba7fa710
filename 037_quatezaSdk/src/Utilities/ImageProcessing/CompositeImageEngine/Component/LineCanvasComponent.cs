using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer;
using System.Linq;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component
{

	/// <summary>
	/// A graphic component that draws a set of lines.
	/// </summary>
	public class LineCanvasComponent : AbstractSealGraphicComponent
	{

		#region Properties
		/// <summary>
		/// Gets or sets the line thickness in points.
		/// </summary>
		public float LineThicknessInPoints { get; set; }
		/// <summary>
		/// Gets or sets the line color.
		/// </summary>
		public Color LineColor { get; set; }
		/// <summary>
		/// Gets or sets the lines.
		/// </summary>
		public KeyValuePair<PointF, PointF>[] Lines { get; set; }
		/// <summary>
		/// Gets or sets the size type of the LineCanvas.
		/// On viewing the LineCanvas as EntireSize might exceed the 
		/// CompositeImageEngineComponent's boundaries while onlying viewing 
		/// the rectangle in which the lines of the LineCanvas are will 
		/// always be contained in the given CompositeImageEngineComponent 
		/// boundaries.
		/// </summary>
		public PlacedComponentSizeType LineSizeType { get; set; }
		#endregion Properties
		
		#region Clone
		/// <summary>
		/// Clones the current instance.
		/// </summary>
		/// <returns>returns a clone of the current instance.</returns>
		public override object Clone()
		{
            // Lines must not be null here, since the foreach would throw. An empty array yields an
            // empty array in the clone.
            var kvpLst = new List<KeyValuePair<PointF, PointF>>();
            // KeyValuePair and PointF are value types, so copying each pair gives the clone its
            // own array that edits to the original's array cannot reach.
            foreach(var kvp in Lines)
                kvpLst.Add(new KeyValuePair<PointF,PointF>(kvp.Key,kvp.Value));
			// LineSizeType chooses between fitting the lines' own bounding rectangle and placing
			// the whole canvas, which may spill past the component's bounds.
			return new LineCanvasComponent()
			{
                HAlign = this.HAlign,
                LineColor = this.LineColor,
                Lines = kvpLst.ToArray(),
                LineThicknessInPoints = this.LineThicknessInPoints,
                RightToLeft = this.RightToLeft,
                VAlign = this.VAlign,
				LineSizeType = this.LineSizeType,
			};
		}
		#endregion Clone


		#region Renderer
		/// <summary>
		/// Gets the renderer instance.
		/// </summary>
		/// <param name="dpi">The dpi.</param>
		/// <param name="graphics">The graphics.</param>
		/// <returns>The  AbstractSealGraphicComponentRenderer instance.</returns>
		public override AbstractSealGraphicComponentRenderer GetRenderer(int dpi, Graphics graphics)
		{
			return new LineCanvasComponentRenderer(dpi, graphics);
		}
		#endregion Renderer
	}
}
