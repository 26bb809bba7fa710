/*
 * Lists fourteen named colour keys; as a C# enum with no explicit values, they take the numbers 0
 * to 13 in the order declared.
 */
namespace quateza.Sdk.WinFormControls.Colors
{
    public enum QuatezaColors
    {
        dark_violett,
        button_light,
        button_dark,
        light_gray,
        dirty_white,
        greentitle_dark,
        greentitle_light,
        border_grey,
        mid_violett,
        light_violett,
        button_light_s2,
        button_dark_s2,
        button_border_s2,
        orange
    }
}
