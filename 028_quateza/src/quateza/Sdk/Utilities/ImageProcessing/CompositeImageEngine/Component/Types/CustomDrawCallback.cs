using System.Drawing;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types
{
    /// <summary>
    /// Defines the callback that is used to apply components that are drawn through c#
    /// </summary>
    /// <param name="graphics"> the Graphics object the contents can be applied to</param>
    /// <param name="areaInPixels">size of the drawing area</param>
    /// <param name="dpi"> The desired dpi</param>
    /// <param name="customDrawComponent">the component with the user defined args</param>
    public delegate void CustomDrawCallback(Graphics graphics, RectangleF areaInPixels, int dpi, CustomDrawComponent customDrawComponent);
}
