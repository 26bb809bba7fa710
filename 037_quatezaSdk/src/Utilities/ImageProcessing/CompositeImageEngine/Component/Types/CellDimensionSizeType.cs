/*
 * Three named size types for a cell dimension: Absolute, Auto and RemainingPercent.
 */
namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types
{
    public enum CellDimensionSizeType
    {
        Absolute,

        Auto,

        RemainingPercent
    }
}
