using System;
using System.Runtime.InteropServices;

/// <summary>
/// The user32 calls that register the tray window for device-change messages.
/// </summary>
internal static class User32
{
    [DllImport("user32.dll", SetLastError = true)]
    public static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool UnregisterDeviceNotification(IntPtr handle);
}
