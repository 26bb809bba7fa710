using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using quateza.DeviceService.DataTypes.Types;
using quateza.Sdk.Utilities;

/// <summary>
/// The screens of this machine as the SDK lists them, and as the hubs hand them to clients.
/// </summary>
internal static class DisplayInfos
{
    public static DisplayInfo[] GetDisplayInfos()
    {
        return DisplayInfo.AllScreens;
    }

    public static string DisplayInfosToString(IEnumerable<DisplayInfo> displayInfos)
    {
        return string.Join(Environment.NewLine, displayInfos.Select(displayInfo => displayInfo.ToString()));
    }

    public static Screen_v1 ToScreen(DisplayInfo displayInfo)
    {
        return new Screen_v1
        {
            Name = displayInfo.Name,
            Primary = displayInfo.Primary,
            Bounds = new Rectangle_v1
            {
                LocationFromUpperLeft = new Point_v1 { X = displayInfo.Bounds.X, Y = displayInfo.Bounds.Y },
                Size = new Size_v1 { Width = displayInfo.Bounds.Width, Height = displayInfo.Bounds.Height }
            }
        };
    }

    /// <summary>
    /// The displays read afresh, for choosing the screen a sign form goes to.
    /// </summary>
    public static ScreenDisplayInformation GetScreenDisplayInformation()
    {
        DisplayInfo.ResetCache();
        return new ScreenDisplayInformation(DisplayInfo.AllScreens);
    }

    /// <summary>
    /// The working area of the primary screen, or null without a screen.
    /// </summary>
    public static Rectangle? GetWorkingArea()
    {
        return Screen.PrimaryScreen?.WorkingArea;
    }
}

internal sealed class ScreenDisplayInformation : List<DisplayInfo>
{
    public ScreenDisplayInformation(IEnumerable<DisplayInfo> displays) : base(displays)
    {
    }

    public string ToLogString()
    {
        return DisplayInfos.DisplayInfosToString(this);
    }

    /// <summary>
    /// The sign screens are told apart by their diagonal: 9.0 inches for Ovilium, 8.1 for StepOver.
    /// </summary>
    public DisplayInfo GetOviliumSignScreenDevice()
    {
        return FindByDiagonal(9.0);
    }

    public DisplayInfo GetStepOverSignScreenDevice()
    {
        return FindByDiagonal(8.1);
    }

    private DisplayInfo FindByDiagonal(double inches)
    {
        return this.FirstOrDefault(display => display.MonitorInfo != null && Math.Abs(display.MonitorInfo.ScreenDiagonalInInches - inches) < 0.25);
    }
}
