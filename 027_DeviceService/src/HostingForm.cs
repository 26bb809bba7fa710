/*
 * Tray form that, once shown, starts two OWIN web hosts on the given URLs, both serving the same
 * SignalR startup. If either host fails to start, the error is logged, any host already running is
 * stopped, and the form closes with DialogResult.Abort. Closing or disposing the form also stops
 * both hosts.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using log4net;
using Microsoft.Owin.Hosting;

internal sealed class HostingForm : TrayHostForm
{
    private readonly string _primaryUrl;
    private readonly string _secondaryUrl;
    private IDisposable _primaryHost;
    private IDisposable _secondaryHost;

    public HostingForm(string primaryUrl, string secondaryUrl)
    {
        _primaryUrl = primaryUrl;
        _secondaryUrl = secondaryUrl;
    }

    private static readonly ILog _log = LogManager.GetLogger(StringResolver.Resolve(-135333892));

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);

        try
        {
            _primaryHost = WebApp.Start<quateza.DeviceService.SignalR.Startup>(_primaryUrl);
        }
        catch (Exception exc)
        {
            _log.Error(StringResolver.Resolve(-135333945) + _primaryUrl + StringResolver.Resolve(-135337146), exc);
            // The primary host is stopped here only when it started. StopHosts skips null fields.
            StopHosts();
            DialogResult = DialogResult.Abort;
            Close();
            return;
        }

        try
        {
            _secondaryHost = WebApp.Start<quateza.DeviceService.SignalR.Startup>(_secondaryUrl);
        }
        catch (Exception exc)
        {
            _log.Error(StringResolver.Resolve(-135333945) + _secondaryUrl + StringResolver.Resolve(-135337146), exc);
            StopHosts();
            DialogResult = DialogResult.Abort;
            Close();
        }
    }

    /// <summary>
    /// Errors from disposing a host are logged and swallowed, so a failure on the first host still
    /// lets the second one be disposed.
    /// </summary>
    private void DisposeHost(IDisposable host)
    {
        if (host == null)
        {
            return;
        }

        try
        {
            host.Dispose();
        }
        catch (Exception exc)
        {
            _log.Error(StringResolver.Resolve(-135333955), exc);
        }
    }

    /// <summary>
    /// Nulling the fields after disposal makes repeated calls from OnShown, OnClosing and Dispose
    /// harmless.
    /// </summary>
    public void StopHosts()
    {
        DisposeHost(_primaryHost);
        DisposeHost(_secondaryHost);
        _primaryHost = null;
        _secondaryHost = null;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        StopHosts();
        base.OnClosing(e);
    }

    protected override void Dispose(bool disposing)
    {
        StopHosts();
        base.Dispose(disposing);
    }
}
