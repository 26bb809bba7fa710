using System.Drawing;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component
{
	/// <summary>
	/// A graphic component that shows an image.
	/// </summary>
	public class ImageComponent : AbstractSealGraphicComponent
	{

		/// <summary>
		/// Gets or sets the image.
		/// </summary>
		public Image Image { get; set; }


		/// <summary>
		/// Gets or sets the the image scaling mode for this <see cref="ImageComponent"/>.
		/// </summary>
		public Scaling ImageScaling { get; set; }


		#region Renderer
		/// <summary>
		/// Gets the renderer instance.
		/// </summary>
		/// <param name="dpi">The dpi.</param>
		/// <param name="graphics">The graphics.</param>
		/// <returns>The  AbstractSealGraphicComponentRenderer instance.</returns>
		public override AbstractSealGraphicComponentRenderer GetRenderer(int dpi, Graphics graphics)
		{
			return new ImageComponentRenderer(dpi, graphics);
		}
		#endregion Renderer


		#region Clone
		/// <summary>
		/// Clones the current instance.
		/// </summary>
		/// <returns>returns a clone of the current instance.</returns>
		public override object Clone()
		{
			// The bitmap is copied so the clone and the original never share one Image, and
			// disposing one does not break the other. Other properties are plain values or enums
			// copied as they stand.
			return new ImageComponent
			{
				HAlign = this.HAlign,
				Image = this.Image== null ? null : new Bitmap(this.Image),
				ImageScaling = this.ImageScaling,
				RightToLeft = this.RightToLeft,
				VAlign = this.VAlign,
			};
		}
		#endregion Clone
	}
}
