using System;
using System.Drawing;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component
{
	/// <summary>
	/// A graphic component whose content is drawn by a callback.
	/// </summary>
	public class CustomDrawComponent : AbstractSealGraphicComponent
	{

		#region Properties
		/// <summary>
		/// Gets or sets the content scaling.
		/// </summary>
		public Scaling ContentScaling { get; set; }

		/// <summary>
		/// Gets or sets the prefered size of what the call back 
		/// draws expressed in points
		/// </summary>
		public SizeF PreferedSizeInPoints { get; set; }
		#endregion Properties


		#region CustomDraw EventHandler
		/// <summary>
		/// Occurs when rendering.
		/// </summary>
		public event CustomDrawCallback CustomDraw;

		/// <summary>
		/// This is used only by <see cref="CustomDrawComponentRenderer"/>
		/// </summary>
		/// <param name="g"></param>
		/// <param name="r">rectangle in onscreen coordinates</param>
		/// <param name="dpi"></param>
		internal void RaiseCustomDraw(Graphics g, RectangleF r, int dpi)
		{
			// Copying the event to a local first means a handler that unsubscribes between the
			// null check and the call cannot make the invocation throw.
			var handler = CustomDraw;
			// With no subscriber the component draws nothing, and this is not treated as an error.
			if (handler == null)
				return;

			handler(g, r, dpi, this);
		}
		#endregion CustomDraw


		#region Clone
		/// <summary>
		/// Clones the current instance.
		/// </summary>
		/// <returns>returns a clone of the current instance.</returns>
		public override object Clone()
		{
			// Handlers attached to CustomDraw are not carried over, so the clone draws nothing
			// until a callback is subscribed again.
			return new CustomDrawComponent()
			{
				ContentScaling = this.ContentScaling,
				HAlign = this.HAlign,
				PreferedSizeInPoints = this.PreferedSizeInPoints,
				RightToLeft = this.RightToLeft,
				VAlign = this.VAlign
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
			return new CustomDrawComponentRenderer(dpi, graphics);
		}
		#endregion Renderer
	}
}
