/*
 * Hidden host window for the tray icon and for device-change notifications. The constructor builds
 * the icon and its four-item menu, then registers for notifications against the window handle.
 * WndProc turns device arrivals and completed removals into DeviceEvents calls. HideWindow and
 * ShowAt move, resize and fade the window instead of using Visible, and record the state in a
 * flag.
 */
using log4net;
using System.Windows.Forms;
using System;
using System.Drawing;

internal abstract class TrayHostForm : Form
{
    /// <summary>
    /// Multicast delegate, changed only through the compare-and-swap loops below and invoked by the
    /// Force refresh menu item.
    /// </summary>
    private EventHandler ClickHandler;
    private readonly NotifyIcon NotifyIcon;
    private readonly SettingsForm _SettingsForm;
    private bool _IsHidden;
    private System.ComponentModel.IContainer components;

    private static readonly ILog L = LogManager.GetLogger(StringResolver.Resolve(-135345473));

    protected TrayHostForm()
    {
        InitializeComponent();
        this.Icon = AppSettings.AppIcon;
        // One settings form is created up front and reused by every About click.
        this._SettingsForm = new SettingsForm();
        this.Text = StringResolver.Resolve(-135345142);

        this.NotifyIcon = new System.Windows.Forms.NotifyIcon()
        {
            Icon = AppSettings.SecondaryIcon,
            Visible = true,
            ContextMenuStrip = null,
            Text = AppSettings.ProductTitle + System.Environment.NewLine + StringResolver.Resolve(-135344642) + AppSettings.AssemblyVersion,
        };

        // Create Menu
        ToolStripMenuItem MItem_ForceRefresh = new ToolStripMenuItem(AppSettings.Translate(StringResolver.Resolve(-135344650), StringResolver.Resolve(-135344695), Array.Empty<object>()));
        MItem_ForceRefresh.Click += new System.EventHandler(this.ForceRefreshMenuItemOnClick);

        ToolStripMenuItem MItem_AppData = new ToolStripMenuItem(AppSettings.Translate(StringResolver.Resolve(-135344650), StringResolver.Resolve(-135344677), Array.Empty<object>()));
        MItem_AppData.Click += (o, e) =>
        {
            try
            {
                string path = AppSettings.GetLogFilePath();
                L.Info(StringResolver.Resolve(-135345077) + path + StringResolver.Resolve(-135337146));
                System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                L.Error(StringResolver.Resolve(-135345067), ex);
            }
        };

        ToolStripMenuItem MItem_AboutMenu = new ToolStripMenuItem(AppSettings.Translate(StringResolver.Resolve(-135344650), StringResolver.Resolve(-135344723), Array.Empty<object>()));
        MItem_AboutMenu.Click += (o, e) =>
        {
            try
            {
                // A form shown with ShowDialog is not disposed when closed, so the same instance
                // can be shown again.
                _SettingsForm.ShowDialog(this);
            }
            catch (Exception ex)
            {
                L.Error(StringResolver.Resolve(-135344773), ex);
            }
        };

        ToolStripMenuItem MItem_Exit = new ToolStripMenuItem(AppSettings.Translate(StringResolver.Resolve(-135344650), StringResolver.Resolve(-135344735), Array.Empty<object>()));
        MItem_Exit.Click += (o, e) =>
        {
            try
            {
                // Disposing the icon before exiting removes it from the notification area at once.
                this.NotifyIcon.Dispose();
                Application.Exit();
            }
            catch (Exception ex)
            {
                L.Error(StringResolver.Resolve(-135344814), ex);
            }
        };

        NotifyIcon.ContextMenuStrip = new ContextMenuStrip();
        NotifyIcon.ContextMenuStrip.Items.AddRange(new ToolStripItem[] { MItem_AboutMenu, MItem_ForceRefresh, MItem_AppData, MItem_Exit });

        this.SetHidden(false);

        // Reading Handle forces the window handle to exist here in the constructor, so the
        // registration has a window to deliver messages to.
        DeviceNotifier.RegisterNotifications(this.Handle);
        Closing += (o, e) => { DeviceNotifier.UnregisterNotifications(); };
    }

