namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types
{
    /// <summary>
    /// Defines how rescaling for the childcomponent is handled.
    /// </summary>
    public enum Scaling
    {
        /// <summary>
        /// do not change the contents scaling.
        /// </summary>
        None,
        /// <summary>
        /// zoom the contents to a scale with an correct image aspect ratio that fits in the available cell.
        /// </summary>
        Zoom,
        /// <summary>
        /// stretch the contents to the desired cell size. This can lead to a distorted contents aspect ratio.
        /// </summary>
        Stretch        
    }
}
