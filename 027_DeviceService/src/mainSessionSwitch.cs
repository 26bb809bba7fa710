using Microsoft.Win32;

internal static partial class Program
{
    private static void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
    {
        _logger.InfoFormat("Session switch: {0}", e.Reason);
    }
}
