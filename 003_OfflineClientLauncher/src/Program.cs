/*
 * Entry point: sets up startup logging, then runs the Windows Forms ActionForm with the
 * command-line arguments until it closes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

internal static class Program
{
    /// <summary>
    ///     The main entry point for the application.
    /// </summary>
    [STAThread]
    private static void Main(string[] args)
    {
        // A failure in logging setup is written to Trace and does not stop startup.
        try { StartupLogger.Initialize(ResourceStrings.Get(-703110485)); }
        catch (Exception ex) { Trace.WriteLine(ResourceStrings.Get(-703110590) + ex); }

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new OfflineClientLauncher.ActionForm(args));
    }
}
