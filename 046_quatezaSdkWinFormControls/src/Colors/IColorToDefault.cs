/*
 * Declares a single operation that returns an object's colours to their defaults.
 */
namespace quateza.Sdk.WinFormControls.Colors
{
    public interface IColorToDefault
    {
        #region public methods

        void ResetColorToDefault();

        #endregion public methods
    }
}
