using System;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types
{
    /// <summary>
    /// Type of a placed component native size.
    /// </summary>
    public enum PlacedComponentSizeType
    {
        /// <summary>
        /// Size is absolutely stated, so we will take this size for the placed component.
        /// </summary>
        /// <remarks>
        /// Example: Size = 60 => Width = 60 pixel
        /// </remarks>
        Absolute,

        /// <summary>
        /// Size is percentual to the cell size for the best fit..
        /// </summary>
        /// <remarks>
        /// Example: Size = 30 => Width = 30% of available cell size
        /// </remarks>
        Percent,
    }
}
