using System;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types
{
    /// <summary>
    /// Type of a cell dimension size.
    /// </summary>
    public enum CellDimensionSizeType
    {
        /// <summary>
        /// Size is absolutely stated, so we will take this size for the cell.
        /// </summary>
        /// <remarks>
        /// Example: Size = 60 => Width = 60 pixel
        /// </remarks>
        Absolute,
        /// <summary>
        /// Size is calculated automatically, auto adjusted to the content size.
        /// </summary>
        Auto,
        /// <summary>
        /// Size is percentual to the remaining area...
        /// </summary>
        /// <remarks>
        /// Is calculated after all absolute and auto sized cell are processed.
        /// Should not be 100 for a single remaining size cell.
        /// Example: Size = 30 => Width = 30% of remaining size
        /// </remarks>
        RemainingPercent,
    }
}
