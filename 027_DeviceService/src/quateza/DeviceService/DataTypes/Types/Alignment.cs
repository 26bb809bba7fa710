/*
 * Horizontal and vertical alignment choices, numbered from 0, with Center as 2 in both.
 */
namespace quateza.DeviceService.DataTypes.Types
{
    public enum HorizontalAlignment_v1
    {
        Left = 0,
        Right = 1,
        Center = 2
    }

    public enum VerticalAlignment_v1
    {
        Top = 0,
        Bottom = 1,
        Center = 2
    }
}
