namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types
{
    /// <summary>
    /// Indicates the way an object that is required to be scaled must be scaled
    /// </summary>
    public enum Scaling
    {
        /// <summary>
        /// No scaling must be applied
        /// </summary>
        None,

        /// <summary>
        /// Scale the object by keeping the aspect ratio but may be smaller in either width or
        /// height than the assigned size
        /// </summary>
        Zoom,

        /// <summary>
        /// Scale the object by only taking care of each direction individually (vertical, horizontal).
        /// The object may change its aspect ratio
        /// </summary>
        Stretch
    }
}
