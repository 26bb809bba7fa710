/*
 * Holds two clickable areas that are set independently and can be read one at a time or together
 * as an array.
 */
using Sq = quateza.Sdk.Biometric.Signature;
using Sm = quateza.Sdk.Biometric.Signature.Types;
using log4net;
using System.Windows.Forms;

sealed class ClickableAreaPair
{
    #region member variables
    private Sm.ClickableArea firstArea;
    private Sm.ClickableArea secondArea;
    #endregion

    #region getter & setter

    public Sm.ClickableArea GetFirstArea()
    {
        return firstArea;
    }

    public void SetFirstArea(Sm.ClickableArea value)
    {
        firstArea = value;
    }

    public Sm.ClickableArea GetSecondArea()
    {
        return secondArea;
    }

    public void SetSecondArea(Sm.ClickableArea value)
    {
        secondArea = value;
    }

    #endregion

    #region methods

    /// <summary>
    /// Gets all clickable areas.
    /// </summary>
    /// <returns></returns>
    public Sm.ClickableArea[] GetAreas()
    {
        // The array always has two elements, first area then second. An area that was never set
        // appears as null.
        return new[] { GetFirstArea(), GetSecondArea() };
    }
    #endregion
}
