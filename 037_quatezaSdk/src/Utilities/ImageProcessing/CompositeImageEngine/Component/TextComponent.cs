using System;
using System.Drawing;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component
{

	/// <summary>
	/// A graphic component that shows text.
	/// </summary>
	public class TextComponent : AbstractSealGraphicComponent
	{

		#region Properties
		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		public String Text { get; set; }

		/// <summary>
		/// Gets or sets the font.
		/// </summary>
		public System.Drawing.Font Font { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is multi line.
		/// </summary>
		public bool MultiLine { get; set; }

		/// <summary>
		/// Gets or sets the text color.
		/// </summary>
		public Color Color { get; set; }
		#endregion Properties


		#region Renderer
		/// <summary>
		/// Gets the renderer instance.
		/// </summary>
		/// <param name="dpi">The dpi.</param>
		/// <param name="graphics">The graphics.</param>
		/// <returns>The  AbstractSealGraphicComponentRenderer instance.</returns>
		public override AbstractSealGraphicComponentRenderer GetRenderer(int dpi, Graphics graphics)
		{
			return new TextComponentRenderer(dpi, graphics);
		}
		#endregion Renderer


		#region Clone
		/// <summary>
		/// Clones the current instance.
		/// </summary>
		/// <returns>returns a clone of the current instance.</returns>
		public override object Clone()
		{
			// Font is shared by reference rather than copied, so disposing it through one
			// component affects the clone as well. Text is an immutable string, so sharing it is
			// harmless.
			return new TextComponent
			{
				Color = this.Color,
				Font=this.Font,
				HAlign = this.HAlign,
				VAlign = this.VAlign,
				MultiLine = this.MultiLine,
				RightToLeft = this.RightToLeft,
				Text = this.Text,
			};
		}
		#endregion Clone
	}
}