    /// <summary>
    /// Adds a handler without a lock. CompareExchange stores the combined delegate only if the
    /// field still holds the value read; if another thread changed it meanwhile, the loop retries
    /// with that newer value.
    /// </summary>
    public void AddActivatedHandler(EventHandler action)
    {
        EventHandler tmp = this.ClickHandler;
        EventHandler handler;
        do
        {
            handler = tmp;
            EventHandler newHandler = (EventHandler)System.Delegate.Combine(handler, action);
            tmp = System.Threading.Interlocked.CompareExchange(ref this.ClickHandler, newHandler, handler);
        }
        while (tmp != handler);
    }

    public void RemoveActivatedHandler(EventHandler action)
    {
        EventHandler tmp = this.ClickHandler;
        EventHandler handler;
        do
        {
            handler = tmp;
            // Delegate.Remove returns the list unchanged when the handler is absent, and returns
            // null when the last handler is removed.
            EventHandler newHandler = (EventHandler)System.Delegate.Remove(handler, action);
            tmp = System.Threading.Interlocked.CompareExchange(ref this.ClickHandler, newHandler, handler);
        }
        while (tmp != handler);
    }

    public bool IsHidden()
    {
        return this._IsHidden;
    }

    private void SetHidden(bool value)
    {
        this._IsHidden = value;
    }

    protected override void WndProc(ref Message m)
    {
        const int WM_DEVICECHANGE = 0x0219;
        const int DBT_DEVICEARRIVAL = 0x8000;
        const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        if (m.Msg == WM_DEVICECHANGE)
        {
            L.Debug(string.Format(StringResolver.Resolve(-135344716), m));
            // Only arrival (false) and completed removal (true) raise an event; every other
            // device-change code is ignored.
            switch ((int)m.WParam)
            {
                case DBT_DEVICEARRIVAL:
                    DeviceEvents.RaiseDeviceChanged(false);
                    break;
                case DBT_DEVICEREMOVECOMPLETE:
                    DeviceEvents.RaiseDeviceChanged(true);
                    break;
                default:
                    break;
            }
        }

        base.WndProc(ref m);
    }

    protected override CreateParams CreateParams
    {
        get
        {
            var cp = base.CreateParams;
            // A tool window is left out of the taskbar and the Alt+Tab switcher.
            cp.ExStyle |= 0x00000080; // WS_EX_TOOLWINDOW
            return cp;
        }
    }

    public void HideTrayIcon()
    {
        if (NotifyIcon != null)
        {
            NotifyIcon.Visible = false;
        }
    }

    public void HideWindow()
    {
        try
        {
            // The window stays open and keeps receiving messages, but it shrinks to one pixel and
            // becomes almost fully transparent. The finally block marks it hidden even if a setter
            // throws.
            this.TopMost = false;
            Location = new Point(1, 1);
            Size = new Size(1, 1);
            Opacity = 0.01;
        }
        finally
        {
            SetHidden(true);
        }
    }

    public void ShowAt(
        Rectangle rect, Color color)
    {
        try
        {
            this.TopMost = true;
            Location = rect.Location;
            Size = rect.Size;
            // Forms reject semi-transparent back colours, so alpha is stripped here and applied as
            // Opacity: alpha 128 gives 128/255, about 0.50.
            BackColor = Color.FromArgb(0xFF, color.R, color.G, color.B);
            Opacity = color.A / 255.0;
        }
        finally
        {
            SetHidden(false);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        DeviceNotifier.UnregisterNotifications();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Borderless with no taskbar button, and a manual start position so the Location set by ShowAt
    /// and HideWindow is used.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(284, 261);
        this.ControlBox = false;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringResolver.Resolve(-135345473);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.ResumeLayout(false);
    }

    private void ForceRefreshMenuItemOnClick(object sender, System.EventArgs e)
    {
        try
        {
            // With no subscribers the null check skips the call. An exception from one subscriber
            // is logged and stops the rest of the list.
            this.ClickHandler?.Invoke(this, System.EventArgs.Empty);
        }
        catch (Exception ex)
        {
            L.Error(StringResolver.Resolve(-135344766), ex);
        }
    }
}
