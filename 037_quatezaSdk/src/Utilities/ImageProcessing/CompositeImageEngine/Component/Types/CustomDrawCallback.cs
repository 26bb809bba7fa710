using System.Drawing;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types
{
    /// <summary>
    /// Delegate method called by the CustomDrawComponent to draw its content
    /// </summary>
    /// <param name="graphics">Graphics object to draw on</param>
    /// <param name="areaInPixels">Area assigned to the component</param>
    /// <param name="dpi">Resolution the composite image is currently processed in</param>
    /// <param name="customDrawComponent">
    /// Reference to the CustomDrawComponent object which triggers to callback, to be able to access
    /// internal variables and methods
    /// </param>
    // ReSharper disable once InconsistentNaming
    public delegate void CustomDrawCallback(
        Graphics graphics,
        RectangleF areaInPixels,
        int dpi,
        CustomDrawComponent customDrawComponent);
}
