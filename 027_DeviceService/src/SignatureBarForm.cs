/*
 * Hosts a signature DeviceControl in a borderless topmost form, between optional top and bottom
 * bars of buttons built from bar definitions. ShowForDevice supplies the device that button clicks
 * and Escape act on. A click stops signing, disables every bar button and passes the button's Name
 * to the command handlers. Escape stops signing, hides the main forms and raises the cancel
 * handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using log4net;
using quateza.DeviceService.DataTypes.Types;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Types;

internal sealed class SignatureBarForm : Form
{
    private static readonly ILog Log = LogManager.GetLogger(StringResolver.Resolve(-135344894));

    private CommandHandler commandHandler;
    private EventHandler cancelHandler;
    public delegate void CommandHandler(object sender, string id);

    public enum ButtonState
    {
        Disabled,
        Enabled,
        ByInput
    }

    public bool AllowClose;

    private DeviceControl device;
    private IContainer components;
    private FlowLayoutPanel topBar;
    private Panel signaturePanel;
    private FlowLayoutPanel bottomBar;

    public SignatureBarForm()
    {
        InitializeComponent();
        Icon = AppSettings.AppIcon;
    }

    /// <summary>
    /// Lock-free add: reads the field, builds the combined delegate and stores it only if the field
    /// still holds the value read. If another thread changed the field meanwhile, the loop retries
    /// with the new value, so no handler is lost.
    /// </summary>
    public void AddCommandHandler(CommandHandler handler)
    {
        var current = commandHandler;
        CommandHandler previous;

        do
        {
            previous = current;
            current = Interlocked.CompareExchange(ref commandHandler, (CommandHandler) Delegate.Combine(previous, handler), previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Same compare-and-swap loop as AddCommandHandler, but removing; removing a handler that was
    /// never added leaves the list unchanged.
    /// </summary>
    public void RemoveCommandHandler(CommandHandler handler)
    {
        var current = commandHandler;
        CommandHandler previous;

        do
        {
            previous = current;
            current = Interlocked.CompareExchange(ref commandHandler, (CommandHandler) Delegate.Remove(previous, handler), previous);
        }
        while (current != previous);
    }

    public void AddCancelHandler(EventHandler handler)
    {
        var current = cancelHandler;
        EventHandler previous;

        do
        {
            previous = current;
            current = Interlocked.CompareExchange(ref cancelHandler, (EventHandler) Delegate.Combine(previous, handler), previous);
        }
        while (current != previous);
    }

    public void RemoveCancelHandler(EventHandler handler)
    {
        var current = cancelHandler;
        EventHandler previous;

        do
        {
            previous = current;
            current = Interlocked.CompareExchange(ref cancelHandler, (EventHandler) Delegate.Remove(previous, handler), previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// A null definition or a negative height gives 0, which BuildBar treats as no bar. For
    /// example, Height -5 gives 0 and Height 40 gives 40.
    /// </summary>
    public static int GetBarHeight(SignFormBarDefinition_v1 definition)
    {
        if (definition == null)
        {
            return 0;
        }

        return Math.Max(0, definition.Height);
    }

    protected override void OnShown(EventArgs e)
    {
        DoubleBuffered = true;
        base.OnShown(e);
    }

    /// <summary>
    /// The form takes ownership of both images: those set by the previous call are disposed before
    /// being replaced, so pass fresh bitmaps each time. deviceControl must be non-null, because its
    /// Tag is read first.
    /// </summary>
    public void ShowForDevice(Rectangle bounds, Color backColor, int padding, Color foreColor, Bitmap backgroundImage, DeviceControl deviceControl, Rectangle deviceBounds, Bitmap deviceBackgroundImage, SignFormBarDefinition_v1 topBarDefinition, SignFormBarDefinition_v1 bottomBarDefinition)
    {
        device = deviceControl;
        Tag = device.Tag;
        signaturePanel.BackColor = backColor;
        Bounds = bounds;
        Padding = new Padding(padding);

        BuildBar(device, topBar, topBarDefinition);
        BuildBar(device, bottomBar, bottomBarDefinition);

        signaturePanel.Controls.Clear();

        if (signaturePanel.BackgroundImage != null)
        {
            signaturePanel.BackgroundImage.Dispose();
            signaturePanel.BackgroundImage = null;
        }
        signaturePanel.BackgroundImage = backgroundImage;

        if (device.BackgroundImage != null)
        {
            device.BackgroundImage.Dispose();
            device.BackgroundImage = null;
        }
        device.Bounds = deviceBounds;
        device.BackgroundImage = deviceBackgroundImage;

        // Adding the device here moves it into this panel from any earlier parent. The realtime
        // image is cleared only after the device is visible.
        signaturePanel.Controls.Add(device);
        device.Visible = true;
        device.ClearRealtimeSignatureImage();
    }

    /// <summary>
    /// Rebuilds one bar from scratch. Old controls are copied out before Clear, then unhooked from
    /// OnButtonClick and disposed. A zero height hides the bar and stops there.
    /// </summary>
    private void BuildBar(DeviceControl deviceControl, FlowLayoutPanel bar, SignFormBarDefinition_v1 definition)
    {
        var height = GetBarHeight(definition);

        var oldControls = bar.Controls.Cast<Control>().ToArray();
        bar.Controls.Clear();
        foreach (var oldControl in oldControls)
        {
            oldControl.Click -= OnButtonClick;
            oldControl.Dispose();
        }
        bar.Visible = height > 0;

        if (height <= 0)
        {
            return;
        }
        bar.BackColor = ImageHelper.ParseColor(definition.BackColor);
        bar.Height = height;

        using (var graphics = bar.CreateGraphics())
        {
            // ToArray must run inside the using block because Select is lazy; otherwise FitToText
            // would run after the Graphics is disposed. Buttons start disabled and carry the
            // device's Tag until SetButtonsEnabled turns them on.
            var buttons = definition.Buttons?.Select(buttonDefinition =>
            {
                var button = buttonDefinition.CreateButton();

                button.Tag = deviceControl.Tag;
                button.Enabled = false;
                button.Margin = new Padding(3);
                button.FitToText(graphics, height, button.Margin.All);
                button.Click += OnButtonClick;

                return button;
            }).ToArray();

            // A definition without buttons leaves a visible, empty bar with the given height and
            // colour.
            if (buttons == null || buttons.Length == 0)
            {
                return;
            }

            foreach (var button in buttons)
            {
                bar.Controls.Add(button);
            }
        }
    }

    /// <summary>
    /// The device is stopped and every button disabled before the handler runs, so no second click
    /// can start while the command is in progress. Errors are logged rather than thrown out of the
    /// click event.
    /// </summary>
    private void OnButtonClick(object sender, EventArgs e)
    {
        try
        {
            device.StopSigning();
            SetButtonsEnabled(ButtonState.Disabled);

            if (commandHandler != null && sender is Control)
            {
                var control = (Control) sender;

                commandHandler(sender, control.Name);
            }
        }
        catch (Exception exception)
        {
            Log.Error(StringResolver.Resolve(-135344875), exception);
        }
    }

    public void SetButtonsEnabled(ButtonState state)
    {
        SetButtonsEnabled(state, topBar.Controls);
        SetButtonsEnabled(state, bottomBar.Controls);
    }

    /// <summary>
    /// Only FormButtonControl children change. ByInput, the default branch, enables just the
    /// buttons whose RequiresInput is false.
    /// </summary>
    private static void SetButtonsEnabled(ButtonState state, Control.ControlCollection controls)
    {
        foreach (Control control in controls)
        {
            if (control is FormButtonControl)
            {
                switch (state)
                {
                    case ButtonState.Enabled:
                        control.Enabled = true;
                        break;
                    case ButtonState.Disabled:
                        control.Enabled = false;
                        break;
                    default:
                        control.Enabled = !((FormButtonControl) control).RequiresInput();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// True when no FormButtonControl in either bar requires input, including when neither bar has
    /// buttons. Once idle is false, the &amp;&amp; skips further RequiresInput calls.
    /// </summary>
    public bool AreAllButtonsIdle()
    {
        var idle = true;

        foreach (Control control in topBar.Controls)
        {
            if (control is FormButtonControl)
            {
                idle = idle && !((FormButtonControl) control).RequiresInput();
            }
        }

        foreach (Control control in bottomBar.Controls)
        {
            if (control is FormButtonControl)
            {
                idle = idle && !((FormButtonControl) control).RequiresInput();
            }
        }

        return idle;
    }

    /// <summary>
    /// Escape stops signing only while the device is PerformingSigning. That step has its own
    /// catch, so a failure there still lets the main forms be hidden and the cancel handlers run.
    /// Every key, Escape included, then goes on to the base handling.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        try
        {
            if (keyData == Keys.Escape)
            {
                try
                {
                    if (device.State == States.PerformingSigning)
                    {
                        device.StopSigning();
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(StringResolver.Resolve(-135347510), exception);
                }

                SignatureDeviceManager.GetMainForm().Visible = false;
                Program.GetMainForm().HideWindow();

                if (cancelHandler != null)
                {
                    cancelHandler(this, EventArgs.Empty);
                }
            }
        }
        catch (Exception exception)
        {
            Log.Error(StringResolver.Resolve(-135347552), exception);
        }

        return base.ProcessDialogKey(keyData);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out the top bar, the filling signature panel and the bottom bar at initial sizes.
    /// ShowForDevice later sets the form bounds, and BuildBar sets the bar heights.
    /// </summary>
    private void InitializeComponent()
    {
        topBar = new FlowLayoutPanel();
        signaturePanel = new Panel();
        bottomBar = new FlowLayoutPanel();
        SuspendLayout();

        topBar.Dock = DockStyle.Top;
        topBar.Location = new Point(0, 0);
        topBar.Margin = new Padding(0);
        topBar.Name = StringResolver.Resolve(-135347583);
        topBar.Size = new Size(284, 52);
        topBar.TabIndex = 0;

        signaturePanel.BackgroundImageLayout = ImageLayout.None;
        signaturePanel.Dock = DockStyle.Fill;
        signaturePanel.Location = new Point(0, 52);
        signaturePanel.Margin = new Padding(0);
        signaturePanel.Name = StringResolver.Resolve(-135347566);
        signaturePanel.Size = new Size(284, 209);
        signaturePanel.TabIndex = 1;

        bottomBar.Dock = DockStyle.Bottom;
        bottomBar.Location = new Point(0, 209);
        bottomBar.Margin = new Padding(0);
        bottomBar.Name = StringResolver.Resolve(-135347611);
        bottomBar.Size = new Size(284, 52);
        bottomBar.TabIndex = 2;

        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(284, 261);
        ControlBox = false;
        Controls.Add(bottomBar);
        Controls.Add(signaturePanel);
        Controls.Add(topBar);
        FormBorderStyle = FormBorderStyle.None;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringResolver.Resolve(-135344894);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.Manual;
        TopMost = true;
        ResumeLayout(false);
    }
}
