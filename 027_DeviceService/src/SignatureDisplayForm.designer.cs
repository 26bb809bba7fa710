using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using quateza.Sdk.Biometric.Signature.Devices;

internal sealed class SignatureDisplayForm : Form, IDeviceView
{
    #region Member variables

    private DeviceControl _currentDevice;
    private Bitmap _currentImage;
    private DeviceStateHandler _onHiddenCallback;
    private System.ComponentModel.IContainer components;

    #endregion
    #region Constructors

    private SignatureDisplayForm()
    {
        InitializeComponent();

        DoubleBuffered = false;

        Closing += this.FormClosingHandler;
    }

    #endregion
    #region Public methods

    public static IDeviceView Create()
    {
        return new SignatureDisplayForm
        {
            FormBorderStyle = FormBorderStyle.SizableToolWindow,
            TopMost = true,
            ControlBox = false,
            MinimizeBox = false,
            MaximizeBox = false,
            SizeGripStyle = SizeGripStyle.Hide,
            StartPosition = FormStartPosition.Manual,
            BackColor = Palette.Ink,
            BackgroundImageLayout = ImageLayout.Zoom,
            Text = StringResolver.Resolve(-135335814),
            Icon = AppSettings.AppIcon
        };
    }

    public void ReportPenPosition(Point location, bool showCloseButton, DeviceControl device)
    {
        if (InvokeRequired)
        {
            BeginInvoke(
                (MethodInvoker)delegate
                {
                    ReportPenPosition(location, showCloseButton, device);
                }
            );
            return;
        }

        if (device == null)
        {
            return;
        }

        if (IsDeviceReady(device))
        {
            return;
        }

        _currentDevice = device;

        Text = StringResolver.Resolve(-135335894) + device.FriendlyName;
        ControlBox = showCloseButton;

        var borderHeight = RectangleToScreen(ClientRectangle).Top - Top;
        var newSize = new Size(_currentDevice.ExpectedImageSize.Width, _currentDevice.ExpectedImageSize.Height + borderHeight);
        Bounds = new Rectangle(location == Point.Empty ? Bounds.Location : location, newSize);
        MinimumSize = newSize;
        MaximumSize = newSize;

        Visible = true;
        Show();
        Activate();
        BringToFront();
        Focus();
        Refresh();
    }

    public bool IsDeviceReady(DeviceControl deviceControl)
    {
        return _currentDevice != null && _currentDevice.Equals(deviceControl);
    }

    public void SetDeviceActive(DeviceControl deviceControl, bool isClosedByWindow)
    {
        if (InvokeRequired)
        {
            BeginInvoke(
                (MethodInvoker)delegate
                {
                    SetDeviceActive(deviceControl, isClosedByWindow);
                }
            );

            return;
        }

        _currentImage = null;

        if (!IsDeviceReady(deviceControl))
        {
            return;
        }

        Text = StringResolver.Resolve(-135335814);
        Visible = false;

        _onHiddenCallback?.Invoke(_currentDevice, isClosedByWindow);

        _currentDevice = null;
    }

    public void ShowDisplayImage(DeviceControl deviceControl, Bitmap image)
    {
        if (InvokeRequired)
        {
            BeginInvoke(
                (MethodInvoker)delegate
                {
                    ShowDisplayImage(deviceControl, image);
                }
            );

            return;
        }

        _currentImage = image;

        if (!IsDeviceReady(deviceControl))
        {
            return;
        }

        BringToFront();
        Refresh();
    }

    #endregion
    #region Event handlers

    private void FormClosingHandler(object sender, CancelEventArgs e)
    {
        e.Cancel = true;
        SetDeviceActive(_currentDevice, true);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        e.Graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;

        e.Graphics.Clear(BackColor);

        if (_currentImage != null && _currentDevice?.ExpectedImageSize != null)
        {
            // keep aspect ratio
            var adjustedWidth = _currentDevice.ExpectedImageSize.Width / (double)_currentDevice.ExpectedImageSize.Height;
            var newWidth = ClientSize.Width;
            var newHeight = (int)(newWidth / adjustedWidth);

            if (newHeight > ClientSize.Height)
            {
                newHeight = ClientSize.Height;
                newWidth = (int)(newHeight * adjustedWidth);
            }

            var newX = (int)((ClientSize.Width - newWidth) / 2.0);
            var newY = (int)((ClientSize.Height - newHeight) / 2.0);

            var dRect = new Rectangle(newX, newY, newWidth, newHeight);

            e.Graphics.DrawImage(
                _currentImage,
                dRect,
                0,
                0,
                _currentDevice.ExpectedImageSize.Width,
                _currentDevice.ExpectedImageSize.Height,
                GraphicsUnit.Pixel);
        }
    }

    #endregion
    #region Private methods

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);

        Closing -= this.FormClosingHandler;
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(800, 450);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Text = StringResolver.Resolve(-135335814);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

    public void AddStateHandler(DeviceStateHandler val)
    {
        DeviceStateHandler originalHandler, combinedHandler;
        do
        {
            originalHandler = _onHiddenCallback;
            combinedHandler = (DeviceStateHandler)Delegate.Combine(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _onHiddenCallback, combinedHandler, originalHandler) != originalHandler);
    }

    public void RemoveStateHandler(DeviceStateHandler val)
    {
        DeviceStateHandler originalHandler, removedHandler;
        do
        {
            originalHandler = _onHiddenCallback;
            removedHandler = (DeviceStateHandler)Delegate.Remove(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _onHiddenCallback, removedHandler, originalHandler) != originalHandler);
    }
}
